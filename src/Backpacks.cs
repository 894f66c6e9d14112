/*
 * Shows the player's inventory as a fixed grid of 64 slots with two tabs: consumables (daoju) and
 * equipment or genes not attached to a creature (zhuangbei). Each time the panel is enabled, a
 * coroutine sorts UserInfoJH.userWupinList into the two dictionaries and fills the slots. Clicking
 * a slot stores the selection in currentUsWpId, currentWpId and zbType and fills the description
 * dialog. The dialog's OK button either sends the user to another panel or posts a use request to
 * the server. Replies to use and sell requests rebuild the grid on whichever tab isDaoju records.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.Events;

public class Backpacks : MonoBehaviour
{
	public GameObject gaiMingGm;
	public UIUtilManager UM;
	public Scrollbar scrollbar;
	public Text desTxtbt, desChuShouBt, desTypt, desDescript, desName, desGod;
	public Image desWpTitleImage;
	public GameObject desDialog;
	public Transform backPackParent;
	public GameObject createMoester, monsterDG;
	public SelectShuLianDu selectShuLianGm;
	public WuPinGmselect wupinItemGm;

	public GameObject daomuGM, fanZhiGm;

	/// <summary>
	/// Slot components created in Awake. Start binds each button by child index, so slot i must be
	/// child i of backPackParent.
	/// </summary>
	WuPinGmselect[] backpacks = new WuPinGmselect[64];

	/// <summary>
	/// currentUsWpId is the key into userWupinList and currentWpId is the item's template id. All
	/// three fields are set only by wuPinClick, and the dialog, sell and reply handlers read them
	/// afterwards.
	/// </summary>
	string currentUsWpId, currentWpId, zbType = "道具";

	public Text zbPinZhiTxt;

	public Sprite wupDefault;

	void Awake ()
	{
		// Awake runs before Start, so all 64 children exist by the time Start wires up their click
		// listeners.
		for (int i = 0; i < 64; i++) {
			WuPinGmselect gm = Instantiate (wupinItemGm);
			backpacks [i] = gm;
			gm.usWpId = null;
			gm.transform.SetParent (backPackParent, false);
		}
	}

	Dictionary<string, WupinData> daoju = new Dictionary<string, WupinData> ();
	Dictionary<string, WupinData> zhuangbei = new Dictionary<string, WupinData> ();

	IEnumerator initBackPacks (bool isOpenDJ = false, bool isScorll = false)
	{
		// Waiting one frame lets a reply handler that started this coroutine finish its
		// removeUserWuPin or addUserWuPin first, so the rebuild reads the updated list.
		yield return null;
		zhuangbei.Clear ();
		daoju.Clear ();
		foreach (WuPinGmselect gm in backpacks) {
			gm.wpNum.gameObject.SetActive (false);
		}
		foreach (WupinData wd in UserInfoJH.userWupinList.Values) {
			// An equipment or gene item whose guaiWuId is not "0" is skipped, so the equipment tab
			// lists only unattached pieces. Every other type goes to the consumables tab.
			if (wd.type == "装备" || wd.type == "基因") {
				if (wd.guaiWuId == "0") {
					zhuangbei.Add (wd.uWpId, wd);
				}
			} else {
				daoju.Add (wd.uWpId, wd);
			}
		}
		if (isOpenDJ) {
			openDaoju ();
		} else {
			openZhuangbei ();
		}
		// A second frame lets the grid layout settle before the scrollbar is moved.
		yield return null;
		if (isScorll) {
			scrollbar.value = 1f;
		}
	}

	/// <summary>
	/// Records the current tab so that server replies rebuild the same tab.
	/// </summary>
	bool isDaoju = true;

	void OnEnable ()
	{
		StartCoroutine (initBackPacks (true, true));
	}

	void OnDisable ()
	{
		zhuangbei.Clear ();
		daoju.Clear ();
	}

	void Start ()
	{
		
		for (int i = 0; i < backPackParent.childCount; i++) {
			Button bt = backPackParent.GetChild (i).GetComponent<Button> ();
			// Copied into a local so each lambda captures its own slot index. Capturing i directly
			// would give every button the final loop value.
			int index = i;
			bt.onClick.AddListener (() => {
				wuPinClick (index);
			});
		}

	}

	/// <summary>
	/// Specific item ids are checked before the zbType branches, so an id rule wins over its type.
	/// Id "10" shares the 盘古石 route. Only items that reach the 道具 branch are sent to the server,
	/// and a type matching no rule only closes the dialog.
	/// </summary>
	public void dialogOkClick ()
	{
		desDialog.SetActive (false);
		if (currentWpId == "2004") {
			UM.messageRect.showMessage ("该道具不能直接使用，请在生物面板点击生物模型，选择换个颜色");
			UM.setActiveForAnim (monsterDG, true, 0, true);
			gameObject.SetActive (false);
			return;
		}
		if (currentWpId == "2003") {
			UM.messageRect.showMessage ("该道具不能直接使用，请在生物面板点击生物模型，选择刷新成长");
			UM.setActiveForAnim (monsterDG, true, 0, true);
			gameObject.SetActive (false);
			return;
		}


		if (currentWpId == "2002") {
			UM.messageRect.showMessage ("该道具不能直接使用，请在生物面板点击生物模型，选择转生");
			UM.setActiveForAnim (monsterDG, true, 0, true);
			gameObject.SetActive (false);
			return;
		}
		// This item keeps the backpack open and only shows the hint.
		if (currentWpId == "2000") {
			UM.messageRect.showMessage ("这个物品充满了神秘力量，只有当碰到与之有缘的生物时才会展现它的效果（野外碰到生物时，可以捕捉）");
			return;
		}
		if (currentWpId == "2001") {
			UM.messageRect.showMessage ("该道具不能直接使用，请在生物面板点击生物模型，选择转换性格");
			UM.setActiveForAnim (monsterDG, true, 0, true);
			gameObject.SetActive (false);
			return;
		}
		if (currentWpId == "9") {
			gameObject.SetActive (false);
			UM.setActiveForAnim (gaiMingGm, true, 0, true);
			return;
		}
		if (currentWpId == "19") {
			UM.setActiveForAnim (daomuGM, true, 0, true);
			gameObject.SetActive (false);
			return;
		}

		if (zbType == "细胞") {
			UM.setActiveForAnim (createMoester, true, 0, true);
			gameObject.SetActive (false);
			return;
		}
		if (zbType == "盘古石" || currentWpId == "10") {
			UM.setActiveForAnim (monsterDG, true, 0, true);
			gameObject.SetActive (false);
			return;
		}
		if (zbType == "孢子") {
			UM.setActiveForAnim (monsterDG, true, 0, true);
			gameObject.SetActive (false);
			UM.messageRect.showMessage ("点击生物模型,打开孢子页面进行植入！");
			return;
		}
		if (currentWpId == "15") {
			UM.setActiveForAnim (createMoester, true, 0, true);
			UM.setActiveForAnim (fanZhiGm, true, 0, true);
			gameObject.SetActive (false);
			return;
		}
		if (currentWpId == "14") {
			selectShuLianGm.openSelect (currentUsWpId);
			return;
		}
		if (currentWpId == "1005") {
			
			selectShuLianGm.openSelect (currentUsWpId, 1);
			return;
		}

		if (zbType == "道具") {
			HtppUtil hu = new HtppUtil ();
			WWWForm frm = new WWWForm ();
			// Encrypted with the session key that Login derives from the cookie, so it needs a
			// completed login first.
			frm.AddField ("uwpId", JHCodeUtil.Encrypt (currentUsWpId, AppGlobal.MMKey));
			hu.resultHandler += hu_resultHandler;
			hu.post (AppGlobal.SERVER_IP + ServerAction.useWuPin, frm);
			UM.loding.showLoding ();
		}
		if (zbType == "装备" || zbType == "基因") {
			UM.setActiveForAnim (monsterDG, true, 0, true);
			gameObject.SetActive (false);
			//穿装备
		}
	}

	/// <summary>
	/// Always rebuilds the grid once the request has reached the server, even when state is not
	/// positive.
	/// </summary>
	public void hu_resultHandler (WWW www, LitJson.JsonData jd)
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
		int state = JHJsonUtils.optionInt (jd, "state");
		UM.messageRect.showMessage (jd ["msg"].ToString ());
		if (isDaoju) {
			StartCoroutine (initBackPacks (true, false));
		} else {
			StartCoroutine (initBackPacks (false, false));
		}
		// A positive state means the item was used: rCount units are removed locally. The state
		// value then picks the one counter to refresh from the reply. Any other positive state
		// falls through to adding a new monster when newMos is present.
		if (state > 0) {
			int rCount = JHJsonUtils.optionInt (jd, "rCount");
			JHDataTools.removeUserWuPin (currentUsWpId, rCount);
			if (state == 12 || state == 1004) { //体力
				UM.TiLi = jd ["tiLi"].ToString ();
				return;
			} else if (state == 13) {
				UM.playAudio (UM.audioManager.b_god, false);
				UM.jinBi.text = jd ["jinbi"].ToString ();
				return;
			} else if (state == 1006) {//钻石
				UM.zuanShi.text = jd ["zuanshi"].ToString ();
				return;
			} else if (state == 14 ) {//熟练度
				UserInfoJH.ShuLianDus = jd ["shulianArr"];
				return;
			} else if (state == 1007) {
				JHDataTools.addUserWuPin (jd ["wpData"]);
				UM.zuanShi.text = jd ["zuanshi"].ToString ();
				return;
			} else if (state == 1008) {//经验用品
				JHDataTools.updateMonExp (jd ["newMos"]);
				return;
			}
			LitJson.JsonData newMosJd = JHJsonUtils.optionJson (jd, "newMos");
			if (newMosJd != null) {
				JHDataTools.addUsMonster (newMosJd);
			}
		}


	}

	public void wuPinClick (int index)
	{
		currentUsWpId = backpacks [index].usWpId;
		// Slots past the last item have usWpId null, so clicking them does nothing.
		if (currentUsWpId == null) {
			Debug.Log ("该位置没有物品");
			return;
		}
		WupinData wpData = UserInfoJH.userWupinList [backpacks [index].usWpId];

		zbType = wpData.type;
		currentWpId = wpData.wpId;
		string shuxin = JHDataTools.getZhuangBeiShuXing (wpData);
		string equippedSuffix = string.Empty;
		if (wpData.guaiWuId != "0") {
			equippedSuffix = "(已装备)";
		}
		desName.text = wpData.name + equippedSuffix;

		if (wpData.gouMaiGod == 0) {
			desGod.text = "购价:-";
		} else {
			desGod.text = "购价:" + wpData.gouMaiGod;
		}
		zbPinZhiTxt.text = JhDataInfo.getZhuangBeiPinJi (wpData.wpLevel);
		desTypt.text = "类型:" + wpData.type;

		desDescript.text = wpData.description + "\n<color=#0EFF00FF>" + shuxin + "</color>";
		if (wpData.type == "盘古石") {
			// The skills string must contain at least two '|'-separated fields. The second field
			// is the key into UserInfoJH.Skills.
			string skillId = wpData.skils.Split ('|') [1];
			string race = UserInfoJH.Skills [skillId].race;
			desDescript.text += "(" + race + ")\n" + UserInfoJH.Skills [skillId].description;
		}
		// Reuses the sprite already shown in the clicked slot's wuPinIcon child, so no second icon
		// lookup is needed.
		desWpTitleImage.overrideSprite = backPackParent.GetChild (index).FindChild ("wuPinIcon").GetComponent<Image> ().sprite;
		desDialog.SetActive (true);
	}

	public void openDaoju ()
	{
		desTxtbt.text = "使用";
		isDaoju = true;
		for (int i = 0; i < 64; i++) {
			// Stops at the first slot already showing wupDefault. This relies on filled slots
			// always forming a run from slot 0, which both fill loops produce.
			if (backpacks [i].wpBt.image.sprite != wupDefault) {
				backpacks [i].wpBt.image.sprite = wupDefault;
			} else {
				break;
			}
			backpacks [i].wpNum.gameObject.SetActive (false);
			backpacks [i].usWpId = null;
		}
		int index = 0;
		foreach (WupinData wd in daoju.Values) {
			// Items beyond 64 are not shown.
			if (index >= 64) {
				break;
			}
			backpacks [index].wpBt.image.sprite = JhUtils.getWuPiIcon (wd.wpId);
			backpacks [index].usWpId = wd.uWpId;
			// The count label is shown only for stacks of more than one. initBackPacks has already
			// hidden every label.
			if (wd.count > 1) {
				backpacks [index].wpNum.text = wd.count.ToString ();
				backpacks [index].wpNum.gameObject.SetActive (true);
			}
			index++;
		}
	}

	public void openZhuangbei ()
	{
		isDaoju = false;
		desTxtbt.text = "装备";
		// Unlike openDaoju, this clears all 64 slots without stopping early.
		for (int i = 0; i < 64; i++) {
			if (backpacks [i].wpBt.image.sprite != wupDefault) {
				backpacks [i].wpBt.image.sprite = wupDefault;
			}
			backpacks [i].wpNum.gameObject.SetActive (false);
			backpacks [i].usWpId = null;
		}

		int index = 0;
		foreach (WupinData wd in zhuangbei.Values) {
			if (index >= 64) {
				break;
			}
			backpacks [index].wpBt.image.sprite = JhUtils.getWuPiIcon (wd.wpId);
			backpacks [index].usWpId = wd.uWpId;
			if (wd.count > 1) {
				backpacks [index].wpNum.text = wd.count.ToString ();
				backpacks [index].wpNum.gameObject.SetActive (true);
			}
			index++;
		}
	}

	//点击出售
	public void chushou ()
	{

		// The dictionary indexer throws if the selected item is no longer in the list. Items with
		// wpLevel above 3 need confirmation, and goChuShou is passed as the confirm callback.
		if (UserInfoJH.userWupinList [currentUsWpId].wpLevel > 3) {
			UM.dialogisOK.openDialog ("该物品极其珍贵，确定卖出？", "卖出", "取消", goChuShou);
		} else {
			goChuShou ();
		}
	}

	void goChuShou ()
	{
		UM.loding.showLoding ();
		HtppUtil hu = new HtppUtil ();
		WWWForm frm = new WWWForm ();
		frm.AddField ("id", JHCodeUtil.Encrypt (currentUsWpId, AppGlobal.MMKey));
		hu.resultHandler += maichu_resultHandler;
		hu.post (AppGlobal.SERVER_IP + ServerAction.chuShou, frm);
	}

	private void maichu_resultHandler (WWW www, LitJson.JsonData jd)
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
		// On success exactly one unit is removed locally. The rebuild keeps the current tab and
		// does not scroll.
		if (jd ["state"].ToString () == "1") {
			UM.playAudio (UM.audioManager.b_god, false);
			JHDataTools.removeUserWuPin (currentUsWpId, 1);
			if (isDaoju) {
				StartCoroutine (initBackPacks (true));
			} else {
				StartCoroutine (initBackPacks ());
			}
			UM.jinBi.text = jd ["jinbi"].ToString ();
		}
	}
}
