/*
 * Runs the ranked-match screen. It fetches the player's current rank and the two monsters assigned
 * to ranked slots, lets the player reassign a slot from a picker listing every owned monster, and
 * starts a match. Each server call shows the loading overlay, and its handler closes it, then
 * checks the network error, an empty reply and state before using the data. After a match the
 * fight is handed to PKControl, the reward panel is filled, and one second later the rank info is
 * fetched again.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using LitJson;

public class PaiWei : MonoBehaviour
{
    public UIUtilManager UM;
    public PaiWeiModel pa1;
    public PaiWeiModel pa2;
    public Text duanWeiTxt;

    public GameObject selMonGm;
    public Transform seleParent;
    /// <summary>
    /// Slot index passed to modelClick, sent as p when the choice is confirmed.
    /// </summary>
    int currentSelectType;
    public PaiWeiModel seleItem;
    /// <summary>
    /// Id of the monster picked in the open picker; null until a picker button is clicked.
    /// </summary>
    string currentUserMid;
    public PKControl PC;
    /// <summary>
    /// Tier names indexed by rank points divided by five, capped at index 5. PaiHangBang formats
    /// ranked rows with the same table.
    /// </summary>
    public static readonly string[] DUAN_WEIS = { "青铜", "白银", "黄金", "铂金", "钻石", "王者" };

    void OnEnable()
    {
        // Hides the first-breakthrough message left on the reward panel by a previous match.
        PC.JL.msgTxt.gameObject.SetActive(false);
        UM.loding.showLoding();
        init();
    }

    public void init()
    {
        HtppUtil hu = new HtppUtil();
        WWWForm form = new WWWForm();
        hu.resultHandler += new HtppUtil.ResultEvent(getPaiWeiUpInfo_resultHandler);
        hu.post(AppGlobal.SERVER_IP + ServerAction.getPaiWeiUpInfo, form);
    }

    private void getPaiWeiUpInfo_resultHandler(WWW www, JsonData jd)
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
        if (jd["state"].ToString() != "1")
        {
            UM.messageRect.showMessage(jd["msg"].ToString());
            return;
        }

        // Same mapping as the leaderboard: pk=12 gives tierIndex 2 and division 3. From 30 up, the
        // last tier is kept and the division is pk-24.
        int pk = int.Parse(jd["duanwei"].ToString());
        int tierIndex =  pk / 5;
        int division = pk % 5 + 1;
        if(tierIndex>5)
        {
            tierIndex = 5;
            division = pk - 24;
        }
        duanWeiTxt.text = "当前段位:" + DUAN_WEIS[tierIndex]+division;

        initP(jd["p1"].ToString(), pa1);
        initP(jd["p2"].ToString(), pa2);
        
    }

    /// <summary>
    /// Fills one slot from the cached owned monsters. An id that is not owned only swaps the model
    /// for the default icon and leaves the name and level text unchanged.
    /// </summary>
    void initP(string p,PaiWeiModel pai)
    {
        if (UserInfoJH.userMonsters.ContainsKey(p))
        {
            Monsters m = UserInfoJH.userMonsters[p];
            pai.moName.text = m.name;
            pai.model.overrideSprite = JhUtils.getMonseterModel(m.mid);
            pai.model.SetNativeSize();
            // isBY "1" applies the monster's colour to the model. Otherwise the material is
            // cleared, so a colour from a previously shown monster does not stay.
            if (m.isBY == "1")
            {
                JhDataInfo.setByColor(m.byColor, pai.model);
            }
            else
            {
                pai.model.material = null;
            }
            pai.lv.text = "等级:" + m.level + "评分:" + m.pingJia;
        }
        else
        {
            pai.model.overrideSprite = UM.defaultSkIcon;
        }
    }

    /// <summary>
    /// Opens the picker for slot index with one button per owned monster. modelSelectClose must run
    /// before the next opening, since this method only adds items.
    /// </summary>
    public void modelClick(int index)
    {
        currentUserMid = null;
        currentSelectType = index;
        selMonGm.SetActive(true);
        foreach (Monsters m in UserInfoJH.userMonsters.Values)
        {
            PaiWeiModel pmm = Instantiate(seleItem);
            pmm.transform.SetParent(seleParent, false);
            pmm.modelButtn.image.overrideSprite = JhUtils.getMonseterIcon(m.mid);
            pmm.moName.text = m.name;
            pmm.lv.text = "等级:" + m.level;
            // Copied into a local so each button's listener keeps its own monster id.
            string usmid = m.userMoId;
            pmm.modelButtn.onClick.AddListener(() =>
                {
                    UM.selectTf.gameObject.SetActive(true);
                    UM.selectTf.position = pmm.modelButtn.transform.position;
                    currentUserMid = usmid;
                });
        }
    }

    public void modelSelectClose()
    {
        selMonGm.SetActive(false);
        UM.selectTf.gameObject.SetActive(false);
        // Destroy takes effect after the frame, so childCount stays the same while this loop walks
        // the children.
        for (int i = 0; i < seleParent.childCount; i++)
        {
            Destroy(seleParent.GetChild(i).gameObject);
        }
    }

    public void enterSelect()
    {
        if (currentUserMid == null)
        {
            UM.messageRect.showMessage("您还未选择出战生物！");
            return;
        }
        UM.loding.showLoding();
        HtppUtil hu = new HtppUtil();
        WWWForm form = new WWWForm();
        form.AddField("p", JHCodeUtil.Encrypt(currentSelectType.ToString(), AppGlobal.MMKey));
        form.AddField("userMid", JHCodeUtil.Encrypt(currentUserMid, AppGlobal.MMKey));
        hu.resultHandler += new HtppUtil.ResultEvent(upPaiweMons_resultHandler);
        hu.post(AppGlobal.SERVER_IP + ServerAction.upPaiweMons, form);
    }

    private void upPaiweMons_resultHandler(WWW www, JsonData jd)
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
        if (jd["state"].ToString() != "1")
        {
            UM.messageRect.showMessage(jd["msg"].ToString());
            return;
        }

        // Slots are redrawn from the reply before the picker closes.
        initP(jd["p1"].ToString(), pa1);
        initP(jd["p2"].ToString(), pa2);

        modelSelectClose();
    }

    public void piPei(int type)
    {
        UM.loding.showLoding();
        HtppUtil hu = new HtppUtil();
        WWWForm form = new WWWForm();
        form.AddField("type", JHCodeUtil.Encrypt(type.ToString(), AppGlobal.MMKey));
        hu.resultHandler += new HtppUtil.ResultEvent(paiWeiPk_resultHandler);
        hu.post(AppGlobal.SERVER_IP + ServerAction.paiWeiPk, form);
    }

    private void paiWeiPk_resultHandler(WWW www, JsonData jd)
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
        if (jd["state"].ToString() != "1")
        {
            UM.messageRect.showMessage(jd["msg"].ToString());
            return;
        }
        // Match state is set before startPK. pingBi stays shown until the coroutine below hides
        // it.
        PC.currentMaoXianLv = -1;
        UM.pingBi.SetActive(true);
        UM.jinBi.text = jd["god"].ToString();
        // Fighter names: the player's own nickname first, then the opponent's from the reply.
        string[] sn = new string[2] { UM.nickName.text, jd["ppnickName"].ToString() };
        PC.startPK(jd, sn,null,-1);
        PC.JL.gameObject.SetActive(true);
        PC.JL.expTxt.text = "经验+0";
        PC.JL.jinbiTxt.text = "元宝+" + jd["jinbi"];

        // A reward item is granted only when wpData is present. It is added to the inventory cache
        // and shown with the first-breakthrough message; otherwise the item slot and message are
        // hidden.
        JsonData wp = jd["wpData"];
        if (wp == null)
        {
            PC.JL.wpImg.transform.parent.gameObject.SetActive(false);
            PC.JL.msgTxt.gameObject.SetActive(false);
        }
        else
        {
            PC.JL.msgTxt.gameObject.SetActive(true);
            PC.JL.msgTxt.text = "首次突破";
            JHDataTools.addUserWuPin(wp);
            PC.JL.setWp(wp["wupinId"].ToString(), wp["name"].ToString(), wp["wpCount"].ToString());
        }
        
        StartCoroutine(IeShowPaiMing());
    }

    /// <summary>
    /// Waits one second, hides pingBi and refetches the rank and slots through init.
    /// </summary>
    IEnumerator IeShowPaiMing()
    {
        yield return new WaitForSeconds(1.0f);
        UM.pingBi.SetActive(false);
        init();
    }
}
