/*
 * Runs breeding of two owned monsters. init lists every owned monster as a button. moSelect
 * rejects equipped, deployed or already chosen monsters, then fills the first free of two slots
 * and shows its model and up to ten skill icons. fsubmit sends both encrypted ids, and the handler
 * applies the server result. One parent is removed with its equipment, one item is consumed and
 * the offspring is stored; then the list and slots are rebuilt before the result reveal.
 */
using UnityEngine;
using UnityEngine.UI;
using LitJson;
using System.Collections.Generic;
using DG.Tweening;

public class FanZhi : MonoBehaviour {

	public UIUtilManager UM;

	public Image[] models;
	public GameObject monItem;
	public Text[] names;
	
	public Transform[] skParents;
	
	private string[] currentUserMid=new string[2];
	private Image[,] skills=new Image[2,10];
	
	public Transform monParent;
	
	//创建结果
	public Image resultMons;
	public Text resultTitle;
	public Text resultSuxin;
	public GameObject resultGm;
	
	public Transform resultSkParent;
	public Transform skItem;
	
	/// <summary>
	/// Caches a 2 by 10 grid of skill icons; each skParents entry needs at least ten children, each
	/// holding an Image child.
	/// </summary>
	public void Awake(){
		
		for (int i = 0; i < 10;i ++ ) {
			for(int mt=0;mt<2;mt++){
				skills[mt,i]=skParents[mt].GetChild(i).GetChild(0).GetComponent<Image>();
			}
			
		}
		
	}

	void OnEnable () {
		
		
		fClear ();
		init ();
		
	}

	private void init() {


		// Destroy takes effect at the end of the frame, so childCount stays fixed during this loop
		// and every old button is visited.
		for (int i=0; i<monParent.childCount; i++) {

			Destroy(monParent.GetChild(i).gameObject);

		}

		for (int i=0; i<monParent.childCount; i++) {
			
			Destroy(monParent.GetChild(i).gameObject);
			
		}
		foreach (Monsters m in UserInfoJH.userMonsters.Values) {

			//物品栏增加物体
			addMonsterItem(m);
		}
		
	}

	private void addMonsterItem(Monsters m){
		
		Button monsterSelect = Instantiate(monItem).GetComponent<Button>();
		
		MonsterItemScript mis= monsterSelect.gameObject.GetComponent<MonsterItemScript>();
		
		Sprite monsterImg= JhUtils.getMonseterIcon(m.mid);
		
		
		mis.headImg.overrideSprite=monsterImg;
		mis.nameTxt.text=m.name;
		mis.levelTxt.text="等级:"+m.level;
		
		// Deployed monsters are marked in the list, and moSelect refuses them.
		if(m.pkPostion>0){
			mis.isChuZhan.SetActive(true);
		}
		
		monsterSelect.transform.SetParent (monParent,false);
		
		monsterSelect.onClick.AddListener (delegate() {
			moSelect (m);	
		});
		
	}
	
	private void moSelect(Monsters mo){
		
		//检查装备
		foreach (WupinData wp in UserInfoJH.userWupinList.Values) {
			
			if(mo.userMoId==wp.guaiWuId){
				
				
				UM.messageRect.showMessage("携带装备的生物不允许繁殖");
				return;
				
			}
			
		}
	
		
		for (int i = 0; i< 2; i ++) {
			
			
			
			
			if(mo.pkPostion>0){
	
				UM.messageRect.showMessage("参战的生物不能进行繁殖");
				return;
				
				
			}
			// Stops one monster from filling both slots.
			if (currentUserMid [i] != null && currentUserMid[i] == mo.userMoId) {
				UM.messageRect.showMessage("这只生物已经选择,请选择其他生物");
				return;
			}
		}
		
		
		// The first null slot is filled, so after clreanIndex(0) the next pick goes to slot 0 even
		// while slot 1 is taken.
		for (int i=0; i<2; i++) {
			
			if (currentUserMid [i] == null) {
				currentUserMid [i] = mo.userMoId;
				models [i].overrideSprite = JhUtils.getMonseterModel (mo.mid);
				models[i].SetNativeSize ();
				
				//是否变异
				if (mo.isBY=="1") {
					JhDataInfo.setByColor(mo.byColor,models[i]);
				} else {
					models[i].material=null;
				}
				
				
				names [i].text = mo.name;
				for (int s=0; s<10; s++) {
					
					skills [i,s].overrideSprite = UM.defaultSkIcon;
					
				}
				string[] skSs= mo.Skills.Split('|');
				if (skSs.Length > 1) {
					// Slot s-1 gets token s, skipping element 0 and stopping after ten; slots
					// beyond the skill count keep the default icon set just above.
					for (int s = 1; s < skSs.Length; s ++) {
						if(s<11){
							
							skills [i,s-1].overrideSprite = JhUtils.getSkillIcon (skSs [s]);
						}
					}
					
				}
				
				return;
				
			}
			
		}
		
		// Reached only when both slots already hold a monster.
		UM.messageRect.showMessage ("怪物足够,请点击繁殖");
		return;
	}
	
	/// <summary>
	/// Clears one slot so a different monster can be chosen there.
	/// </summary>
	public void clreanIndex(int index){
		models[index].overrideSprite=UM.defaultSkIcon;
		currentUserMid[index]=null;
		names[index].text="未选择";
		for (int s=0; s<10; s++) {
			
			skills [index,s].overrideSprite = UM.defaultSkIcon;
			
		}
	}

	public void fClear(){
		for (int i=0; i<2; i++) {
			models[i].overrideSprite=UM.defaultSkIcon;
			currentUserMid[i]=null;
			names[i].text="未选择";
			for (int s=0; s<10; s++) {
				
				skills [i,s].overrideSprite = UM.defaultSkIcon;
				
			}
		}
		
	}
	
	public void fsubmit(){
		
		for(int i=0;i<2;i++){
			
			if (currentUserMid[i] == null) {
				UM.messageRect.showMessage("繁殖需要2只生物噢");
				return;
			}
		}
		UM.loding.showLoding ();
		
		HtppUtil hu = new HtppUtil ();
		WWWForm wwwForm = new WWWForm ();
		
		wwwForm.AddField ("umid1",JHCodeUtil.Encrypt(currentUserMid[0],AppGlobal.MMKey));
		wwwForm.AddField ("umid2",JHCodeUtil.Encrypt(currentUserMid[1],AppGlobal.MMKey));
		
		hu.resultHandler += hu_resultHandler;
		hu.post(AppGlobal.SERVER_IP+ServerAction.fanzhiMonster,wwwForm);
	}
	
	void hu_resultHandler (WWW www, JsonData tempjd) {
		
		UM.loding.closeLoding ();
		if (www.error != null) {
			UM.messageRect.showMessage("服务器连接失败,请检查网络");
			return;
		}
		
		if (tempjd == null) {
			
			Debug.Log ("json空的");
			return;
		}
		
		if (tempjd ["state"].ToString () == "1") {
			
			
			Monsters m = JHDataTools.getMonster (tempjd ["mos"][0]);
			// needRemoveId is the parent used up by breeding. Items whose guaiWuId points to it
			// are collected first and removed only after the foreach ends.
			string removeId=tempjd["needRemoveId"].ToString();
			UserInfoJH.userMonsters.Remove(removeId);
			
			
			List<string> removeWPids=new List<string>();
			
			foreach(WupinData wp in UserInfoJH.userWupinList.Values){												
				if(wp.guaiWuId==removeId){
					removeWPids.Add(wp.uWpId);
				}
			}
			
			for(int i=0;i<removeWPids.Count;i++){
				JHDataTools.removeUserWuPin(removeWPids[i],1);
			}
			
			JHDataTools.removeUserWuPin(tempjd["wpId"].ToString(),1);
			UserInfoJH.userMonsters [m.userMoId] = m;
			
			
			resultMons.rectTransform.localScale=new Vector3(0f,0f,0f);
			resultMons.overrideSprite=JhUtils.getMonseterModel(m.mid);
			resultMons.SetNativeSize();
			
			// The list is rebuilt from the updated collection and both slots are reset, since a
			// selected parent may no longer exist.
			init ();
			fClear();
			
			//是否变异
			if (m.isBY=="1") {
				
				resultTitle.text="恭喜您繁殖出万中无一的异形宠  <color=#00FF0CFF>"+m.name+"</color>";
				JhDataInfo.setByColor(m.byColor,resultMons);
				resultMons.transform.GetChild(0).gameObject.SetActive(true);
			
			} else {
				
				resultTitle.text="恭喜您繁殖出  "+m.name;
				resultMons.material=null;
				resultMons.transform.GetChild(0).gameObject.SetActive(false);

			}
			
			
			resultSuxin.text="力量:"+m.liliang+"(<color=#"+JhDataInfo.getWuPinPinZhiColor(m.liliangAdd)+">+"+m.liliangAdd+"</color>) 敏捷:"+m.minjie+
					"(<color=#"+JhDataInfo.getWuPinPinZhiColor(m.minjieAdd)+">+"+m.minjieAdd+"</color>) 魔力:"+m.moli+
					"(<color=#"+JhDataInfo.getWuPinPinZhiColor(m.moliAdd)+">+"+ m.moliAdd+"</color>)";
			
			
			

			resultGm.SetActive(true);
			
			// Same reveal as creation: zero scale grows to full size over 0.5 s after a 0.5 s
			// delay.
			resultMons.transform.DOScale(1f,0.5f).SetDelay(0.5f);
			
			for(int i=0;i<resultSkParent.childCount;i++){
				
				Destroy(resultSkParent.GetChild(i).gameObject);
				
			}
			
			string[] skSs= m.Skills.Split('|');
			
			if(skSs.Length>1){
				
				for(int i=1;i<skSs.Length;i++){
					if(i<11){
						Transform t=Instantiate(skItem);
						
						t.transform.SetParent(resultSkParent,false);
						
						t.GetChild(0).GetComponent<Image>().overrideSprite=JhUtils.getSkillIcon(skSs[i]);
						
					}
					
				}
				
				
			}
			
			
			
		} else {
			
			UM.messageRect.showMessage(tempjd["msg"].ToString());
		}
		
	}
}
