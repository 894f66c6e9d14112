/*
 * Fills a player profile panel. Awake maps each row under shulianParent, by row name, to its exp
 * and lv Text children. Each OnEnable looks up those names in UserInfoJH.ShuLianDus to fill the
 * rows, then copies the nickname, currency, level and head icon from UM.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using LitJson;

public class UserScript : MonoBehaviour
{


    public Transform shulianParent;

    public Text nickName;

    public Text duanwei;

    public Text gold;

    public Text zuanshi;

    public Text maoxian;

    public Text vip;

    public Text mingWangTxt;

    public Dictionary<string, Text> shulianduLits = new Dictionary<string, Text>();
    public Dictionary<string, Text> levelLits = new Dictionary<string, Text>();

    public UIUtilManager UM;

    public Image headImg;

    void OnEnable()
    {
        for (int i = 0; i < shulianParent.childCount; i++)
        {
            Transform row = shulianParent.GetChild(i);
            // Each row name must be a key in ShuLianDus. Its value is parsed as an int and mapped
            // to a level. For example, a value of 150 mapped to level 2 shows 150/shulianLevels[2]
            // and Lv2.
            int needLv = JhDataInfo.getShuLianLevel(int.Parse(UserInfoJH.ShuLianDus[row.name].ToString()));
            shulianduLits[row.name].text = UserInfoJH.ShuLianDus[row.name].ToString() + "/" + JhDataInfo.shulianLevels[needLv];
            levelLits[row.name].text = "Lv" + needLv;
        }

        nickName.text = UM.nickName.text;
        duanwei.text = UM.level.text;
        gold.text = UM.jinBi.text;
        maoxian.text = UM.maoxianLevel.ToString();
        vip.text = UM.vipText.text;

        mingWangTxt.text = UM.mingWang.ToString();

        zuanshi.text = UM.zuanShi.text;

        headImg.sprite = JhUtils.getMonseterIcon(UM.HeadId);

    }



    void Awake()
    {
        for (int i = 0; i < shulianParent.childCount; i++)
        {
            Transform row = shulianParent.GetChild(i);
            // Dictionary.Add throws on a duplicate row name, so each row needs a unique name and
            // children named exp and lv.
            shulianduLits.Add(row.name, row.FindChild("exp").GetComponent<Text>());
            levelLits.Add(row.name, row.FindChild("lv").GetComponent<Text>());
        }
    }


    void OnDisable()
    {

    }

    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
}
