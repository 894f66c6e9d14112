/*
 * Shows paihangGm only once the parsed level text reaches 10, and toggles an animator by
 * alternating its close and open triggers.
 */
using UnityEngine;

public class OpenTools : MonoBehaviour {

    public Animator anim;
    public GameObject paihangGm;

    /// <summary>
    /// Starts true, so the first toggle call fires close.
    /// </summary>
    private bool isOpen = true;
    public void openPaiHang()
    {
        if(int.Parse(AppGlobal.UM.level.text) < 10)
        {
            AppGlobal.UM.messageRect.showMessage("食物链达到10，才可以查看排行数据");
            return;
        }
        AppGlobal.UM.setActiveForAnim(paihangGm, true, 0f);
    }
    public void toggle()
    {
        if(isOpen)
        {
            anim.SetTrigger("close");
        }
        else
        {
            anim.SetTrigger("open");
        }
        isOpen = !isOpen;
    }

}
