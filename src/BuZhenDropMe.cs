/*
 * Handles a monster icon dropped onto a formation slot. The dragged object's name is read as an
 * index on the current page of the selection list, and this slot's own name is read as the
 * position; both are sent encrypted to the server. When the reply arrives, the local monster
 * dictionary is rebuilt and both the selection list and the position grid are redrawn. During
 * adventure level 3, a successful placement that leaves more than one monster placed moves the
 * new-player guide on.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using LitJson;
using UnityEngine.UI;

public class BuZhenDropMe: MonoBehaviour,IDropHandler,IPointerEnterHandler,IPointerExitHandler{
	public Image containerImage;
	public Image receivingImage;
	
	Color 	normalColor;
	public UIUtilManager UM;
	public BuZhenSelectMonster buZhenSelectMonster;
	public PkPostion pkPostion;
	public  void OnEnable(){
		return;
	}
	
	public  void OnDrop(PointerEventData data){
		if (receivingImage == null){
			return;
		}
		
		// Both GameObject names must parse as integers. The dragged cell's name is its
		// page-relative index, so cell 3 on page 2 resolves to list entry (2-1)*8+3 = 11.
		int index = int.Parse(data.pointerDrag.name);
		int position = int.Parse(gameObject.transform.gameObject.name);
		string usId = buZhenSelectMonster.indexToUserMoId (index);
		// Null means the cell lies past the end of the monster list, so no request is sent.
		if (usId == null)
			return;
		UM.loding.showLoding();
		HtppUtil hu = new HtppUtil();
		WWWForm frm = new WWWForm ();
		frm.AddField("usGuaiWuId",JHCodeUtil.Encrypt(usId,AppGlobal.MMKey));
		frm.AddField("postion",JHCodeUtil.Encrypt(position +"",AppGlobal.MMKey));
		hu.resultHandler+=pkDown_resultHandler;
		hu.post(AppGlobal.SERVER_IP+ServerAction.addPkPostion, frm);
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
		// The reply's "mos" array replaces the whole dictionary rather than patching one entry.
		UserInfoJH.userMonsters.Clear();
		for (int j=0;j<jd["mos"].Count;j++) {
			Monsters mos =JHDataTools.getMonster(jd["mos"][j]);	
			UserInfoJH.userMonsters.Add(mos.userMoId,mos);
		}
		// The redraw runs before the state check, so both views follow the server's list even when
		// placement was refused.
		buZhenSelectMonster.initSelectMos();
		pkPostion.init();
		if(jd["state"].ToString()=="1"){
			if(UM.maoxianLevel ==3){
				int shangzhenCount = 0;
				foreach(Monsters m in UserInfoJH.userMonsters.Values){
					if(m.pkPostion>0){
						shangzhenCount ++;
					}
				}
				if(shangzhenCount>1){
					pkPostion.newPlayer();
				}
				
			}
		}
		UM.messageRect.showMessage(jd["msg"].ToString()); 
	}
	
	public void  OnPointerEnter(PointerEventData data){
		if (containerImage == null)
			return;
	}
	
	public  void OnPointerExit(PointerEventData data){
		if (containerImage == null)
			return;
	}
	
	private Sprite GetDropSprite(PointerEventData data){
		var originalObj = data.pointerDrag;
		if (originalObj == null)
			return null;
		
		var srcImage = originalObj.GetComponent<BuZhenDragMe>().currentSprite;
		if (srcImage == null)
			return null;
		
		return srcImage;
	}
}
