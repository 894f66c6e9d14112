/*
 * Lets the player pick an avatar from the distinct species among their own monsters. OnEnable
 * builds one button per species and remembers a monster id for it. Clicks only preview the icon
 * until submit sends that id, and a successful reply updates UM.HeadId. OnDisable tears down the
 * buttons and reverts the preview to UM.HeadId, so an unsaved choice is dropped.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using LitJson;

public class ChangeHead : MonoBehaviour {

	public UIUtilManager UM;

	public Transform headList;
	public Button headItem;
	public Image userHead;
	
	private string currentMid;

	public Dictionary<string,string> headS=new Dictionary<string, string>();

	void OnEnable(){


		foreach (Monsters m in UserInfoJH.userMonsters.Values) {
			
			//去重
			if (!headS.ContainsKey(m.mid)) {
				
				headS.Add(m.mid,m.userMoId);
				
				Button newHeadItem=Instantiate(headItem);
				
				newHeadItem.transform.SetParent(headList,false);
				
				
				newHeadItem.image.overrideSprite=JhUtils.getMonseterIcon(m.mid);
				
				// Copied into a local so each listener captures its own species id.
				string mid=m.mid;
				
				newHeadItem.onClick.AddListener(delegate() {
					
					headSelect(mid);			
					
				});
				
				
			}		
					
		}

	}
	void OnDisable(){

		headS.Clear ();
		currentMid = null;
		for (int i=0; i<headList.childCount; i++) {
			
			Destroy(headList.GetChild(i).gameObject);
			
		}

		userHead.overrideSprite = JhUtils.getMonseterIcon (UM.HeadId);
	}
	public void headSelect(string mid){
		
		currentMid = mid;
		userHead.overrideSprite = JhUtils.getMonseterIcon (mid);
		
	}

	public void submit(){

		if (currentMid == null) {

			UM.messageRect.showMessage("请选择要更换的头像");
			return;
		}

		UM.loding.showLoding ();
		
		HtppUtil hu = new HtppUtil ();
		WWWForm wwwForm = new WWWForm ();
	
		wwwForm.AddField ("userMid",JHCodeUtil.Encrypt(headS[currentMid],AppGlobal.MMKey));

		hu.resultHandler += hu_resultHandler;
		hu.post(AppGlobal.SERVER_IP+ServerAction.changeHead,wwwForm);

	}
	
	void hu_resultHandler (WWW www, JsonData jd) {
		
		UM.loding.closeLoding ();
		if (www.error != null) {
			UM.messageRect.showMessage("服务器连接失败,请检查网络");
			UM.setActiveForAnim(gameObject,false,0,true);
			return;
		}

		if (jd == null) {
			
			Debug.Log ("json空的");
			UM.setActiveForAnim(gameObject,false,0,true);
			return;
		}

		// The server message is shown on both success and failure; only state "1" commits the new
		// head.
		UM.messageRect.showMessage (jd ["msg"].ToString ());

		if (jd["state"].ToString() == "1") {

			UM.HeadId=currentMid;


		}
	}

}
