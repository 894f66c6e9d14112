using System;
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
    //输入框
    public InputField msgInput;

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
    /// 好友列表加一个条目,isFriend 为 false 是发来消息的陌生人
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
        item.nickName.text = isFriend ? nickName : nickName + "(陌生人)";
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
    /// 显示一条系统消息,带物品(wpInfo)的可以点击领取
    /// </summary>
    public void addSysMesg(int index, string msg, string createTime, string wpInfo, string id)
    {
        CharItem item = addLine(sysMsgItem);
        item.nickName.text = "系统:";
        item.content.text = msg;
        item.level.text = createTime;
        bool hasWp = wpInfo != null && wpInfo != string.Empty && wpInfo != "0";
        item.btn.gameObject.SetActive(hasWp);
        if (hasWp)
        {
            string msgId = id;
            item.btn.onClick.AddListener(() => { getMsgWp(msgId, item); });
        }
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

    //给当前好友发消息
    public void sendFirendMsg()
    {
        if (currentFid == "-1")
        {
            UM.messageRect.showMessage("请先选择好友");
            return;
        }
        string content = msgInput.text.Trim();
        if (content.Length < 1)
        {
            UM.messageRect.showMessage("请输入聊天内容");
            return;
        }
        string checkStr = JhUtils.checkZString(content);
        if (checkStr != null)
        {
            UM.messageRect.showMessage(checkStr);
            return;
        }
        msgInput.text = string.Empty;
        string fuid = currentFid;
        HtppUtil hu = new HtppUtil();
        WWWForm frm = new WWWForm();
        frm.AddField("fuid", JHCodeUtil.Encrypt(fuid, AppGlobal.MMKey));
        frm.AddField("content", JHCodeUtil.Encrypt(content, AppGlobal.MMKey));
        hu.resultHandler += (www, jd) => { sendFirendMsg_resultHandler(www, jd, fuid, content); };
        hu.post(AppGlobal.SERVER_IP + ServerAction.sendFirendMsg, frm);
    }

    void sendFirendMsg_resultHandler(WWW www, JsonData jd, string fuid, string content)
    {
        if (!checkResult(www, jd))
        {
            return;
        }
        //发出的消息也存到已读消息里
        JsonData m = new JsonData();
        m["uid"] = AppGlobal.USER_ID;
        m["content"] = content;
        m["headGid"] = UM.HeadId;
        m["createTime"] = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
        if (!oldMsg.ContainsKey(fuid))
        {
            oldMsg.Add(fuid, new List<JsonData>());
        }
        oldMsg[fuid].Add(m);
        if (currentFid == fuid)
        {
            addMeg(AppGlobal.USER_ID, UM.nickName.text, content, UM.HeadId, m["createTime"].ToString());
        }
    }

    //删除当前好友
    public void deFirend()
    {
        if (currentFid == "-1" || !UserInfoJH.friends.ContainsKey(currentFid))
        {
            UM.messageRect.showMessage("请先选择好友");
            return;
        }
        UM.dialogisOK.openDialog("确定删除好友【" + currentNickName + "】?", "删除", "取消", goDeFirend);
    }

    void goDeFirend()
    {
        string fuid = currentFid;
        UM.loding.showLoding();
        HtppUtil hu = new HtppUtil();
        WWWForm frm = new WWWForm();
        frm.AddField("fuid", JHCodeUtil.Encrypt(fuid, AppGlobal.MMKey));
        hu.resultHandler += (www, jd) => { deFirend_resultHandler(www, jd, fuid); };
        hu.post(AppGlobal.SERVER_IP + ServerAction.deFirend, frm);
    }

    void deFirend_resultHandler(WWW www, JsonData jd, string fuid)
    {
        UM.loding.closeLoding();
        if (!checkResult(www, jd))
        {
            return;
        }
        UserInfoJH.friends.Remove(fuid);
        if (firendViews.ContainsKey(fuid))
        {
            Destroy(firendViews[fuid].gameObject);
            firendViews.Remove(fuid);
        }
        hasMsgListGms.Remove(fuid);
        firendNames.Remove(fuid);
        oldMsg.Remove(fuid);
        openSysMsg();
        showMsg(jd);
    }

    //领取系统消息里的物品
    void getMsgWp(string id, CharItem item)
    {
        UM.loding.showLoding();
        HtppUtil hu = new HtppUtil();
        WWWForm frm = new WWWForm();
        frm.AddField("id", JHCodeUtil.Encrypt(id, AppGlobal.MMKey));
        hu.resultHandler += (www, jd) => { getMsgWp_resultHandler(www, jd, id, item); };
        hu.post(AppGlobal.SERVER_IP + ServerAction.getMsgWp, frm);
    }

    void getMsgWp_resultHandler(WWW www, JsonData jd, string id, CharItem item)
    {
        UM.loding.closeLoding();
        if (!checkResult(www, jd))
        {
            return;
        }
        //已领取的不再显示领取按钮
        if (HGM != null)
        {
            foreach (string[] m in HGM.sysMessages)
            {
                if (m[3] == id)
                {
                    m[2] = string.Empty;
                }
            }
        }
        if (item != null)
        {
            item.btn.gameObject.SetActive(false);
        }
        JsonData wps = JHJsonUtils.optionJson(jd, "wps");
        if (wps != null)
        {
            UM.wuPinJLDig.showWuPin(wps);
        }
        else
        {
            showMsg(jd);
        }
    }

    //检查返回,失败时提示
    bool checkResult(WWW www, JsonData jd)
    {
        if (www.error != null)
        {
            UM.messageRect.showMessage("服务器连接失败,请检查网络");
            return false;
        }
        if (jd == null)
        {
            Debug.Log("json空的");
            return false;
        }
        if (jd["state"].ToString() != "1")
        {
            showMsg(jd);
            return false;
        }
        return true;
    }

    void showMsg(JsonData jd)
    {
        string msg = JHJsonUtils.optionString(jd, "msg");
        if (msg != null)
        {
            UM.messageRect.showMessage(msg);
        }
    }
}
