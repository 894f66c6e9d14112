/*
 * Shows a window through AppGlobal.UM with no delay and with the click sound.
 */
using UnityEngine;

//打开窗口
public class ShowGmScritp : MonoBehaviour
{
    public void showGM(GameObject gm)
    {
        AppGlobal.UM.setActiveForAnim(gm, true);
    }
}
