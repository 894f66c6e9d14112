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

    //好友条目和昵称
    Dictionary<string, CharItem> firendViews = new Dictionary<string, CharItem>();
    Dictionary<string, string> firendNames = new Dictionary<string, string>();
    //显示中的消息条目
    List<GameObject> msgLines = new List<GameObject>();
    //最多显示的消息数
    const int maxLines = 50;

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
            item.btn.onClick.AddListener(() => { openFirendMsg(id); });
            item.head.GetComponent<Button>().onClick.AddListener(() => { UM.SUI.showUsInfo(id); });
        }
        firendNames[fuid] = nickName;
        item.nickName.text = isFriend || UserInfoJH.friends.ContainsKey(fuid) ? nickName : nickName + "(陌生人)";
        item.level.text = "食物链:" + level;
        item.vipTxt.text = "VIP" + vipLevel;
        item.vipTxt.gameObject.SetActive(vipLevel != "0");
        item.head.overrideSprite = JhUtils.getMonseterIcon(headGid);
        //新消息提示,默认不显示
        item.content.text = "新消息";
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
        item.btn.gameObject.SetActive(false);
    }

    /// <summary>
    /// 显示一条好友聊天
    /// </summary>
    public void addMeg(string uid, string nickName, string content, string headGid, string createTime)
    {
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
        if (msgLines.Count > maxLines)
        {
            Destroy(msgLines[0]);
            msgLines.RemoveAt(0);
        }
        return item;
    }

    void clearMsg()
    {
        foreach (GameObject go in msgLines)
        {
            Destroy(go);
        }
        msgLines.Clear();
    }
}
