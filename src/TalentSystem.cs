/*
 * Shows talent levels, their bonuses and the cost of the next level from server data. Enabling the
 * panel requests the talent info, and upLv posts an upgrade for one index. Both replies redraw
 * every ItemModel child through initItem. A network error or an empty reply on load also hides the
 * panel.
 */
using UnityEngine;
using LitJson;
using UnityEngine.UI;

public class ItemModel : MonoBehaviour
{
    public Text lvTxt;
    public Text expText;
    public Text desTxt;
    /// <summary>
    /// Label placed before the bonus value, e.g. "name+15".
    /// </summary>
    public string itemName;
    /// <summary>
    /// Key read from both the level data and its "tianfu" table.
    /// </summary>
    public string itemFd;
}

/// <summary>
/// 天赋界面
/// </summary>
public class TalentSystem : MonoBehaviour
{

    public Transform itemParent;

    //打开后
    void OnEnable()
    {
        // Every time the panel is enabled it refetches the data.
        AppGlobal.UM.loding.showLoding();
        HtppUtil hu = new HtppUtil();

        WWWForm form = new WWWForm();
        hu.resultHandler += hu_resultHandler;
        hu.post(AppGlobal.SERVER_IP + ServerAction.getTianFuInfo, form);
    }

    private void hu_resultHandler(WWW www, JsonData jd)
    {
        AppGlobal.UM.loding.closeLoding();
        if (www.error != null)
        {
            AppGlobal.UM.messageRect.showMessage("服务器连接失败,请检查网络");
            gameObject.SetActive(false);
            return;
        }

        if (jd == null)
        {
            Debug.Log("json空的");
            gameObject.SetActive(false);
            return;
        }
        // A non-success state shows the message but keeps the panel open without redrawing.
        if (jd["state"].ToString() != "1")
        {
            AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
            return;
        }

        initItem(jd["data"]);
    }
    /// <summary>
    /// 提升
    /// </summary>
    /// <param name="index"></param>
    public void upLv(int index)//索引
    {
        AppGlobal.UM.loding.showLoding();
        HtppUtil hu = new HtppUtil();

        WWWForm form = new WWWForm();
        form.AddField("index", JHCodeUtil.Encrypt(index.ToString(), AppGlobal.MMKey));
        hu.resultHandler += upTianFu_resultHandler;
        hu.post(AppGlobal.SERVER_IP + ServerAction.upTianFu, form);
    }

    private void upTianFu_resultHandler(WWW www, JsonData jd)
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
        // The message is shown for both outcomes; only a success updates the balance and redraws.
        AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
        if (jd["state"].ToString() != "1")
        {
            return;
        }
        AppGlobal.UM.jinBi.text = jd["jinbi"].ToString();
        initItem(jd["data"]);
        AppGlobal.UM.playAudio(AppGlobal.UM.audioManager.b_ding);
    }
    /// <summary>
    /// 初始化显示等级
    /// </summary>
    /// <param name="data"></param>
    private void initItem(JsonData data)
    {
        JsonData tf = data["tianfu"];
        // Every child of itemParent must carry an ItemModel, because the component is used without
        // a null check.
        for (int i = 0; i < itemParent.childCount; i++)
        {
            ItemModel item = itemParent.GetChild(i).GetComponent<ItemModel>();
            int level = JHJsonUtils.optionInt(data, item.itemFd);
            item.lvTxt.text = "Lv" + level;
            // Bonus is level times the per-level value, e.g. level 3 with a table value of 5 gives
            // +15.
            int bonus = level * int.Parse(tf[item.itemFd].ToString());
            item.desTxt.text = item.itemName + "+" + bonus;
            // Cost is (1000 + 3·level)·(level − 1)/2 + 1000, e.g. level 1 gives 1000 and level 3
            // gives 2009.
            int consumeBaseNum = (int)((1000 + level * 3) * (level - 1) * 0.5 + 1000);
            item.expText.text = "所需元宝:" + consumeBaseNum;

        }

    }
}
