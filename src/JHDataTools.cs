/*
 * Turns LitJson nodes from the server into pets, items, skills and personality tables, and keeps
 * them in the static collections of UserInfoJH. getMonster reads the raw fields, applies per-level
 * growth to the three attributes and derives secondary stats from them. It then adds personality
 * bonuses looked up in UserInfoJH.XingGes, so initXingGe must have run before any pet is parsed,
 * and JhDataInfo.zhongzuDic must hold every race key. The init methods clear a collection and
 * reload it, while the add, remove and update methods change single entries. getZhuangBeiShuXing
 * builds rich-text stat lines for an item and looks up skill names in UserInfoJH.Skills, which
 * initSkills fills.
 */
using System.Reflection;
using LitJson;
using UnityEngine;
using System.Collections.Generic;

//服务器返回的json转为实体的工具类
public class JHDataTools
{
    //用户新增宠物
    public static void addUsMonster(JsonData jd)
    {
        Monsters mon = getMonster(jd);
        // Add throws if the id is already in userMonsters; updateMonExp replaces entries by index
        // instead.
        UserInfoJH.userMonsters.Add(mon.userMoId,mon);
    }

    //获取宠物属性实体工具
    public static Monsters getMonster(JsonData jd)
    {
        // Every key listed here must be present and every numeric field must parse, or the whole
        // call throws; no defaults are filled in.
        Monsters jhd = new Monsters
        {
            userMoId = jd["id"].ToString(),
            mid = jd["mid"].ToString(),
            name = jd["name"].ToString(),
            liliang = int.Parse(jd["liliang"].ToString()),
            minjie = int.Parse(jd["minjie"].ToString()),
            sAttack = int.Parse(jd["sAttack"].ToString()),
            sHujia = int.Parse(jd["sHujia"].ToString()),
            sFakang = int.Parse(jd["sFakang"].ToString()),
            Skills = jd["Skills"].ToString(),
            liliangAdd = float.Parse(jd["liliangAdd"].ToString()),
            minjieAdd = float.Parse(jd["minjieAdd"].ToString()),
            moli = int.Parse(jd["moli"].ToString()),
            moliAdd = float.Parse(jd["moliAdd"].ToString()),
            speed = int.Parse(jd["speed"].ToString()),
            zhongzu = JhDataInfo.getZhongzu(jd["zhongzu"].ToString()),
            level = int.Parse(jd["level"].ToString()),
            byColor =jd["byColor"].ToString(), //精灵是uint的，服务器为int
            shengming = int.Parse(jd["shengming"].ToString()),
            exp = int.Parse(jd["exp"].ToString()),
            needExp = int.Parse(jd["needExp"].ToString()),
            mofa = int.Parse(jd["mofa"].ToString()),
            isBY = jd["isBY"].ToString(),
            baoji = int.Parse(jd["baoji"].ToString()),
            pkPostion = int.Parse(jd["pkPostion"].ToString()),
            lingQi = int.Parse(jd["lingQi"].ToString()),
            teGong = int.Parse(jd["teGong"].ToString()),
            huiGen = int.Parse(jd["huiGen"].ToString()),
            akJhValue = int.Parse(jd["akJhValue"].ToString()),
            xingGeId = jd["xingGeId"].ToString(),
            pingJia = float.Parse(jd["pingJia"].ToString())
        };
        //计算hp
        //力量单独加，魔法单独加，敏捷单独加
        jhd.liliang = (int) (jhd.liliang + jhd.level*jhd.liliangAdd);
        // Each attribute grows by level times its per-level rate, truncated toward zero: moli 10
        // with moliAdd 1.5 at level 7 becomes (int)(10 + 10.5) = 20.
        jhd.moli = (int) (jhd.moli + jhd.level*jhd.moliAdd);
        jhd.minjie = (int) (jhd.minjie + jhd.level*jhd.minjieAdd);
        //策划案放在这了，以后需要修改直接在这里就行（按照策划案）
        jhd.shengming = jhd.shengming + jhd.liliang*5;
        // The derived stats below read the grown attributes, so they must come after the growth
        // step. For example, liliang 20 has just added 100 to shengming and adds (int)8.0 = 8 to
        // sHujia here.
        jhd.sHujia = jhd.sHujia + (int) (jhd.liliang*0.4f);
        jhd.mofa = jhd.mofa + (int) (jhd.moli*0.1f);
        jhd.sFakang = jhd.sFakang + (int) (jhd.moli*1.2f);
        jhd.teGong = jhd.teGong + (int) (jhd.moli*1.2f);
        // shengming ends up with three separately truncated parts: 5 per liliang, 0.6 per moli and
        // 0.6 per minjie.
        jhd.shengming = jhd.shengming + (int) (jhd.moli*0.6f);
        jhd.speed = jhd.speed + (int) (jhd.minjie*0.2f);
        jhd.sHujia = jhd.sHujia + (int) (jhd.minjie*0.8f);
        jhd.shengming = jhd.shengming + (int)(jhd.minjie*0.6f);
        jhd.sAttack = jhd.sAttack + (int) (jhd.minjie*0.2f);
        // lingQi gains a fifth of the three attributes summed: with 20, 20 and 10 it gains
        // (int)10.0 = 10.
        jhd.lingQi = jhd.lingQi + (int) ((jhd.minjie + jhd.liliang + jhd.moli)*0.2f);
        //攻击力要取三围中最高的
        int max = jhd.liliang;
        if (jhd.minjie > max)
        {
            max = jhd.minjie;
        }
        if (jhd.moli > max)
        {
            max = jhd.moli;
        }
        // sAttack already holds minjie*0.2, and here it gets 1.2 times the highest attribute as
        // well: liliang 30, minjie 25 and moli 10 add (int)36.0 = 36.
        jhd.sAttack = jhd.sAttack + (int) (max*1.2f);

    

        // The indexer throws if xingGeId is not a personality loaded by initXingGe.
        Dictionary<string,string> xinggeDic = UserInfoJH.XingGes[jhd.xingGeId];

        //根据性格加成
        for (int i = 1; i < 3; i++)
        {
            // In slots 1 and 2, ziduanN names a public instance property of Monsters and valN
            // holds its bonus. A name that matches no property skips that slot.
            string ziduan = xinggeDic["ziduan"+i];
            PropertyInfo pi = jhd.GetType().GetProperty(ziduan,BindingFlags.Public|BindingFlags.Instance);
            if (pi == null)
                continue;
            //获取当前属性值
            float val = float.Parse(pi.GetValue(jhd, null).ToString());
            //获取性格加成属性，如果小于1，则得到的是百分比
            float ziduanVal = float.Parse(xinggeDic["val"+i]);
            //如果1或者以上，直接增加
            if (ziduanVal < 1)
            {
                // A fraction below 1 scales the value: sAttack 40 with 0.1 becomes 44. Either way
                // the sum is truncated and boxed as int, so only int properties accept the
                // SetValue call below.
                val += val*ziduanVal;
            }
            else
            {
                // A bonus of 1 or more is added flat: 40 with 5 becomes 45.
                val += ziduanVal;
            }
            //赋值
            pi.SetValue(jhd,(int) val,null);
        }
        return jhd;
    }

    //初始化所有怪物数据
    public static void initAllMonsters(JsonData jd)
    {
        // Clearing first makes this a full reload. A duplicate id within the array still makes Add
        // throw.
        UserInfoJH.userMonsters.Clear();
        for (int i = 0; i < jd.Count; i++)
        {
            Monsters mon = getMonster(jd[i]);
            UserInfoJH.userMonsters.Add(mon.userMoId, mon);
        }
    }

    //初始化用户物品
    public static void initUserWupin(JsonData jd)
    {
        UserInfoJH.userWupinList.Clear();
        for (int i = 0; i < jd.Count; i++)
        {
            // Because entries go through addUserWuPin, a repeated uwpid within the array updates
            // the first entry instead of throwing.
            addUserWuPin(jd[i]);
        }
    }

    //增加用户物品
    public static void addUserWuPin(JsonData jd)
    {
        string userwpId = jd["uwpid"].ToString();
        // For an item already held, only count and gouMaiGod are refreshed; every other field
        // keeps the value it was first parsed with.
        if (UserInfoJH.userWupinList.ContainsKey(userwpId))
        {
            UserInfoJH.userWupinList[userwpId].count = int.Parse(jd["count"].ToString());
            UserInfoJH.userWupinList[userwpId].gouMaiGod = int.Parse(jd["gouMaiGod"].ToString());
        }
        else
        {
            // getWuPinObj never reads uwpid, so the key is set here before the item is stored.
            WupinData jhd = getWuPinObj(jd);
            jhd.uWpId = userwpId;
            UserInfoJH.userWupinList.Add(jhd.uWpId,jhd);
        }

    }

    //获取物品Obj
    public static WupinData getWuPinObj(JsonData jd)
    {
        // Some JSON keys differ from the field names: sAttack, sFakang and sHujia fill attack,
        // fakang and hujia, and zname fills type.
        return new WupinData
        {
            wpId = jd["wupinId"].ToString(),
            iconId = jd["iconId"].ToString(),
            guaiWuId = jd["guaiWuId"].ToString(),
            attack = int.Parse(jd["sAttack"].ToString()),
            description = jd["description"].ToString(),
            fakang = int.Parse(jd["sFakang"].ToString()),
            hujia = int.Parse(jd["sHujia"].ToString()),
            liliang = int.Parse(jd["liliang"].ToString()),
            minjie = int.Parse(jd["minjie"].ToString()),
            moli = int.Parse(jd["moli"].ToString()),
            name = jd["name"].ToString(),
            skils = jd["skils"].ToString(),
            speed = int.Parse(jd["speed"].ToString()),
            shengming = int.Parse(jd["shengming"].ToString()),
            mofa = int.Parse(jd["mofa"].ToString()),
            baoji = int.Parse(jd["baoji"].ToString()),
            type = jd["zname"].ToString(),
            gouMaiGod = int.Parse(jd["gouMaiGod"].ToString()),
            count = int.Parse(jd["count"].ToString()),
            akJhValue = int.Parse(jd["akJhValue"].ToString()),
            teGong = int.Parse(jd["teGong"].ToString()),
            xixue = float.Parse(jd["xixue"].ToString()),
            wpLevel = int.Parse(jd["wpLevel"].ToString()),
            lingQi = int.Parse(jd["lingQi"].ToString()),
            baojish = float.Parse(jd["baojish"].ToString())
        };
    }


    //删除用户物品
    public static void removeUserWuPin(string wuId, int count = 1)
    {
        if (!UserInfoJH.userWupinList.ContainsKey(wuId)) return;
        // The entry is deleted once the count would reach zero or less: holding 3 and removing 3
        // deletes it, while removing 2 leaves 1. Ids not present are ignored.
        if (UserInfoJH.userWupinList[wuId].count > count)
        {
            UserInfoJH.userWupinList[wuId].count = UserInfoJH.userWupinList[wuId].count - count;
        }
        else
        {
            UserInfoJH.userWupinList.Remove(wuId);
        }
    }


    //从服务器获取属性转为单条属性的工具
    public static string getZhuangBeiShuXing(WupinData wdd)
    {
        //装备属性
        string strResult = string.Empty;
        // Each nonzero stat appends one line made of a label, a sign and the value, and zero stats
        // are left out. Positive values get '+'; negative values get no sign and rely on their own
        // minus inside a red colour tag, so attack -5 reads as the label followed by
        // <color=red>-5</color>.
        if (wdd.attack != 0)
        {
            //攻击力增加
            string str = "+";
            string enCol = string.Empty;
            if (wdd.attack < 0)
            {
                str = "<color=red>";
                enCol = "</color>";
            }
            strResult += "攻击力" + str + wdd.attack + enCol + "\n";
        }
        if (wdd.fakang != 0)
        {
            //法抗增加
            string enCol = string.Empty;
            string str = "+";
            if (wdd.fakang < 0)
            {
                str = "<color=red>";
                enCol = "</color>";
            }
            strResult += "法抗" + str + wdd.fakang + enCol + "\n";
        }
        if (wdd.hujia != 0)
        {
            //护甲增加
            string enCol = string.Empty;
            string str = "+";
            if (wdd.hujia < 0)
            {
                str = "<color=red>";
                enCol = "</color>";
            }
            strResult += "护甲" + str + wdd.hujia + enCol + "\n";
        }
        if (wdd.liliang != 0)
        {
            //力量增加
            string enCol = string.Empty;
            string str = "+";
            if (wdd.liliang < 0)
            {
                str = "<color=red>";
                enCol = "</color>";
            }
            strResult += "力量" + str + wdd.liliang + enCol + "\n";
        }
        if (wdd.minjie != 0)
        {
            //敏捷增加
            string enCol = string.Empty;
            string str = "+";
            if (wdd.minjie < 0)
            {
                str = "<color=red>";
                enCol = "</color>";
            }
            strResult += "敏捷" + str + wdd.minjie + enCol + "\n";
        }
        if (wdd.moli != 0)
        {
            //魔力增加
            string enCol = string.Empty;
            string str = "+";
            if (wdd.moli < 0)
            {
                str = "<color=red>";
                enCol = "</color>";
            }
            strResult += "魔力" + str + wdd.moli + enCol + "\n";
        }
        if (wdd.speed != 0)
        {
            //速度增加
            string enCol = string.Empty;
            string str = "+";
            if (wdd.speed < 0)
            {
                str = "<color=red>";
                enCol = "</color>";
            }
            strResult += "速度" + str + wdd.speed + enCol + "\n";
        }
        if (wdd.baoji != 0)
        {
            //暴击增加
            string enCol = string.Empty;
            string str = "+";
            if (wdd.baoji < 0)
            {
                str = "<color=red>";
                enCol = "</color>";
            }
            // baoji is shown raw, with a percent sign after it and no scaling.
            strResult += "暴击" + str + wdd.baoji + enCol + "%\n";
        }

        if (wdd.mofa != 0)
        {
            //魔法增加
            string enCol = string.Empty;
            string str = "+";
            if (wdd.mofa < 0)
            {
                str = "<color=red>";
                enCol = "</color>";
            }
            strResult += "魔法" + str + wdd.mofa + enCol + "\n";
        }
        if (wdd.shengming != 0)
        {
            //生命增加
            string enCol = string.Empty;
            string str = "+";
            if (wdd.shengming < 0)
            {
                str = "<color=red>";
                enCol = "</color>";
            }
            strResult += "生命" + str + wdd.shengming + enCol + "\n";
        }
        if (wdd.akJhValue != 0)
        {
            //悟性增加
            string enCol = string.Empty;
            string str = "+";
            if (wdd.akJhValue < 0)
            {
                str = "<color=red>";
                enCol = "</color>";
            }
            strResult += "悟性" + str + wdd.akJhValue + enCol + "\n";
        }
        if (wdd.xixue != 0)
        {
            //吸血增加
            string enCol = string.Empty;
            string str = "+";
            if (wdd.xixue < 0)
            {
                str = "<color=red>";
                enCol = "</color>";
            }
            // xixue is stored as a fraction and shown as a percentage: 0.25 is written as +25%.
            strResult += "吸血" + str + wdd.xixue*100 + enCol + "%\n";
        }
        if (wdd.teGong != 0)
        {
            //特攻增加
            string enCol = string.Empty;
            string str = "+";
            if (wdd.teGong < 0)
            {
                str = "<color=red>";
                enCol = "</color>";
            }
            strResult += "特攻" + str + wdd.teGong + enCol + "\n";
        }
        if (wdd.lingQi != 0)
        {
            //灵气增加
            string enCol = string.Empty;
            string str = "+";
            if (wdd.lingQi < 0)
            {
                str = "<color=red>";
                enCol = "</color>";
            }
            strResult += "灵气:" + str + wdd.lingQi + enCol + "\n";
        }
        if (wdd.baojish != 0)
        {
            //暴击伤害增加
            string enCol = string.Empty;
            string str = "+";
            if (wdd.baojish < 0)
            {
                str = "<color=red>";
                enCol = "</color>";
            }
            // baojish is printed as stored, with no scaling and no percent sign.
            strResult += "暴击伤害:" + str + wdd.baojish + enCol + "\n";
        }

        if (wdd.skils != string.Empty)
        {
            Debug.Log(wdd.skils);
            //带来的技能效果，服务器传值，这里解析
            string[] strs = wdd.skils.Split('|');
            strResult += "<color=#CCF6FFFF>附带技能:</color><color=#00AAFFFF>";
            for (int i = 1; i < strs.Length; i++)
            {
                strResult = strResult + "【" + UserInfoJH.Skills[strs[i]].name + "】";
            }
            strResult += "</color>";
        }

        return strResult;
    }

    //初始化方法技能
    public static void initSkills(JsonData jd)
    {
        UserInfoJH.Skills.Clear();
        for (int i = 0; i < jd.Count; i++)
        {
            // The JSON key jilv fills jiLv, and race fills both race and zhongzu.
            SkilsData sd = new SkilsData
            {
                id = jd[i]["id"].ToString(),
                name = jd[i]["name"].ToString(),
                description = jd[i]["description"].ToString(),
                mp = jd[i]["mp"].ToString(),
                race = jd[i]["race"].ToString(),
                jiLv = jd[i]["jilv"].ToString(),
                shiji = jd[i]["shiji"].ToString(),
                zhongzu = jd[i]["race"].ToString(),
            };
            // Concatenating the id node with an empty string gives the same text as its ToString.
            // A duplicate id makes Add throw.
            UserInfoJH.Skills.Add(jd[i]["id"] + string.Empty, sd);
        }
    }

    //初始化性格数据
    public static void initXingGe(JsonData jd)
    {
        UserInfoJH.XingGes.Clear();
        for (int i = 0; i < jd.Count; i++)
        {
            // ziduan1, ziduan2, val1 and val2 are the keys getMonster reads when it applies
            // personality bonuses.
            Dictionary<string, string> zi = new Dictionary<string, string>();
            zi.Add("id", jd[i]["id"].ToString());
            zi.Add("xname", jd[i]["xname"].ToString());
            zi.Add("des", jd[i]["des"].ToString());
            zi.Add("val1", jd[i]["val1"].ToString());
            zi.Add("val2", jd[i]["val2"].ToString());
            zi.Add("ziduan2", jd[i]["ziduan2"].ToString());
            zi.Add("ziduan1", jd[i]["ziduan1"].ToString());
            UserInfoJH.XingGes.Add(jd[i]["id"].ToString(), zi);
        }

    }


    //修改经验
    public static void updateMonExp(JsonData jd)
    {
        for (int i = 0; i < jd.Count; i++)
        {
            // Assigning by index adds or replaces the pet. Growth, derived stats and personality
            // bonuses are all recomputed from the server's base values.
            UserInfoJH.userMonsters[jd[i]["id"].ToString()] = getMonster(jd[i]);
        }
    }
}
