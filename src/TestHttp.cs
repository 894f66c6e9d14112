/*
 * Test component whose handler calls closeLoding first, so that call runs on every outcome; it
 * then stops on a WWW error or null JSON, and otherwise logs the response text.
 */
using UnityEngine;
using System.Diagnostics;
using LitJson;

public class TestHttp : MonoBehaviour
{
	public TestHttp ()
	{
	}
	
	public void click(){
	}
	
	private void hu_resultHandler(WWW www,JsonData jd){
		AppGlobal.UM.loding.closeLoding();
				if(www.error != null){
					AppGlobal.UM.messageRect.showMessage("服务器连接失败,请检查网络");
					return;
				}
				if(jd == null){
					UnityEngine.Debug.Log("json空的");
					return;
				}
				
				UnityEngine.Debug.Log(www.text);
	}
}
