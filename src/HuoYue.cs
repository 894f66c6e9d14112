/*
 * Daily activity panel that fetches the task list each time it is enabled and builds one row per
 * task. The activity total is the sum over tasks of count times points per completion, and it
 * drives both the slider and the title. Unfinished tasks move to the top and get a button that
 * opens the matching feature through goTask. Chests below the server's usLv show the opened
 * sprite, and getHuoYueJl claims the chest reward and repaints them. OnDisable destroys the rows
 * and resets the chests, so reopening rebuilds everything.
 */
using UnityEngine;
using UnityEngine.UI;
using LitJson;

public class HuoYue : MonoBehaviour
{
    /// <summary>
    /// Indexed in step with baoXiangs. It needs at least as many entries as the largest usLv value.
    /// </summary>
    public Sprite[] opendedImgs;
    public Sprite[] notOpendedImgs;
    public GameObject item;
    public Transform itemParent;
    public Slider sl;
    public Button[] baoXiangs;


    public Sprite overImg;

    public Text titleTxt;
    void OnEnable()
    {
        init();
    }
    /// <summary>
    /// Destroying the rows and resetting the chest sprites keeps the next OnEnable from stacking
    /// rows or showing stale chests.
    /// </summary>
    void OnDisable()
    {
        for (int i = 0; i < itemParent.childCount; i++)
        {
            Destroy(itemParent.GetChild(i).gameObject);
        }
        for (int i = 0; i < baoXiangs.Length; i++)
        {
            baoXiangs[i].image.overrideSprite = notOpendedImgs[i];
        }
    }
    private void init()
    {
        AppGlobal.UM.loding.showLoding();
        HtppUtil ht = new HtppUtil();
        WWWForm form = new WWWForm();
       
        ht.resultHandler += hu_resultHandler;
        ht.post(AppGlobal.SERVER_IP + ServerAction.getHuoYueList, form);
    }
    void hu_resultHandler(WWW www, JsonData jd)
    {
        AppGlobal.UM.loding.closeLoding();
        if (www.error != null)
        {
            AppGlobal.UM.messageRect.showMessage("服务器连接失败,请检查网络");
            // On a network failure or missing JSON the panel closes. On a state other than "1" it
            // stays open and shows the message.
            gameObject.SetActive(false);
            return;
        }
        if (jd == null)
        {
            Debug.Log("json空的");
            gameObject.SetActive(false);
            return;
        }

        if (jd["state"].ToString() != "1")
        {
            AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
            return;
        }
        JsonData tasks = jd["data"];
        // The total adds ct × addHuoYue for each task. For example, ct 2 with addHuoYue 10 adds
        // 20.
        int currentHuoYue = 0;
        
        for (int i = 0; i < tasks.Count; i++)
        {
            Transform tf = Instantiate(item).transform;
            tf.SetParent(itemParent, false);
            tf.FindChild("title").GetComponent<Text>().text = tasks[i]["des"].ToString();
            
            int ct = JHJsonUtils.optionInt(tasks[i], "ct");
            
            int maxCt = int.Parse(tasks[i]["maxCt"].ToString());
            currentHuoYue += ct* JHJsonUtils.optionInt(tasks[i],"addHuoYue");
            tf.FindChild("jindu").GetComponent<Text>().text = tasks[i]["ct"] + "/" + tasks[i]["maxCt"];
            tf.FindChild("addHuoYue").GetComponent<Text>().text = tasks[i]["addHuoYue"].ToString();
            // Captured separately for each row, so each button's listener gets its own task type.
            string type = tasks[i]["evtName"].ToString();
            if (ct < maxCt)
            {
                Button bt = tf.FindChild("bt").GetComponent<Button>();
                bt.onClick.AddListener(() =>
                {
                    goTask(type);
                });
                // Moves unfinished rows to the top. Finished rows stay below in the order they
                // arrived.
                tf.transform.SetAsFirstSibling();
            }
            else
            {
                tf.FindChild("bt").GetChild(0).GetComponent<Text>().text = "已完成";
                tf.FindChild("bt").GetComponent<Button>().image.overrideSprite = overImg;
            }
        }
        sl.value = currentHuoYue;
        titleTxt.text = "今日活跃:" + currentHuoYue;
        // usLv is the number of chests drawn as opened, starting from the first.
        int currentBaoXiangCount = int.Parse(jd["usLv"].ToString());
        for (int i = 0; i < currentBaoXiangCount; i++)
        {
            baoXiangs[i].image.overrideSprite = opendedImgs[i];
        }


    }
    /// <summary>
    /// Hides this panel, then opens the target panel with setActiveForAnim. "yiYu" only shows a
    /// hint and leaves this panel open. An unknown type does nothing.
    /// </summary>
    void goTask(string type)
    {
        switch (type)
        {
            case "daoMu":
                gameObject.SetActive(false);
                AppGlobal.UM.setActiveForAnim(daoMuGm, true, 0,true);
                break;
            case "daTi":
                gameObject.SetActive(false);
                AppGlobal.UM.setActiveForAnim(daTiGm, true, 0,true);
                break;
            case "huSong":
                gameObject.SetActive(false);
                AppGlobal.UM.setActiveForAnim(huSongGm, true, 0,true);
                break;
            case "lingDi":
                gameObject.SetActive(false);
                AppGlobal.UM.setActiveForAnim(lingDiGm, true, 0,true);
                break;
            case "paiWei":
                gameObject.SetActive(false);
                AppGlobal.UM.setActiveForAnim(paiWeiGm, true, 0,true);
                break;
            case "qianCengTa":
                gameObject.SetActive(false);
                AppGlobal.UM.setActiveForAnim(qianCengTaGm, true, 0,true);
                break;
            case "ranShaoJunTuan":
                gameObject.SetActive(false);
                AppGlobal.UM.setActiveForAnim(ranshaoGm, true, 0,true);
                break;
            case "tongLing":
                gameObject.SetActive(false);
                AppGlobal.UM.setActiveForAnim(tongLingGm, true, 0,true);
                break;
            case "yiYu":
                AppGlobal.UM.messageRect.showMessage("每个整点会在随机地图刷新异域使者,击败他们即可获得奖励！");
                break;
        }

    }
    public GameObject daoMuGm;
    public GameObject daTiGm;
    public GameObject huSongGm;
    public GameObject lingDiGm;
    public GameObject paiWeiGm;
    public GameObject qianCengTaGm;
    public GameObject ranshaoGm;
    public GameObject tongLingGm;

    /// <summary>
    /// Sends an empty form. The reply includes the reward items and the updated chest level.
    /// </summary>
    public void getHuoYueJl()
    {

        AppGlobal.UM.loding.showLoding();
        HtppUtil ht = new HtppUtil();
        WWWForm form = new WWWForm();
       
        ht.resultHandler += getHuoYueBaoXiang_resultHandler;
        ht.post(AppGlobal.SERVER_IP + ServerAction.getHuoYueBaoXiang, form);
    }

    void getHuoYueBaoXiang_resultHandler(WWW www, JsonData jd)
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

        if (jd["state"].ToString() != "1")
        {

            AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
            return;
        }
       
        AppGlobal.UM.wuPinJLDig.showWuPin(jd["wps"]);
        // Uses the same repaint as hu_resultHandler, so a claimed chest shows as opened at once.
        int currentBaoXiangCount = int.Parse(jd["usLv"].ToString());
        for (int i = 0; i < currentBaoXiangCount; i++)
        {
            baoXiangs[i].image.overrideSprite = opendedImgs[i];
        }
    }
}
