/*
 * Runs a daily quiz. On enable it asks the server for today's question and the count reached. Each
 * answer is posted with the current question id, and the reward and next question are then taken
 * from that same reply. currentTid holds the question being answered; it is cleared on disable,
 * and huida refuses to send while it is null. A network error or an empty reply closes the panel.
 */
using UnityEngine;
using UnityEngine.UI;
using LitJson;

public class DaTi : MonoBehaviour {
	public UIUtilManager UM;
	public Text timu;
	public Text d1,d2,d3;
	public Text tiCount;
	public string currentTid;
	
	public GameObject datiOver;
	public JiangLi jiangLiPreFab;
	
	void OnEnable(){
		getTiMu();
	}
	
	void OnDisable(){
		// With the id cleared, an answer sent without a fresh fetch asks the player to reopen the
		// panel.
		currentTid = null;
		datiOver.SetActive(false);
	}
	
	private void getTiMu(){
		UM.loding.showLoding ();
		HtppUtil hu = new HtppUtil ();
		WWWForm frm = new WWWForm ();
		hu.post(AppGlobal.SERVER_IP + ServerAction.getToDayTiMus,frm);
		hu.resultHandler += sendHu_resultHandler;
	}
	
	private void sendHu_resultHandler (WWW www, JsonData jd)
	{
		UM.loding.closeLoding ();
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
			
			int tiNum = int.Parse(jd["num"].ToString());
			// A count above 10 means all ten questions are done, so the finished panel shows
			// instead of a question.
			if(tiNum > 10){
				datiOver.SetActive(true);
			}else{
				initTimu(jd["data"],jd["num"].ToString());
			}
		}else{
			UM.messageRect.showMessage(jd["msg"].ToString());
			gameObject.SetActive(false);
		}
	}
	
	private void initTimu(JsonData jd,string currentTi){
		timu.text = jd["content"].ToString();
		d1.text = jd["d1"].ToString();
		d2.text = jd["d2"].ToString();
		d3.text = jd["d3"].ToString();
		currentTid = jd["id"].ToString();
		// The server's count is shown over a fixed total of ten, for example "4/10".
		tiCount.text = currentTi + "/10";
		
	}
	
	public void huida(string selectItem){
		if(currentTid == null){
			UM.messageRect.showMessage("请重新进入答题界面");
			gameObject.SetActive(false);
			return;
		}
		UM.loding.showLoding ();
		HtppUtil hu = new HtppUtil ();
		WWWForm frm = new WWWForm ();
			frm.AddField("tid",JHCodeUtil.Encrypt(currentTid,AppGlobal.MMKey));
			frm.AddField("daan",JHCodeUtil.Encrypt(selectItem,AppGlobal.MMKey));
		hu.post(AppGlobal.SERVER_IP + ServerAction.daTiMu,frm);
		hu.resultHandler += dati_resultHandler;
		
	}
	
	private void dati_resultHandler (WWW www, JsonData jd)
	{
		UM.loding.closeLoding ();
		if (www.error != null) {
			
			gameObject.SetActive(false);
			return;
		}
		
		if (jd == null) {
			gameObject.SetActive(false);
			Debug.Log ("json空的");
			return;
		}
		
		UM.messageRect.showMessage(jd["msg"].ToString());
		if (jd ["state"].ToString () == "1") {
			
			// The coin label is parsed as an integer and the reward added, so 120 plus 30 shows
			// 150.
			int currentJin = int.Parse(UM.jinBi.text) + int.Parse(jd["jinbi"].ToString());
			UM.jinBi.text = currentJin + "";
			JiangLi jiangLi = Instantiate(jiangLiPreFab);
			jiangLi.transform.SetParent(this.transform,false);
			int exp = int.Parse(jd["exp"].ToString());
			jiangLi.setExp(exp +"");
			
			jiangLi.setJinBi(jd["jinbi"].ToString());
			// The item and fame entries are optional in the reply; an item, when present, is added
			// to the inventory before it is shown.
			JsonData wp = JHJsonUtils.optionJson(jd,"wpData");
			
			if(wp != null ){
				JHDataTools.addUserWuPin(wp);
				
				jiangLi.setWp(wp["wupinId"].ToString(),wp["name"].ToString(),"1");
			}
			
			int mingWang = JHJsonUtils.optionInt(jd,"mingWang");
			if(mingWang >0 ){
				jiangLi.setMingWang (mingWang +"");
			}
			
			JHDataTools.updateMonExp(jd["newMos"]);
			// The reward popup is destroyed two seconds later.
			Destroy(jiangLi.gameObject,2);
			int tiNum = int.Parse(jd["num"].ToString());
			// Here 11 is the cut-off, so any count up to 10 loads the next question from
			// jd["data"].
			if(tiNum < 11){
				initTimu(jd["data"],jd["num"].ToString());
			}else{
				datiOver.SetActive(true);
			}
			
			if(jd["isOk"].ToString() == "1"){
				
			}
		}
	}
}
