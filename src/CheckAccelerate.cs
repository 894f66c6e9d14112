/*
 * Compares wall-clock time with Unity's Invoke timer: invGo schedules check 7.2 s ahead. If fewer
 * than lastT whole real seconds passed while jhisPause is true, check clears the saved login
 * fields and reloads the main scene.
 */
using UnityEngine;
using System;
using UnityEngine.SceneManagement;

public class CheckAccelerate : MonoBehaviour {
	
	public static bool pkCheck=true;	//暂停检测、

	public static float lastT;


	private DateTime oldTime;
	
	private bool jhisPause;

	private float wait=7;
	
	void OnApplicationFocus (bool isPause) {
		
		// No elapsed count of zero or more is below -1, so a focus change skips the next
		// comparison.
		lastT = -1;
		jhisPause = isPause;
		
	}

	void Start () {
	

	}
	
	void invGo(){
		
		lastT = 6;
		oldTime = DateTime.Now;
		
		Invoke ("check", wait + 0.2f);
	}
	void check(){
		
		if (pkCheck) {
			DateTime  nw = DateTime.Now;
			
			TimeSpan wc =nw-oldTime;
			
			//计算时间间隔
			
			int wct=(int)wc.TotalSeconds;
			if(wct< lastT && jhisPause){
				
				AppGlobal.ErrorInfo="请不要使用外挂/插件等,本次处理结果：警告"+wct+"*"+lastT;
				PlayerPrefs.SetString("uName",string.Empty);
				PlayerPrefs.SetString("pwd",string.Empty);
				SceneManager.LoadScene("main");
			}
			
		}
		
		invGo ();
		
	}

}
