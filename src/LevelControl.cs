/*
 * Starts an adventure level. It checks that the level is unlocked, plays the level's talk when one
 * applies, asks the server for the battle result and plays that result through PKControl. Rewards
 * fill the JiangLi panel during the battle. The new highest level waits in maoxianLevel and
 * reaches UM only when pkOver runs after the battle. A reply with state 5 starts an envoy battle
 * instead, and that battle does not go through pkOver.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;
using UnityEngine.UI;

public class LevelControl : MonoBehaviour
{
    private MaoXianControl MXC;
    private UIUtilManager UM;
    private PKControl PC;
    private Talk TK;
    private int currentLv;
    private JiangLi JL;
    /// <summary>
    /// This is set from the server's isShouCi flag on a win and reset on every reply; it triggers
    /// the guide steps.
    /// </summary>
    private bool isShouCi = false;
    /// <summary>
    /// Highest level from the last reply, held back until pkOver.
    /// </summary>
    private int maoxianLevel;
    public GameObject createMoGm;
    public InitScenceWindowMain ISWM;
    public RectTransform selectEffGm;
    void Start()
    {
        UM = AppGlobal.UM;
        PC = UM.PC;
        TK = UM.TK;
        JL = PC.JL;
        MXC = GetComponent<MaoXianControl>();
    }
    public void goLevel(int lev)
    {
        // UM.maoxianLevel is the highest unlocked level; asking for a later one only shows a
        // message.
        if (lev > UM.maoxianLevel)
        {
            UM.messageRect.showMessage("年轻人，您前面关卡还未通过考验噢。");
            return;
        }
        int lv = lev;
        List<TalkContentModel> talks = MaoXianTalkInit.getTak(lev);
        // The talk plays only at the current frontier level, and the level then starts from the
        // talk's callback.
        if (talks != null && UM.maoxianLevel == lev)
        {
            TK.startTk(talks, () =>
            {
                startMaoXian(lv);
            });
        }
        else
        {
            startMaoXian(lv);
        }
    }
    static Talk.mHandle fr;
    private void startMaoXian(int lev)
    {
        currentLv = lev;
        UM.loding.showLoding();
        HtppUtil hu = new HtppUtil();
        WWWForm w = new WWWForm();
        w.AddField("level", JHCodeUtil.Encrypt(lev.ToString(), AppGlobal.MMKey));
        hu.resultHandler += new HtppUtil.ResultEvent(hu_resultHandler);
        hu.post(AppGlobal.SERVER_IP + ServerAction.maoxian, w);

    }
    //异域使者
    private void yiyuShiZhe(JsonData jd) {
        PC.currentMaoXianLv = -1;
        string sl = jd["shengli"].ToString();
        if (sl == "1")
        {
            JL.gameObject.SetActive(true);
            PC.updateMonExp(jd["newMos"]);
            UM.jinBi.text = jd["usJinBi"].ToString();
            JL.expTxt.text = "经验+" + jd["exp"].ToString();
            JL.jinbiTxt.text = "元宝+" + jd["jinbi"].ToString();
        }
        string[] nam = new string[2] { UM.nickName.text, "异域使者" };
        // When the battle closes, the reward panel hides, and a win also opens the treasure chest.
        PC.startPK(jd, nam, () =>
        {
            JL.gameObject.SetActive(false);
            if (sl == "1")
            {
                UM.baoXiang.showBaoXiang();
            }
        },-1);


    }
    void hu_resultHandler(WWW www, JsonData jd)
    {
        UM.loding.closeLoding();
        isShouCi = false;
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
        // State 5 is checked before the generic state test, because it is not "1" and would
        // otherwise only show a message.
        if (jd["state"].ToString() == "5")
        {
            UM.messageRect.showMessage("异域挑战者接受了你单挑的申请");
            yiyuShiZhe(jd);
            return;
        }

        if (jd["state"].ToString() != "1")
        {
            UM.messageRect.showMessage(jd["msg"].ToString());

            return;
        }
        UM.TiLi = jd["tili"].ToString();
        string[] nam = new string[2] { UM.nickName.text, "冒险:" + currentLv };
        maoxianLevel = int.Parse(jd["maoxianlevel"].ToString());

        if (jd["shengli"].ToString() == "1")
        {

            UM.jinBi.text = jd["usJinBi"].ToString();
            UserInfoJH.ShuLianDus = jd["shuliandu"];
            PC.updateMonExp(jd["newMos"]);
            JL.gameObject.SetActive(true);
            JsonData shengliData = jd["shengliData"];
            JL.expTxt.text = "经验+" + shengliData["exp"];
            JL.jinbiTxt.text = "元宝+" + shengliData["jinbi"];
            if (shengliData["isShouCi"].ToString() == "1")
            {
                isShouCi = true;
            }

            JsonData wpInfo = shengliData["wpData"];
            // With no item reward, the panel's item slot is hidden; otherwise the items are added
            // to the inventory and shown.
            if (wpInfo == null)
            {
                JL.wpImg.transform.parent.gameObject.SetActive(false);
            }
            else if (wpInfo != null)
            {
                JHDataTools.addUserWuPin(wpInfo);
                JL.setWp(wpInfo["wupinId"].ToString(), wpInfo["name"].ToString(), wpInfo["wpCount"].ToString());
            }
        }
        else
        {
            JL.gameObject.SetActive(false);
        }

        PC.currentMaoXianLv = currentLv;

        PC.startPK(jd, nam, pkOver,-1);
        // On a first clear of level 3, the guide step starts six seconds into the battle.
        if (maoxianLevel == 3 && isShouCi)
        {
            Invoke("lv3ResultAnim", 6f);
        }

    }
    private void lv3ResultAnim()
    {
        // Pauses the battle animation while the guide runs; the guide's callback resumes it.
        AppGlobal.UM.PC.isGoPkAnim = false;
        PC.canMonInfoClick(11);
        UM.newPlayerGuide.fisrtGoLv2(() =>
        {
            AppGlobal.UM.PC.isGoPkAnim = true;

        });
    }
    //PK动画结束
    public void pkOver()
    {
        // The level from the reply is committed only now, after the battle animation.
        UM.maoxianLevel = maoxianLevel;
        JL.gameObject.SetActive(false);

        //解锁关卡
        if ((UM.maoxianLevel - 1) < MXC.maoxians.Count)
        {
            MXC.maoxians[UM.maoxianLevel - 1].image.color = new Color(1, 1, 1);
            selectEffGm.SetParent(MXC.maoxians[UM.maoxianLevel - 1].transform, false);
            selectEffGm.anchoredPosition = new Vector2(0, 0);
        }
        if (isShouCi)
        {
            AppGlobal.UM.newPlayerGuide.maoXianOverTalk(maoxianLevel);
        }
    }
}
