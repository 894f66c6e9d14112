/*
 * Registers a new account. submit checks the name and password with JhUtils.checkZString, the
 * confirmation match and two regexes, in that order. It then posts the encrypted name, password,
 * channel and a device identifier prefixed with "Su|". On success the credentials are saved under
 * the same PlayerPrefs keys that Login reads, so the login panel it switches back to is prefilled.
 */
using System.Text.RegularExpressions;
using System;
using UnityEngine;
using UnityEngine.UI;

public class Register : MonoBehaviour
{
	public UIUtilManager UM;
	public InputField uname, pwd1, pwd2, actCode;
	public GameObject loginGm, RegGm;
	public LoginInit LI;


	void Start ()
	{
	
	}

	void Update ()
	{
	
	}

	public void submit ()
	{
		string hs = JhUtils.checkZString (uname.text);
		if (hs != null) {
			UM.messageRect.showMessage (hs);
			return;
		}
		hs = JhUtils.checkZString (pwd1.text);
		if (hs != null) {
			UM.messageRect.showMessage (hs);
			return;
		}
		if (pwd1.text != pwd2.text) {
			UM.messageRect.showMessage ("2次密码输入不一致");
			return;
		}
		// Letters and digits only, 1 to 15 characters.
		if (!Regex.IsMatch (uname.text, "^[A-Za-z0-9]{1,15}$")) {
			UM.messageRect.showMessage ("账号只能是字母和数字(2-15位)");
			return;
		}
		// In .NET, \w also matches underscore and non-ASCII letters. Length must be 6 to 15.
		if (!Regex.IsMatch (pwd1.text, "^[\\w]{6,15}$")) {
			UM.messageRect.showMessage ("密码只能是字母或数字(6-15位)");
			return;
		}

		UM.loding.showLoding ();
		HtppUtil hu = new HtppUtil ();
		hu.resultHandler += hu_resultHandler;
		WWWForm frm = new WWWForm ();
		frm.AddField ("uname", JHCodeUtil.Encrypt (uname.text, AppGlobal.RegAndLoginKey));
		frm.AddField ("pwd", JHCodeUtil.Encrypt (pwd1.text, AppGlobal.RegAndLoginKey));
		frm.AddField ("channel", JHCodeUtil.Encrypt (JhSDKUtils.channel, AppGlobal.RegAndLoginKey));
		//手机unique
		frm.AddField ("deviceUnique", JHCodeUtil.Encrypt ("Su|" + SystemInfo.deviceUniqueIdentifier, AppGlobal.RegAndLoginKey));
		hu.post (AppGlobal.SERVER_IP + ServerAction.register, frm);
	}

	void hu_resultHandler (WWW www, LitJson.JsonData jd)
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
		if (jd ["state"].ToString ().Equals ("1")) {
			UM.messageRect.showMessage ("注册成功");
			// The password is stored encrypted with PrefsKey, matching what Login.OnEnable
			// decrypts.
			PlayerPrefs.SetString ("uName", uname.text);
			PlayerPrefs.SetString ("pwd", JHCodeUtil.Encrypt (pwd1.text, AppGlobal.PrefsKey));
			LI.playLodingAudio (false);
			UM.setActiveForAnim (RegGm, false, 0f, true);
			UM.setActiveForAnim (loginGm, true, 0f, true);
		} else {
			// On failure the panel stays open and the server's msg is shown.
			UM.messageRect.showMessage (jd ["msg"].ToString ());
		}

	}

	public void gouMaiCode ()
	{
		Application.OpenURL ("https://shop.example/item.htm?id=0000000000");
	}
}
