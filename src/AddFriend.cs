/*
 * Sends an add-friend request by nickname and, when the server accepts it, records the friend in
 * UserInfoJH.friends and adds an entry to the friends window FC. The input is checked locally
 * first. The nickname is then posted encrypted with AppGlobal.MMKey, and addFirend_resultHandler
 * finishes the work when the reply arrives.
 */
using UnityEngine;
using LitJson;

//加好友
public class AddFriend : MonoBehaviour
{
    //好友窗口
    public FirendsControls FC;

    //按昵称加好友
    public void addFriendForNcikName(string nickName)
    {
        UIUtilManager UM = AppGlobal.UM;
        if (nickName == null || nickName.Trim().Length < 1)
        {
            UM.messageRect.showMessage("请输入好友昵称");
            return;
        }
        if (nickName == UM.nickName.text)
        {
            UM.messageRect.showMessage("不能添加自己为好友");
            return;
        }
        // The loading cover stays up until addFirend_resultHandler closes it, which it does first,
        // before any of its error checks.
        UM.loding.showLoding();
        HtppUtil hu = new HtppUtil();
        WWWForm frm = new WWWForm();
        frm.AddField("nickName", JHCodeUtil.Encrypt(nickName.Trim(), AppGlobal.MMKey));
        hu.resultHandler += addFirend_resultHandler;
        hu.post(AppGlobal.SERVER_IP + ServerAction.addFirend, frm);
    }

    void addFirend_resultHandler(WWW www, JsonData jd)
    {
        UIUtilManager UM = AppGlobal.UM;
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
        // Only state "1" adds the friend. For any state, a "msg" field in the reply is still shown
        // afterwards, so a refusal reaches the player through the same path.
        if (jd["state"].ToString() == "1")
        {
            //返回新好友信息就加入好友列表 {id, nickName, headGid, level, vipLevel}
            JsonData fr = JHJsonUtils.optionJson(jd, "firend");
            if (fr != null)
            {
                string id = fr["id"].ToString();
                FriendInfo info = new FriendInfo()
                {
                    userId = id,
                    nickName = fr["nickName"].ToString(),
                    headId = fr["headGid"].ToString(),
                    level = fr["level"].ToString(),
                    vipLevel = fr["vipLevel"].ToString(),
                    isFriend = true
                };
                // Indexer assignment means an id already in the friends data is overwritten
                // instead of throwing. addFirendView likewise reuses an existing entry for that
                // id.
                UserInfoJH.friends[id] = info;
                FC.addFirendView(id, info.nickName, info.headId, info.level, info.vipLevel, true);
            }
        }
        string msg = JHJsonUtils.optionString(jd, "msg");
        if (msg != null)
        {
            UM.messageRect.showMessage(msg);
        }
    }
}
