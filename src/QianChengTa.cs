/*
 * Runs the tower challenge panel: each time it is enabled, it fetches the player's floor, reward
 * and remaining tries and shows the monster set to fight. A picker lists the player's monsters
 * from UserInfoJH.userMonsters. The chosen monster's id is held in currentUserMid until
 * enterSelect posts it, and the picker then closes. pkGo asks the server to run a fight, fills the
 * reward panel on a win and hands the result to the shared PKControl. The callback it gives
 * PKControl reloads the panel and, on a loss, offers to claim the reward.
 */
using UnityEngine;
using UnityEngine.UI;
using LitJson;

public class QianChengTa : MonoBehaviour
{
    public Text infoTxt;
    public Text shengyuTxt;
    public PaiWeiModel modelInfo;
    private string currentUserMid;
    public GameObject selMonGm;
    public PaiWeiModel seleItem;
    public Transform seleParent;

    /// <summary>
    /// Reloads from the server each time the panel is shown, so the floor, reward and tries stay
    /// current after a fight or a claim.
    /// </summary>
    void OnEnable() {
        init ();
    }

    void init()
    {
        AppGlobal.UM.loding.showLoding ();
        HtppUtil _http = new HtppUtil ();
        WWWForm _form = new WWWForm ();
        _http.resultHandler += getQianChengInfo_resultHandler;
        _http.post (AppGlobal.SERVER_IP + ServerAction.getQianChengInfo, _form);
    }

    void getQianChengInfo_resultHandler (WWW www, JsonData jd)
    {
        AppGlobal.UM.loding.closeLoding ();
        if (www.error != null)
        {
            //服务器挂了
            AppGlobal.UM.messageRect.showMessage ("服务器连接失败,请检查网络");
            // On a network error, an empty reply or a refusal, the panel closes itself because it
            // has nothing valid to show.
            this.gameObject.SetActive (false);
            return;
        }
        if (jd == null)
        {
            //JSON 为空
            Debug.Log ("json空的");
            this.gameObject.SetActive (false);
            return;
        }
        if(jd["state"].ToString()!="1")
        {
            this.gameObject.SetActive (false);
            AppGlobal.UM.messageRect.showMessage (jd["msg"].ToString());
            return;
        }
        // Values are joined straight from the JSON nodes, so they appear as the server sent them.
        infoTxt.text = "当前关卡:" + jd["lv"] + "\n当前奖金:" + jd["god"] + "\n最高记录:" + jd["maxLv"];
        shengyuTxt.text = "今日剩余次数:" + jd ["count"];
        // The server's "mid" names which of the player's monsters is currently set for the tower.
        initP(jd["mid"].ToString(),modelInfo);
    }

    /// <summary>
    /// Fills a display slot from the player's monster with id userMid. An id not in
    /// UserInfoJH.userMonsters only swaps in the default icon, so the name and level text stay as
    /// they were.
    /// </summary>
    private void initP(string userMid,PaiWeiModel pai)
    {
        if (UserInfoJH.userMonsters.ContainsKey(userMid))
        {
            Monsters mos = UserInfoJH.userMonsters[userMid];
            pai.moName.text = mos.name;
            pai.model.overrideSprite = JhUtils.getMonseterModel(mos.mid);
            pai.model.SetNativeSize();
            // An isBY of "1" tints the model with its byColor. Otherwise the material is cleared
            // so that a tint from an earlier monster does not carry over.
            if(mos.isBY=="1")
            {
                JhDataInfo.setByColor(mos.byColor,pai.model);
            }
            else
            {
                pai.model.material = null;
            }
            pai.lv.text = "等级:"+mos.level+"评分:"+mos.pingJia;
        }
        else
        {
            pai.model.overrideSprite = AppGlobal.UM.defaultSkIcon;
        }
    }

    public void modelClick()
    {
        // Clears the previous choice, so enterSelect refuses until a monster is tapped in this
        // opening of the picker.
        currentUserMid = null;
        selMonGm.SetActive (true);
        foreach (Monsters mos in UserInfoJH.userMonsters.Values)
        {
            PaiWeiModel select = Instantiate (seleItem);
            select.transform.SetParent (seleParent,false);
            select.modelButtn.image.overrideSprite = JhUtils.getMonseterIcon (mos.mid);
            select.moName.text = mos.name;
            select.lv.text = "等级:" + mos.level;
            // Copied per iteration so that each button's listener records its own monster's id.
            string  usmid = mos.userMoId;
            select.modelButtn.onClick.AddListener (() =>
                {
                    AppGlobal.UM.selectTf.gameObject.SetActive (true);
                    // The shared highlight frame is moved over the tapped button.
                    AppGlobal.UM.selectTf.position = select.modelButtn.transform.position;
                    currentUserMid = usmid;
                });
        }
    }

    public void modelSelectClose()
    {
        selMonGm.SetActive (false);
        AppGlobal.UM.selectTf.gameObject.SetActive (false);
        // Destroy takes effect at the end of the frame, so childCount stays fixed during the loop
        // and indexing by i reaches every entry.
        for(int i=0;i<seleParent.childCount;i++)
        {
            Destroy(seleParent.GetChild (i).gameObject);
        }
    }

    public void enterSelect()
    {
        if (currentUserMid == null) {
            AppGlobal.UM.messageRect.showMessage ("您还未选择出战生物！");
            return;        
        }
        AppGlobal.UM.loding.showLoding ();
        HtppUtil http = new HtppUtil ();
        WWWForm form = new WWWForm ();
        // The chosen id is encrypted with AppGlobal.MMKey and sent as "userMid".
        form.AddField ("userMid", JHCodeUtil.Encrypt (currentUserMid,AppGlobal.MMKey));

        http.resultHandler += topMonsterForQianCeng_resultHandler;
        http.post (AppGlobal.SERVER_IP + ServerAction.topMonsterForQianCeng, form);
    }

    void topMonsterForQianCeng_resultHandler (WWW www, JsonData jd)
    {
        AppGlobal.UM.loding.closeLoding ();
        if (www.error != null) {
            // 服务器挂了
            AppGlobal.UM.messageRect.showMessage ("服务器连接失败,请检查网络");
            return;
        }
        if (jd == null) {
            // JSON 为空
            Debug.Log ("json空的");
            return;
        }
        if(jd["state"].ToString()!="1")
        {
            AppGlobal.UM.messageRect.showMessage (jd["msg"].ToString());
            return;
        }

        // The top slot switches to the chosen monster and the picker closes only after the server
        // accepts.
        this.initP (currentUserMid, modelInfo);
        modelSelectClose ();
    }

    public void pkGo()
    {
        AppGlobal.UM.loding.showLoding ();
        HtppUtil http = new HtppUtil ();
        WWWForm form = new WWWForm ();
        http.resultHandler += qianCengPk_resultHandler;
        http.post (AppGlobal.SERVER_IP + ServerAction.qianCengPk, form);
    }

    void qianCengPk_resultHandler (WWW www, JsonData jd)
    {
        AppGlobal.UM.loding.closeLoding ();
        if (www.error != null) {
            // 服务器挂了
            AppGlobal.UM.messageRect.showMessage ("服务器连接失败,请检查网络");
            return;
        }
        if (jd == null) {
            // JSON 为空
            Debug.Log ("json空的");
            return;
        }
        if(jd["state"].ToString()!="1")
        {
            AppGlobal.UM.messageRect.showMessage (jd["msg"].ToString());
            return;
        }

        // These names go to the fight view: the player's nickname and the tower floor taken from
        // "lv".
        string[] canshus = { AppGlobal.UM.nickName.text, "千层塔Lv" + jd["lv"].ToString() };
        AppGlobal.UM.PC.currentMaoXianLv = 1;
        string shengli = jd["shengli"].ToString();
        // A shengli of "1" is a win. The reward panel then shows no experience and the gold from
        // "god". When "wpData" is present, it also shows the dropped item, which is added to the
        // player's items; a null wpData hides the item slot.
        if (shengli == "1") {
            AppGlobal.UM.PC.JL.gameObject.SetActive (true);
            AppGlobal.UM.PC.JL.expTxt.text = "经验+0";
            AppGlobal.UM.PC.JL.jinbiTxt.text = "奖金+"+jd["god"].ToString();
            JsonData wpD = jd ["wpData"];
            if (wpD == null)
            {
                AppGlobal.UM.PC.JL.wpImg.transform.parent.gameObject.SetActive (false);
            }
            else if(wpD!=null)
            {
                JHDataTools.addUserWuPin(wpD);
                AppGlobal.UM.PC.JL.setWp(wpD["wupinId"].ToString(),wpD["name"].ToString(),wpD["wpCount"].ToString());
            }
        }
        // The callback given to startPK reloads the panel. On a loss it opens the claim dialog,
        // with getJiangLi as its confirm action.
        AppGlobal.UM.PC.startPK (jd,canshus, delegate() {
            init();
            if (shengli != "1") {
                //千层塔失败提示
                AppGlobal.UM.dialogisOK.openDialog ("很遗憾,您本次挑战失败，奖金减半，请领取奖励吧！", "领取", "取消", getJiangLi);
            }
        } ,-1);
    }

    public void jiangliClick()
    {
        AppGlobal.UM.dialogisOK.openDialog ("确定领取奖励吗？", "领取", "取消", getJiangLi);
    }

    /// <summary>
    /// Reached from the claim button's confirmation and from the loss dialog. The request itself
    /// carries no fields.
    /// </summary>
    public void getJiangLi()
    {
        AppGlobal.UM.loding.showLoding ();
        HtppUtil http = new HtppUtil ();
        WWWForm form = new WWWForm ();
        http.resultHandler += getJiangLi_resultHandler;
        http.post (AppGlobal.SERVER_IP + ServerAction.getQianCengJiangLi, form);
    }

    void getJiangLi_resultHandler (WWW www, JsonData jd)
    {
        AppGlobal.UM.loding.closeLoding ();
        if (www.error != null) {
            // 服务器挂了
            AppGlobal.UM.messageRect.showMessage ("服务器连接失败,请检查网络");
            return;
        }
        if (jd == null) {
            // JSON 为空
            Debug.Log ("json空的");
            return;
        }
        // The server's message is shown for success and refusal alike. Only state "1" goes on to
        // play the gold sound, set the gold display from "jinbi" and reload.
        AppGlobal.UM.messageRect.showMessage (jd["msg"].ToString());
        if(jd["state"].ToString()!="1")
        {
            return;
        }
        AppGlobal.UM.playAudio (AppGlobal.UM.audioManager.b_god, false);
        AppGlobal.UM.jinBi.text = jd ["jinbi"].ToString ();
        init ();
    }
}
