/*
 * Shows the player's owned creatures in a picker so that one can be shared into chat as a link.
 * Awake collects the skill icon slots. Each time the panel is enabled, init rebuilds the list from
 * UserInfoJH.userMonsters and shows the first creature; clicking an entry shows that creature
 * instead. showInfo records the creature's id and name, and sendMsg closes the panel and passes
 * them to ChatGetMessage.sendMsgJh directly, so the level check and text filter in sendMessageJH
 * are not applied.
 */
using LitJson;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ChatSelectMos : MonoBehaviour
{
    public UIUtilManager UM;
    public ChatGetMessage CGM;
    public Transform skParent;//技能的位置
    public GameObject moItem;//物品口袋预制体
    public Transform moitemParent;//物品预制体的父节点
    [HideInInspector]
    public string currentName;

    public List<Image> skils = new List<Image>();
    public Text pinzhi, lingqi, tegong, nameJh, zhongzu, level,
        liliang, moli, minji, ack, shengMing, huJia, faKang, speed, mofa;
    /// <summary>
    /// Id sent by sendMsg. It stays "-1" until showInfo runs, which init does only when the user
    /// owns at least one creature.
    /// </summary>
    string currentMid = "-1";
    void OnEnable()
    {
        init();
    }

    void OnDisable()
    {

    }

    public void closeSel()
    {
        StartCoroutine(closeing());
    }

    IEnumerator closeing()
    {
        // Waits one frame before hiding the panel and clearing the list.
        yield return null;
        this.gameObject.SetActive(false);
        for (int i = 0; i < moitemParent.childCount; i++)
        {
            // Destroy takes effect at the end of the frame, so childCount does not shrink during
            // this loop and each index still reaches a child.
            Destroy(moitemParent.GetChild(i).gameObject);
        }
    }
    void Awake()
    {
        for (int i = 0; i < skParent.childCount; i++)
        {
            // Each slot is the Image on the first child of one skParent child, so skils follows
            // skParent's child order.
            skils.Add(skParent.GetChild(i).GetChild(0).GetComponent<Image>());
        }

    }

    private void init()
    {
        for (int i = 0; i < moitemParent.childCount; i++)
        {
            Destroy(moitemParent.GetChild(i).gameObject);
        }
        int j = 0;
        foreach (Monsters mos in UserInfoJH.userMonsters.Values)
        {
            Transform trs = Instantiate(moItem).transform;
            Button btn = trs.GetComponent<Button>();
            Image img = trs.FindChild("img").GetComponent<Image>();
            img.overrideSprite = JhUtils.getMonseterIcon(mos.mid);
            Text nameAndLevel = trs.FindChild("nameAndLevel").GetComponent<Text>();
            nameAndLevel.text = mos.name + "\n等级:" + mos.level;
            // When the panel opens, only the first creature in the dictionary's enumeration order
            // is shown.
            if (j == 0)
            {
                showInfo(mos);
            }
            // Each loop pass has its own mos, so every button shows the creature it was built for.
            btn.onClick.AddListener(() =>
            {
                showInfo(mos);
            });
            j = j + 1;
            trs.SetParent(moitemParent, false);
        }
    }

    private void showInfo(Monsters mos)
    {
        this.currentMid = mos.userMoId;
        this.currentName = mos.name;
        // Every slot is reset to the default icon first, so icons from the creature shown before
        // do not remain.
        for (int i = 0; i < skils.Count; i++)
        {
            skils[i].overrideSprite = UM.defaultSkIcon;
        }
        this.zhongzu.text = ("种族:" + mos.zhongzu);
        this.level.text = ("等级:" + mos.level) +"(" +mos.exp +"/" +mos.needExp+")";
        // Bonus values print with one decimal, in a color chosen by getWuPinPinZhiColor from the
        // same value.
        this.liliang.text = ("力量:" + mos.liliang + " (<color='#" + JhDataInfo.getWuPinPinZhiColor(mos.liliangAdd) + "'>+" + mos.liliangAdd.ToString("f1") + "</color>)");
        this.moli.text = ("魔力:" + mos.moli + " (<color='#" + JhDataInfo.getWuPinPinZhiColor(mos.moliAdd) + "'>+" + mos.moliAdd.ToString("f1") + "</color>)");
        this.minji.text = ("敏捷:" + mos.minjie + " (<color='#" + JhDataInfo.getWuPinPinZhiColor(mos.minjieAdd) + "'>+" + mos.minjieAdd.ToString("f1") + "</color>)");
        this.lingqi.text = ("灵气:" + mos.lingQi.ToString());
        this.tegong.text = ("特攻:" + mos.teGong.ToString());
        this.shengMing.text = ("生命:" + mos.shengming.ToString());
        this.huJia.text = ("护甲:" + mos.sHujia.ToString());
        this.faKang.text = ("法抗:" + mos.sFakang.ToString());
        this.mofa.text = ("魔法:" + mos.mofa.ToString());
        this.ack.text = ("攻击:" + mos.sAttack.ToString());
        this.speed.text = ("速度:" + mos.speed.ToString());
        string[] skillIds = mos.Skills.Split('|');
        this.nameJh.text = (mos.name);
        this.pinzhi.text = JhDataInfo.getPingJia(mos.pingJia);
        if (mos.isBY == "1")
        {
            nameJh.transform.GetChild(0).gameObject.SetActive(true);
        }
        else
        {
            nameJh.transform.GetChild(0).gameObject.SetActive(false);
        }
        // Skills is split on '|' and entry 0 is skipped. Entry i fills slot i - 1, and the loop
        // stops after entry 10. Example: "x|a|b" puts a in slot 0 and b in slot 1.
        if (skillIds.Length > 1)
        {
            for (int i = 1; i < skillIds.Length; i++)
            {
                if (i > 10) break;
                skils[i - 1].overrideSprite = JhUtils.getSkillIcon(UserInfoJH.Skills[skillIds[i]].id);
            }
        }
    }

    public void sendMsg()
    {
        closeSel();
        // Sends the separator, the creature id and its name; addMeg reads the id as the second
        // part and shows the third as the link text.
        CGM.sendMsgJh("¤" + currentMid + "¤" + currentName);
    }


}
