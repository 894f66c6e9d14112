/*
 * Handles account login and loads the whole session. Awake chooses between the built-in form and
 * the channel SDK login, and OnEnable prefills saved credentials. LoginGo saves the credentials
 * and posts them encrypted. On a positive id, sysnInit derives the session keys from the cookie
 * and fills UM and UserInfoJH. It then opens role selection or the main scene.
 */
using System.Security.Policy;
using System;
using UnityEngine;
using UnityEngine.UI;

public class Login : MonoBehaviour
{
	public InputField uname, pwd;
	public UIUtilManager UM;
	public GameObject loginGm;
	public GameObject scenceWindow;
	public SignSystem signSystem;
	public GameObject guanfangLoginGm, quDaoGm;
	public GameObject firstSelectRole;
	public GameObject bgLizi;
	public GameObject shouChongGm;

	void Awake ()
	{

		// The built-in form is forced on every non-Android platform and on the official channel.
		// Otherwise both objects stay as set in the scene.
		if (Application.platform != RuntimePlatform.Android || JhSDKUtils.channel == "官方版") {
			quDaoGm.SetActive (false);
			guanfangLoginGm.SetActive (true);
		}

	}

	public void login ()
	{
		JhSDKUtils.showlogin (this);
	}

	void Update ()
	{
	
	}

	void OnEnable ()
	{
		// Checks only for "pwd". LoginGo and Register always write "uName" alongside it.
		if (PlayerPrefs.HasKey ("pwd")) {
			uname.text = PlayerPrefs.GetString ("uName");
			pwd.text = JHCodeUtil.Decrypt (PlayerPrefs.GetString ("pwd"), AppGlobal.PrefsKey);
		}
	}

	public void LoginGo ()
	{
		if (uname.text.Equals (String.Empty) || pwd.text.Equals (String.Empty)) {
			UM.messageRect.showMessage ("请输入账号密码");
			return;
		}
		PlayerPrefs.SetString ("uName", uname.text);
		PlayerPrefs.SetString ("pwd", JHCodeUtil.Encrypt (pwd.text, AppGlobal.PrefsKey));


		UM.loding.showLoding ();

		HtppUtil hu = new HtppUtil ();
		WWWForm frm = new WWWForm ();
		frm.AddField ("uname", JHCodeUtil.Encrypt (uname.text, AppGlobal.RegAndLoginKey));
		frm.AddField ("pwd", JHCodeUtil.Encrypt (pwd.text, AppGlobal.RegAndLoginKey));
		hu.resultHandler += login_resultHandler;
		hu.post (AppGlobal.SERVER_IP + ServerAction.login, frm);
	}


	public void login_resultHandler (WWW www, LitJson.JsonData jd)
	{
		UM.loding.closeLoding ();
		if (www.error != null) {
			Debug.Log (www.error);
			UM.messageRect.showMessage ("服务器连接失败,请检查网络");
			UM.loding.closeLoding ();
			return;
		} 
		if (jd == null) {
			Debug.Log ("json空的");
			return;
		}
		// int.Parse throws on a non-numeric id. Any id of 0 or less is treated as a wrong
		// password.
		int id = int.Parse (jd ["id"].ToString ());
		if (id > 0) {
			sysnInit (www, jd, id);
		} else {
			UM.messageRect.showMessage ("密码错误");
		}
	}

	void sysnInit (WWW www, LitJson.JsonData jd, int id)
	{
		UM.playBtClickAudio ("hint");
		Destroy (bgLizi);
		AppGlobal.USER_ID = id + "";
		// The cookie is the part of the SET-COOKIE header before the first ';'. MMKey is its last
		// 16 characters, so a shorter cookie makes Substring throw. Every later encrypted request,
		// in Backpacks and FirstLogin, depends on this key.
		string cookie = www.responseHeaders ["SET-COOKIE"].Split (';') [0];
		AppGlobal.COOKIE = cookie;
		AppGlobal.MMKey = cookie.Substring (cookie.Length - 16, 16);
		AppGlobal.TokenKey = JHCodeUtil.Encrypt (AppGlobal.USER_ID, AppGlobal.MMKey);
		UM.jinBi.text = jd ["jinbi"].ToString ();
		UM.zuanShi.text = jd ["zuanshi"].ToString ();
		UM.HeadId = jd ["headGid"].ToString ();
		UM.maxShangZhen = jd ["maxShangZhen"].ToString ();
		UM.blId = jd ["blId"].ToString ();
		//初始化动物技能和本人技能
		JHDataTools.initSkills (jd ["skills"]);
		//初始化用户已有性格
		JHDataTools.initXingGe (jd ["xingGe"]);
		JHDataTools.initUserWupin (jd ["userWupin"]);
		initFirend (jd ["firends"]);
		//初始化熟练度
		UserInfoJH.ShuLianDus = jd ["shuliandu"];
		//签到信息
		signSystem.jd = jd ["signData"];
		//初始化动物信息
		JHDataTools.initAllMonsters (jd ["mos"]);
		//初始化vip等级 描述
		initVipInfo (jd ["vipdes"]);
		//wpIconids
		initWpIconIds (jd ["allWPiconIds"]);

		AppGlobal.usCtime = jd ["createTime"].ToString ();

		if (jd ["isshouchong"] != null) {
			Destroy (shouChongGm);
		}

		UM.level.text = jd ["level"].ToString ();
		UM.maoxianLevel = int.Parse (jd ["maoxianlevel"].ToString ());
		UM.vipLevel = int.Parse (jd ["vipLevel"].ToString ());
		// Parsed as a float and then truncated, so "12.9" becomes 12.
		UM.chongzhiRMB = (int)float.Parse (jd ["rechargeRMB"].ToString ());
		UM.vipText.text = "VIP" + UM.vipLevel;
		UM.mingWang = jd ["mingWang"].ToString ();
		// Derived from the VIP level, for example VIP 3 gives 20 + 3 × 10 = 50.
		UM.maxTiLi = (20 + UM.vipLevel * 10).ToString ();
		UM.TiLi = jd ["tiLi"].ToString ();
		// A missing nickname means a new account, which goes to FirstLogin's role screen instead
		// of the main scene.
		if (jd ["nickName"] == null) {
			//进入角色选人界面
			UM.setActiveForAnim (firstSelectRole, true, 0f, true);
		} else {
			UM.nickName.text = jd ["nickName"].ToString ();
			//进欢迎界面
			UM.messageRect.showMessage ("欢迎回来," + UM.nickName.text);
			UM.setActiveForAnim (scenceWindow, true, 0f, true);
			Destroy (loginGm, 2f);
		}

		JhSDKUtils.updataUserInfo ("loginGameRole");
		UM.loding.closeLoding ();
	}


	/// <summary>
	/// Each of these init methods clears its collection and then uses Add, so a duplicate id in one
	/// reply throws.
	/// </summary>
	void initWpIconIds (LitJson.JsonData jd)
	{
		UserInfoJH.AllWuPinIconIds.Clear ();
		for (int i = 0; i < jd.Count; i++) {
			string wpId = jd [i] ["id"].ToString ();
			string iconId = jd [i] ["iconId"].ToString ();
			UserInfoJH.AllWuPinIconIds.Add (wpId, iconId);
		}

	}

	void initVipInfo (LitJson.JsonData jd)
	{
		UserInfoJH.vipLvInfos.Clear ();
		for (int i = 0; i < jd.Count; i++) {
			int vipLevel = int.Parse (jd [i] ["vipLevel"].ToString ());
			int needRmb = int.Parse (jd [i] ["needRmb"].ToString ());
			string des = jd [i] ["des"].ToString ();
			UserInfoJH.vipLvInfos.Add (vipLevel, new VipLvInfo () {
				des = des,
				needRmb = needRmb,
				vipLevel = vipLevel
			});
		}
	}

	void initFirend (LitJson.JsonData jd)
	{
		UserInfoJH.friends.Clear ();
		for (int i = 0; i < jd.Count; i++) {
			string id = jd [i] ["id"].ToString ();
			string nickName = jd [i] ["nickName"].ToString ();
			string headId = jd [i] ["headGid"].ToString ();
			string level = jd [i] ["level"].ToString ();
			string vipLevel = jd [i] ["vipLevel"].ToString ();
			UserInfoJH.friends.Add (id, new FriendInfo () {
				userId = id,
				nickName = nickName,
				isFriend = true,
				headId = headId,
				level = level,
				vipLevel = vipLevel
			});
		}
	}
}
