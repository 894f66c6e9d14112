/*
 * Runs a multi-stage room on the server. createTl creates a room, or selectRoom lists open rooms
 * and inRooming joins one; either way the room panel opens and initMons fills its slots from the
 * reply's monArrs. battle and battleEnter put one of the player's creatures into a slot, reLoad
 * refreshes the slots, and gotlPk starts the fight through PC, after which waitShowInfo updates
 * the title and, past stage 3, shows the final chest that openBaoXiang claims. Every request shows
 * the loading overlay, and its handler closes the overlay first.
 */
using UnityEngine;
using UnityEngine.UI;
using LitJson;

public class TongLing : MonoBehaviour {
	public UIUtilManager UM;
	public GameObject roomGm;
	public AudioClip tongtianAudio;
	public GameObject bgClose;
	public GameObject selectRoomGm;
	public Button seletRoomTtem;
	public Transform seleltRoomParent;
	public Text roomTitle;
	/// <summary>
	/// Labels indexed by the server's 1-based difficulty minus one, so nandu 1 gives index 0 and
	/// nandu 3 gives index 2.
	/// </summary>
	string[] nandus = {"普通","困难","噩梦"};
	/// <summary>
	/// Room id sent by battleEnter and reLoad; it is set from the create reply or when a list row
	/// is clicked.
	/// </summary>
	string currentRoomId="0";
	public GameObject selectMoGm;
	int currentP;
	public Transform seleParent;
	public PaiWeiModel seleItem;
	/// <summary>
	/// Chosen creature id; null means nothing has been picked yet, which battleEnter rejects.
	/// </summary>
	string currentUserMid;
	public Transform selectRoomParent;
	public PKControl PC;
	public Sprite defaultBaoxiangIcon;
	public Image baoxiang;
	/// <summary>
	/// 创建通灵副本房间
	/// </summary>
	public void createTl(int nandu){
		UM.loding.showLoding ();
		HtppUtil ht = new HtppUtil ();
		WWWForm form = new WWWForm ();
		form.AddField ("nandu", JHCodeUtil.Encrypt(nandu+"",AppGlobal.MMKey));
		ht.resultHandler += createTLRoom_resultHandler;
		ht.post (AppGlobal.SERVER_IP + ServerAction.createTLRoom, form);
	}
	void createTLRoom_resultHandler (WWW www, JsonData jd)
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
		if (jd ["state"].ToString () == "1") {
			// The title combines the stage and the difficulty label, e.g. lv 2 with nandu 2 shows
			// stage 2 with the second label.
			roomTitle.text="当前第"+jd["lv"]+"关("+nandus[int.Parse(jd["nandu"].ToString())-1]+")";
			initMons(jd ["monArrs"]);
			currentRoomId = jd ["roomId"].ToString ();
			// A new room starts with the final chest and its highlight border hidden.
			baoxiang.gameObject.SetActive(false);
			baoxiang.transform.FindChild("border").gameObject.SetActive(false);
			roomGm.SetActive (true);
		} else {
			UM.messageRect.showMessage (jd ["msg"].ToString ());
		}
	}
	void OnEnable(){
		UM.playBackMusic (tongtianAudio);
	}
	void OnDisable(){
		UM.playBackMusic (UM.audioManager.bg_Default);
	}
	public void closeRoom(){
		UM.loding.showLoding ();
		HtppUtil ht = new HtppUtil ();
		WWWForm form = new WWWForm ();
		ht.resultHandler += exitTLRoom_resultHandler;
		ht.post (AppGlobal.SERVER_IP + ServerAction.exitTLRoom, form);
	}
	void exitTLRoom_resultHandler (WWW www, JsonData jd)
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
		// Only a state of 1 closes the room and the backdrop; any other reply leaves them open
		// without a message.
		if (jd ["state"].ToString () == "1") {
			UM.messageRect.showMessage (jd ["msg"].ToString ());
			roomGm.SetActive(false);
			bgClose.SetActive(false);
		}
	}
	/// <summary>
	/// 选择副本房间
	/// </summary>
	public void selectRoom(){
		UM.loding.showLoding ();
		HtppUtil ht = new HtppUtil ();
		WWWForm form = new WWWForm ();
		ht.resultHandler += selectTLRoom_resultHandler;
		ht.post (AppGlobal.SERVER_IP + ServerAction.selectTLRoom, form);
	}
	void selectTLRoom_resultHandler (WWW www, JsonData jd)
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
		if (jd ["state"].ToString () == "1") {
			JsonData data = jd["data"];
			// Rows from an earlier open are cleared before the new ones are added.
			for (int i = 0; i < seleltRoomParent.childCount; i++) {
				Destroy (seleltRoomParent.GetChild (i).gameObject);
			}
			for(int i=0;i<data.Count;i++){
				createSelectRoomItem(data[i]);
			}
			selectRoomGm.SetActive(true);
		}
	}
	public void closeSelectRoom(){
		// The rows are destroyed as well, so the next selectRoom starts from an empty list.
		UM.setActiveForAnim (selectRoomGm, false, 0,true);
		for (int i = 0; i < seleltRoomParent.childCount; i++) {
			Destroy(seleltRoomParent.GetChild(i).gameObject);
		}
	}
	public void inRooming(string fid){
		// The id is stored before the reply arrives, so it stays set even when the server refuses
		// the join.
		currentRoomId=fid;
		UM.loding.showLoding ();
		HtppUtil ht = new HtppUtil ();
		WWWForm form = new WWWForm ();
		ht.resultHandler += inTLRoom_resultHandler;
		form.AddField ("roomId", JHCodeUtil.Encrypt (fid, AppGlobal.MMKey));
		ht.post (AppGlobal.SERVER_IP + ServerAction.inTLRoom, form);
	}
	void inTLRoom_resultHandler (WWW www, JsonData jd)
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
		// State 2 rebuilds the open list from the reply's data and shows the message; state 1
		// means the join succeeded and the room opens.
		if (jd ["state"].ToString () == "2") {
			// Destroy takes effect only at the end of the frame, so childCount stays constant
			// while this loop runs and every old row is removed.
			for (int j = 0; j < seleltRoomParent.childCount; j++) {
				Destroy (seleltRoomParent.GetChild (j).gameObject);
			}
			UM.messageRect.showMessage (jd ["msg"].ToString ());
			JsonData data = jd["data"];
			for(int i=0;i<data.Count;i++){
				createSelectRoomItem(data[i]);
			}
		}else if (jd ["state"].ToString () == "1") {
			roomTitle.text="当前第"+jd["lv"]+"关("+nandus[int.Parse(jd["nandu"].ToString())-1]+")";
			initMons(jd ["monArrs"]);
			UM.messageRect.showMessage (jd ["msg"].ToString ());
			closeSelectRoom();
			baoxiang.gameObject.SetActive(false);
			roomGm.SetActive (true);
		} else {
			UM.messageRect.showMessage (jd ["msg"].ToString ());
		}
	}
	void createSelectRoomItem (JsonData data)
	{
		Button b = Instantiate<Button> (seletRoomTtem);
		b.transform.SetParent (seleltRoomParent, false);
		// Zero-based index into nandus; a nandu outside 1 to 3 would throw here.
		int nd=int.Parse(data["nandu"].ToString())-1;
		b.transform.FindChild ("name").GetComponent<Text> ().text = data["tgName"].ToString();
		b.transform.FindChild ("nandu").GetComponent<Text> ().text = nandus[nd];
		// Shows the player count against a fixed cap of five, e.g. ct 3 reads 3/5.
		b.transform.FindChild ("coutn").GetComponent<Text> ().text = data["ct"].ToString()+"/5";
		// Copied into a local so that each row's listener joins its own room.
		string id = data["id"].ToString();
		b.onClick.AddListener(()=>{
			inRooming(id);
        });
	}
	/// <summary>
	/// 出站选择生物
	/// </summary>
	public void battle(int p){
		// Clearing the pick forces a fresh choice each time a slot is opened.
		currentUserMid = null;
		currentP = p;
		UM.setActiveForAnim (selectMoGm, true,0,true);
		// One selectable entry per owned creature; the entries stay under seleParent until
		// closeSelectMons destroys them.
		foreach (Monsters item in UserInfoJH.userMonsters.Values) {
			PaiWeiModel pai = Instantiate<PaiWeiModel> (seleItem);
			pai.transform.SetParent (seleParent, false);
			pai.modelButtn.image.overrideSprite = JhUtils.getMonseterIcon (item.mid);
			pai.moName.text = item.name;
			pai.lv.text = "等级:"+ item.level;
			// A per-iteration copy, so each button's listener records its own creature.
			string usmid = item.userMoId;
			pai.modelButtn.onClick.AddListener (() => {
				// Moves the shared selection marker onto the clicked entry and records the pick.
				UM.selectTf.gameObject.SetActive(true);
				UM.selectTf.position = pai.modelButtn.transform.position;
				currentUserMid=usmid;
			});
		}
	}
	public void battleEnter(){
		if (currentUserMid == null) {
			UM.messageRect.showMessage("您还未选择出战生物！");
			return;
		}
		Debug.Log (currentRoomId);
		UM.loding.showLoding ();
		HtppUtil ht = new HtppUtil ();
		WWWForm form = new WWWForm ();
		ht.resultHandler += battle_resultHandler;
		form.AddField ("p", JHCodeUtil.Encrypt (currentP+"", AppGlobal.MMKey));
		form.AddField ("roomId", JHCodeUtil.Encrypt (currentRoomId, AppGlobal.MMKey));
		form.AddField ("mid", JHCodeUtil.Encrypt (currentUserMid, AppGlobal.MMKey));
		ht.post (AppGlobal.SERVER_IP + ServerAction.tlBattle, form);
	}
	void battle_resultHandler (WWW www, JsonData jd)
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
		// Whatever the state, the message is shown, the picker is closed and the slots are redrawn
		// from monArrs.
		UM.messageRect.showMessage (jd ["msg"].ToString ());
		closeSelectMons();
		initMons(jd ["monArrs"]);
	}
	void initMons(JsonData monArrs){
		// Every slot is first reset to the empty placeholder, so slots missing from monArrs show
		// as vacant.
		for(int i=0;i<selectRoomParent.childCount;i++){
			selectRoomParent.GetChild(i).FindChild("name").GetComponent<Text>().text="空缺";
			selectRoomParent.GetChild(i).FindChild("title").gameObject.SetActive(true);
			selectRoomParent.GetChild(i).FindChild("model").GetComponent<Image>().overrideSprite=UM.defaultSkIcon;
			selectRoomParent.GetChild(i).FindChild("model").GetComponent<Image>().material=null;
		}
		for(int i=0;i<monArrs.Count;i++){
			// pkPostion is 1-based: a value of 3 selects child index 2 of selectRoomParent.
			int pkPosition = int.Parse(monArrs[i]["pkPostion"].ToString()); 
			Transform t = selectRoomParent.GetChild(pkPosition-1);
			t.transform.FindChild("title").gameObject.SetActive(false);
			Image modelImg = t.FindChild ("model").GetComponent<Image> ();
			modelImg.overrideSprite = JhUtils.getMonseterModel (monArrs [i] ["sourceMid"].ToString ());
			modelImg.SetNativeSize ();
			// The model is drawn at 70 percent of its native sprite size, e.g. 200 by 300 becomes
			// 140 by 210.
			modelImg.rectTransform.sizeDelta=new Vector2(modelImg.rectTransform.sizeDelta.x*0.7f,modelImg.rectTransform.sizeDelta.y*0.7f);
			// An isBY of 1 applies a colour through JhDataInfo.setByColor; otherwise the material
			// is cleared so that an earlier slot colour does not remain.
			if (monArrs [i] ["isBY"].ToString () == "1") {
				JhDataInfo.setByColor (monArrs [i] ["byColor"].ToString (), modelImg);
			} else {
				modelImg.material=null;
			}
			t.transform.FindChild("name").GetComponent<Text>().text="<"+monArrs[i]["lv"]+">"+monArrs[i]["nickName"];
		}
	}
	public void closeSelectMons(){
		selectMoGm.SetActive(false);
		UM.selectTf.gameObject.SetActive(false);
		for (int i = 0; i < seleParent.childCount; i++) {
			Destroy(seleParent.GetChild(i).gameObject);
		}
	}
	public void reLoad(){
		UM.loding.showLoding ();
		HtppUtil ht = new HtppUtil ();
		WWWForm form = new WWWForm ();
		ht.resultHandler += tlReLoad_resultHandler;
		form.AddField ("roomId", JHCodeUtil.Encrypt (currentRoomId, AppGlobal.MMKey));
		ht.post (AppGlobal.SERVER_IP + ServerAction.tlReLoad, form);
	}
	void tlReLoad_resultHandler (WWW www, JsonData jd)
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
		if (jd ["state"].ToString () == "1") {
			initMons(jd ["monArrs"]);
		} else {
			UM.messageRect.showMessage (jd ["msg"].ToString ());
		}
	}
	public void gotlPk(){
		UM.loding.showLoding ();
		HtppUtil ht = new HtppUtil ();
		WWWForm form = new WWWForm ();
		ht.resultHandler += tlPk_resultHandler;
		ht.post (AppGlobal.SERVER_IP + ServerAction.tlPk, form);
	}
	void tlPk_resultHandler (WWW www, JsonData jd)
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
		if (jd ["state"].ToString () == "1") {
			// The stage number and difficulty label are captured here for the callback passed to
			// PC.startPK.
			int currentLv = int.Parse(jd["lv"].ToString());
			string[] titles = {"【通灵挑战者】","通灵神殿-"+jd["showlv"]};
			PC.currentMaoXianLv=-1;
			string nd=nandus[int.Parse(jd["nandu"].ToString())-1];
			PC.startPK(jd,titles,()=>{
				waitShowInfo(currentLv,nd,jd["shengli"].ToString(),jd["isJiangLi"].ToString());
			},2);
			// On a win the reward panel shows zero experience and zero currency. The item slot
			// appears only when wpData is present, and that item is also added to the inventory.
			if(jd["shengli"].ToString()=="1"){
				PC.JL.gameObject.SetActive(true);
				JsonData jdd = jd["wpData"];
				PC.JL.expTxt.text="经验+0";
				PC.JL.jinbiTxt.text="元宝+0";
				if(jdd==null){
					PC.JL.wpImg.transform.parent.gameObject.SetActive(false);
				}else if(jdd!=null){
					JHDataTools.addUserWuPin(jdd);
					PC.JL.setWp(jdd["wupinId"].ToString(),jdd["name"].ToString(),jdd["wpCount"].ToString());
				}
			}
		} else {
			UM.messageRect.showMessage (jd ["msg"].ToString ());
		}
	}
	void waitShowInfo(int lv,string nandu,string shengli,string isJiangLi){
		// When the daily reward limit is reached the title still advances, but no stage chest
		// opens.
		if(isJiangLi!="1"){
			UM.messageRect.showMessage("您今天奖励次数已满，无法再获得奖励！");
		}
		// Above 3 the room counts as cleared and the final chest is shown.
		if(lv>3){
			baoxiang.gameObject.SetActive(true);
			roomTitle.text="您已经通关，领取终极宝箱后会自动退出副本！";
		}else{
			roomTitle.text="当前第"+lv+"关("+nandu+")";
		}
		// Only for a win that still earns a reward is the chest reset to its default icon without
		// its border, and then shown.
		if(shengli=="1" && isJiangLi=="1"){
			baoxiang.transform.FindChild("border").gameObject.SetActive(false);
			baoxiang.overrideSprite=defaultBaoxiangIcon;
			UM.baoXiang.showBaoXiang();
		}
	}
	public void openBaoXiang(){
		UM.playAudio (UM.baoXiang.kaisuoAudio,false);
		UM.loding.showLoding ();
		HtppUtil ht = new HtppUtil ();
		WWWForm form = new WWWForm ();
		ht.resultHandler += openBaoXiang_resultHandler;
		ht.post (AppGlobal.SERVER_IP + ServerAction.openZhongJiBaoXiang, form);
	}
	void openBaoXiang_resultHandler (WWW www, JsonData jd)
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
		if (jd ["state"].ToString () == "1") {
			JsonData jdd = jd ["wpData"];
			// On success the chest shows the received item's icon with its border, and the item is
			// added to the local inventory.
			bgClose.SetActive (true);
			baoxiang.transform.FindChild("border").gameObject.SetActive(true);
			baoxiang.overrideSprite=JhUtils.getWuPiIcon(jdd["wupinId"].ToString());
			JHDataTools.addUserWuPin(jdd);
		} else {
			UM.messageRect.showMessage (jd ["msg"].ToString ());
		}
	}
}
