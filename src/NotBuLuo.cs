/*
 * Shows the tribe list to a player who is in no tribe and lets them apply to one or create their
 * own. OnEnable calls init to fetch the list, and each row's apply button posts an application for
 * that tribe. zhongzuClick records a race by clicking one of the race objects, and createBl checks
 * the name and that race before posting. On success the new tribe id goes into UM.blId and this
 * panel is swapped for inBuLuo.
 */
using UnityEngine;
using System.Security.Cryptography;
using LitJson;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.SceneManagement;
using System;
using DG.Tweening.Plugins.Core.PathCore;
using DG.Tweening.Plugins.Options;

/// <summary>
///   未加入部落
/// </summary>
public class NotBuluo : MonoBehaviour
{
    #region 变量集

    /// <summary>
    ///  共用的UI方法
    /// </summary>
    private UIUtilManager UM;


    /// <summary>
    ///   部落的父节点
    /// </summary>
    public Transform itemParent;

    /// <summary>
    ///   部落item
    /// </summary>
    public GameObject item;


    /// <summary>
    ///   当前选中的种族父节点
    /// </summary>
    public Transform selectZhongzu;
    /// <summary>
    ///  当前选中的种族
    /// </summary>
    private String currentZhongzu;

    /// <summary>
    /// 部落的名字输入框
    /// </summary>
    public InputField blNameTxt;

    /// <summary>
    /// 有部落的GameObject
    /// </summary>
    public GameObject inBuLuo;


    #endregion

    #region 方法集
    void Awake()
    {
        // Finds the shared UIUtilManager that every request and message below uses; Unity runs
        // this before OnEnable.
        UM = GameObject.Find("MainCameraUM").GetComponent<UIUtilManager>();
    }

    void OnEnable()
    {
        // The list is fetched again on every enable, so it is refreshed each time the panel opens.
        init();
    }

    /// <summary>
    /// 页面所有部落
    /// </summary>
    public void init()
    {
        UM.loding.showLoding();
        HtppUtil ht = new HtppUtil();
        WWWForm wf = new WWWForm();
        ht.resultHandler += buLuoList_resultHandler;
        ht.post(AppGlobal.SERVER_IP + ServerAction.buLuoList, wf);
    }

    void buLuoList_resultHandler(WWW www, JsonData jd)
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

        // Destroy is deferred to the end of the frame, so childCount stays fixed and every old row
        // is removed.
        for (int i = 0; i < itemParent.childCount; i++)
        {
            Destroy(itemParent.GetChild(i).gameObject);
        }

        if (jd["state"].ToString() == "1")
        {
            JsonData json = jd["data"];
            for (int i = 0; i < json.Count; i++)
            {
                GameObject go = Instantiate(item);
                go.transform.SetParent(itemParent, false);
                Text mingciTxt = go.transform.FindChild("mingci").GetComponent<Text>();
                // The mingci column holds the text JhDataInfo.getZhongzu returns for the tribe's
                // zhongzu value.
                mingciTxt.text = JhDataInfo.getZhongzu(json[i]["zhongzu"].ToString());
                Text ncTxt = go.transform.FindChild("val1").GetComponent<Text>();
                ncTxt.text = json[i]["blName"].ToString();
                Text zhiTxt = go.transform.FindChild("val2").GetComponent<Text>();
                zhiTxt.text = json[i]["lv"].ToString();

                // blid and shenqin are per-iteration locals, so each listener applies to its own
                // row's tribe and button.
                string blid = json[i]["id"].ToString();
                Button shenqin = go.transform.FindChild("val3").GetComponent<Button>();
                shenqin.onClick.AddListener(delegate ()
                {
                    // The button hides itself before the request and is not shown again on
                    // failure; only a new init rebuilds the row.
                    shenqin.gameObject.SetActive(false);
                    blClick(blid);
                });
            }
        }
    }

    /// <summary>
    /// 申请部落
    /// </summary>
    private void blClick(string blId)
    {
        UM.loding.showLoding();
        HtppUtil ht = new HtppUtil();
        WWWForm wf = new WWWForm();
        wf.AddField("blId", JHCodeUtil.Encrypt(blId, AppGlobal.MMKey));
        ht.resultHandler += shenQinBl_resultHandler;
        ht.post(AppGlobal.SERVER_IP + ServerAction.shenQingBuLuo, wf);
    }

    void shenQinBl_resultHandler(WWW www, JsonData jd)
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

        // msg is shown for both outcomes, and nothing else changes on success.
        UM.messageRect.showMessage(jd["msg"].ToString());
        if (jd["state"].ToString() != "1")
        {
            return;
        }
    }
    /// <summary>
    ///  选择部落种族
    /// </summary>
    public void zhongzuClick(Transform clickT)
    {
        selectZhongzu.gameObject.SetActive(true);
        // The marker moves to the clicked object's local position. That object's name becomes the
        // race value createBl sends.
        selectZhongzu.localPosition = clickT.localPosition;
        currentZhongzu = clickT.name;
    }

    /// <summary>
    /// 创建部落
    /// </summary>
    public void createBl()
    {
        // The trimmed name is written back to the field and must then be 1 to 6 characters long: "
        // abc " becomes "abc" (3) and passes, while 7 characters fail.
        blNameTxt.text = blNameTxt.text.Trim();
        if (blNameTxt.text.Length <1 || blNameTxt.text.Length>6)
        {
            UM.messageRect.showMessage("部落的名字应该大于1个字符小于6位");
            return;
        }

        // currentZhongzu stays null until a race object has been clicked.
        if (currentZhongzu == null)
        {
            UM.messageRect.showMessage("请选择你部落的种族");
            return;
        }

        UM.loding.showLoding();
        HtppUtil ht = new HtppUtil();
        WWWForm wf = new WWWForm();
        wf.AddField("blName", JHCodeUtil.Encrypt(blNameTxt.text, AppGlobal.MMKey));
        wf.AddField("zhongzu", JHCodeUtil.Encrypt(currentZhongzu, AppGlobal.MMKey));
        ht.resultHandler += createBl_resultHandler;
        ht.post(AppGlobal.SERVER_IP + ServerAction.createBl, wf);
    }

    void createBl_resultHandler(WWW www, JsonData jd)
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

        UM.messageRect.showMessage(jd["msg"].ToString());
        if (jd["state"].ToString() != "1")
        {
            return;
        }

        // The new blId is stored on UM for later tribe requests, the diamond total is updated, and
        // this panel is replaced by inBuLuo.
        UM.blId = jd["blId"].ToString();
        UM.zuanShi.text = jd["zuanshi"].ToString();
        this.gameObject.SetActive(false);
        inBuLuo.SetActive(true);
    }
    #endregion
}
