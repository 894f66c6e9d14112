/*
 * Draws the nine battle positions from each monster's 1-based pkPostion, so position p fills
 * button p-1, and removes a monster from its position when its button is clicked. init rebuilds
 * monsterIdList, which maps button index to monster id, and recounts the placed monsters.
 * pkClickDown stores the clicked index in currentIndex. The reply handler then uses that index to
 * reset the button, zero the local position and refresh the selection list.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using LitJson;
using DG.Tweening;

public class PkPostion : MonoBehaviour {
	public Sprite defalutMosIcon;
	public Button[] pkMonsters = new Button[9];
	public UIUtilManager UM;
	public Text shangzhenTxt;
	public BuZhenSelectMonster BSM;
	public Dictionary<int,string> monsterIdList;
	
	private  Vector2 defaultSize = new Vector2(130,130);
	private int shangzhenCount;
	public int currentIndex;
	public Talk TK;
	
	public Adventure AV;
	public GameObject buzhenGm;
	public InitScenceWindowMain ISWM;
	
	
	void Awake () {
		for(int i=0;i<9;i++){
			int index = i;
			// index is copied out of the loop variable so each listener keeps its own button
			// number.
			pkMonsters[i].onClick.AddListener(()=>{
				pkClickDown(index);
			});
		}
	}
	void OnEnable(){
		init();
	}
	public void init(){
		shangzhenCount = 0;
		for(int i=0;i<9;i++){
			
			pkMonsters[i].image.overrideSprite = defalutMosIcon;
			pkMonsters[i].image.rectTransform.sizeDelta = defaultSize;
			
			pkMonsters[i].transform.GetChild(0).gameObject.SetActive(true);
			pkMonsters[i].transform.parent.GetChild(1).gameObject.SetActive(false);
		}
		monsterIdList = new Dictionary<int,string>();
		
		foreach(Monsters m in UserInfoJH.userMonsters.Values){
			if(m.pkPostion > 0){
				shangzhenCount ++;
				// Dictionary.Add throws if two monsters report the same position.
				monsterIdList.Add(m.pkPostion-1, m.userMoId);
				Button btn = pkMonsters[m.pkPostion -1];
				btn.image.overrideSprite = JhUtils.getMonseterModel(m.mid);
				
				btn.image.SetNativeSize();
				// The model's native size is scaled to 80%, so 200x250 becomes 160x200.
				btn.image.rectTransform.sizeDelta = new Vector2(btn.image.rectTransform.sizeDelta.x * 0.8f,btn.image.rectTransform.sizeDelta.y * 0.8f);
				btn.transform.GetChild(0).gameObject.SetActive(false);
				if(m.isBY == "1"){
					JhDataInfo.setByColor(m.byColor,btn.image);
				}else{
					btn.image.material =null;
				}
				
				
				Text name = btn.transform.parent.FindChild("name").GetComponent<Text>();
				name.gameObject.SetActive(true);
				name.text = m.name;
			}	
		}
		// With nothing placed, the count text keeps its previous value.
		if(shangzhenCount >0)
			shangzhenTxt.text = shangzhenCount + "/" + UM.maxShangZhen;
	}
	public void pkClickDown(int index){
		// Empty positions have no entry, so clicks on them send nothing.
		if(!monsterIdList.ContainsKey(index)){
			return;
		}
		currentIndex = index;
		UM.loding.showLoding();
		HtppUtil hu = new HtppUtil();
		
		WWWForm frm = new WWWForm ();
		frm.AddField("usGuaiWuId",JHCodeUtil.Encrypt(monsterIdList[index],AppGlobal.MMKey));
		hu.resultHandler+=pkDown_resultHandler;
		hu.post(AppGlobal.SERVER_IP+ServerAction.removePkPostion, frm);
	}
	private void pkDown_resultHandler(WWW www,JsonData jd){
		UM.loding.closeLoding();
		if (www.error !=null) {
			UM.messageRect.showMessage("服务器连接失败,请检查网络");
			return;
		}
		
		if (jd == null ) {
			Debug.Log("json空的");
			return;
			
		}
		if(jd["state"].ToString()=="1"){
			
			pkMonsters[currentIndex].image.overrideSprite = defalutMosIcon;
			pkMonsters[currentIndex].image.rectTransform.sizeDelta = defaultSize;
			pkMonsters[currentIndex].transform.parent.GetChild(1).gameObject.SetActive(false);
			pkMonsters[currentIndex].transform.GetChild(0).gameObject.SetActive(true);
			// The id is read for currentIndex before the entry is removed on the next line; the
			// local position is cleared only after the server confirms.
			UserInfoJH.userMonsters[monsterIdList[currentIndex]].pkPostion = 0;
			monsterIdList.Remove(currentIndex);
			shangzhenCount --;
			shangzhenTxt.text = shangzhenCount + "/" + UM.maxShangZhen;
			BSM.initSelectMos();
		}
		UM.messageRect.showMessage(jd["msg"].ToString()); 
	}
	public void newPlayer(){
		AppGlobal.UM.newPlayerGuide.toFirstMaoLv3();
	}
}
