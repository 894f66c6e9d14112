/*
 * Runs the first-time role screen, reached when the login reply has no nickname. selectMon moves
 * the selectLight highlight onto the chosen creature image, dims the previous one and plays its
 * sound. submitNickName validates the trimmed name and posts the encrypted creature index and
 * nickname. On success the reply's monsters are loaded, the scene window opens and the login
 * object is destroyed after two seconds.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using DG.Tweening.Plugins.Options;

public class FirstLogin : MonoBehaviour
{
	public UIUtilManager UM;

	/// <summary>
	/// Starts at 0 to match currentImg in Awake, so submitting without picking sends index 0.
	/// </summary>
	int currentIndexMo = 0;

	public InputField nickNameTxt;
	public RectTransform selectLight;
	public Image[] selectItemGms;

	Image currentImg;
	public GameObject scenceWindow;
	public GameObject loginGm;

	void Awake ()
	{
		UM.playBackMusic (UM.audioManager.bg_login);
		currentImg = selectItemGms [0];
		// Tweens the image to a fixed anchored position over 30 seconds.
		bianfuImg.rectTransform.DOAnchorPos (new Vector2 (-148, 523), 30);
	}

	public Image bianfuImg;

	public AudioClip[] moSounds;

	public void selectMon (int index)
	{
		UM.playAudio (moSounds [index], true);
		currentIndexMo = index;
		selectLight.SetParent (selectItemGms [index].transform, false);
		selectLight.localPosition = new Vector2 (0, 0);
		// The previous image is dimmed before currentImg is reassigned. Picking the same index
		// again dims it and then restores it.
		currentImg.color = new Color (0.32f, 0.32f, 0.32f);
		currentImg = selectItemGms [index];
		selectItemGms [index].color = new Color (1, 1, 1);
	}

	public void submitNickName ()
	{
		nickNameTxt.text = nickNameTxt.text.Trim ();
		// Counts UTF-16 characters after trimming, so names of 2 to 6 characters inclusive pass.
		if (nickNameTxt.text.Length < 2 || nickNameTxt.text.Length > 6) {
			UM.messageRect.showMessage ("勇士，你的名字应该大于2个字符小于6位");
			return;
		}
		string errorMsg = JhUtils.checkZString (nickNameTxt.text);
		if (errorMsg != null) {
			UM.messageRect.showMessage (errorMsg);
			return;
		}
		UM.loding.showLoding ();
		HtppUtil hu = new HtppUtil ();
		WWWForm frm = new WWWForm ();

		//选人种族
		frm.AddField ("selectId", JHCodeUtil.Encrypt (currentIndexMo + "", AppGlobal.MMKey));
		//昵称
		frm.AddField ("nickName", JHCodeUtil.Encrypt (nickNameTxt.text, AppGlobal.MMKey));
		hu.resultHandler += hu_resultHandler;
		hu.post (AppGlobal.SERVER_IP + ServerAction.setNickName, frm);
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
		UM.messageRect.showMessage (jd ["msg"].ToString ());
		if (jd ["state"].ToString () == "1") {
			JHDataTools.initAllMonsters (jd ["mos"]);
			UM.nickName.text = nickNameTxt.text;
			UM.HeadId = jd ["headGid"].ToString ();
			//进欢迎界面
			UM.messageRect.showMessage ("欢迎回来," + UM.nickName.text);
			UM.setActiveForAnim (scenceWindow, true, 0f, true);
			Destroy (loginGm, 2f);
		} 
	}
}
