/*
 * Drives a Unity panel that lists the player's creatures from UserInfoJH.userMonsters, shows the
 * selected creature's stats and skills, and sends per-creature actions to the server. OnEnable
 * builds one list button per creature and selects the first one. moSelect fills every detail label
 * and stores the creature's id in the static currentUserMosId, which every later request and
 * result handler uses as its key. Each action follows the same chain: a confirm dialog calls a
 * method that posts the encrypted id, and the result handler either replaces the creature and
 * redraws it with moSelect, or removes it and rebuilds the list through OnDisable and
 * initSelectMos.
 */
using UnityEngine;
#pragma warning disable 219

using UnityEngine.UI;
using LitJson;
using System.Collections.Generic;
using System;

/// <summary>
/// The inspector-assigned Text and Image fields are the detail labels that moSelect overwrites each
/// time a creature is selected.
/// </summary>
public class MonsterSelect : MonoBehaviour
{
    public WupinSelect wpSelect;
    public GameObject monsterItem;
    public Transform monsItemParent;
    public UIUtilManager UM;
    public Transform skParent;
    public Text xingGe;
    [HideInInspector]
    public Text currentNameTxt;
    [HideInInspector]
    public Text currentLevelTxt;
    public Image head;
    public Text huigenTxt;
    public Text nameJh;
    public Text zhongzu;
    public Text level;
    public Text liliang;
    public Text moli;
    public Text minji;
    public Text ack;
    public Text shengMing;
    public Text huJia;
    public Text faKang;
    public Text speed;
    public Text mofa;
    public Text teGong;
    public Text lingQi;
    public Sprite defaultSkIcon;
    public MonCanXingGe monCanXingGe;
    /// <summary>
    /// Holds the selected creature's total unspent points, copied in moSelect; the point dialog
    /// uses it as the cap for any single stat.
    /// </summary>
    int huiGenInt;

    /// <summary>
    /// Static, so the selected id is one value shared by every instance of this component and kept
    /// between enables.
    /// </summary>
    public static string currentUserMosId = string.Empty;
    public string currentUserMosZhongzu = string.Empty;
    public Text mosPinZhi;
    public MonGaiMing MGM;
    public Image SkillDescription;
    /// <summary>
    /// Maps each of the ten skill buttons to its skill id; an empty string marks a slot with no
    /// skill. Only indexes 0 to 9 are ever written.
    /// </summary>
    string[] skillIds = new string[11];
    Button[] sksBt;

    /// <summary>
    /// Requires skParent to have at least ten children, each with a Button, in the same order as
    /// skillIds.
    /// </summary>
    void Awake()
    {
        sksBt = new Button[10];
        for (int i = 0; i < 10; i++)
        {
            sksBt[i] = skParent.GetChild(i).GetComponent<Button>();
        }
    }

    /// <summary>
    /// Iterates the dictionary's values in their enumeration order, so whichever creature comes
    /// first is auto-selected. If the dictionary is empty, no item is created and the detail labels
    /// keep their previous content.
    /// </summary>
    void initSelectMos()
    {
        bool isFirst = true;
        foreach (Monsters m in UserInfoJH.userMonsters.Values)
        {
            addMonsterItem(m, isFirst);
            isFirst = false;
        }
    }


    public void bianseClick()
    {
        UM.dialogisOK.openDialog("确定消耗彩虹之泪来改变颜色？", "变色", "取消", bianse);
    }


    void bianse()
    {
        UM.loding.showLoding();
        HtppUtil http = new HtppUtil();
        WWWForm form = new WWWForm();
        // The id is encrypted with the shared key before posting; every request in this class
        // sends its fields this way.
        form.AddField("userMid", JHCodeUtil.Encrypt(currentUserMosId, AppGlobal.MMKey));
        http.resultHandler += bianSe_resultHandler;
        http.post(AppGlobal.SERVER_IP + ServerAction.bianSe, form);
    }

    /// <summary>
    /// Same result shape as the other handlers: hide the loader, stop on a network error or null
    /// JSON, show the server message, and act only when state is "1".
    /// </summary>
    void bianSe_resultHandler(WWW www, JsonData jd)
    {
        UM.loding.closeLoding();
        if (www.error != null)
        {
            UM.messageRect.showMessage("服务器连接失败,请检查网络");
            return;
        }
        if (jd == null)
        {
            Debug.Log("json空的");
            return;
        }
        UM.messageRect.showMessage(jd["msg"].ToString());
        if (jd["state"].ToString() != "1")
        {
            return;
        }


        // On success one unit of the item the server names in rWpId is deducted locally, then the
        // returned creature replaces the cached one and is redrawn.
        JHDataTools.removeUserWuPin(jd["rWpId"].ToString(), 1);
        Monsters m= JHDataTools.getMonster(jd["newMons"]);
        UserInfoJH.userMonsters[currentUserMosId] = m;
        moSelect(currentUserMosId);

    }


    public void xianjiMos()
    {
        UM.dialogisOK.openDialog("确定献祭生物？", "献祭", "取消", goXianJi);

    }

    void goXianJi()
    {
        UM.loding.showLoding();
        HtppUtil http = new HtppUtil();
        WWWForm form = new WWWForm();
        form.AddField("userMid", JHCodeUtil.Encrypt(currentUserMosId, AppGlobal.MMKey));
        http.resultHandler += xinjiHttp_resultHandler;
        http.post(AppGlobal.SERVER_IP + ServerAction.xianjiMos, form);
    }

    void xinjiHttp_resultHandler(WWW www, JsonData jd)
    {
        UM.loding.closeLoding();
        if (www.error != null)
        {
            UM.messageRect.showMessage("服务器连接失败,请检查网络");
            return;
        }
        if (jd == null)
        {
            Debug.Log("json空的");
            return;
        }
        UM.messageRect.showMessage(jd["msg"].ToString());
        if (jd["state"].ToString() == "1")
        {
            // The server returns updated proficiency data, and the sacrificed creature is removed
            // by the id in the reply, not by currentUserMosId.
            UserInfoJH.ShuLianDus = jd["shulianArr"];
            UserInfoJH.userMonsters.Remove(jd["userMid"].ToString());
            // OnDisable is called directly to destroy the list items, and it also runs the level-4
            // guide check. Unity's Destroy is deferred to the end of the frame, so the loop still
            // sees every child. initSelectMos then rebuilds the list and selects the first
            // remaining creature.
            OnDisable();
            this.initSelectMos();
        }
    }

    /// <summary>
    /// Creates one list button for a creature and parents it under monsItemParent with
    /// worldPositionStays false, so it takes the layout's local placement.
    /// </summary>
    public void addMonsterItem(Monsters m, bool isFirst = false)
    {
        Button button = Instantiate(this.monsterItem).GetComponent<Button>();
        string userMid = m.userMoId;
        MonsterItemScript monsterItem = button.gameObject.GetComponent<MonsterItemScript>();
        monsterItem.headImg.overrideSprite = JhUtils.getMonseterIcon(m.mid);
        monsterItem.nameTxt.text = m.name;
        // The item's name and level Text objects are captured so that later actions can update
        // this list entry in place; zhuanSheng's handler sets its level label to 1.
        Text ntxt = monsterItem.nameTxt;
        monsterItem.levelTxt.text = "等级:" + m.level;
        Text crLevelTxt = monsterItem.levelTxt;
        // A positive pkPostion shows the in-battle marker on the item.
        if (m.pkPostion > 0)
        {
            monsterItem.isChuZhan.SetActive(true);
        }
        button.transform.SetParent(monsItemParent, false);
        if (isFirst)
        {
            currentNameTxt = ntxt;
            currentLevelTxt = crLevelTxt;
            this.moSelect(userMid);
        }
        // The closure captures this item's own labels and id, so clicking it makes it the current
        // item and redraws the panel for that creature.
        button.onClick.AddListener(() =>
        {
            currentNameTxt = ntxt;
            currentLevelTxt = crLevelTxt;
            this.moSelect(userMid);
        });

    }

    void OnDisable()
    {
        // Destroys every list item so that OnEnable or the action handlers can rebuild the list
        // from the dictionary.
        for (int i = 0; i < this.monsItemParent.childCount; i++)
        {
            Destroy(monsItemParent.GetChild(i).gameObject);
        }


        if (UM.maoxianLevel == 4)
        {
            UM.newPlayerGuide.firstMaoLv4Init();
        }
    }

    void OnEnable()
    {
        initSelectMos();
    }

    public void gaiMingClick()
    {
        MGM.showGaiMing(  currentUserMosId, this);
    }

    /// <summary>
    /// Throws KeyNotFoundException if userMid is not in userMonsters, so callers must pass an id
    /// that is still cached. It also hides any open skill popup.
    /// </summary>
    public void moSelect(string userMid)
    {
        Monsters mos = UserInfoJH.userMonsters[userMid];
        SkillDescription.gameObject.SetActive(false);

        wpSelect.selectMonsterToZBChange(mos.userMoId);

        head.sprite = JhUtils.getMonseterModel(mos.mid);
        head.SetNativeSize();
        // When isBY is "1", the first child of the name label is shown and the portrait is tinted
        // from byColor. Otherwise the material is cleared so a previous creature's tint does not
        // carry over.
        if (mos.isBY == "1")
        {
            nameJh.transform.GetChild(0).gameObject.SetActive(true);
            JhDataInfo.setByColor(mos.byColor, head);
        }
        else
        {
            nameJh.transform.GetChild(0).gameObject.SetActive(false);
            head.material = null;
        }
        nameJh.text = mos.name;
        xingGe.text = UserInfoJH.XingGes[mos.xingGeId]["xname"];
        monCanXingGe.xinggeId = mos.xingGeId;
        zhongzu.text = mos.zhongzu;
        level.text = mos.level + "(" + mos.exp + "/" + mos.needExp + ")";
        // Each base stat is shown with its growth bonus, colored by quality and rounded to one
        // decimal. For example, liliang 50 with liliangAdd 2.46 gives "50 (+2.5)" inside a color
        // tag.
        liliang.text = mos.liliang + " (<color='#" + JhDataInfo.getWuPinPinZhiColor(mos.liliangAdd) + "'>+" + mos.liliangAdd.ToString("f1") + "</color>)";
        moli.text = mos.moli + " (<color='#" + JhDataInfo.getWuPinPinZhiColor(mos.moliAdd) + "'>+" + mos.moliAdd.ToString("f1") + "</color>)";
        minji.text = mos.minjie + " (<color='#" + JhDataInfo.getWuPinPinZhiColor(mos.minjieAdd) + "'>+" + mos.minjieAdd.ToString("f1") + "</color>)";

        this.shengMing.text = mos.shengming.ToString();
        this.huJia.text = mos.sHujia.ToString();
        this.faKang.text = mos.sFakang.ToString();
        this.mofa.text = mos.mofa.ToString();
        this.ack.text = mos.sAttack.ToString();
        this.speed.text = mos.speed.ToString();
        // Set during the redraw, so every action started after a selection targets this creature.
        currentUserMosId = mos.userMoId;
        currentUserMosZhongzu = mos.zhongzu;
        this.teGong.text = mos.teGong.ToString();
        this.lingQi.text = mos.lingQi.ToString();
        huigenTxt.text = mos.huiGen.ToString();
        huiGenInt = mos.huiGen;
        // The skill string is '|'-separated, and element 0 is skipped. For example, "x|101|102"
        // fills button 0 with skill 101 and button 1 with skill 102.
        string[] skillIdArr = mos.Skills.Split(new char[]{ '|' });

        mosPinZhi.text = JhDataInfo.getPingJia(mos.pingJia);

        // Resets all ten slots to the default icon and an empty id first, so a creature with fewer
        // skills does not show the previous creature's icons.
        for (int i = 0; i < 10; i++)
        {
            sksBt[i].image.overrideSprite = defaultSkIcon;
            skillIds[i] = string.Empty;
        }

        if (skillIdArr.Length > 1)
        {
            for (int i = 1; i < skillIdArr.Length; i++)
            {
                // Only elements 1 to 10 fit the ten buttons; any further skills are ignored.
                if(i < 11){
                    sksBt[i - 1].image.overrideSprite = JhUtils.getSkillIcon(skillIdArr[i]);
                    skillIds[i - 1] = skillIdArr[i];
                }
            }
        }
    }

    /// <summary>
    /// 显示技能详细 Skills
    /// </summary>
    public int lastIndex;
    public GameObject bgCloseGm;
    /// <summary>
    /// Clicking the same slot while the popup is open closes it. Any other click records the index,
    /// and it shows the popup only when the slot holds a skill.
    /// </summary>
    public void skillClick(int index)
    {
        if(lastIndex == index && SkillDescription.IsActive()){
            SkillDescription.gameObject.SetActive(false);
            return;
        }

        lastIndex = index;
        if (skillIds[index] != string.Empty)
        {
            bgCloseGm.SetActive(true);
            // Throws if the skill id is missing from UserInfoJH.Skills.
            SkilsData skillData = UserInfoJH.Skills[skillIds[index]];
            SkillDescription.transform.FindChild("Text").GetComponent<Text>().text = "<b><color=#FF9900>" + skillData.name + "</color></b><color=#0095FFFF>（" + skillData.mp + "mp）</color>\n<size=30><color=#33FF33>发动机率:<color=#00FFD4FF>" + skillData.jiLv + "%</color>\n发动时机:<color=#00FFD4FF>" + skillData.shiji + "</color></color></size>\n<size=28>\n"+skillData.description+"</size>";
            // The popup is first moved onto the clicked button in world space, then shifted 140
            // right and 210 up in local space so it sits beside the button.
            SkillDescription.transform.position = sksBt[index].transform.position;

            zhongzuIconView.overrideSprite = Resources.Load<Sprite>("zhongzu/" + skillData.zhongzu);

            SkillDescription.rectTransform.localPosition = new Vector3(SkillDescription.rectTransform.localPosition.x + 140,
                SkillDescription.rectTransform.localPosition.y + 210, SkillDescription.rectTransform.localPosition.z);

            SkillDescription.gameObject.SetActive(true);


        }
    }

    public GameObject huigenDia;
	public Image zhongzuIconView;
	public Text hgLiLiang;
    public Text hgMinJie;
    public Text ghMoLi;
    public Text hgHuiGen;

    /// <summary>
    /// Opens the point dialog with every stat counter at 0 and the full point total. The counters
    /// live only in the label text, as "label:number", and are parsed back by splitting on ':'.
    /// </summary>
    public void showHuiGenDia()
    {
        hgHuiGen.text = "当前慧根:" + huiGenInt;
        hgLiLiang.text = "力量:0";
        hgMinJie.text = "敏捷:0";
        ghMoLi.text = "魔力:0";
        UM.setActiveForAnim(huigenDia, true);
    }

    /// <summary>
    /// Adds one point to the stat label tt. The step is refused if that stat already equals the
    /// total or if no points remain. For example, with 3 points, "力量:0" becomes "力量:1" and the
    /// remainder becomes 2.
    /// </summary>
    public void huigenClickAdd(Text tt)
    {
        string[] arr = tt.text.Split(new char[] { ':' });
        int att = int.Parse(arr[1]);
        if (att >= huiGenInt)
        {
            return;
        }
        string[] arr2 = hgHuiGen.text.Split(new char[] { ':' });
        int huiGenLeft = int.Parse(arr2[1]);
        if (huiGenLeft < 1)
        {
            Debug.Log("----回去了");
            return;
        }
        huiGenLeft--;
        hgHuiGen.text = "当前慧根:" + huiGenLeft;
        att++;
        tt.text = arr[0] + ":" + att;

    }

    /// <summary>
    /// Removes one point from tt and returns it to the remainder; it does nothing when the stat is
    /// already 0.
    /// </summary>
    public void huigenClickJian(Text tt)
    {
        string[] arr = tt.text.Split(new char[] { ':' });
        int att = int.Parse(arr[1]);
        if (att < 1)
        {
            return;
        }
        string[] arr2 = hgHuiGen.text.Split(new char[] { ':' });
        int huiGenLeft = int.Parse(arr2[1]);
        huiGenLeft++;
        hgHuiGen.text = "当前慧根:" + huiGenLeft;
        att--;
        tt.text = arr[0] + ":" + att;

    }

    /// <summary>
    /// Sends the three counters only if at least one point was assigned; each value is re-read from
    /// its label and encrypted separately.
    /// </summary>
    public void feiPeiClick()
    {
        int ming = int.Parse(this.hgMinJie.text.Split(new char[] { ':' })[1]);
        int li = int.Parse(this.hgLiLiang.text.Split(new char[] { ':' })[1]);
        int mo = int.Parse(this.ghMoLi.text.Split(new char[] { ':' })[1]);
        if (ming + li + mo < 1)
        {
            this.UM.messageRect.showMessage("您还未分配属性");
            return;
        }

        UM.loding.showLoding();
        HtppUtil http = new HtppUtil();
        WWWForm form = new WWWForm();
        form.AddField("mid", JHCodeUtil.Encrypt(currentUserMosId, AppGlobal.MMKey));
        form.AddField("min", JHCodeUtil.Encrypt(hgMinJie.text.Split(new char[] { ':' })[1], AppGlobal.MMKey));
        form.AddField("li", JHCodeUtil.Encrypt(hgLiLiang.text.Split(new char[] { ':' })[1], AppGlobal.MMKey));
        form.AddField("mo", JHCodeUtil.Encrypt(ghMoLi.text.Split(new char[] { ':' })[1], AppGlobal.MMKey));
        http.resultHandler += peiPeiClick_resultHandler;
        http.post(AppGlobal.SERVER_IP + ServerAction.fenPeiShuXing, form);
        
    }

    /// <summary>
    /// The dialog is hidden before the error checks, so it closes whatever the outcome. On success,
    /// the returned creature, element 0 of mos, replaces the cached entry by its own id and the
    /// current selection is redrawn.
    /// </summary>
    void peiPeiClick_resultHandler(WWW www, JsonData jd)
    {
        UM.setActiveForAnim(this.huigenDia, false);
        UM.loding.closeLoding();
        if (www.error != null)
        {
            UM.messageRect.showMessage("服务器连接失败,请检查网络");
            return;
        }
        if (jd == null)
        {
            Debug.Log("json空的");
            return;
        }

        UM.messageRect.showMessage(jd["msg"].ToString());
        if (jd["state"].ToString() == "1")
        {
            Monsters temMons= JHDataTools.getMonster(jd["mos"][0]);
            UserInfoJH.userMonsters[temMons.userMoId] = temMons;
            moSelect(currentUserMosId);
        }

    }


    public void xingGeConvet()
    {
        UM.dialogisOK.openDialog("确定性格转换？", "转换", "取消", goConvertXingGe);
    }

    void goConvertXingGe()
    {
        UM.loding.showLoding();
        HtppUtil http = new HtppUtil();
        WWWForm form = new WWWForm();
        form.AddField("usermid", JHCodeUtil.Encrypt(currentUserMosId, AppGlobal.MMKey));
        http.resultHandler += xingGeConvet_resultHandler;
        http.post(AppGlobal.SERVER_IP + ServerAction.xingGeConver, form);
    }

    void xingGeConvet_resultHandler(WWW www, JsonData jd)
    {
        UM.loding.closeLoding();
        if (www.error != null)
        {
            UM.messageRect.showMessage("服务器连接失败,请检查网络");
            return;
        }
        if (jd == null)
        {
            Debug.Log("json空的");
            return;
        }
        // Unlike the other handlers, this one shows the server message only on failure. On success
        // it names the new personality looked up from XingGes.
        if (jd["state"].ToString() != "1")
        {
            UM.messageRect.showMessage(jd["msg"].ToString());
            return;
        }

        JHDataTools.removeUserWuPin(jd["rWpId"].ToString(), 1);
        Monsters m= JHDataTools.getMonster(jd["newMons"]);
        UM.messageRect.showMessage("成功转换为：【" + UserInfoJH.XingGes[m.xingGeId]["xname"] + "】性格");
        UserInfoJH.userMonsters[currentUserMosId] = m;
        moSelect(currentUserMosId);

    }

    public void zhuanSheng()
    {
        UM.dialogisOK.openDialog("确定重置生物等级？", "转生", "取消", goZhuanSheng);
    }

    void goZhuanSheng()
    {
        UM.loding.showLoding();
        HtppUtil http = new HtppUtil();
        WWWForm form = new WWWForm();
        form.AddField("usermid", JHCodeUtil.Encrypt(currentUserMosId, AppGlobal.MMKey));
        http.resultHandler += zhuanSheng_resultHandler;
        http.post(AppGlobal.SERVER_IP + ServerAction.zhuanSheng, form);
    }

    void zhuanSheng_resultHandler(WWW www, JsonData jd)
    {
        UM.loding.closeLoding();
        if (www.error != null)
        {
            UM.messageRect.showMessage("服务器连接失败,请检查网络");
            return;
        }
        if (jd == null)
        {
            Debug.Log("json空的");
            return;
        }
        UM.messageRect.showMessage(jd["msg"].ToString());
        if (jd["state"].ToString() != "1")
        {
            return;
        }

        JHDataTools.removeUserWuPin(jd["rWpId"].ToString(), 1);
        // The list item is not rebuilt, so its level label, captured at selection, is set to level
        // 1 directly before the detail view is redrawn.
        currentLevelTxt.text = "等级:1";
        Monsters m= JHDataTools.getMonster(jd["newMons"]);
        UserInfoJH.userMonsters[currentUserMosId] = m;
        moSelect(currentUserMosId);

    }

    public void reloadAttClick()
    {
        UM.dialogisOK.openDialog("确定刷新成长？", "刷新", "取消", reloadAtt);
    }


    public void reloadAtt()
    {
        UM.loding.showLoding();
        HtppUtil http = new HtppUtil();
        WWWForm form = new WWWForm();
        form.AddField("usermid", JHCodeUtil.Encrypt(currentUserMosId, AppGlobal.MMKey));
        http.resultHandler += reloadAtt_resultHandler;
        http.post(AppGlobal.SERVER_IP + ServerAction.reloadAtt, form);
    }

    /// <summary>
    /// On success one growth item is consumed and the creature's stats are replaced by the server's
    /// reroll.
    /// </summary>
    void reloadAtt_resultHandler(WWW www, JsonData jd)
    {
        UM.loding.closeLoding();
        if (www.error != null)
        {
            UM.messageRect.showMessage("服务器连接失败,请检查网络");
            return;
        }
        if (jd == null)
        {
            Debug.Log("json空的");
            return;
        }
        UM.messageRect.showMessage(jd["msg"].ToString());
        if (jd["state"].ToString() != "1")
        {
            return;
        }

        JHDataTools.removeUserWuPin(jd["rWpId"].ToString(), 1);
        Monsters m = JHDataTools.getMonster(jd["newMons"]);
        UserInfoJH.userMonsters[currentUserMosId] = m;
        moSelect(currentUserMosId);

    }


    public void totujianClick()
    {
        UM.dialogisOK.openDialog("转为图鉴后生物消失，你将获得该生物图鉴", "转换", "取消", toTuJian);
    }

    public void toTuJian()
    {
        UM.loding.showLoding();
        HtppUtil http = new HtppUtil();
        WWWForm form = new WWWForm();
        form.AddField("usermid", JHCodeUtil.Encrypt(currentUserMosId, AppGlobal.MMKey));
        http.resultHandler += unlockMonsterTuJian_resultHandler;
        http.post(AppGlobal.SERVER_IP+ServerAction.unlockMonsterTuJian,form);
    }

    /// <summary>
    /// On success the creature is removed from the cache by the selected id, and the list is
    /// rebuilt so the first remaining creature becomes selected.
    /// </summary>
    void unlockMonsterTuJian_resultHandler(WWW www, JsonData jd)
    {
        UM.loding.closeLoding();
        if (www.error != null)
        {
            UM.messageRect.showMessage("服务器连接失败,请检查网络");
            return;
        }
        if (jd == null)
        {
            Debug.Log("json空的");
            return;
        }

        UM.messageRect.showMessage(jd["msg"].ToString());
        if (jd["state"].ToString() == "1")
        {
            UserInfoJH.userMonsters.Remove(currentUserMosId);
            OnDisable();
            this.initSelectMos();
        }
    }
}
