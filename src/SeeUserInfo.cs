/*
 * Shows another player's profile in a panel. showUsInfo opens the panel and the loading overlay,
 * then posts the encrypted player id; canUsInfo_resultHandler fills the labels from the reply's
 * usInfo object. A network error or an empty reply closes the panel, and a state other than 1 also
 * closes it after showing the server message. The add-friend button is shown only when no entry in
 * UserInfoJH.friends has the same nickname.
 */
using UnityEngine;
using UnityEngine.UI;
using LitJson;

public class SeeUserInfo : MonoBehaviour {
	public Text vipTxt;
	public Text jinjichangTxt;
	public Text lvTxt;
	public Text buluoTxt;
	public Text mingWangTxt;
	public Text maoxianTxt;
	public Text ctimeTxt;
	public Text tujianTxt;
	public Text nickNameTxt;
	public Text chengJiuTxt;
	public Image headImg;
	public AddFriend af;
	public GameObject addFBt;
	public void showUsInfo(string suid){
		gameObject.SetActive (true);
		AppGlobal.UM.loding.showLoding ();
		HtppUtil ht = new HtppUtil ();
		WWWForm form = new WWWForm ();
		form.AddField ("suid",JHCodeUtil.Encrypt (suid, AppGlobal.MMKey));
		ht.resultHandler += canUsInfo_resultHandler;
		ht.post (AppGlobal.SERVER_IP + ServerAction.canUsInfo, form);
	}
	void canUsInfo_resultHandler (WWW www, JsonData jd)
	{
		AppGlobal.UM.loding.closeLoding ();
		if (www.error != null) {
			gameObject.SetActive(false);
			return;
		}
		if (jd == null) {
			gameObject.SetActive(false);
			Debug.Log ("json空的");
			return;
		}
		if (jd ["state"].ToString () == "1") {
			JsonData jdd = jd ["usInfo"];
			headImg.overrideSprite=JhUtils.getMonseterIcon(jdd["headGid"].ToString());
			vipTxt.text="VIP "+jdd["vipLevel"];
			lvTxt.text="食物链:"+jdd["level"];
			// Without a tribe the label reads the fixed placeholder; with one, the position label
			// is looked up in InBuLuo.zhiweiLevel using the numeric zhiweiLv, so zhiweiLv 2 reads
			// index 2.
			if(jdd["blName"]!=null){
				buluoTxt.text="部落:"+jdd["blName"]+"("+InBuLuo.zhiweiLevel[int.Parse(jdd["zhiweiLv"].ToString())]+")";
			}else{
				buluoTxt.text="部落:"+"暂无";
			}
			chengJiuTxt.text="成就点:"+jdd["chengJiu"];
			mingWangTxt.text="名望:"+jdd["mingWang"];
			maoxianTxt.text="冒险:"+jdd["maoxianlevel"];
			ctimeTxt.text="入游时间:"+jdd["createTime"];
			tujianTxt.text="图鉴数:"+jdd["tjCt"];
			nickNameTxt.text=jdd["nickName"].ToString();
			jinjichangTxt.text="竞技场:"+jdd["paiMin"].ToString();
			// Matching is by nickname text; the early return leaves the button hidden and skips
			// the SetActive(true) below.
			foreach(FriendInfo info in UserInfoJH.friends.Values){
				if(info.nickName==nickNameTxt.text){
					addFBt.SetActive(false);
					return;
				}
			}
			addFBt.SetActive(true);
		} else {
			AppGlobal.UM.messageRect.showMessage (jd ["msg"].ToString ());
			gameObject.SetActive(false);
		}
	}
	public void addFriend(){
		af.FC.gameObject.SetActive(true);
		af.FC.gameObject.SetActive(false);
		af.addFriendForNcikName (nickNameTxt.text);
	}
}
