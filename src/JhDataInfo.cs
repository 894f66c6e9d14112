/*
 * Holds static lookup tables and turns raw numbers into display values: race names, quality
 * colours, proficiency levels, rating labels and equipment grades. It also recolours an Image
 * through a hue material and clears a UI container. zhongzuDic and PingJia start empty and must be
 * filled before their lookups are used.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

//静态数据
public class JhDataInfo
{

    //种族中文对照表
    public static Dictionary<string, string> zhongzuDic = new Dictionary<string, string>();
    //品质对照表(Alpha 必须拉满)
    private static readonly string[] PinZhiColors = new[] {"FFFFFFFF", "00FF0CFF", "185CFFFF", "FFA300FF", "DD62EAFF", "FD517FFF"};

    //熟练度分等级对照表
    public static int[] shulianLevels = new[]
    {
    60,188,488,1500,3000,5000,8000,
    12000,18000,25000,32000,40000,50000,62000,
    71000,80000,92000,102000,114000,126000,138000,150000,165000,180000,200000,250000,350000
        };

    //物品评价对照表
    public static Dictionary<int, String> PingJia = new Dictionary<int, string>();
    //装备品级
    private static string[] zhuangBeiPinJis = new[]
    {
        "D","C","B","A","S","SS","SSS"
    };
    //获得对应中文
    public static string getZhongzu(string key)
    {
        // Throws for a race key that is not in zhongzuDic.
        return zhongzuDic[key];
    }
    //取得下一vip等级所剩金额
    public static int getNextVipNum(int  vipLv, int rmb)
    {
        // Returns 0 when there is no next level; with 5 entries, level 4 is the last. Otherwise
        // returns the next level's needRmb minus rmb, which goes negative once rmb is past it.
        if (vipLv + 1 > UserInfoJH.vipLvInfos.Count-1)
        {
            return 0;
        }
        return UserInfoJH.vipLvInfos[vipLv + 1].needRmb - rmb;

    }


    //根据品质返回对应颜色
    public static string getWuPinPinZhiColor(float pinzhi)
    {

        // The thresholds sit halfway between steps: 2 gives the second colour, 5 and 5.9 give the
        // fifth, and 6 or more gives the last.
        if (pinzhi < 1.5)
        {
            return PinZhiColors[0];
        }
        if (pinzhi < 2.5)
        {
            return PinZhiColors[1];
        }
        if (pinzhi < 3.5)
        {
            return PinZhiColors[2];
        }
        if (pinzhi < 4.5)
        {
            return PinZhiColors[3];
        }
        if (pinzhi < 6)
        {
            return PinZhiColors[4];
        }
        return PinZhiColors[5];
    }
    //根据num得到熟练度等级
    public static int getShuLianLevel(int num)
    { int  result = 0;
        // Returns the index of the first threshold that num is below: 59 gives 0, and 60 to 187
        // give 1. Any num at or above the last threshold also gives the last index, 26.
        for (int i = 0; i < shulianLevels.Length; i++)
        {
            result = i;
            if (num < shulianLevels[i])
            {
                return result;
            }
        }
        return result;

    }

    //根据精灵数值修改精灵染色
    public static void setByColor(string color16,Image model)
    {
        Material md = Resources.Load<Material>("jhShader/yixing");
        // the image's own copy is kept for the next colour
        if (model.material == null || model.material.name != md.name)
            model.material = new Material(md);
        // color16 must parse as a decimal int, which is written to the material's _Hue.
        model.material.SetInt("_Hue",int.Parse(color16));
    }

    //根据数值返回评价
    public static string getPingJia(float pj)
    {
        // The first key greater than pj wins, in the order the keys are enumerated: with 60 and 80
        // added in that order, 70 gets the label for 80. A pj at or above every key gets SSS.
        foreach (int key in PingJia.Keys)
        {
            if (pj < key)
            {
                return PingJia[key];
            }
        }
        return "SSS";
    }

    //根据装备能力返回装备品级
    public static string getZhuangBeiPinJi(int lv)
    {
        // Levels above 6 get named tiers, and 1 to 6 index zhuangBeiPinJis, so 1 is D and 6 is SS.
        // A level of 0 or below throws.
        if (lv>50)
        {
            return "神秘";
        }
        if (lv > 30)
        {
            return "传说";
        }
        if (lv >20)
        {
            return "史诗";
        }
        if (lv > 6)
        {
            return "稀有";
        }
        return zhuangBeiPinJis[lv - 1];
    }
    //场景切换前清空容器 无SizeFitter使用
    public static void clearAllGm(Transform needClearParent)
    {
        // Destroy takes effect at the end of the frame, so childCount does not shrink during the
        // loop and every child is reached.
        for (int i = 0; i < needClearParent.childCount; i++)
        {
            UnityEngine.Object.Destroy(needClearParent.GetChild(i).gameObject);
        }
    }
}
