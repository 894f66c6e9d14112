/*
 * Gates the daily activity entries by the player's level, read from the UI level text. Opening the
 * panel hides each entry's lock mask once its threshold is reached. Each open method rechecks the
 * same threshold before swapping this panel for the activity window.
 */
using UnityEngine;

public class RiChang : MonoBehaviour {
    public GameObject husonMask;
    public GameObject qianCengMask;
    public GameObject paiWeiMask;
    public GameObject tongLingMask;
    public GameObject ranShaoMask;
    public GameObject lingDiMask;
    /// <summary>
    /// Masks are only hidden here and never shown again. At level 11, husonMask, qianCengMask and
    /// lingDiMask are hidden, and the other three stay.
    /// </summary>
    void OnEnable() {
        // The level text must parse as an integer, or int.Parse throws.
        int level = int.Parse(AppGlobal.UM.level.text);
        if(level>=5){
            husonMask.SetActive(false);
        }
        if(level>=8){
            qianCengMask.SetActive(false);
        }
        if (level >= 10)
        {
            lingDiMask.SetActive(false);
        }
        if(level>=12){
            paiWeiMask.SetActive(false);
        }
        if(level>=15){
            tongLingMask.SetActive(false);
        }
        if (level >= 17)
        {
            ranShaoMask.SetActive(false);
        }
    }
    /// <summary>
    /// Below level 5 only a message is shown; otherwise this panel closes and the target opens with
    /// its animation. The other open methods follow the same pattern with their own thresholds.
    /// </summary>
    public void openHuSongCaiBao(GameObject husonGm) {
        if (int.Parse(AppGlobal.UM.level.text) < 5)
        {
            AppGlobal.UM.messageRect.showMessage("开启护送功能，需要食物链达到5段哦！");
            return;
        }
        gameObject.SetActive(false);
        AppGlobal.UM.setActiveForAnim(husonGm, true, 0, true);
    }
    public void openQianCeng(GameObject qianCeng)
    {
        if (int.Parse(AppGlobal.UM.level.text) < 8)
        {
            AppGlobal.UM.messageRect.showMessage("开启千层塔，需要食物链达到8段哦！");
            return;
        }
        gameObject.SetActive(false);
        AppGlobal.UM.setActiveForAnim(qianCeng, true, 0, true);
    }
    public void openLingDi(GameObject lingdi) {
        if (int.Parse(AppGlobal.UM.level.text) < 10)
        {
            AppGlobal.UM.messageRect.showMessage("开启领地之争，需要食物链达到10段哦！");
            return;
        }
        gameObject.SetActive(false);
        AppGlobal.UM.setActiveForAnim(lingdi, true, 0, true);
    }
    public void openPaiWei(GameObject paiwei)
    {
        if (int.Parse(AppGlobal.UM.level.text) < 12)
        {
            AppGlobal.UM.messageRect.showMessage("开启排位赛，需要食物链达到12段哦！");
            return;
        }
        gameObject.SetActive(false);
        AppGlobal.UM.setActiveForAnim(paiwei, true, 0, true);
    }
    public void opeTongLing(GameObject tongLing)
    {
        if (int.Parse(AppGlobal.UM.level.text) < 15)
        {
            AppGlobal.UM.messageRect.showMessage("开启通灵神殿，需要食物链达到15段哦！");
            return;
        }
        gameObject.SetActive(false);
        AppGlobal.UM.setActiveForAnim(tongLing, true, 0, true);
    }
    public void opeRanShao(GameObject ranShao)
    {
        if (int.Parse(AppGlobal.UM.level.text) < 17)
        {
            AppGlobal.UM.messageRect.showMessage("开启燃烧军团，需要食物链达到17段哦！");
            return;
        }
        gameObject.SetActive(false);
        AppGlobal.UM.setActiveForAnim(ranShao, true, 0, true);
    }
}
