/*
 * Drives monster creation from three cell materials. initCount reads owned cell counts from the
 * inventory, addYs moves one cell into the next of three slots, and submit sends the three cell
 * types encrypted. On success the handler adds the new monster, consumes the cells, resets the
 * slots and plays a result reveal with stats and skill icons. Each enable starts from a clean slot
 * state through initRestart.
 */
using UnityEngine;
using UnityEngine.UI;
using LitJson;
using DG.Tweening;

public class CreateMoester : MonoBehaviour {

	private int[] countYs;
	//数量文本
	public Text[] txtCount;
	
	private int mindex;
	public Image[] makes=new Image[3];
	private int[] jyList=new int[3];
	

	public UIUtilManager UM;

	//创建结果
	public GameObject resultGm;
	public Image resultMons;
	public Text resultSuxin;
	public Transform skParent;
	public Text resultTitle;
	public Transform skItem;	//技能图标
	
	//实物链接页面
	public GameObject shiwuLianGm;
	public Talk TK;
	public InitScenceWindowMain ISWM;
	
	public Image[] sourceImgs=new  Image[7];
	
	void OnEnable(){
		
		initRestart ();
		
	}
	
	private void initCount(){
		
		// A cell item's wpId is parsed as a 1-based type, so cell "3" lands in countYs[2]; ids
		// outside 1 to 7 would not fit.
		countYs = new int[7];
		foreach (WupinData wd in UserInfoJH.userWupinList.Values) {
			
			if(wd.type=="细胞"){
				int index=int.Parse(wd.wpId);
				countYs[index-1]=wd.count;
			}
			
		}
		
		for (int i=0; i<txtCount.Length; i++) {
			
			txtCount[i].text=countYs[i].ToString();
			
		}
		
	}
	/// <summary>
	/// index is 0-based. mindex is the next empty slot, 0 to 2, and reaching 3 means all slots are
	/// filled.
	/// </summary>
	public void addYs(int index) {

		if (mindex > 2) {
			UM.messageRect.showMessage ("材料已满，请创造");
			return;
		}
		if (countYs [index] > 0&&mindex<=2) {
			UM.playAudio(UM.audioManager.b_ding,false);
			countYs [index] = countYs [index] - 1;
			txtCount[index].text=countYs[index].ToString();
			
			makes [mindex].sprite = sourceImgs[index].sprite;
			// Stored 1-based so that 0 marks an empty slot, which submit checks for.
			jyList[mindex]=index+1;
			
			mindex++;
		} else {
			UM.messageRect.showMessage("材料不足");
			return;
		}
	}
	public void initRestart(){

		initCount ();
		mindex = 0;
		makes [0].sprite = UM.defaultSkIcon;
		makes [1].sprite = UM.defaultSkIcon;
		makes [2].sprite = UM.defaultSkIcon;
		jyList [0] = 0;
		jyList [1] = 0;
		jyList [2] = 0;

	}
	
	public void submit(){
		
		for(int i=0;i<3;i++){
			
			if (jyList[i] == 0) {
				UM.messageRect.showMessage("请先添加3个细胞");
				return;
			}
			
		}
		
		UM.loding.showLoding ();
		HtppUtil hu = new HtppUtil ();
		WWWForm wwwForm = new WWWForm ();
		wwwForm.AddField ("jy1",JHCodeUtil.Encrypt(jyList [0].ToString(),AppGlobal.MMKey));
		wwwForm.AddField ("jy2", JHCodeUtil.Encrypt(jyList [1].ToString(),AppGlobal.MMKey));
		wwwForm.AddField ("jy3", JHCodeUtil.Encrypt(jyList [2].ToString(),AppGlobal.MMKey));
		
		hu.resultHandler += hu_resultHandler;
		hu.post(AppGlobal.SERVER_IP+ServerAction.createMonster,wwwForm);
		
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


			Monsters m = JHDataTools.getMonster(tempjd["mos"]);
			
			UserInfoJH.userMonsters.Add(m.userMoId,m);
			
			JsonData needRemoveId = tempjd ["needRemoveId"];
			JHDataTools.removeUserWuPin (needRemoveId [0].ToString(),1);
			JHDataTools.removeUserWuPin (needRemoveId [1].ToString(),1);
			JHDataTools.removeUserWuPin (needRemoveId [2].ToString(),1);
			
			// Runs after the removals so the recounted totals reflect the spent cells.
			initRestart ();
			
			
			// Starts at zero scale; the DOScale call below grows it to full size over 0.5 s after
			// a 0.5 s delay.
			resultMons.rectTransform.localScale=new Vector3(0f,0f,0f);
			
			resultMons.overrideSprite=JhUtils.getMonseterModel(m.mid);
			resultMons.SetNativeSize();
			
			//是否变异
			if (m.isBY=="1") {
				
				resultTitle.text="恭喜创造出万中无一的异形宠  <color=#00FF0CFF>"+m.name+"</color>";
				JhDataInfo.setByColor(m.byColor,resultMons);
				resultMons.transform.GetChild(0).gameObject.SetActive(true);
				
			} else {
				
				resultTitle.text="恭喜创造出  "+m.name;
				resultMons.material=null;
				resultMons.transform.GetChild(0).gameObject.SetActive(false);
				
			}
			
			
			
			resultSuxin.text="力量:"+m.liliang+"(<color=#"+JhDataInfo.getWuPinPinZhiColor(m.liliangAdd)+">+"+m.liliangAdd+"</color>) 敏捷:"+m.minjie+
					"(<color=#"+JhDataInfo.getWuPinPinZhiColor(m.minjieAdd)+">+"+m.minjieAdd+"</color>) 魔力:"+m.moli+
					"(<color=#"+JhDataInfo.getWuPinPinZhiColor(m.moliAdd)+">+"+ m.moliAdd+"</color>)";
			
			
			
			
			resultGm.SetActive(true);
			
			resultMons.transform.DOScale(1f,0.5f).SetDelay(0.5f);
			
			for(int i=0;i<skParent.childCount;i++){
				
				Destroy(skParent.GetChild(i).gameObject);
				
			}
			
			// Element 0 of the split is skipped and at most ten icons are made (i = 1 to 10). For
			// example, "x|a|b" yields icons for a and b.
			string[] skSs= m.Skills.Split('|');
			
			if(skSs.Length>1){
				
				for(int i=1;i<skSs.Length;i++){
					if(i<11){
						Transform t=Instantiate(skItem);
						
						t.transform.SetParent(skParent,false);
						
						t.GetChild(0).GetComponent<Image>().overrideSprite=JhUtils.getSkillIcon(skSs[i]);
						
					}
					
				}
				
				
			}
			
			
		} else {

			UM.messageRect.showMessage(tempjd["msg"].ToString());
		}
		
	}

	public void closing(){


		// When maxShangZhen is "1", the tutorial step for first creation is closed.
		if (UM.maxShangZhen == "1") {

			AppGlobal.UM.newPlayerGuide.overFirstCreateMoester();

		}






	}






}
