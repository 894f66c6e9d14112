using UnityEngine;
using UnityEngine.UI;
using LitJson;

public class ChongZhi : MonoBehaviour {
	public UIUtilManager UM;
	public Text vipText;
	public Text nextVipText;
	public Text titleTxt;
	public bool isPlay = true;
	
	void  OnEnable(){
		vipText.text = UM.vipText.text;
		if(UM.vipLevel == 12){
			titleTxt.text = "您已经是尊贵的VIP顶级玩家";
			nextVipText.text = "VIPMAX";
		}else{
			titleTxt.text = "再充值" + JhDataInfo.getNextVipNum(UM.vipLevel,UM.chongzhiRMB) + "元就可以到达";
			nextVipText.text = "VIP" + (UM.vipLevel +1);
		}
	}
	
	public void chongzhi(string num){
		if(!isPlay){
			UM.messageRect.showMessage("正在处理，稍等3秒");
			return;
		}
		isPlay = false;
		this.Invoke ("waitTime",3);
		UM.loding.showLoding ();
		HtppUtil couponHu = new HtppUtil ();
		WWWForm frm = new WWWForm ();
		frm.AddField ("pTId", JHCodeUtil.Encrypt (num, AppGlobal.MMKey));
		couponHu.resultHandler += pkDwon_resultHandler;
		couponHu.post (AppGlobal.SERVER_IP + ServerAction.createOrder, frm);
	}
	
	public void waitTime(){
		isPlay = true;
	}
	
	private void pkDwon_resultHandler (WWW www, JsonData jd)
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
		UM.messageRect.showMessage(jd["msg"].ToString());
		if (jd ["state"].ToString () == "1") {
			
			JsonData orderData = jd["orderInfo"];
			float money = float.Parse(orderData["amount"].ToString());
			int diamond = (int)(money * 10);
			
			if(Application.platform ==RuntimePlatform.Android ){
                JhSDKUtils.payOrder(orderData["order_id"].ToString(),money.ToString(),"进化岛钻石"+diamond+"装","进化岛钻石"+diamond+"装,附送大量钻石");
			}else{
				string url = AppGlobal.SERVER_IP+"jhd/index.php/AlipayJh/webAliPay?WIDout_trade_no=" + WWW.EscapeURL(orderData["order_id"].ToString())+"&WIDsubject="+WWW.EscapeURL("进化岛钻石"+diamond+"装")+"&WIDtotal_fee="+WWW.EscapeURL(money.ToString())+"&WIDbody="+WWW.EscapeURL("进化岛钻石"+diamond+"装o附送大量钻石")+"&serverIp="+WWW.EscapeURL(AppGlobal.SERVER_IP);
				#if UNITY_EDITOR
				#else
                Application.OpenURL(url);
				#endif
				Debug.Log(url);
				UM.messageRect.showMessage("请在稍后弹出的网页进行支付");
			}
		}
	} 
}
