/*
 * Friends window: it lists friends and strangers who sent messages, shows either the system
 * messages or one chat at a time, and posts chat and reward-claim requests. On enable it adds
 * entries for friends in UserInfoJH.friends that have none yet, and reopens the system tab if that
 * was current. Opening a chat moves that friend's unread messages from HGM.msgNewList into oldMsg
 * and redraws from oldMsg. Sent messages are appended to oldMsg locally at once. Rows are tracked
 * in msgLines, capped at maxLines and cleared whenever the view switches.
 */
using System.Collections.Generic;
using LitJson;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 好友窗口:左边是系统消息页签和好友列表,右边是当前打开的聊天。
/// HttpGetMsg 轮询到的消息:系统消息在系统页签打开时直接显示;当前聊天好友的消息直接显示;
/// 其他好友的未读消息留在 HttpGetMsg.msgNewList,该好友条目移到列表最上面并亮起提示。
/// </summary>
public class FirendsControls : MonoBehaviour
{
    public UIUtilManager UM;
    //消息轮询(系统消息列表和未读好友消息)
    public HttpGetMsg HGM;
    //当前聊天的好友id,"-1"是系统消息
    public string currentFid = "-1";
    //当前聊天的好友昵称
    public string currentNickName;
    //主界面好友按钮上的新消息提示
    public GameObject noftyButGm;
    //系统消息页签上的新消息提示
    public Image sysTishi;
    //系统消息页签按钮
    public Button sysTabBt;
    //已读的好友消息 好友id -> 消息
    public Dictionary<string, List<JsonData>> oldMsg = new Dictionary<string, List<JsonData>>();
    //好友条目上的新消息提示 好友id -> 提示(它的parent是好友条目)
    public Dictionary<string, Text> hasMsgListGms = new Dictionary<string, Text>();
    //好友列表(第0个是系统消息页签)
    public Transform firendContent;
    //好友条目模板
    public CharItem firendItem;
    //消息列表
    public Transform msgContent;
    //消息模板:自己的,好友的,系统的
    public CharItem msgItemMe;
    public CharItem msgItemOther;
    public CharItem sysMsgItem;
    //当前聊天标题
    public Text titleTxt;
    //回复好友的输入框
    public InputField contxt;

    //好友条目和昵称
    Dictionary<string, CharItem> firendViews = new Dictionary<string, CharItem>();
    Dictionary<string, string> firendNames = new Dictionary<string, string>();
    //显示中的消息条目
    List<GameObject> msgLines = new List<GameObject>();
    //最多显示的消息数
    const int maxLines = 50;

    /// <summary>
    /// UM may already be set on the component; otherwise the global one is used.
    /// </summary>
    void Awake()
    {
        if (UM == null)
        {
            UM = AppGlobal.UM;
        }
        if (sysTabBt != null)
        {
            sysTabBt.onClick.AddListener(openSysMsg);
        }
    }

    void OnEnable()
    {
        // Opening the window clears the new-message hint on the main window's button.
        noftyButGm.SetActive(false);
        initFirends();
        if (currentFid == "-1")
        {
            openSysMsg();
        }
    }

    //把好友数据里还没有条目的好友加到列表
    void initFirends()
    {
        foreach (FriendInfo fi in UserInfoJH.friends.Values)
        {
            // hasMsgListGms serves as the set of ids that already have an entry, since
            // addFirendView fills it for every entry it builds or refreshes.
            if (!hasMsgListGms.ContainsKey(fi.userId))
            {
                addFirendView(fi.userId, fi.nickName, fi.headId, fi.level, fi.vipLevel, fi.isFriend);
            }
        }
    }

    /// <summary>
    /// 好友列表加一个条目,isFriend 为 false 且不在好友数据里的是发来消息的陌生人
    /// </summary>
    public void addFirendView(string fuid, string nickName, string headGid, string level, string vipLevel, bool isFriend)
    {
        // An existing entry is reused, so a second call for the same id only refreshes its texts
        // and icon. The click listeners are attached only when the entry is created.
        CharItem item;
        if (firendViews.ContainsKey(fuid))
        {
            item = firendViews[fuid];
        }
        else
        {
            item = Instantiate(firendItem);
            item.transform.SetParent(firendContent, false);
            item.gameObject.SetActive(true);
            firendViews.Add(fuid, item);
            string id = fuid;
            // The closures capture this id, so each entry opens its own chat or user info.
            item.btn.onClick.AddListener(() => { openFirendMsg(id); });
            item.head.GetComponent<Button>().onClick.AddListener(() => { UM.SUI.showUsInfo(id); });
        }
        firendNames[fuid] = nickName;
        // The nickname is shown plain when isFriend is true or the id is already in the friends
        // data. Otherwise the stranger suffix is appended.
        item.nickName.text = isFriend || UserInfoJH.friends.ContainsKey(fuid) ? nickName : nickName + "(陌生人)";
        item.level.text = "食物链:" + level;
        item.vipTxt.text = "VIP" + vipLevel;
        // The VIP label is hidden when the level is "0".
        item.vipTxt.gameObject.SetActive(vipLevel != "0");
        item.head.overrideSprite = JhUtils.getMonseterIcon(headGid);
        //新消息提示,默认不显示
        item.content.text = "新消息";
        // Refreshing an entry also hides its unread hint.
        item.content.gameObject.SetActive(false);
        hasMsgListGms[fuid] = item.content;
    }

    //打开系统消息
    public void openSysMsg()
    {
        currentFid = "-1";
        currentNickName = string.Empty;
        titleTxt.text = "系统消息";
        sysTishi.gameObject.SetActive(false);
        // The rows are rebuilt from HGM.sysMessages each time. Each entry is an array of message,
        // time, item info and id, in that order, matching addSysMesg's parameters.
        clearMsg();
        if (HGM == null)
        {
            return;
        }
        for (int i = 0; i < HGM.sysMessages.Count; i++)
        {
            string[] m = HGM.sysMessages[i];
            addSysMesg(i, m[0], m[1], m[2], m[3]);
        }
    }

    //打开和某个好友的聊天,未读消息转为已读
    public void openFirendMsg(string fuid)
    {
        currentFid = fuid;
        currentNickName = firendNames.ContainsKey(fuid) ? firendNames[fuid] : string.Empty;
        titleTxt.text = currentNickName;
        // Unread messages are appended after the read ones, keeping arrival order. Removing the
        // key means a later poll starts a new unread list for this friend.
        if (HGM != null && HGM.msgNewList.ContainsKey(fuid))
        {
            if (!oldMsg.ContainsKey(fuid))
            {
                oldMsg.Add(fuid, new List<JsonData>());
            }
            oldMsg[fuid].AddRange(HGM.msgNewList[fuid]);
            HGM.msgNewList.Remove(fuid);
        }
        if (hasMsgListGms.ContainsKey(fuid))
        {
            hasMsgListGms[fuid].gameObject.SetActive(false);
        }
        clearMsg();
        if (oldMsg.ContainsKey(fuid))
        {
            foreach (JsonData m in oldMsg[fuid])
            {
                string uid = m["uid"].ToString();
                // The player's own nickname is used for their messages, the chat partner's for the
                // rest.
                string name = uid == AppGlobal.USER_ID ? UM.nickName.text : currentNickName;
                addMeg(uid, name, m["content"].ToString(), m["headGid"].ToString(), m["createTime"].ToString());
            }
        }
    }

    /// <summary>
    /// 显示一条系统消息
    /// </summary>
    public void addSysMesg(int index, string msg, string createTime, string wpInfo, string id)
    {
        CharItem item = addLine(sysMsgItem);
        item.nickName.text = "系统:";
        item.content.text = msg;
        item.level.text = createTime;
        //带物品的消息显示领取按钮
        item.btn.gameObject.SetActive(!string.IsNullOrEmpty(wpInfo));
        // The listener is added even when the button is hidden. Each row is a new instance, so
        // listeners don't pile up on one button.
        item.btn.onClick.AddListener(() => { getMsgWp(id); });
    }

    //领取系统消息里的物品
    public void getMsgWp(string id)
    {
        UM.loding.showLoding();
        HtppUtil hu = new HtppUtil();
        WWWForm wf = new WWWForm();
        wf.AddField("id", JHCodeUtil.Encrypt(id, AppGlobal.MMKey));
        hu.resultHandler += getMsgWp_resultHandler;
        hu.post(AppGlobal.SERVER_IP + ServerAction.getMsgWp, wf);
    }

    void getMsgWp_resultHandler(WWW www, JsonData jd)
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
        // Any state other than "1" shows the server's message and stops before the reward is
        // handled.
        if (jd["state"].ToString() != "1")
        {
            UM.messageRect.showMessage(jd["msg"].ToString());
            return;
        }
        //奖励弹框同时把物品加到背包
        UM.wuPinJLDig.showWuPin(jd["wps"]);
        //领过的消息不再显示领取按钮
        foreach (string[] m in HGM.sysMessages)
        {
            // The claimed message is found by the id the server echoes back. Clearing its item
            // info (m[2]) makes the next system-tab redraw hide its claim button.
            if (m[3] == jd["id"].ToString())
            {
                m[2] = string.Empty;
            }
        }
        if (currentFid == "-1")
        {
            openSysMsg();
        }
    }

    //给当前聊天的好友发消息(发送按钮)
    public void sendFirendMsg()
    {
        // The box is emptied before validation, so text refused by the checks below is not kept
        // there.
        string contentTxt = contxt.text.Trim();
        contxt.text = string.Empty;
        if (contentTxt.Length < 1)
        {
            UM.messageRect.showMessage("请输入聊天内容");
            return;
        }
        // checkZString returns a notice to show when the text is refused, or null when it may be
        // sent.
        string checkStr = JhUtils.checkZString(contentTxt);
        if (checkStr != null)
        {
            UM.messageRect.showMessage(checkStr);
            return;
        }
        HtppUtil hu = new HtppUtil();
        WWWForm wf = new WWWForm();
        wf.AddField("fuid", JHCodeUtil.Encrypt(currentFid, AppGlobal.MMKey));
        wf.AddField("content", JHCodeUtil.Encrypt(contentTxt, AppGlobal.MMKey));
        hu.resultHandler += sendFirendMsg_resultHandler;
        // The reply is not awaited: the message is shown and stored before it arrives, and a
        // failed send only shows a notice without removing the message.
        hu.post(AppGlobal.SERVER_IP + ServerAction.sendFirendMsg, wf);
        //自己的消息直接显示,并存到该好友的消息里
        JsonData m = new JsonData();
        m["uid"] = AppGlobal.USER_ID;
        m["content"] = contentTxt;
        m["headGid"] = UM.HeadId;
        // The local device clock gives this timestamp, not the server.
        m["createTime"] = System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
        if (!oldMsg.ContainsKey(currentFid))
        {
            oldMsg.Add(currentFid, new List<JsonData>());
        }
        oldMsg[currentFid].Add(m);
        addMeg(AppGlobal.USER_ID, UM.nickName.text, contentTxt, UM.HeadId, m["createTime"].ToString());
    }

    void sendFirendMsg_resultHandler(WWW www, JsonData jd)
    {
        if (www.error != null)
        {
            UM.messageRect.showMessage("服务器连接失败,请检查网络");
            return;
        }
        // A missing JSON body is ignored here without a notice.
        if (jd != null && jd["state"].ToString() != "1")
        {
            UM.messageRect.showMessage(jd["msg"].ToString());
        }
    }

    /// <summary>
    /// 显示一条好友聊天
    /// </summary>
    public void addMeg(string uid, string nickName, string content, string headGid, string createTime)
    {
        // The row template is chosen by the sender: the player's own messages use msgItemMe.
        CharItem item = addLine(uid == AppGlobal.USER_ID ? msgItemMe : msgItemOther);
        item.nickName.text = nickName + ":";
        item.content.text = content;
        item.level.text = createTime;
        item.head.overrideSprite = JhUtils.getMonseterIcon(headGid);
    }

    CharItem addLine(CharItem prefab)
    {
        CharItem item = Instantiate(prefab);
        item.transform.SetParent(msgContent, false);
        item.gameObject.SetActive(true);
        msgLines.Add(item.gameObject);
        // Example: with 50 rows shown, adding a 51st destroys the oldest row, so the count stays
        // at maxLines.
        if (msgLines.Count > maxLines)
        {
            Destroy(msgLines[0]);
            msgLines.RemoveAt(0);
        }
        return item;
    }

    /// <summary>
    /// Called before each view switch, so rows from one chat never mix with another's.
    /// </summary>
    void clearMsg()
    {
        foreach (GameObject go in msgLines)
        {
            Destroy(go);
        }
        msgLines.Clear();
    }
}
