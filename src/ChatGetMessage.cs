/*
 * Runs a polled chat panel. Typed text is checked, encrypted and posted. A repeating request
 * fetches messages newer than the highest id seen so far, and each one becomes a row under
 * content. Polling starts when getMsg is run with its first argument true; after that, while
 * isGetMsg is true, each reply to the shared huGetMsg request schedules another getMsg, which
 * waits two seconds, trims old rows and posts again. A message whose text is split by '¤' becomes
 * a link that opens a creature's details through SMI.
 */
using LitJson;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;


public class ChatGetMessage : MonoBehaviour
{
    public UIUtilManager UM;
    public bool isGetMsg;
    public InputField contxt;

    /// <summary>
    /// Highest message id received so far, starting at 0. It is sent encrypted with each poll and
    /// is only ever raised.
    /// </summary>
    private int MessageId;
    public Transform content;
    public CharItem chatItemMe;
    public CharItem chatItemOther;
    public SeeUserInfo SUI;
    public SelectMonsterInfo SMI;
    /// <summary>
    /// Rows in the order they were added, oldest at index 0; getMsg relies on this order when it
    /// removes rows from the front.
    /// </summary>
    List<GameObject> itemList = new List<GameObject>();

    HtppUtil huGetMsg = new HtppUtil();

    void Awake()
    {

        // Subscribed once here, so the shared request object keeps a single handler no matter how
        // many times getMsg posts through it.
        huGetMsg.resultHandler += new HtppUtil.ResultEvent(huGetMsg_resultHandler);
    }

    void OnDisable()
    {

    }
    public void sendMessageJH()
    { 
        // int.Parse throws if the level label is not a plain integer.
        if(int.Parse(UM.level.text) < 10)
        {
            UM.messageRect.showMessage("食物链达到10级才可以发言噢！");
            return;
        } 
        string contentTxt = contxt.text.Trim();
        // The box is cleared before the checks below, so rejected text is also removed from it.
        contxt.text = string.Empty;
        if (contentTxt.Length < 1)
        {
            UM.messageRect.showMessage("请输入聊天内容");
            return;
        }
        // '¤' is the separator that addMeg splits on, so replacing it stops typed text from being
        // read as a creature link.
        contentTxt = contentTxt.Replace('¤', ' ');
        // A non-null result is the message shown to the user, and it stops the send.
        string checkStr = JhUtils.checkZString(contentTxt);
        if (checkStr != null)
        {
            UM.messageRect.showMessage(checkStr);
            return;
        }
        StartCoroutine(ieSend(contentTxt));
    }

    IEnumerator ieSend(string msg)
    {
        sendMsgJh(msg);
        // sendMsgJh has already run in the frame StartCoroutine was called; this yield only ends
        // the coroutine one frame later.
        yield return 0;
    }
    public void sendMsgJh(string contentTxt)
    {
        HtppUtil hu = new HtppUtil();
        WWWForm wf = new WWWForm();
        wf.AddField("content", JHCodeUtil.Encrypt(contentTxt, AppGlobal.MMKey));
        hu.post(AppGlobal.SERVER_IP + ServerAction.sendMessage, wf);
        // Each send uses its own HtppUtil, so its reply goes to sendHu_resultHandler and not to
        // the polling handler.
        hu.resultHandler += new HtppUtil.ResultEvent(sendHu_resultHandler);
    }

    void sendHu_resultHandler(WWW www, JsonData jd)
    { 
        // isOne is true here, so this call only waits two seconds and trims rows; it posts no
        // fetch.
        StartCoroutine(getMsg(false, true));
    }
    public IEnumerator getMsg(bool isGetMgT =false,bool isOne =false)
    {
        if (isGetMgT)
        {
            isGetMsg = isGetMgT;
        }
        else {
            // Passing false, the default, delays the poll by two seconds. Passing true starts at
            // once and sets isGetMsg, so later replies keep polling going.
            yield return new WaitForSeconds(2f);
        }
        // Trim example: with 71 rows the loop marks 71 - 30 = 41 rows from the front, which leaves
        // the 30 newest.
        if (itemList.Count > 70)
        {
            List<GameObject> needDelete = new List<GameObject>();
            for (int i = 0; i < itemList.Count - 30; i++)
            {
                needDelete.Add(itemList[i]);
            }
            for (int i = 0; i < needDelete.Count; i++)
            {
                Destroy(needDelete[i]);
            }
            itemList.RemoveRange(0, needDelete.Count);
        }
        if (!isOne)
        {
            WWWForm huGetMsgWf = new WWWForm();
            huGetMsgWf.AddField("msgId", JHCodeUtil.Encrypt(MessageId.ToString(), AppGlobal.MMKey));
            huGetMsg.post(AppGlobal.SERVER_IP + ServerAction.getMessage, huGetMsgWf);
        }

    }
    void huGetMsg_resultHandler(WWW www,JsonData jd)
    {
        if (isGetMsg)
        {
            // The next poll is scheduled before the error and null checks, so a failed reply still
            // keeps the loop going while isGetMsg is true.
            StartCoroutine(getMsg());
        }
        if (www.error != null)
        {
            
            return;
        }
        else if (jd == null)
        {
            Debug.Log("json空的");
            return;
        }
        JsonData logJD = jd["msgs"];
        // Walks msgs from last to first. Since addMeg moves each new row to the top of content,
        // the entry at index 0 ends up at the top.
        for (int i = logJD.Count - 1; i >= 0; i--)
        {
            string nickName = logJD[i]["nickName"].ToString();
            string contentTxt = logJD[i]["content"].ToString();
            int id = int.Parse(logJD[i]["id"].ToString());
            if (MessageId < id)
            {
                MessageId = id;
            }
            string uid = logJD[i]["uid"].ToString();
            string vip = logJD[i]["vipLevel"].ToString();
            addMeg(nickName, contentTxt, uid, logJD[i]["level"].ToString(), logJD[i]["headGid"].ToString(),vip);
        }

    }

    public void addMeg(string nickName, string contentTxt, string uid, string level, string headGid,string vip)
    {
        CharItem charItem = chatItemOther;
        // Own messages use the chatItemMe prefab, chosen by comparing uid with AppGlobal.USER_ID.
        if (uid == AppGlobal.USER_ID)
        {
            charItem = chatItemMe;
        }
        CharItem item = GameObject.Instantiate(charItem);
        item.transform.SetParent(content, false);
        item.transform.SetAsFirstSibling();
        if (vip != "0")
        {
            item.vipTxt.text = ("VIP" + vip);
            item.vipTxt.gameObject.SetActive(true);
        }
        item.nickName.text = (nickName + ":");
        item.level.text = ("食物链:" + level);
        item.head.overrideSprite = JhUtils.getMonseterIcon(headGid);
        // Local copy captured by the click handler that opens this user's info.
        string suid = uid;
        item.head.GetComponent<Button>().onClick.AddListener(() => {
            SUI.showUsInfo(suid);
        });
        // Example: "¤12¤Name" splits into "", "12" and "Name"; the row shows Name in color, and
        // its button asks for details of 12. With only two parts, the shown name is empty.
        string[] parts = contentTxt.Split('¤');
        if (parts.Length > 1)
        {
            string monsterName = parts.Length > 2 ? parts[2] : string.Empty;
            item.content.text = ("<color=#2800FFFF>" + monsterName + "</color>");
            string mid = parts[1];
            item.btn.onClick.AddListener(() => {
                SMI.getMonsterInfo(mid);
            });
        }
        else
        {
            item.content.text = (contentTxt);
        }
        itemList.Add(item.gameObject);
    }
}
