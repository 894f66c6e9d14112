/*
 * Shows a detail panel for one monster fetched from the server by its id. getMonsterInfo opens the
 * panel and loading overlay at once. The handler either hides the panel on any failure, or fills
 * name, stats, personality, model and up to ten skill slots from the reply. Skill slots are cached
 * once in Awake.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using LitJson;

public class SelectMonsterInfo : MonoBehaviour {

	//信息窗口
	public UIUtilManager UM;


	public Transform sksParent;
	private List<Image> skils = new List<Image>();
	public GameObject mInfo;
	
	private PKCanMoInfoDown[] skillDes = new PKCanMoInfoDown[10];

	public Text PinZhi;
	public Text xinggeTxt;
	public Text lingqi;
	public Text tegong;

	public Text nameJh;
	public Text zhongzu;
	public Text level;
	public Text liliang;
	public Text moli;
	public Text minji;
	public Text ack;
	public Text shengMing;
	public Text huJia;
	public Text faKang;
	public Text speed;
	public Text mofa;

	public Image modelImage;

	void Awake(){

		// skillDes holds ten entries, so sksParent may have at most ten children; each child
		// supplies an icon Image and a PKCanMoInfoDown.
		for (int i=0; i<sksParent.childCount; i++) {
			skils.Add(sksParent.GetChild(i).GetChild(0).GetComponent<Image>());
			skillDes[i]=sksParent.GetChild(i).GetComponent<PKCanMoInfoDown>();
		}

	}
	
	public void getMonsterInfo(string umid){


		UM.loding.showLoding ();
		// Opened before the reply arrives; each failure path in the handler hides it again.
		UM.setActiveForAnim (mInfo, true,0,true);

		HtppUtil hu = new HtppUtil ();
		WWWForm wwwForm = new WWWForm ();
		wwwForm.AddField ("umid", JHCodeUtil.Encrypt (umid, AppGlobal.MMKey));

		hu.resultHandler += getMoInfo_resultHandler;

		hu.post(AppGlobal.SERVER_IP+ServerAction.getSingerMonsterInfo,wwwForm);
		
	}

	void getMoInfo_resultHandler (WWW www, JsonData jd) {
		
		UM.loding.closeLoding ();
		if (www.error != null) {
			mInfo.SetActive(false);
			return;
		}
		
		if (jd == null) {

			mInfo.SetActive(false);
			Debug.Log ("json空的");
			return;
		}
		if (jd ["state"].ToString () != "1") {
			
			mInfo.SetActive(false);
			UM.messageRect.showMessage(jd["msg"].ToString());


			return;
		}

		Monsters m = JHDataTools.getMonster (jd ["mos"]);

		//是否变异
		if (m.isBY=="1") {
			
			nameJh.transform.GetChild(0).gameObject.SetActive(true);
			JhDataInfo.setByColor(m.byColor,modelImage);
			
		} else {

			nameJh.transform.GetChild(0).gameObject.SetActive(false);
			modelImage.material=null;
			
		}
		
		zhongzu.text="种族:" + m.zhongzu;
		level.text="等级:"+ m.level +"("+ m.exp+"/"+m.needExp+")";
		// Bonus values print with one decimal, so 3 shows as +3.0, colored by their tier.
		liliang.text="力量:"+ m.liliang+" (<color='#"+JhDataInfo.getWuPinPinZhiColor(m.liliangAdd)+"'>+"+ m.liliangAdd.ToString("f1")+"</color>)";
		moli.text="魔力:"+ m.moli+" (<color='#"+JhDataInfo.getWuPinPinZhiColor(m.moliAdd)+"'>+"+ m.moliAdd.ToString("f1")+"</color>)";
		minji.text="敏捷:"+ m.minjie+" (<color='#"+JhDataInfo.getWuPinPinZhiColor(m.minjieAdd)+"'>+"+ m.minjieAdd.ToString("f1")+"</color>)";
		lingqi.text="灵气:"+m.lingQi;
		tegong.text="特攻:"+m.teGong;
		// XingGes is looked up by xingGeId, and its "xname" field gives the displayed personality
		// name.
		xinggeTxt.text="性格:"+UserInfoJH.XingGes[m.xingGeId]["xname"];


		shengMing.text="生命:"+m.shengming;
		huJia.text="护甲:"+m.sHujia;
		faKang.text="法抗:"+m.sFakang;
		mofa.text="魔法:"+m.mofa;
		ack.text="攻击:"+ m.sAttack;
		speed.text="速度:"+m.speed;
		
		modelImage.overrideSprite = JhUtils.getMonseterModel (m.mid);
		modelImage.SetNativeSize ();
		
		string[] skDes= m.Skills.Split('|');

		nameJh.text=m.name;
		PinZhi.text=JhDataInfo.getPingJia(m.pingJia);
		//图标设置为默认
		for (int i=0; i<skils.Count; i++) {
			// Every slot is reset first so skills from a previously shown monster do not linger.
			skils[i].overrideSprite=UM.defaultSkIcon;
			skillDes[i].skid=null;
		}
		if (skDes.Length>1) {
			
			for (int i=1;i<skDes.Length;i++){
				
				// Token i goes to slot i-1, so only tokens 1 to 10 are shown. Each token is a key
				// into UserInfoJH.Skills, whose id drives both the icon and the slot's skid.
				if(i>10){
					break;
				}
				
				skils[i-1].overrideSprite = JhUtils.getSkillIcon (UserInfoJH.Skills [skDes [i]].id);
				skillDes[i-1].skid=UserInfoJH.Skills [skDes [i]].id;
				
				
			}
		
		}

	}
	
}
