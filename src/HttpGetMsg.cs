/*
 * Polls the server on a timer for friend and system messages and routes each one into the chat
 * interface. RecMsg turns polling on and starts getMsg, which waits and then posts the last seen
 * system message id, encrypted. While polling is off, getMsg only reschedules itself. Each
 * response schedules the next poll, refreshes currency and VIP fields on UM, advances
 * sysMessageId, and sorts messages into rolling notices, the system list, the open chat, or unread
 * lists per friend.
 */
using UnityEngine;
using System.Collections;
using LitJson;
using System.Security.Cryptography;
using System.Collections.Generic;
public class HttpGetMsg : MonoBehaviour
{
	public JHnotify JF;
	public bool isGetMsg;
	public FirendsControls FC;
	public int sysMessageId;
	public UIUtilManager UM;
	HtppUtil huGetMsg = new HtppUtil();
	public Dictionary<string ,List<JsonData>> msgNewList = new Dictionary<string, List<JsonData>>();//有信息的好友列表
	public List<string[]> sysMessages = new List<string[]>();//系统化消息
	public float waitTime=6;
	[HideInInspector]
	public bool isFirst = true;
	public void RecMsg(int wait=0)
	{
		isGetMsg=true;
		StartCoroutine(getMsg(wait));
	}
	void Awake(){
		// The handler is attached in Awake, so it is in place before any RecMsg call can post.
		huGetMsg.resultHandler += new HtppUtil.ResultEvent(huGetMsg_resultHandler);
	}
	public IEnumerator getMsg(float wait)
	{
		yield return new WaitForSeconds(wait);
		
		if(isGetMsg)
		{
			WWWForm huGetMsgWf=new WWWForm();
			huGetMsgWf.AddField("msgId",JHCodeUtil.Encrypt(sysMessageId.ToString(),AppGlobal.MMKey));
			huGetMsg.post(AppGlobal.SERVER_IP+ServerAction.getFirendMessage,huGetMsgWf);
		}
		else
		{
			StartCoroutine(getMsg(waitTime));	
		}
	}
	private void huGetMsg_resultHandler(WWW www, JsonData jd)
	{
		// The next poll is scheduled before any check, so the loop keeps running after a network
		// error or a failed state.
		StartCoroutine(getMsg(waitTime));
		if (www.error != null) 
		{
			return;
		}
		if(jd==null){Debug.Log("json空的");return;}
		if (jd ["state"].ToString () != "1") 
		{
			Debug.Log("失败");
			return;
		}
		JsonData msgarr=jd["msgs"];
		JsonData userInfo=jd["userInfo"];
		if(userInfo!=null)
		{
			UM.jinBi.text=userInfo["jinbi"].ToString();
			UM.zuanShi.text=userInfo["zuanshi"].ToString();
			UM.vipLevel=int.Parse(userInfo["vipLevel"].ToString());
			UM.vipText.text="VIP"+UM.vipLevel;
			// Max stamina comes from VIP level: at VIP 3 it is 20 + 3*10 = 50.
			UM.maxTiLi=(20+UM.vipLevel*10).ToString();
			UM.TiLi=userInfo["tiLi"].ToString();
			UM.blId=userInfo["blId"].ToString();
			UM.mingWang=userInfo["mingWang"].ToString();
			UM.chongzhiRMB=(int)float.Parse(userInfo["rechargeRMB"].ToString());
		}
		// The next poll sends this id.
		sysMessageId=int.Parse(jd["syslastId"].ToString());
		// Messages are handled from the last index to the first.
		for(int i=msgarr.Count-1;i>=0;i--)//消息列表
		{
			if(msgarr[i]["jhType"].ToString()=="sys")//系统消息
			{
				if(msgarr[i]["isNotify"].ToString()=="1")//滚动通知
				{
					// Rolling notices are skipped on the first handled response, because isFirst
					// is only cleared at the end of that response.
					if(!isFirst){StartCoroutine(JF.addMes(msgarr[i]["msg"].ToString(),msgarr[i]["waitTime"].ToString()));}
				}
				else
				{
					if(!FC.gameObject.activeSelf){FC.noftyButGm.SetActive(true);}     
					// Above 40 entries, the nine oldest are dropped before the add: 41 entries
					// become 32, then 33.
					if(sysMessages.Count > 40)
					{
						sysMessages.RemoveRange(0,9);
					}
					string[] messageValues={msgarr[i]["msg"].ToString(),msgarr[i]["createTime"].ToString(),msgarr[i]["wpInfo"].ToString(),msgarr[i]["id"].ToString()};
					sysMessages.Add(messageValues);//保存到系统消息列表
					if(FC.currentFid=="-1")
					{
						FC.addSysMesg(messageValues.Length-1,messageValues[0],messageValues[1],messageValues[2],messageValues[3]);	
					}
					else
					{
						FC.sysTishi.gameObject.SetActive(true);	
					}
				}
			}
			else
			{
				if(!FC.gameObject.activeSelf){FC.noftyButGm.SetActive(true);}     
				string fuid=msgarr[i]["uid"].ToString();
				// Messages from the friend whose chat is open are cached in FC.oldMsg and shown at
				// once. All others go to msgNewList.
				if(FC.currentFid==fuid)
				{
					if(FC.oldMsg.ContainsKey(fuid))
					{
						FC.oldMsg[fuid].Add(msgarr[i]);
						
					}else{
						List<JsonData> jl=new List<JsonData>();
						jl.Add(msgarr[i]);
						FC.oldMsg.Add(fuid,jl);
					}
					FC.addMeg(msgarr[i]["uid"].ToString(),FC.currentNickName,msgarr[i]["content"].ToString(),msgarr[i]["headGid"].ToString(),msgarr[i]["createTime"].ToString());
				}
				else
				{
					
					if(msgNewList.ContainsKey(fuid))
					{
						msgNewList[fuid].Add(msgarr[i]);
					}
					else{
						List<JsonData> jl=new List<JsonData>();
						jl.Add(msgarr[i]);
						msgNewList.Add(fuid,jl);
					}
				}
			}
		}	
		// msgNewList is not cleared here, so every friend with queued messages is moved to sibling
		// index 1 on each response.
		foreach(string fuid in msgNewList.Keys)//检查信息列表里是否加载好友，要先加载好友
		{
			if(!FC.hasMsgListGms.ContainsKey(fuid))//没有的，先推入好友栏
			{			
				FC.addFirendView(fuid,msgNewList[fuid][0]["nickName"].ToString(),msgNewList[fuid][0]["headGid"].ToString(),msgNewList[fuid][0]["level"].ToString(),msgNewList[fuid][0]["vipLevel"].ToString(),false);
			}
			FC.hasMsgListGms[fuid].GetComponent<RectTransform>().parent.SetSiblingIndex(1);//跳转到最上面
			FC.hasMsgListGms[fuid].gameObject.SetActive(true);//开启提示
		}
		isFirst=false;
	}
}
