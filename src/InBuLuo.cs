/*
 * Drives the tribe panel for a player who already belongs to a tribe. click switches between six
 * tabs: info, members, building, shop, applications and resource raids. Most tabs post a form
 * through a new HtppUtil and fill their UI in a matching result handler. Every handler closes the
 * loading overlay, then stops on a network error, a null reply or a state other than "1" before
 * reading the reply. Row buttons store the chosen member, applicant or tribe in fields that later
 * dialog actions read, so a row must be clicked before its dialog action has a target. Successful
 * actions often call click again to reload the affected list.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Security.Cryptography;
using LitJson;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.SceneManagement;
using DG.Tweening.Plugins.Core.PathCore;
using DG.Tweening.Plugins.Options;

/// <summary>
///   在部落
/// </summary>
public class InBuLuo : MonoBehaviour
{
    #region 游戏逻辑所需的变量
    /// <summary>
    /// 官职等级
    /// </summary>
    public static readonly string[] zhiweiLevel = { "无", "酋长", "小酋长", "勇者", "村民" };



    /// <summary>
    ///   部落头像
    /// </summary>
    public Image zhongZuIcon;

    /// <summary>
    ///  部落成员GameObject
    /// </summary>
    public GameObject chengyuanGm;

    /// <summary>
    ///  部落建设GameObject
    /// </summary>
    public GameObject jianSheGm;

    /// <summary>
    /// 部落申请GameObject
    /// </summary>
    public GameObject shenQingGm;

    /// <summary>
    ///  部落商店GameObject
    /// </summary>
    public GameObject shopGm;

    /// <summary>
    ///  资源抢夺GameObject
    /// </summary>
    public GameObject ziyuanQiangDuo;

    /// <summary>
    ///  当前页面的GameObject
    /// </summary>
    private GameObject currentGm;

    /// <summary>
    ///  共用的UI方法
    /// </summary>
    private UIUtilManager UM;

    /// <summary>
    ///  部落信息
    /// </summary>
    public Text buLuoInfoTxt;

    /// <summary>
    ///   部落名字text
    /// </summary>
    public Text blNameTxt;

    /// <summary>
    ///  部落成员的父节点
    /// </summary>
    public Transform itemParent;

    /// <summary>
    ///   部落成员item
    /// </summary>
    public GameObject item;

    /// <summary>
    ///   当前部落的uid
    /// </summary>
    private string currentBlUid;


    /// <summary>
    ///  酋长提示的gameObject
    /// </summary>
    public GameObject zhuChuGM;

    /// <summary>
    ///  酋长提示的gameObject的text
    /// </summary>
    public Text zhuChuText;

    /// <summary>
    ///  部落建设数量的gameObject
    /// </summary>
    public GameObject shuLianDuGm;


    /// <summary>
    ///  部落申请的父节点
    /// </summary>
    public Transform addItemParent;

    /// <summary>
    ///   部落申请的item
    /// </summary>
    public GameObject shenQingItem;

    /// <summary>
    ///  部落申请对话框
    /// </summary>
    public GameObject shenQingDig;

    /// <summary>
    ///  部落申请对话框的text
    /// </summary>
    public Text shenQingItemTitle;

    /// <summary>
    ///  当前选中的申请者的uid
    /// </summary>
    private string currentShenQinUid;

    /// <summary>
    ///  当前选中申请 的部落的uid
    /// </summary>
    private string currentBlId;

    /// <summary>
    ///   当前建设的类型
    /// </summary>
    private int currentJianSheType;

    /// <summary>
    ///  是否是转让酋长之位
    /// </summary>
    private bool isZhuanQiuZHang;


    /// <summary>
    ///   任命的p1
    /// </summary>
    public GameObject renMingP1;

    /// <summary>
    ///  任命的p2
    /// </summary>
    public GameObject renMingP2;


    /// <summary>
    ///   当前可用的个人贡献度
    /// </summary>
    public Text currentGongXianTxt;

    /// <summary>
    ///   部落资源父节点
    /// </summary>
    public Transform qiangduoItemParent;

    /// <summary>
    ///   部落资源抢夺item
    /// </summary>
    public GameObject qiangduoItem;

    /// <summary>
    ///   部落资源抢夺的title
    /// </summary>
    public Text blQiangTitleTxt;


    #endregion


    #region 方法集
    /// <summary>
    /// Looks up the shared UIUtilManager on the object named MainCameraUM. Every request, overlay
    /// and message below goes through UM, and Unity runs Awake before OnEnable uses it.
    /// </summary>
    void Awake()
    {
        UM = GameObject.Find("MainCameraUM").GetComponent<UIUtilManager>();
    }
    /// <summary>
    /// currentGm starts null, so it is pointed at the info panel before click(0) deactivates it.
    /// Each enable reopens on the info tab and fetches the tribe info again.
    /// </summary>
    void OnEnable()
    {
        currentGm = buLuoInfoTxt.gameObject;
        click(0);
    }

    /// <summary>
    /// 点击
    /// </summary>
    /// <param name="typeId">0部落信息,1部落成员,2建设,3商店,4申请,5资源争夺</param>
    public void click(int typeId)
    {
        // Each case hides the panel in currentGm, records and shows the new one, then starts that
        // tab's request if it has one. Building (2) only shows its panel, and a typeId outside 0–5
        // changes nothing.
        switch (typeId)
        {
            case 0:
                currentGm.SetActive(false);
                currentGm = buLuoInfoTxt.gameObject;
                currentGm.SetActive(true);
                getBuLuoInFo();
                break;
            case 1:
                currentGm.SetActive(false);
                currentGm = chengyuanGm;
                currentGm.SetActive(true);
                getBuLuoChengYuan();
                break;
            case 2:
                currentGm.SetActive(false);
                currentGm = jianSheGm;
                currentGm.SetActive(true);
                break;
            case 3:
                currentGm.SetActive(false);
                currentGm = shopGm;
                currentGm.SetActive(true); //3商店,

                // Opening the shop tab refreshes the available contribution shown in
                // currentGongXianTxt.
                selectCanGongXian();
                break;
            case 4:
                currentGm.SetActive(false);
                currentGm = shenQingGm;
                currentGm.SetActive(true);
                getShenQing();
                break;
            case 5:
                currentGm.SetActive(false);
                currentGm = ziyuanQiangDuo;
                currentGm.SetActive(true);
                getQiangDuoList();
                break;


        }
    }

    /// <summary>
    /// Hides whichever tab was last open, so after the next OnEnable only the info panel is
    /// visible.
    /// </summary>
    void OnDisable()
    {
        currentGm.SetActive(false);
    }


    #region 部落详情

    /// <summary>
    /// 获取部落的信息
    /// </summary>
    private void getBuLuoInFo()
    {
        UM.loding.showLoding();
        HtppUtil ht = new HtppUtil();
        WWWForm wf = new WWWForm();
        // Each field sent to the server goes through JHCodeUtil.Encrypt with AppGlobal.MMKey.
        // UM.blId is the player's tribe id; this class sets it to "0" when the player leaves.
        wf.AddField("blId", JHCodeUtil.Encrypt(UM.blId, AppGlobal.MMKey));
        // A fresh HtppUtil per request keeps each reply routed to its own handler.
        ht.resultHandler += buLuoInfo_resultHandler;
        ht.post(AppGlobal.SERVER_IP + ServerAction.buLuoInfo, wf);
    }

    void buLuoInfo_resultHandler(WWW www, JsonData jd)
    {
        // The overlay is closed first so it disappears on every outcome, including the early
        // returns below.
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

        // Any state other than "1" is a refusal: its msg is shown and the UI is left as it was.
        if (jd["state"].ToString() != "1")
        {
            UM.messageRect.showMessage(jd["msg"].ToString());
            return;
        }
        // jiachengArr sits beside data at the top level of the reply, so it is read before jd is
        // replaced by its data object.
        JsonData jiachengArr = jd["jiachengArr"];
        jd = jd["data"];
        //部落：嘎嘎嘎    种族    等级:(1/50)     成员:(2/50)     贡献    威望   战力  
        string zhongzu = JhDataInfo.getZhongzu(jd["zhongzu"].ToString());
        // The race text from JhDataInfo.getZhongzu also names the sprite loaded from
        // Resources/zhongzu.
        zhongZuIcon.overrideSprite = Resources.Load<Sprite>("zhongzu/"+ zhongzu);
        blNameTxt.text = jd["blName"].ToString();
        int blLv = int.Parse(jd["lv"].ToString());
        // The member cap starts at 30 and grows by 10 per level: level 1 gives 30, and level 3
        // gives 30 + 2 × 10 = 50.
        int maxPerson = 30 + ((blLv - 1) * 10);
        float currentJiaChengVals = float.Parse(jiachengArr["vals"].ToString());
        int zhiweiLv = int.Parse(jd["zhiweiLv"].ToString());
        // The bonus is the level times the per-level value, and zhiweiLv 1 or 2 adds one more
        // share. With vals 0.5 at level 3, zhiweiLv 3 shows 1.5 and zhiweiLv 1 shows 2.
        float jiachengVal = blLv * currentJiaChengVals;
        if (zhiweiLv == 1 || zhiweiLv == 2)
        {
            jiachengVal += currentJiaChengVals;
        }
        buLuoInfoTxt.text = "部落：" + jd["blName"]
            + "\n酋长:" + jd["nickName"]
            + "\n种族:" + zhongzu
            + "\n等级:" + blLv + "(" + jd["exp"] + "/" + jd["needExp"] + ")"
            + "\n成员数量:" + jd["ct"] + "/" + maxPerson
            + "\n当前加成：" + jiachengArr["name"] + "+" +jiachengVal+"";
    }

    #endregion



    #region 成员集合

    /// <summary>
    /// 获取部落的成员
    /// </summary>
    private void getBuLuoChengYuan()
    {
        UM.loding.showLoding();
        HtppUtil ht = new HtppUtil();
        WWWForm wf = new WWWForm();
        wf.AddField("blId", JHCodeUtil.Encrypt(UM.blId, AppGlobal.MMKey));
        ht.resultHandler += buLuoChengYuan_resultHandler;
        ht.post(AppGlobal.SERVER_IP + ServerAction.buLuoChengYuan, wf);
    }

    void buLuoChengYuan_resultHandler(WWW www, JsonData jd)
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

        // Destroy takes effect at the end of the frame, so childCount stays fixed during this loop
        // and every old row is removed. Until then the new rows sit alongside the old ones.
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
                mingciTxt.text = json[i]["level"].ToString();
                Text ncTxt = go.transform.FindChild("val1").GetComponent<Text>();
                string ncName = json[i]["nickName"].ToString();
                ncTxt.text = ncName;
                // zhiweiLv indexes zhiweiLevel, so the server value must be 0 to 4; any other
                // value throws.
                string zhiWeiTxt = zhiweiLevel[int.Parse(json[i]["zhiweiLv"].ToString())];
                Text zhiTxt = go.transform.FindChild("val2").GetComponent<Text>();
                zhiTxt.text = zhiWeiTxt;
                Text gongxianTxt = go.transform.FindChild("val3").GetComponent<Text>();
                gongxianTxt.text = json[i]["gongxian"].ToString();
                Text zhouGongxianTxt = go.transform.FindChild("val4").GetComponent<Text>();
                zhouGongxianTxt.text = json[i]["zhouGongXian"].ToString();

                // uid and ncName are declared inside the loop, so each row's listener captures its
                // own member rather than the last one.
                string uid = json[i]["uid"].ToString();
                go.GetComponent<Button>().onClick.AddListener(delegate ()
                {
                    // The chosen member is kept in currentBlUid for tiChuBuLuo, renMing and
                    // chengyuanInfoClcik, and the popup opens titled with the member's nickname.
                    currentBlUid = uid;

                    zhuChuText.text = ncName;

                    UM.setActiveForAnim(zhuChuGM, true);

                });
            }
        }

    }

    /// <summary>
    /// 提出部落
    /// </summary>
    public void tiChuBuLuo()
    {
        // The popup closes before the check, so it also closes when nothing was chosen.
        // currentBlUid stays null until a member row has been clicked.
        UM.setActiveForAnim(zhuChuGM, false);
        if (currentBlUid == null)
        {
            UM.messageRect.showMessage("你还未选择");
            return;
        }
        UM.loding.showLoding();
        HtppUtil ht = new HtppUtil();
        WWWForm wf = new WWWForm();
        wf.AddField("tiChuUid", JHCodeUtil.Encrypt(currentBlUid, AppGlobal.MMKey));
        ht.resultHandler += tiChuBuLuo_resultHandler;
        ht.post(AppGlobal.SERVER_IP + ServerAction.tiChuBuLuo, wf);
    }

    void tiChuBuLuo_resultHandler(WWW www, JsonData jd)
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

        // Unlike the list handlers, msg is shown on both success and failure here.
        UM.messageRect.showMessage(jd["msg"].ToString());
        if (jd["state"].ToString() != "1")
        {
            return;
        }

        zhuChuGM.SetActive(false);
        // Reloads the member list so it reflects the removal.
        click(1);
    }



    #endregion

    #region 部落建设

    /// <summary>
    /// 建设按钮
    /// </summary>
    /// <param name="jianSheType">建设类型</param>
    public void jianShe(int jianSheType)
    {
        // Keeps the building type for goJianShe, which is triggered from the shuLianDuGm panel
        // opened here.
        currentJianSheType = jianSheType;
        UM.setActiveForAnim(shuLianDuGm, true);
    }




    /// <summary>
    /// 开始建设
    /// </summary>
    public void goJianShe(string zhongzu)
    {
        // Only type 0 closes the panel before sending; for other types it stays open after the
        // request.
        if (currentJianSheType == 0)
        {
            UM.setActiveForAnim(shuLianDuGm, false);
        }
        UM.loding.showLoding();
        HtppUtil ht = new HtppUtil();
        WWWForm wf = new WWWForm();
        // The stored type and the race passed in by the caller are both sent, each encrypted like
        // the other fields.
        wf.AddField("jianSheType", JHCodeUtil.Encrypt(currentJianSheType.ToString(), AppGlobal.MMKey));
        wf.AddField("zhongzu", JHCodeUtil.Encrypt(zhongzu, AppGlobal.MMKey));
        ht.resultHandler += jianShe_resultHandler;
        ht.post(AppGlobal.SERVER_IP + ServerAction.jianShe, wf);
    }

    void jianShe_resultHandler(WWW www, JsonData jd)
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
        // On success the reply's gold and diamond totals replace the shared texts, and shulianArr
        // replaces UserInfoJH.ShuLianDus.
        UM.jinBi.text = jd["jinbi"].ToString();
        UM.zuanShi.text = jd["zuanshi"].ToString();
        UserInfoJH.ShuLianDus = jd["shulianArr"];
    }

    #endregion

    #region 申请列表

    /// <summary>
    /// 获取部落的申请列表
    /// </summary>
    private void getShenQing()
    {
        UM.loding.showLoding();
        HtppUtil ht = new HtppUtil();
        WWWForm wf = new WWWForm();
        wf.AddField("blId", JHCodeUtil.Encrypt(UM.blId, AppGlobal.MMKey));
        ht.resultHandler += buLuoShenQing_resultHandler;
        ht.post(AppGlobal.SERVER_IP + ServerAction.buLuoShenQing, wf);
    }

    void buLuoShenQing_resultHandler(WWW www, JsonData jd)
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
        // Same deferred-Destroy clearing as the member list, here under addItemParent.
        for (int i = 0; i < addItemParent.childCount; i++)
        {
            Destroy(addItemParent.GetChild(i).gameObject);
        }

        if (jd["state"].ToString() == "1")
        {
            JsonData json = jd["data"];
            for (int i = 0; i < json.Count; i++)
            {
                GameObject go = Instantiate(shenQingItem);
                go.transform.SetParent(addItemParent, false);
                Text mingciTxt = go.transform.FindChild("mingci").GetComponent<Text>();
                mingciTxt.text = json[i]["level"].ToString();
                Text ncTxt = go.transform.FindChild("val1").GetComponent<Text>();
                string ncName = json[i]["nickName"].ToString();
                ncTxt.text = ncName;
                string viplv = json[i]["vipLevel"].ToString();
                Text vipTxt = go.transform.FindChild("val2").GetComponent<Text>();
                vipTxt.text = viplv;
                Text mingWangTxt = go.transform.FindChild("val3").GetComponent<Text>();
                mingWangTxt.text = json[i]["mingWang"].ToString();
                string uid = json[i]["uid"].ToString();
                // The row's blid is sent back by optShenQing together with the applicant's uid.
                string blid = json[i]["blid"].ToString();
                // The listener captures this row's uid, blid and nickname, stores them for
                // optShenQing, and opens the decision dialog titled with the applicant's name.
                go.GetComponent<Button>().onClick.AddListener(delegate ()
                {
                    currentShenQinUid = uid;
                    currentBlId = blid;
                    shenQingItemTitle.text = ncName;
                    UM.setActiveForAnim(shenQingDig, true);

                });
            }
        }

    }


    /// <summary>
    /// 申请狂确定与取消的按钮
    /// </summary>
    /// <param name="opType">0取消,1确定</param>
    public void optShenQing(int opType)
    {
        // The dialog closes first, then both the applicant and the tribe must have been set by a
        // row click. opType (0 or 1) is sent unchanged.
        UM.setActiveForAnim(shenQingDig, false);
        if (currentShenQinUid == null || currentBlId == null)
        {
            UM.messageRect.showMessage("你还未选择");
            return;
        }
        UM.loding.showLoding();
        HtppUtil ht = new HtppUtil();
        WWWForm wf = new WWWForm();
        wf.AddField("sqUid", JHCodeUtil.Encrypt(currentShenQinUid, AppGlobal.MMKey));
        wf.AddField("blId", JHCodeUtil.Encrypt(currentBlId, AppGlobal.MMKey));
        wf.AddField("opType", JHCodeUtil.Encrypt(opType.ToString(), AppGlobal.MMKey));
        ht.resultHandler += optShenQing_resultHandler;
        ht.post(AppGlobal.SERVER_IP + ServerAction.optShenQing, wf);
    }
    void optShenQing_resultHandler(WWW www, JsonData jd)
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
        // The application list is reloaded after either outcome, so it shows the server's current
        // applications.
        click(4);
        if (jd["state"].ToString() != "1")
        {
            return;
        }
    }
    #endregion





    /// <summary>
    /// 退出部落
    /// </summary>
    private void exitBuLuoClick()
    {
        // exitBuLuo runs only through the confirmation dialog's OK callback.
        UM.dialogisOK.openDialog("确定退出部落？", "确定", "取消", exitBuLuo);
    }
    /// <summary>
    /// 退出部落
    /// </summary>
    public void exitBuLuo()
    {
        UM.loding.showLoding();
        HtppUtil ht = new HtppUtil();
        WWWForm wf = new WWWForm();
        ht.resultHandler += exitBuLuo_resultHandler;
        // The form carries no fields; posting to exitBuLuo is the whole request.
        ht.post(AppGlobal.SERVER_IP + ServerAction.exitBuLuo, wf);
    }

    void exitBuLuo_resultHandler(WWW www, JsonData jd)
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

        // Setting blId to "0" makes BuLuo show its no-tribe panel the next time it is enabled. The
        // grandparent object holding this panel is then destroyed.
        UM.blId = "0";
        Destroy(transform.parent.parent.gameObject);
    }



    /// <summary>
    /// 延迟1.2秒执行
    /// </summary>
    /// <returns></returns>
    IEnumerator wtime()
    {
        // Clears the transfer flag 1.2 seconds after the first transfer click, which ends the
        // window for the confirming second click.
        yield return new WaitForSeconds(1.2f);
        isZhuanQiuZHang = false;

    }
    /// <summary>
    /// 任命 传1 转让，传0任命
    /// </summary>
    public void renMing(int type)
    {
        // Transfer (type 1) needs two clicks. The first sets isZhuanQiuZHang, starts wtime and
        // returns; a second click before wtime clears the flag falls through and sends. Clicks at
        // 0 s and 0.8 s send once, while clicks at 0 s and 1.5 s only warn twice. Type 0 sends at
        // once.
        if (type == 1)
        {
            if (!isZhuanQiuZHang)
            {
                isZhuanQiuZHang = true;
                StartCoroutine(wtime());
                UM.messageRect.showMessage("你确定要转让酋长之位？，在1秒内再次点击以确定");
                return;
            }
        }
        UM.loding.showLoding();
        HtppUtil ht = new HtppUtil();
        WWWForm wf = new WWWForm();
        wf.AddField("type", JHCodeUtil.Encrypt(type.ToString(), AppGlobal.MMKey));
        // The target is the member last clicked in the member list.
        wf.AddField("taUid", JHCodeUtil.Encrypt(currentBlUid, AppGlobal.MMKey));
        ht.resultHandler += renMingBuLuo_resultHandler;
        ht.post(AppGlobal.SERVER_IP + ServerAction.renMingBuLuo, wf);
    }

    void renMingBuLuo_resultHandler(WWW www, JsonData jd)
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
        // On success the appointment popup is hidden and reset to renMingP1 shown and renMingP2
        // hidden. The member list is then reloaded to show the new ranks.
        renMingP2.transform.parent.gameObject.SetActive(false);
        renMingP1.SetActive(true);
        renMingP2.SetActive(false);
        click(1);
    }

    /// <summary>
    /// 查询当前可用的贡献度
    /// </summary>
    public void selectCanGongXian()
    {
        UM.loding.showLoding();
        HtppUtil ht = new HtppUtil();
        WWWForm wf = new WWWForm();
        ht.resultHandler += selectCanGongXian_resultHandler;
        ht.post(AppGlobal.SERVER_IP + ServerAction.selectCanGongXian, wf);
    }

    void selectCanGongXian_resultHandler(WWW www, JsonData jd)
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

        // Only the contribution text changes; failures show msg instead.
        currentGongXianTxt.text = "当前可用贡献度：" + jd["canGongXian"].ToString();
    }

    /// <summary>
    ///  购买物品
    /// </summary>
    /// <param name="type"></param>
    public void buyGoods(int type)
    {
        UM.loding.showLoding();
        HtppUtil ht = new HtppUtil();
        WWWForm wf = new WWWForm();
        wf.AddField("type", JHCodeUtil.Encrypt(type.ToString(), AppGlobal.MMKey));
        ht.resultHandler += buyGoods_resultHandler;
        ht.post(AppGlobal.SERVER_IP + ServerAction.buyGoods, wf);
    }

    void buyGoods_resultHandler(WWW www, JsonData jd)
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

        // The reply is handed to JHDataTools.addUserWuPin before the sound plays. Its gongxian
        // value replaces the shown contribution.
        JHDataTools.addUserWuPin(jd);

        UM.playAudio(UM.audioManager.b_god, false);
        currentGongXianTxt.text = "当前可用贡献度：" + jd["gongxian"].ToString();
    }


    /// <summary>
    ///   资源抢夺
    /// </summary>
    public void getQiangDuoList()
    {
        UM.loding.showLoding();
        HtppUtil ht = new HtppUtil();
        WWWForm wf = new WWWForm();
        wf.AddField("blId", JHCodeUtil.Encrypt(UM.blId, AppGlobal.MMKey));
        ht.resultHandler += getQiangDuoList_resultHandler;
        ht.post(AppGlobal.SERVER_IP + ServerAction.getQiangDuoList, wf);
    }

    void getQiangDuoList_resultHandler(WWW www, JsonData jd)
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

        for (int i = 0; i < qiangduoItemParent.childCount; i++)
        {
            Destroy(qiangduoItemParent.GetChild(i).gameObject);
        }

        if (jd["state"].ToString() == "1")
        {
            // The tribe's own resource total comes from the top level of the reply, beside the
            // target rows.
            blQiangTitleTxt.text = "当前部落资源:" + jd["ziyuan"].ToString();
            JsonData json = jd["data"];
            for (int i = 0; i < json.Count; i++)
            {
                GameObject go = Instantiate(qiangduoItem);
                go.transform.SetParent(qiangduoItemParent, false);
                Text ncTxt = go.transform.FindChild("nickName").GetComponent<Text>();

                ncTxt.text = json[i]["nickName"].ToString();
                Text buLuoNameTxt = go.transform.FindChild("val1").GetComponent<Text>();
                buLuoNameTxt.text = json[i]["blName"].ToString();
                Text levelTxt = go.transform.FindChild("val2").GetComponent<Text>();
                levelTxt.text = json[i]["level"].ToString();
                Button toBtn = go.transform.FindChild("val3").GetComponent<Button>();

                // Each row's id is the raid target, captured per iteration and passed to
                // blQiangDuo by that row's button.
                string tuid = json[i]["id"].ToString();
                toBtn.onClick.AddListener(delegate ()
                {
                    blQiangDuo(tuid);
                });
            }
        }

    }

    public void blQiangDuo(string tuid)
    {
        UM.loding.showLoding();
        HtppUtil ht = new HtppUtil();
        WWWForm wf = new WWWForm();
        wf.AddField("tuid", JHCodeUtil.Encrypt(tuid, AppGlobal.MMKey));
        ht.resultHandler += blQiangDuo_resultHandler;
        ht.post(AppGlobal.SERVER_IP + ServerAction.blQiangDuo, wf);
    }

    void blQiangDuo_resultHandler(WWW www, JsonData jd)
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


        // names holds the player's own nickname first and the opponent's second, the order handed
        // to startPK.
        string[] names = { UM.nickName.text, jd["nickName"].ToString() };

        // currentMaoXianLv is set to -1 before the fight. The callback given to startPK fetches
        // the raid list again when it runs.
        UM.PC.currentMaoXianLv = -1;
        UM.PC.startPK(jd, names, delegate ()
        {
            getQiangDuoList();
        }, -1);
        // When shengli is "1", the reward panel JL is shown with the gained contribution in its
        // exp text and the resources in its gold text.
        if (jd["shengli"].ToString() == "1")
        {
            UM.PC.JL.gameObject.SetActive(true);
            UM.PC.JL.expTxt.text = "贡献+" + jd["gongxian"].ToString();
            UM.PC.JL.jinbiTxt.text = "资源+" + jd["ziyuan"].ToString();
        }
        


    }

    /// <summary>
    /// 部落成员 点击信息
    /// </summary>
    public void chengyuanInfoClcik()
    {
        // Passes currentBlUid, the last member row clicked, which is still null if no row has been
        // clicked.
        UM.SUI.showUsInfo(currentBlUid);
    }

    #endregion

}
