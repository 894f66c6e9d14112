
//技能实体
public class SkilsData
{
    public string id;
    public string name;
    public string description;
    /// <summary>
    /// Even numeric-looking values such as mp are stored as strings.
    /// </summary>
    public string mp;
    public string race;
    //几率
    public string jiLv;
    //时机
    public string shiji;
    public string zhongzu;
}
