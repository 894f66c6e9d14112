/*
 * Shows the player's monsters eight per page in a fixed grid of cells. It keeps the monster ids in
 * list order so that a page-relative cell index can be turned back into an id, and it fills an
 * info dialog for a chosen cell. initSelectMos copies UserInfoJH.userMonsters into mosIdLists and
 * msList, works out the page count and calls MakeUI. It runs on enable and again after the drop
 * and removal replies. During adventure level 3, the close action refuses to hide the panel until
 * at least two monsters hold a position.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using LitJson;

public class BuZhenSelectMonster : MonoBehaviour {
	public Text pageTxt;
	public WupinSelect wpSelect;
	public Transform parentGw;
	public Sprite 	 defaultGwIcon;
	
	public Image head;
	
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
	
	public Text skills;	
	
	public GameObject monsterInfoDialog;
	private int allPage = 1;
	private int currentPage = 1;
	private List<Button> mosList = new List<Button>(); 
	public List<string> mosIdLists = new List<string>();
	private List<BuZhenDragMe> buZhenDragMeList = new List<BuZhenDragMe>();
	public Dictionary<string , Monsters> msList = new Dictionary<string, Monsters>();
	
	
	/// <summary>
	/// Each child of parentGw is one cell whose first child carries both the Button and the
	/// BuZhenDragMe, so index i in mosList and buZhenDragMeList refers to the same cell.
	/// </summary>
	void Awake(){
		for (int j=0;j<parentGw.childCount;j++){
			Transform cellTr = parentGw.GetChild(j).GetChild(0);
			buZhenDragMeList.Add(cellTr.GetComponent<BuZhenDragMe>());
			
			Button gw = cellTr.GetComponent<Button>();
			mosList.Add(gw);
			
		}
	}
	public void closeBuZhen(GameObject buzhenGm){
		int shangzhenCount = 0;
		foreach(Monsters m in UserInfoJH.userMonsters.Values){
			if(m.pkPostion>0){
				shangzhenCount ++;
			}
		}
		// With one monster placed during level 3, the count is 1: the panel stays open and the
		// guide is shown again.
		if(shangzhenCount<2 && AppGlobal.UM.maoxianLevel==3){
			AppGlobal.UM.messageRect.showMessage("请先上阵2只生物噢！");
			AppGlobal.UM.newPlayerGuide.buZhenNewPlayer.SetActive(true);
		}else{
			
			AppGlobal.UM.setActiveForAnim(buzhenGm,false,0,true);
		}
	}
	public void initSelectMos(){
		msList.Clear ();
		mosIdLists.Clear ();
		foreach(Monsters m in UserInfoJH.userMonsters.Values){
			mosIdLists.Add(m.userMoId);
			msList.Add(m.userMoId,m);
		}
		// Ceiling division: 17 monsters gives 17/8 = 2 with remainder 1, so 3 pages; with no
		// monsters it stays 0.
		allPage  = UserInfoJH.userMonsters.Count/ 8;
		if (UserInfoJH.userMonsters.Count % 8 != 0)
			allPage ++;
		
		// currentPage is not reset here, so after a drop or removal the view stays on the same
		// page.
		pageTxt.text = currentPage + "/" + allPage;
		MakeUI();
	}
	void OnDisable(){
		msList.Clear ();
		mosIdLists.Clear ();
	}
	void OnEnable(){
		StartCoroutine(IeInitSelectMos());
		
	}
	IEnumerator IeInitSelectMos(){
		
		initSelectMos();
		yield return null;
	}
	
	private void MakeUI(){
		// Cell i shows list entry j = (currentPage-1)*8 + i; on page 3 the cells hold entries 16
		// to 23.
		int index = (currentPage-1) * 8;
		for ( int i = 0,j = index; j < index + 8; i++,j++ ) {
			// Each cell is first reset to the default icon, no id and a hidden marker, so cells
			// past the end of the list stay blank.
			mosList[i].image.sprite = defaultGwIcon;

			buZhenDragMeList[i].currentGwId = null;
			// Child 2 of the cell's parent is the marker switched on for monsters whose pkPostion
			// is not 0.
			mosList[i].transform.parent.GetChild(2).gameObject.SetActive(false);
			if (j >= UserInfoJH.userMonsters.Count)
				continue;
			
			Monsters mo = msList[mosIdLists[j]];
			Sprite sp =   JhUtils.getMonseterIcon (mo.mid);
			
			mosList[i].image.sprite = sp;
			if(mo.pkPostion!=0){
				mosList[i].transform.parent.GetChild(2).gameObject.SetActive(true);
			}
			buZhenDragMeList[i].currentGwId = mo.mid;
			buZhenDragMeList[i].isBy = mo.isBY;
			buZhenDragMeList[i].byColor = mo.byColor;
		}
	}
	
	public void nextPage(){
		// With no monsters there are no pages, so paging does nothing.
		if(allPage ==0){
			return;
		}
		// Clamped to the last page, so pressing next on it redraws the same page.
		currentPage++;
		if(currentPage  > allPage){
			currentPage = allPage;
		}
		pageTxt.text = currentPage + "/" + allPage;
		MakeUI();
	}
	public void upPage(){
		if(allPage ==0){
			return;
		}
		currentPage--;
		// Clamped at page 1 in the same way.
		if(currentPage == 0){
			currentPage = 1;
		}
		pageTxt.text = currentPage + "/" + allPage;
		MakeUI();

	}
	
	
	/// <summary>
	/// Uses the same page arithmetic as MakeUI, so a dropped cell index resolves to the monster
	/// that the cell shows.
	/// </summary>
	public string indexToUserMoId(int index){
		int pageStartIndex =( currentPage -1) * 8;
		int currentMos =pageStartIndex + index;
		if (currentMos >= mosIdLists.Count) {
			Debug.Log ("没有");
			return null;
		}
		return mosIdLists[currentMos];
	}
	
	public void showMonsterInfo(int index){
		
		int pageStartIndex =( currentPage -1) * 8;
		int currentMos =pageStartIndex + index;
		if (currentMos >= mosIdLists.Count) {
			Debug.Log ("没有");
			return;
		}
		
		Monsters m = msList[mosIdLists[currentMos]];
		Sprite sp =   JhUtils.getMonseterIcon (m.mid);
		head.sprite = sp;
		zhongzu.text = m.zhongzu;
		level.text = m.level + "";
		liliang.text = m.liliang+"";
		moli.text = m.moli+"";
		minji.text = m.minjie+"";
		lingqi.text = m.lingQi+"";
		tegong.text = m.teGong+"";
		
		shengMing.text = m.shengming + "";
		huJia.text = m.sHujia+ "";
		faKang.text = m.sFakang+"";
		
		mofa.text = m.mofa+ ""; 
		ack.text = m.sAttack+"";
		speed.text = m.speed + "";
		// Skills is split on '|' and entries from index 1 onward are looked up by key in
		// UserInfoJH.Skills; element 0 is skipped, so "x|a|b" lists the names for a and b.
		string[] skill_s = m.Skills.Split(new char[]{'|'});
		nameJh.text = m.name + "  <color=red>" + JhDataInfo.getPingJia(m.pingJia)+ "</color>";
		
		string skill_name = string.Empty;
		// A string with no '|' yields one element, and the word for none is shown.
		if(skill_s.Length >1){
			for(int i = 1;i < skill_s.Length;i++){
				skill_name = skill_name + UserInfoJH.Skills[skill_s[i]].name + " ";
			}
		}else{
			skill_name = "无";
		}
		skills.text = skill_name;
		monsterInfoDialog.SetActive(true);
	}
}
