/*
 * Shows a capture panel for a monster and sends a capture request whose reply updates the player's
 * items and monsters.
 */
using UnityEngine;
using LitJson;
using UnityEngine.UI;

public class BuZhuo : MonoBehaviour
{
    public UIUtilManager UM;
    public Image moModel;
    /// <summary>
    /// Opens the panel with its animation and sets the monster image by id; null or empty info
    /// leaves the panel unchanged.
    /// </summary>
    public void init(JsonData moInfo)
    {
        if (moInfo!=null&&moInfo.Count>0)
        {
            UM.setActiveForAnim(gameObject, true, 0, true);
            moModel.overrideSprite = JhUtils.getMonseterModel(moInfo["id"].ToString());
            moModel.SetNativeSize();
        }
    }
    /// <summary>
    /// Posts an empty form, and the reply goes to buZhuaMons_resultHandler.
    /// </summary>
    public void buzhuo()
    {
        UM.loding.showLoding();
        HtppUtil hu = new HtppUtil();
        WWWForm form = new WWWForm();
        hu.resultHandler += new HtppUtil.ResultEvent(buZhuaMons_resultHandler);
        hu.post(AppGlobal.SERVER_IP + ServerAction.buZhuaMons, form);
    }

    void buZhuaMons_resultHandler(WWW www, JsonData jd)
    {
        UM.loding.closeLoding();
        if (www.error != null)
        {
            UM.messageRect.showMessage("服务器连接失败,请检查网络");
            return;
        }
        if (jd == null)
        {
            Debug.Log("json空的");
            return;
        }
        // A positive state spends one of the item named by rmusWpId; state 2 also adds the
        // returned monster, stored under its userMoId.
        int state = JHJsonUtils.optionInt(jd, "state");
        UM.messageRect.showMessage(jd["msg"].ToString());
        if (state > 0)
        {
            JHDataTools.removeUserWuPin(jd["rmusWpId"].ToString(), 1);
        }
        if (state == 2)
        {
            Monsters mo=JHDataTools.getMonster(jd["newMos"]);
            UserInfoJH. userMonsters.Add(mo.userMoId,mo);
        }
        UM.setActiveForAnim(gameObject, false, 0, true);
    }
}
