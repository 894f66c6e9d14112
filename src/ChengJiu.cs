/*
 * Loads the achievement list each time the panel opens, builds one row per entry and lets the
 * player claim item rewards. Rows with a claimable reward get a button and are sorted to the top.
 * Claiming sends an encrypted id and adds the returned items to the inventory. Rows are destroyed
 * when the panel closes, so every opening rebuilds them from the server.
 */
using UnityEngine;
using LitJson;
using System.Collections.Generic;
using UnityEngine.UI;

public class ChengJiu : MonoBehaviour
{
    public Transform item;
    public Transform itemParent;
    public Text cvalTxt;
    void OnEnable()
    {
        AppGlobal.UM.loding.showLoding();
        HtppUtil hu = new HtppUtil();
        WWWForm w = new WWWForm();
        hu.resultHandler += new HtppUtil.ResultEvent(hu_resultHandler);
        hu.post(AppGlobal.SERVER_IP + ServerAction.getChengJiuInfo, w);
    }
    void OnDisable() {
        // Destroy is deferred to the end of the frame, so childCount and the indices stay stable
        // during this loop.
        for (int i = 0; i < itemParent.childCount; i++)
        {
            Destroy(itemParent.GetChild(i).gameObject);
        }
    }
    void hu_resultHandler(WWW www, JsonData jd)
    {
        AppGlobal.UM.loding.closeLoding();
        // Connection and parse failures close the panel, while a state other than "1" only shows
        // the server message and leaves the panel open.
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
        if (jd["state"].ToString() != "1")
        {
            AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
            return;
        }
        cvalTxt.text = "总成就点：" + jd["cval"];

        List<Transform> lwCjIt = new List<Transform>();
        List<Transform> noLw = new List<Transform>();

        JsonData data = jd["data"];
        for (int i = 0; i < data.Count; i++)
        {
            Transform its = Instantiate(item);

            its.SetParent(itemParent, false);
            its.FindChild("name").GetComponent<Text>().text = data[i]["name"].ToString();
            its.FindChild("des").GetComponent<Text>().text = data[i]["des"].ToString();
            its.FindChild("addCj").FindChild("addCj").GetComponent<Text>().text = data[i]["addCj"].ToString();

            Text dcT = its.FindChild("dc").GetComponent<Text>();
            // When cTime is present, the row shows it as the completion time at font size 20.
            if (data[i]["cTime"] != null)
            {
                dcT.text = "达成时间\n" + data[i]["cTime"].ToString();
                dcT.fontSize = 20;
            }
            Image wpImg = its.FindChild("wp").GetComponent<Image>();
            // wpId holds an item id and a count joined by '|', so "1001|3" shows the icon for 1001
            // and the text "×3".
            if (data[i]["wpId"] != null && data[i]["isLwu"] != null && data[i]["isLwu"].ToString() != "1")
            {
                string[] widArr = data[i]["wpId"].ToString().Split('|');
                wpImg.overrideSprite = JhUtils.getWuPiIcon(widArr[0]);
                wpImg.GetComponentInChildren<Text>().text = "×" + widArr[1];
            }
            else
            {
                wpImg.gameObject.SetActive(false);
            }
            Transform btTs = its.FindChild("bt");
            // A row is claimable only when isLwu is present and not "1" and wpId is present;
            // otherwise its button is hidden.
            if (data[i]["isLwu"] == null || data[i]["isLwu"].ToString() == "1" || data[i]["wpId"] == null)
            {
                btTs.gameObject.SetActive(false);
                noLw.Add(its);
            }
            else
            {
                lwCjIt.Add(its);
                // These locals are declared inside the loop, so each button's closure keeps its
                // own row, image and id.
                string cjId = data[i]["id"].ToString();
                btTs.GetComponent<Button>().onClick.AddListener(() =>
                {
                    // Claiming hides the button and the reward icon and moves the row to the
                    // bottom before the server replies.
                    btTs.gameObject.SetActive(false);
                    its.SetAsLastSibling();
                    wpImg.gameObject.SetActive(false);
                    lingQi(cjId);
                });
            }
            // This runs after every row. After the last pass, claimable rows sit at the top in
            // reverse data order and the rest sit at the bottom in data order.
            foreach (Transform its1 in noLw)
            {
                its1.SetAsLastSibling();
            }
            foreach (Transform its2 in lwCjIt)
            {
                its2.SetAsFirstSibling();
            }
        }
    }
    void lingQi(string cjid)
    {
        AppGlobal.UM.loding.showLoding();
        HtppUtil hu = new HtppUtil();
        WWWForm w = new WWWForm();
        w.AddField("id", JHCodeUtil.Encrypt(cjid, AppGlobal.MMKey));
        hu.resultHandler += new HtppUtil.ResultEvent(lingQuChengJiu_resultHandler);
        hu.post(AppGlobal.SERVER_IP + ServerAction.lingQuChengJiu, w);
    }

    void lingQuChengJiu_resultHandler(WWW www, JsonData jd)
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
        AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
        if (jd["state"].ToString() != "1")
        {
            return;
        }
        AppGlobal.UM.playAudio(AppGlobal.UM.audioManager.b_ding, false);
        JHDataTools.addUserWuPin(jd["wupin"]);
    }
}
