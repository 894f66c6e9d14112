/*
 * Fills the monster detail panel from one monster's JSON: stat texts, model and race sprites, the
 * variant marker and tint, and up to ten skill slots. `Awake` caches, for each of the first ten
 * children of `sksParent`, the `Image` on its first child and its `PKCanMoInfoDown`. `setData`
 * then sets those slots' icons and `skid` values, so pressing a slot shows that skill.
 */
using UnityEngine;
using UnityEngine.UI;
using LitJson;

public class PKMonsterDescript : MonoBehaviour
{
    //生物模型
    public Image model;
    //种族图片
    public Image zhongzu;

    public Text xixue, lingqi, tegong;

    public Text nameTxt, lv, liliang, moli, minjie, attack, hp, mp, hujia, fakang, speed, baoji, jh, baoshang;
    //技能父级
    public Transform sksParent;
    //默认的技能图标
    public Sprite defaultSkIcon;
    //技能下拉描述组件
    private PKCanMoInfoDown[] pkDowns = new PKCanMoInfoDown[10];
    //技能子组件l
    private Image[] skViews = new Image[10];


    /// <summary>
    /// `sksParent` needs at least ten children, each with a first child carrying an `Image`, or
    /// `GetChild` throws.
    /// </summary>
    void Awake()
    {
        for (int i = 0; i < 10; i++)
        {
            skViews[i] = sksParent.GetChild(i).GetChild(0).GetComponent<Image>();
            pkDowns[i] = sksParent.GetChild(i).GetComponent<PKCanMoInfoDown>();
        }
    }

    public void setData(JsonData jd)
    {
        //是否是变异物种
        if (jd["isBY"].ToString() == "1")
        {
            // The level text's first child is the variant marker, shown only when "isBY" is "1".
            lv.transform.GetChild(0).gameObject.SetActive(true);
            JhDataInfo.setByColor(jd["byColor"].ToString(), model);
        }
        else
        {
            lv.transform.GetChild(0).gameObject.SetActive(false);
            model.material = null;
        }
        lv.text = "Lv " + jd["level"].ToString();
        liliang.text = "力量:" + jd["liliang"].ToString();
        moli.text = "魔力:" + jd["moli"].ToString();
        minjie.text = "敏捷:" + jd["minjie"].ToString();
        attack.text = "攻击:" + jd["sAttack"].ToString();
        hp.text = "生命:" + jd["shengming"].ToString();
        mp.text = "魔法:" + jd["mofa"].ToString();
        hujia.text = "护甲:" + jd["sHujia"].ToString();
        fakang.text = "法抗:" + jd["sFakang"].ToString();
        speed.text = "速度:" + jd["speed"].ToString();
        baoji.text = "暴击:" + jd["baoji"].ToString()+"%";
        jh.text = "悟性:" + jd["akJhValue"].ToString();
        lingqi.text = "灵气:" + jd["lingQi"].ToString();
        tegong.text = "特攻:" + jd["teGong"].ToString();
        baoshang.text = "暴伤:" + jd["baojish"].ToString();
        // "xixue" is a fraction shown as a percentage, for example 0.15 becomes "15%".
        xixue.text = "吸血:" + float.Parse(jd["xixue"].ToString()) * 100f + "%";

        model.overrideSprite = JhUtils.getMonseterModel(jd["mid"].ToString());
        model.SetNativeSize();
        zhongzu.overrideSprite = Resources.Load<Sprite>("zhongzu/" + JhDataInfo.getZhongzu(jd["zhongzu"].ToString()));
        //技能
        string[] skis = jd["Skills"].ToString().Split('|');
        nameTxt.text = jd["name"] + "  <color=red>" + JhDataInfo.getPingJia(float.Parse(jd["pingJia"].ToString())) + "</color>";
        // Every slot is reset first, so slots left over from a previous monster show the default
        // icon and have no `skid`.
        for (int i = 0; i < 10; i++)
        {
            skViews[i].overrideSprite = defaultSkIcon;
            pkDowns[i].skid = null;
        }
        if (skis.Length > 1)
        {
            for (int i = 1; i < skis.Length; i++)
            {
                // Skills beyond the tenth are ignored.
                if (i < 11)//最多10个技能
                {
                    skViews[i - 1].overrideSprite = JhUtils.getSkillIcon(skis[i]);
                    pkDowns[i - 1].skid = skis[i];
                }

            }
        }

    }
    void Start()
    {

    }

    void Update()
    {

    }
}
