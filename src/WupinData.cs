
//物品实体
public class WupinData
{
    //用户物品id
    public string uWpId;
    //物品id
    public string wpId;
    public string iconId;
    //装备在哪个生物上,"0"未装备
    public string guaiWuId;
    public string description;
    public string name;
    //附带技能 "x|id|id"
    public string skils;
    //类型(装备/基因/道具/细胞...)
    public string type;
    /// <summary>
    /// Stats from here to baoji are integers, while xixue and baojish at the end are floats.
    /// </summary>
    public int attack;
    public int fakang;
    public int hujia;
    public int liliang;
    public int minjie;
    public int moli;
    public int speed;
    public int shengming;
    public int mofa;
    public int baoji;
    //购买价格
    public int gouMaiGod;
    //数量
    public int count;
    public int akJhValue;
    public int teGong;
    public int wpLevel;
    public int lingQi;
    //吸血
    public float xixue;
    //暴击伤害
    public float baojish;
}
