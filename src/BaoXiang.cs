/*
 * Runs a three-chest pick panel. showBaoXiang animates it in, and openBaoXiang plays a sound and
 * posts a request. The reply handler reveals the chosen chest's item and shows the server's two
 * other items on the unpicked chests. The picked index waits in currentBaoXiangindex between
 * request and reply. closeBaoXiang hides everything and resets each chest to defaultBaoxiangIcon
 * with its border off, ready for another round.
 */
using UnityEngine;
using LitJson;
using UnityEngine.UI;

public class BaoXiang : MonoBehaviour {

	public Sprite defaultBaoxiangIcon;

	public GameObject bgClose;

	private int currentBaoXiangindex;

	public Transform showWpSelectGm;

	public AudioClip kaisuoAudio;
	
	//宝箱图标
	public Image[] baoxiangs=new Image[3];
	
	
	
	public void showBaoXiang(){
		
		AppGlobal.UM.setActiveForAnim (gameObject, true, 0, true);
		
	}
	public void closeBaoXiang(){

		bgClose.SetActive (false);

		AppGlobal.UM.setActiveForAnim (gameObject, false, 0, true);
		//关闭宝箱
		for (int i=0; i<baoxiangs.Length; i++) {
			
			baoxiangs [i].transform.FindChild ("border").gameObject.SetActive (false);
			baoxiangs [i].overrideSprite = defaultBaoxiangIcon;
			
		}
		//关闭宝箱刷新
		showWpSelectGm.gameObject.SetActive (false);

	}
	public void openBaoXiang(int baoxiangIndex){

		AppGlobal.UM.playAudio(kaisuoAudio,false);

		// Stored before the post because the reply handler receives no index and reads this field
		// to know which chest to reveal.
		currentBaoXiangindex = baoxiangIndex;
		AppGlobal.UM.loding.showLoding ();

		HtppUtil hu = new HtppUtil ();
		WWWForm wwwForm = new WWWForm ();
		hu.resultHandler += openBaoXiang_resultHandler;

		hu.post(AppGlobal.SERVER_IP+ServerAction.openBaoXiang,wwwForm);
	}
	void openBaoXiang_resultHandler (WWW www, JsonData jd) {
		
		AppGlobal.UM.loding.closeLoding ();
		if (www.error != null) {
			AppGlobal.UM.messageRect.showMessage("服务器连接失败,请检查网络");
			return;
		}
		
		if (jd == null) {
			
			Debug.Log ("json空的");
			return;
		}
		
		if (jd ["state"].ToString () != "1") {
			
			AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());


			return;
		}
		
		bgClose.SetActive (true);
		
		JsonData wp=jd["wpData"];
		
		baoxiangs[currentBaoXiangindex].transform.FindChild("border").gameObject.SetActive(true);

		baoxiangs[currentBaoXiangindex].overrideSprite=JhUtils.getWuPiIcon(wp["wupinId"].ToString());

		showWpSelectGm.gameObject.SetActive(true);

		int index = 0;
		
		JsonData ewWps = jd ["ewWps"];
		
		// The two unpicked chests take ewWps[0] and ewWps[1] in slot order. For example, picking
		// chest 1 shows ewWps[0] on chest 0 and ewWps[1] on chest 2, after which index reaches 2
		// and the loop stops.
		for (int i=0; i<3; i++) {
			if(currentBaoXiangindex!=i){

				baoxiangs[i].transform.FindChild("border").gameObject.SetActive(true);

				baoxiangs[i].overrideSprite=JhUtils.getWuPiIcon(ewWps[index].ToString());
				
				index++;
				if(index>1){
					break;
				}
				
			}
		}
		
		// Moves the selection marker over the chosen chest.
		showWpSelectGm.localPosition=baoxiangs[currentBaoXiangindex].transform.localPosition;
		
		JHDataTools.addUserWuPin (wp);
		
	}

}
