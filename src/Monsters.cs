
//生物实体
public class Monsters
{
    //用户生物id
    public string userMoId;
    //生物id
    public string mid;
    public string name;
    //技能 "x|id|id"
    public string Skills;
    //种族(中文)
    public string zhongzu;
    //变异颜色
    public string byColor;
    //是否变异 "1"变异
    public string isBY;
    //性格id
    public string xingGeId;

    //数值属性用属性(property),性格加成通过反射 GetProperty 修改
    public int liliang { get; set; }
    /// <summary>
    /// Being properties, these can be found by name with Type.GetProperty, which does not return
    /// fields.
    /// </summary>
    public int minjie { get; set; }
    public int moli { get; set; }
    public int sAttack { get; set; }
    public int sHujia { get; set; }
    public int sFakang { get; set; }
    public int speed { get; set; }
    public int level { get; set; }
    public int shengming { get; set; }
    public int exp { get; set; }
    public int needExp { get; set; }
    public int mofa { get; set; }
    public int baoji { get; set; }
    public int pkPostion { get; set; }
    public int lingQi { get; set; }
    public int teGong { get; set; }
    public int huiGen { get; set; }
    public int akJhValue { get; set; }

    //成长
    public float liliangAdd;
    /// <summary>
    /// Growth values are floats, unlike the integer stats above.
    /// </summary>
    public float minjieAdd;
    public float moliAdd;
    //评价
    public float pingJia;
}
