/*
 * Trims and checks a new nickname, then sends it encrypted to the server. The reply is handled in
 * hu_resultHandler. State "3" hides this panel and opens the shop. State "1" hides the panel,
 * shows the new name and removes one of the item whose id the server returns.
 */
using UnityEngine;
using UnityEngine.UI;
using LitJson;

public class GaiMing : MonoBehaviour
{
    //修改名字输入框
	public InputField newNickName;
    public UIUtilManager UM;
    public ShopManager SM;
	// Use this for initialization
	void Start ()
	{	
	}

    //点击提交
	public void submit ()
	{
		// Length must be 2 to 6 characters inclusive, counted after trimming.
		newNickName.text = newNickName.text.Trim ();
		if (newNickName.text.Length < 2 || newNickName.text.Length > 6) {
			UM.messageRect.showMessage ("你的名字应该大于2个字符小于6位");
			return;
		}
		//判断名字信息是否存在
		string checkStr = JhUtils.checkZString(newNickName.text);
		if(checkStr != null)
		{
		    UM.messageRect.showMessage(checkStr);
		    return;
		}

		// The indicator is closed first thing in hu_resultHandler, whatever the outcome.
		UM.loding.showLoding ();
		HtppUtil htppUtil = new HtppUtil ();
		WWWForm form = new WWWForm ();

		//将昵称加密
		form.AddField("nickName",JHCodeUtil.Encrypt(newNickName.text,AppGlobal.MMKey));

		htppUtil.resultHandler += hu_resultHandler;
		htppUtil.post (AppGlobal.SERVER_IP + ServerAction.updateNickName, form);
	}

    //成功后返回并将昵称改变
	void hu_resultHandler (WWW www, JsonData jd)
	{
		UM.loding.closeLoding ();
		if (www.error != null) {
			UM.messageRect.showMessage ("服务器连接失败,请检查网络");
			return;
		}
		if (jd == null) {
			Debug.Log ("json空的");
			return;
		}
		// The server's msg is shown for every parsed reply, before the state is checked.
		UM.messageRect.showMessage (jd ["msg"].ToString ());

		string state = jd ["state"].ToString ();

		//改名字失败，勿用改名卡导致
		if(state == "3")
		{
		    this.gameObject.SetActive(false);
            SM.showShop(true);
		}

        //改名字成功
		if (state == "1") {
			this.gameObject.SetActive(false);
		    // The trimmed text that was sent is shown.
		    UM.nickName.text = newNickName.text.Trim();
		    // Removes exactly one of the item id given in removeWpId.
		    JHDataTools.removeUserWuPin(jd["removeWpId"].ToString(), 1);
		}
	}
}
