/*
 * Destroys its own GameObject Dtime seconds after Start, two by default.
 */
using UnityEngine;

public class AutoDes : MonoBehaviour
{
    public float Dtime = 2f;
    void Start()
    {
        Destroy(gameObject, Dtime);
    }
}
