/*
 * Merges five equipment items of one level into a new item. Clicking an empty slot (addWuPin)
 * opens a picker built by initSelectZb, showWpInfo previews the clicked item, and enterClick
 * stores it in submitDic under that slot index; clicking a filled slot empties it. goHeCheng posts
 * the five ids once every slot is filled, and on success the handler removes them from the local
 * inventory, resets the slots and shows the result. Disabling the object resets all slots.
 */
using UnityEngine;
using UnityEngine.UI;
using LitJson;
using System.Collections.Generic;

public class ZhuZao : MonoBehaviour {
	public AudioClip datieAudio;
	public Text needGodTxt;
	public GameObject selectZbGm;
	public Sprite defaultWpIcon;
	public Sprite defaultOverImg;
	public Image overImg;
	public Text nameTxt;
	public Text pingjiaTxt;
	public Text desTxt;
	public Transform wuPinParent;
	public WuPinGmselect wpItem;
	/// <summary>
	/// The level every further item must match; it is -1 until the first item is placed and again
	/// after all slots are emptied.
	/// </summary>
	int currentLv=-1;
	[HideInInspector]
	public int currentIndex=-1;
	public Image[] addButtons=new Image[5];
	/// <summary>
	/// Maps slot index to chosen item id; the keys are the addButtons indices 0 to 4.
	/// </summary>
	Dictionary<int,string> submitDic=new Dictionary<int, string>();
	public string currentWpId="-1";
	public void goHeCheng(){
		if (submitDic.Count < 5) {
			AppGlobal.UM.messageRect.showMessage("请添加满5个同等级材料");
			return;
		}
		string sminfo = string.Empty;
		// With all five slots filled the keys are exactly 0 to 4, giving the ids joined with a
		// trailing bar, e.g. a|b|c|d|e|.
		for (int i = 0; i < submitDic.Count; i++) {
			sminfo+=submitDic[i]+"|";
		}
		AppGlobal.UM.playAudio (datieAudio,false);
		AppGlobal.UM.loding.showLoding ();
		HtppUtil ht = new HtppUtil ();
		WWWForm form = new WWWForm ();
		form.AddField ("wpInfo", JHCodeUtil.Encrypt (sminfo, AppGlobal.MMKey));
		ht.resultHandler += rongLian_resultHandler;
		ht.post (AppGlobal.SERVER_IP + ServerAction.rongLian, form);
	}
	void rongLian_resultHandler (WWW www, JsonData jd)
	{
		AppGlobal.UM.loding.closeLoding ();
		if (www.error != null) {
			AppGlobal.UM.messageRect.showMessage ("服务器连接失败,请检查网络");
			return;
		}
		if (jd == null) {
			Debug.Log ("json空的");
			return;
		}
		AppGlobal.UM.messageRect.showMessage (jd ["msg"].ToString ());
		if (jd ["state"].ToString () == "1") {
			// The consumed ids are removed before reLoad clears submitDic. reLoad runs before the
			// result icon is set because it resets overImg to the default.
			foreach(string uWpId in submitDic.Values){
				JHDataTools.removeUserWuPin(uWpId,1);
			}
			reLoad();
			JHDataTools.addUserWuPin(jd["wpData"]);
			overImg.overrideSprite=JhUtils.getWuPiIcon(jd["wpData"]["id"].ToString());
			AppGlobal.UM.jinBi.text=jd["jinbi"].ToString();
		}
	}
	public void addWuPin(int index){
		if (submitDic.ContainsKey (index)) {
			submitDic.Remove(index);
			addButtons[index].overrideSprite=defaultWpIcon;
			if(submitDic.Count==0)
				currentLv=-1;
			return;
		}
		currentIndex = index;
		initSelectZb ();
	}
	void OnDisable(){
		reLoad ();
	}
	void reLoad(){
		needGodTxt.text="需要：-元宝";
		currentLv=-1;
		submitDic.Clear ();
		for (int i = 0; i < addButtons.Length; i++) {
			addButtons[i].overrideSprite=defaultWpIcon;
		}
		overImg.overrideSprite = defaultOverImg;
	}
	void initSelectZb(){
		AppGlobal.UM.setActiveForAnim (selectZbGm, true,0,true);
		currentWpId = "-1";
		foreach (WupinData item in UserInfoJH.userWupinList.Values) {
			if(currentLv!=-1&&currentLv!=item.wpLevel){
				continue;
			}
			// Once a level is locked, only equipment of that level is listed. It must also have a
			// guaiWuId of "0" and sit in no other slot.
			if(item.type=="装备" && item.guaiWuId=="0"&&!submitDic.ContainsValue(item.uWpId)){
				WuPinGmselect wp = Instantiate<WuPinGmselect>(wpItem);
				wp.transform.SetParent(wuPinParent,false);
				wp.wpNum.text=JhDataInfo.getZhuangBeiPinJi(item.wpLevel);
				wp.wpBt.image.sprite=JhUtils.getWuPiIcon(item.wpId);
				WupinData wdd=item;
				wp.wpBt.onClick.AddListener(()=>{
					showWpInfo(wdd);
				});
			}
		}
	}
	void showWpInfo(WupinData wdd){
		currentWpId = wdd.uWpId;
		nameTxt.text=wdd.name;
		pingjiaTxt.text=JhDataInfo.getZhuangBeiPinJi(wdd.wpLevel);
		string sx = JHDataTools.getZhuangBeiShuXing (wdd);
		desTxt.text=wdd.description+"\n<color=#0EFF00FF>"+sx+"</color>";
	}
	public void closeSelectZb(){
		selectZbGm.SetActive(false);
		JhDataInfo.clearAllGm(wuPinParent);
	}
	public void enterClick(){
		if (currentWpId == "-1") {
			AppGlobal.UM.messageRect.showMessage("请选择要添加的装备");
			return;
		}
		submitDic.Add (currentIndex,currentWpId);
		currentLv=UserInfoJH.userWupinList [currentWpId].wpLevel;
		// The cost grows by 1000 per level starting from 500: level 1 needs 500 and level 3 needs
		// 2500.
		needGodTxt.text="需要:"+((currentLv-1)*1000+500)+"元宝";
		addButtons [currentIndex].overrideSprite = JhUtils.getWuPiIcon (UserInfoJH.userWupinList [currentWpId].wpId);
		closeSelectZb ();
	}
}
