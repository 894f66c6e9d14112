/*
 * Holds the head button, rank text and name text of one JinJiChang opponent slot.
 */
using UnityEngine;
using UnityEngine.UI;

public class JinjiModel : MonoBehaviour
{
    public Button headBt;

    public Text paiMing;

    public Text nameTxt;

    void Start()
    {

    }


    void Update()
    {

    }
}
