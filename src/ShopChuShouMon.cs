/*
 * Lets the player list one of their monsters for sale. On enable it rebuilds a button for each
 * entry in UserInfoJH.userMonsters and selects the first one. Selecting a monster fills the detail
 * panel and stores its id in currentUserMosId. submit checks the typed price and sends the
 * encrypted id and price. On success it removes the monster locally and closes the panel, so the
 * next opening rebuilds the list without it.
 */
using UnityEngine;
using UnityEngine.UI;
using LitJson;

public class ShopChuShouMon : MonoBehaviour {

    Image[] skillsImg;
    public Transform skParent;
    public GameObject yixing;
    public Transform monParent;
    public Button monItem;
    public UIUtilManager UM;
    public PKCanMoInfoDown[] pKCanMoInfoDowns;
    public Text nameTxt;
    public Text liliang;
    public Text minjie;
    public Text moli;
    public Text pingjia;

    public InputField priceValueTxt;

    public string currentUserMosId;
    void Awake()
    {
        // Awake replaces whatever was assigned to pKCanMoInfoDowns. skParent must have at least
        // ten children, each with an Image on its own first child.
        skillsImg = new Image[10];
        pKCanMoInfoDowns = new PKCanMoInfoDown[10];
        for(int i=0;i<10;i++)
        {
            skillsImg [i] = skParent.GetChild (i).GetChild (0).GetComponent<Image> ();
            pKCanMoInfoDowns [i] = skParent.GetChild (i).GetComponent<PKCanMoInfoDown> ();
        }
    }

    void OnEnable()
    {
        init ();
    }

    void init()
    {
        //清理列表
        for(int i=0;i<monParent.childCount;i++)
        {
            Destroy (monParent.GetChild (i).gameObject);
        }

        for (int i = 0; i < monParent.childCount; i++)
        {
            Destroy (monParent.GetChild (i).gameObject);
        }
        // No monster left means none is selected.
        currentUserMosId = null;
        int index = 0;
        // The first monster the dictionary yields is selected. With no monsters, the detail panel
        // keeps its previous text.
        foreach (Monsters mon in UserInfoJH.userMonsters.Values) {
            addMonsterItem (mon);
            if (index == 0) {
                moSelect (mon);
            }
            index++;
        }
    }

    /// <summary>
    /// 添加每一只怪物到选项中
    /// </summary>
    /// <param name="m"></param>
    void addMonsterItem(Monsters m)
    {
        Button bu = Instantiate(monItem).GetComponent<Button>();
        MonsterItemScript msItem = bu.gameObject.GetComponent<MonsterItemScript>();
        msItem.headImg.overrideSprite = JhUtils.getMonseterIcon(m.mid);
        msItem.nameTxt.text = m.name;
        msItem.levelTxt.text = "等级:"+m.level; 
        // A positive pkPostion shows the marker for a monster that is in the battle lineup.
        if(m.pkPostion>0)
        {
            msItem.isChuZhan.SetActive (true);
        }
        bu.transform.SetParent(monParent,false);
        // The delegate captures this call's m, so each button selects its own monster.
        bu.onClick.AddListener(delegate() {
            moSelect (m);
        });
    }

    /// <summary>
    /// 点击了宠物item事件
    /// </summary>
    /// <param name="mos"></param>
    void moSelect(Monsters mos)
    {
        if (mos.pkPostion > 0) {
            UM.messageRect.showMessage ("上阵的怪物不能出售");
        }
        currentUserMosId = mos.userMoId;
        nameTxt.text = mos.name;
        if (mos.isBY == "1")
        {
            yixing.SetActive(true);
        }
        else
        {
            yixing.SetActive(false);
        }
        // Each stat shows its base value and its bonus to one decimal, colored by
        // JhDataInfo.getWuPinPinZhiColor. For example, a bonus of 4 prints as +4.0.
        liliang.text="力量:"+mos.liliang+" (<color='#"+JhDataInfo.getWuPinPinZhiColor(mos.liliangAdd)+"'>+"+mos.liliangAdd.ToString("f1")+"</color>)";
        moli.text="魔力:"+mos.moli+" (<color='#"+JhDataInfo.getWuPinPinZhiColor(mos.moliAdd)+"'>+"+mos.moliAdd.ToString("f1")+"</color>)";
        minjie.text="敏捷:"+mos.minjie+" (<color='#"+JhDataInfo.getWuPinPinZhiColor(mos.minjieAdd)+"'>+"+mos.minjieAdd.ToString("f1")+"</color>)";

        // All ten slots are reset first so that skills from the previous monster do not remain.
        for (int i = 0; i < 10; i++)
        {
            skillsImg[i].overrideSprite = UM.defaultSkIcon;
            pKCanMoInfoDowns[i].skid = null;
        }
        // Skills is a '|'-separated list whose first part is skipped. Parts 1-10 fill slots 0-9
        // and any further parts are dropped. For example, "x|a|b" puts a in slot 0 and b in slot 1
        // and leaves the rest at the default.
        string[] sks = mos.Skills.Split('|');
        pingjia.text = JhDataInfo.getPingJia(mos.pingJia);
        if (sks.Length > 1)
        {
            for (int i = 1; i < sks.Length; i++)
            {
                if (i < 11)
                {
                    skillsImg[i-1].overrideSprite = JhUtils.getSkillIcon(sks[i]);
                    pKCanMoInfoDowns[i-1].skid = sks[i];
                }
            }
        }
    }

    //出售怪物
    public void submit()
    {
        // Empty input and prices outside 10-900000 are refused. The box is reset to the nearest
        // limit so the player can simply submit again.
        if(priceValueTxt.text.Trim().Length<1)
        {
            UM.messageRect.showMessage("价格至少为10钻石");
            priceValueTxt.text = "10";
            return;
        }
        // Text that is not a number (or too long for one) counts as 0, below the lowest price.
        long price;
        long.TryParse(priceValueTxt.text.Trim(), out price);
        if(price<10)
        {
            UM.messageRect.showMessage("价格至少为10钻石");
            priceValueTxt.text = "10";
            return;
        }
        else if(price>900000)
        {
            UM.messageRect.showMessage("价格最多为900000钻石");
            priceValueTxt.text = "900000";
            return;
        }
        if(currentUserMosId==null)
        {
            UM.messageRect.showMessage("没有选择怪物");
            return;
        }
        UM.loding.showLoding();
        HtppUtil http = new HtppUtil();
        WWWForm wf = new WWWForm();
        // Both the monster id and the price are encrypted with AppGlobal.MMKey before sending.
        wf.AddField("userMid", JHCodeUtil.Encrypt(currentUserMosId,AppGlobal.MMKey)); 
        wf.AddField("pic", JHCodeUtil.Encrypt(price.ToString(),AppGlobal.MMKey));
        http.resultHandler += chuShouMons_resultHandler;
        http.post(AppGlobal.SERVER_IP + ServerAction.chuShouMons, wf);
    }



    private void chuShouMons_resultHandler(WWW www, JsonData jd)
    {
        UM.loding.closeLoding();
        if (www.error != null)
        {
            //服务器挂了
            UM.messageRect.showMessage("服务器连接失败,请检查网络");
            return;
        }
        if (jd == null)
        {
            //JSON 为空
            Debug.Log("json空的");
            return;
        }
        // The server's message is shown whatever the state.
        UM.messageRect.showMessage(jd["msg"].ToString());
        if (jd["state"].ToString() == "1")
        {
            // The sold monster is removed locally and the panel closes, so OnEnable rebuilds the
            // list without it next time.
            UserInfoJH.userMonsters.Remove(currentUserMosId);
            this.gameObject.SetActive(false);
        }
    }
}
