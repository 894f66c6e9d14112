/*
 * Unity component whose Start keeps the screen awake and fills the static JhDataInfo.zhongzuDic
 * and JhDataInfo.PingJia tables with fixed code-to-label entries.
 */
using System;
using LitJson;
using UnityEngine;


//初始化静态数据
public class InitJhData : MonoBehaviour
{
    void Start()
    {
        //禁止休眠，防止息屏
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        initZhongZu();
        initPingJia();

    }

    // ReSharper disable once UnusedMember.Local
    private void checkSingle()
    {
        string str = PlayerPrefs.GetString("single", String.Empty);
        // Quits when the stored "single" preference is empty or differs from AppGlobal.Single;
        // otherwise it schedules itself by name to check again in five seconds.
        if (str==String.Empty||AppGlobal.Single != str)
        {
            Application.Quit();
        }
        else
        {
            Invoke("checkSingle",5);
        }
    }

    //评价
    private void initPingJia()
    {
        // Dictionary.Add throws on a duplicate key, so clearing first lets Start run again without
        // failing.
        JhDataInfo.PingJia.Clear();
        JhDataInfo.PingJia.Add(0,"-");
        JhDataInfo.PingJia.Add(9,"D");
        JhDataInfo.PingJia.Add(12,"C");
        JhDataInfo.PingJia.Add(15,"B");
        JhDataInfo.PingJia.Add(18,"A");
        JhDataInfo.PingJia.Add(20,"S");
        JhDataInfo.PingJia.Add(24,"SS");
        JhDataInfo.PingJia.Add(1000,"传说");
    }

    //种族
    private void initZhongZu()
    {
        // Each key is a lowercase code mapped to its display label.
        JhDataInfo.zhongzuDic.Clear();
        JhDataInfo.zhongzuDic.Add("jingling","精灵");
        JhDataInfo.zhongzuDic.Add("juyan","巨岩");
        JhDataInfo.zhongzuDic.Add("longzu","龙族");
        JhDataInfo.zhongzuDic.Add("putong","普通");
        JhDataInfo.zhongzuDic.Add("shouzu","兽族");
        JhDataInfo.zhongzuDic.Add("wangling","亡灵");
        JhDataInfo.zhongzuDic.Add("najia","娜迦");

    }
}
