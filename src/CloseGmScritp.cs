/*
 * Hides the given window through the UI manager's animated close.
 */
using UnityEngine;

//关闭窗口
public class CloseGmScritp : MonoBehaviour
{
    public void closeGM(GameObject gm)
    {
        AppGlobal.UM.setActiveForAnim(gm, false);
    }
}
