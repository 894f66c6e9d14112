/*
 * Sends form-encoded POST requests as coroutines on AppGlobal.UM, signs them, parses the JSON
 * reply and passes it to resultHandler subscribers. post sets isResult and starts posthandler.
 * posthandler stamps signId and reqId, hashes the URL-unescaped body with AppGlobal.TokenKey, and
 * adds sign only once USER_ID is not "0". A reply with state "-1" loads the "main" scene and
 * suppresses the callback. isResult is one field shared by every request made through the same
 * instance.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Security.Cryptography;
using LitJson;
using UnityEngine;
using UnityEngine.SceneManagement;


public class HtppUtil
{
    //http请求结果事件
    public event ResultEvent resultHandler;
    //http请求结果委托
    public delegate void ResultEvent(WWW www, JsonData jd);
    //是否需要结果回调
    private bool isResult;


    //创建md5
    public static string md5(string s)
    {
        MD5 md5c = new MD5CryptoServiceProvider();
        byte[] tmp = System.Text.Encoding.UTF8.GetBytes(s);
        tmp = md5c.ComputeHash(tmp);
        md5c.Clear();
        string hashStr = string.Empty;
        for (int i = 0; i < tmp.Length; i++)
        {
            // ToString(b, 16) gives lowercase hex without padding, so 0x0a becomes "a" and PadLeft
            // makes it "0a"; 16 bytes give 32 characters.
            hashStr += System.Convert.ToString(tmp[i], 16).PadLeft(2, '0');
        }
        return hashStr.PadLeft(32, '0');
    }


    //处理 http协程请求
    IEnumerator posthandler(WWWForm wf, string url)
    {
        Dictionary<string, string> head = new Dictionary<string, string>();
        head.Add("Content-Type", "application/x-www-form-urlencoded");
        head.Add("Cookie", AppGlobal.COOKIE);
        //构造Key
        AppGlobal.key++;
        // In .NET format strings mm is minutes in both places and hh is a 12-hour hour; the
        // incremented AppGlobal.key suffix keeps ids distinct within one second.
        string strkey = System.DateTime.Now.ToString("yy-mm-dd-hh-mm-ss") + AppGlobal.key;

        wf.AddField("signId", strkey);
        wf.AddField("reqId", AppGlobal.USER_ID);
        // The hash covers the body after signId and reqId are added but before sign, so the server
        // must check it against the body without sign.
        string str = System.Text.Encoding.UTF8.GetString(wf.data);
        str = WWW.UnEscapeURL(str);
        string m5 = md5(str + AppGlobal.TokenKey);
        //未登录状态下先不加m5
        if (AppGlobal.USER_ID != "0")
        { 
            wf.AddField("sign", m5);
        }
        // wf.data is read again here so the body includes sign when it was added.
        WWW www = new WWW(url, wf.data,head);

        yield return www;

        Debug.Log(www.text);

        //http请求返回的结果
        JsonData jd = JHJsonUtils.getJson(www.text);

        // Only a successful, parsed reply gets state handling; a reply without state is given "0".
        if (www.error == null&&(IDictionary) jd != null)
        {
            if (((IDictionary) jd).Contains("state"))
            {
                //状态-1可能是账号超时
                if (jd["state"].ToString() == "-1")
                {
                    AppGlobal.ErrorInfo = "登录超时|账号在其他地方登录";
                    SceneManager.LoadScene("main");
                    // This stops the callback below; the next post sets isResult back to true.
                    isResult = false;

                }
            }
            else
            {
                ((IDictionary) jd).Add("state","0");
            }
        }
        //http请求请求是否有回调
        if (resultHandler != null&&isResult)
        {
            //返回结果中是否有成就id
            JsonData chengJiuJh = JHJsonUtils.optionJson(jd,"chengJiuJh");
            // Achievement ids in the reply light the icon, play a hint sound and queue the dialog
            // before the caller's handler runs.
            if (chengJiuJh != null&&chengJiuJh.Count>0)
            {
              
                //开启成就图标闪烁，并且播放声音
                AppGlobal.UM.newChengJiuImg.SetActive(true);
                AppGlobal.UM.playAudio(AppGlobal.UM.audioManager.b_Hint, false);
                AppGlobal.UM.chengJiuDg.addChengJiuDg(chengJiuJh);
            }
            resultHandler(www, jd);
        }

    }


    //post http请求
    public void post(string url, WWWForm wf)
    {
        isResult = true;
        AppGlobal.UM.StartCoroutine(posthandler(wf, url));
    }

}
