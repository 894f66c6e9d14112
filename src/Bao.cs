/*
 * Forwards hideWp calls to the assigned KaoGu component's hideWp.
 */
using UnityEngine;

public class Bao : MonoBehaviour
{


    public KaoGu dm;

    public void hideWp()
    {
        dm.hideWp();
    }

}
