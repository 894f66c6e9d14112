/*
 * Shows the player's VIP level and that level's description, using the level 1 description for
 * level 0, plus the amount still needed for the next level unless the player is at level 12.
 */
using UnityEngine;
using UnityEngine.UI;
using LitJson;

public class VipDescription : MonoBehaviour {
	public UIUtilManager UM;
	public Text currentVipTxt;
	public Text titleTxt;
	public Text des;
	public  void OnEnable(){

		currentVipTxt.text = UM.vipText.text;

		int showLevel = UM.vipLevel;
		if(showLevel == 0){
			showLevel = 1;
		}
		vipClick(showLevel);
		if(UM.vipLevel == 12){
			titleTxt.text = "您已经是尊贵的VIP顶级玩家";
		}else{
			titleTxt.text = "您当前VIP等级为VIP" + UM.vipLevel + ",再充值" + JhDataInfo.getNextVipNum(UM.vipLevel,UM.chongzhiRMB) + "元到达VIP" + (UM.vipLevel +1);
		}
	}
	
	public void vipClick(int vipLevel){
		Debug.Log(vipLevel);
		des.text = UserInfoJH.vipLvInfos [vipLevel].des;
	
	}
}
