/*
 * Shows a leaderboard of up to twenty rows for one of several ranking types. Awake builds the rows
 * once from a template. OnEnable and init pick a type, set the title and post the encrypted type
 * to the server. The result handler hides every row, sets the three column headers for the current
 * type, then fills and shows one row per entry in the returned data array. currentType is the
 * state shared between the request and its handler, so headers and value formatting follow the
 * type most recently passed to init.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using LitJson;

public class PaiHangBang : MonoBehaviour
{
    public UIUtilManager UM;

    public Text titleTxt;
    public string currentType;
    public Transform itemParent;
    public GameObject item;
    public Text t1, t3, t2;

    /// <summary>
    /// Rank label and rank icon of each prebuilt row; index i holds rank i+1.
    /// </summary>
    List<Text> ItemRankTexts = new List<Text>();
    List<Image> ItemRankImages = new List<Image>();

	/// <summary>
	/// 初始化
	/// </summary>
    void Awake()
    {
        // Rows are made once here and reused by every later query. The handler addresses them by
        // child index, so their order under itemParent is the rank order.
        for (int i = 0; i < 20; i++)
        {
            GameObject g = Instantiate(item);
            g.transform.SetParent(itemParent, false);
            ItemRankTexts.Add(g.transform.FindChild("mingci").GetComponent<Text>());
            ItemRankImages.Add(g.transform.FindChild("mingciIcon").GetComponent<Image>());
            ItemRankTexts[i].text = ((i + 1)).ToString();
            // The top three ranks (i from 0 to 2) hide the number and show a sprite loaded from
            // Resources; for example, i=0 loads "PaiHang/1". The other ranks show only the number.
            if (i <= 2)
            {
                ItemRankTexts[i].transform.gameObject.SetActive(false);
                string str = string.Format("PaiHang/{0}", i + 1);
                ItemRankImages[i].overrideSprite = Resources.Load<Sprite>(str);
            }
            else
            {
                ItemRankImages[i].transform.gameObject.SetActive(false);
            }
        }
    }

    void OnEnable()
    {
        init("shiwulian");
    }

    /// <summary>
    /// Sets the title for a known type. An unknown type keeps the previous title but is still
    /// stored and requested.
    /// </summary>
    public void init(string type)
    {
        switch(type)
        {
            case "shiwulian":
                titleTxt.text = "食物链";
                break;
            case "jinjichang":
                titleTxt.text = "竞技场";
                break;
            case "paiwei":
                titleTxt.text = "排位";
                break;
            case "buluo":
                titleTxt.text = "部落";
                break;
            case "shengwu":
                titleTxt.text = "生物榜";
                break;
            case "qianceng":
                titleTxt.text = "千层塔";
                break;
            case "chengjiu":
                titleTxt.text = "成就";
                break;
            case "shouHuG":
                titleTxt.text = "守护战争";
                break;
            case "tujian":
                titleTxt.text = "图鉴";
                break;
            case "yiyu":
                titleTxt.text = "异域";
                break;
        }
        // Stored before posting because the handler reads it to choose headers and formatting.
        currentType = type;
        UM.loding.showLoding();
        HtppUtil hu = new HtppUtil();
        WWWForm form = new WWWForm();
        form.AddField("type", JHCodeUtil.Encrypt(type, AppGlobal.MMKey));
        hu.resultHandler += new HtppUtil.ResultEvent(getPaiHangData_resultHandler);
        hu.post(AppGlobal.SERVER_IP + ServerAction.getPaiHangData, form);
    }

    void getPaiHangData_resultHandler(WWW www, JsonData jd)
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
        // Any state other than "1" leaves the rows as they were and shows no message.
        if (jd["state"].ToString() == "1")
        {
            // Every row is hidden first so that a shorter result does not leave rows from the
            // previous query visible.
            for (int i = 0; i < itemParent.childCount; i++)
            {
                itemParent.GetChild(i).gameObject.SetActive(false);
            }
            // Default headers, overwritten below for types that label their columns differently.
            t1.text = "数据";
            t2.text = "玩家昵称";
            t3.text = "-";
            if (currentType == "shengwu")
            {
                t1.text = "怪物昵称";
                t3.text = "评分";
            }
            if (currentType == "paiwei")
            {
                t1.text = "段位";
            }
            if (currentType == "buluo")
            {
                t1.text = "建设度";
                t2.text = "部落名";
                t3.text = "等级";
            }
            if (currentType == "qianceng")
            {
                t1.text = "层数";
                t2.text = "玩家昵称";
                t3.text = "-";
            }
            if (currentType == "tujian")
            {
                t1.text = "图鉴数";
                t2.text = "玩家昵称";
                t3.text = "-";
            }
            if (currentType == "chengjiu")
            {
                t1.text = "成就点";
                t2.text = "玩家昵称";
                t3.text = "-";
            }
            if (currentType == "yiyu")
            {
                t1.text = "击杀";
                t2.text = "玩家昵称";
                t3.text = "-";
            }
            if (currentType == "shouHuG")
            {
                t1.text = "分数";
                t2.text = "玩家昵称";
                t3.text = "-";
            }
            JsonData jt = jd["data"];
            for (int i = 0; i < jt.Count; i++)
            {
                GameObject g = itemParent.GetChild(i).gameObject;
                g.SetActive(true);
                Text t_1 = g.transform.FindChild("mingci").GetComponent<Text>();
                t_1.text = ((i + 1)).ToString();

                Text t_v1 = g.transform.FindChild("val1").GetComponent<Text>();
                if (currentType == "paiwei")
                {
                    // val1 holds rank points, with five divisions per tier. For pk=7 this gives
                    // tierIndex 1 and division 3. From pk=30 on, tierIndex passes 5 and is held at
                    // the last tier while the division keeps counting: pk=30 gives tier 5,
                    // division 6.
                    int pk = int.Parse(jt[i]["val1"].ToString());
                    int tierIndex = pk / 5;
                    int division = pk % 5 + 1;
                    if (tierIndex > 5)
                    {
                        tierIndex = 5;
                        division = pk - 24;
                    }
                    t_v1.text = PaiWei.DUAN_WEIS[tierIndex] + division;

                }
                else
                {
                    t_v1.text = jt[i]["val1"].ToString();
                }

                Text t_v2 = g.transform.FindChild("val2").GetComponent<Text>();
                t_v2.text = jt[i]["val2"].ToString();

                Text t_v3 = g.transform.FindChild("val3").GetComponent<Text>();
                // val3 is optional; when the lookup returns null the column shows "-".
                if (JHJsonUtils.optionJson(jt[i], "val3") != null)
                {
                    if (currentType == "buluo")
                    {
                        // Tribe values are parsed as float and cut to an int, so "3.7" shows 3.
                        int t = (int)(float.Parse(jt[i]["val3"].ToString()));
                        t_v3.text = t.ToString();
                    }
                    else
                    {
                        t_v3.text = jt[i]["val3"].ToString();
                    }
                }
                else
                {
                    t_v3.text = "-";
                }
            }
        }
    }
}
