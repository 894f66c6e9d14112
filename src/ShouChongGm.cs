/*
 * Handles a gift claim. Players whose vipLevel is below 1 get a message, this panel closes and
 * chongzhiGm opens. Everyone else posts a claim request. A state 1 reply adds the returned monster
 * and items to local data, hides this panel and destroys shouchonBtGm.
 */
using UnityEngine;
using LitJson;



public class ShouChongGm : MonoBehaviour
{


    public GameObject chongzhiGm;
    public GameObject shouchonBtGm;

    public void drawLibao()
    {
        if (AppGlobal.UM.vipLevel < 1)
        {
            AppGlobal.UM.messageRect.showMessage("请先充值任意金额后再回来领取大礼包吧！");
            this.gameObject.SetActive(false);
            AppGlobal.UM.setActiveForAnim(chongzhiGm, true, 0, true);
        }
        else
        {
            lingQu();
        }
    }

    void lingQu()
    {
        AppGlobal.UM.loding.showLoding();
        HtppUtil hu = new HtppUtil();
        WWWForm wf = new WWWForm();
        hu.resultHandler += new HtppUtil.ResultEvent(drawLiBao_resultHandler);
        hu.post(AppGlobal.SERVER_IP + ServerAction.drawLiBao, wf);
    }

    void drawLiBao_resultHandler(WWW www, JsonData jd)
    {

        AppGlobal.UM.loding.closeLoding();
        if (www.error != null)
        {
            AppGlobal.UM.messageRect.showMessage("服务器连接失败,请检查网络");
            return;
        }
        if (jd == null)
        {
            Debug.Log("json空的");
            return;
        }
        // The message is shown for every reply; only state 1 applies the rewards.
        AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());

        string state = jd["state"].ToString();
        if(state=="1"){
            Monsters mon = JHDataTools.getMonster(jd["newMos"]);
            UserInfoJH.userMonsters.Add(mon.userMoId,mon);
            JHDataTools.addUserWuPin(jd["wpData"]);
            this.gameObject.SetActive(false);
            Destroy(shouchonBtGm);
        }
    }
}
