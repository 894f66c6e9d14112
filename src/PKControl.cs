/*
 * Plays back a battle whose whole outcome arrives as JSON. `startPK` checks the data, sets the
 * background, music and names, then the `loadResource` coroutine places the monsters, preloads
 * effects and buffs, and starts either the descent (jianglin) skills or the first attack.
 * `animOver` is the loop: `MC` raises it after each animation, and it takes the next entry from
 * `pkLogo` by round (`huihe`) and attack index (`gjjc`), hands it to `MC`, expires buffs at each
 * round end, and calls `pkOver` when the rounds run out. `tiaoGuo` speeds up time and makes the
 * next `animOver` end the fight, and `ClosePk` tears the screen down and fires `pkClose`.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using LitJson;
using System;
using System.Collections.Generic;
using UnityEngine.UI;

public class PKControl : MonoBehaviour
{
    public UIUtilManager UM;

    /// <summary>
    /// 移动控制
    /// </summary>
    public MoveControl MC;

    public GameObject pkView;

    /// <summary>
    /// 回合文字
    /// </summary>
    public Text huiheTxt;

    //pk结果提示框
    public GameObject PkResultDialog;

    /// <summary>
    /// Set true only at the end of `loadResource` and false in `ClosePk`. `startPK` refuses to
    /// start while it is true.
    /// </summary>
    [HideInInspector]
    public bool isPking = false;
    //胜利的是不是玩家 1-2
    public string shengliWoWPlayer;
    public Sprite[] bgList;
    //背景图片
    public Image bgView;

    /// <summary>
    /// 是否跳过动画
    /// </summary>
    private bool isTiaoGuo = false;
    /// <summary>
    /// 获取消息模块
    /// </summary>
    public HttpGetMsg HG;
    /// <summary>
    /// 奖励模块
    /// </summary>
    public JiangLi JL;
    /// <summary>
    /// 胜利，失败音效
    /// </summary>
    public AudioClip audioShengLi, audioShiBai;
    /// <summary>
    /// 抓取
    /// </summary>
    public BuZhuo BZ;
    //怪物信息界面
    public PKMonsterDescript moInfoGm;
    //技能描述Gm
    public GameObject skDesGm;
    //生物经验值项目
    public MonsterExtItemModel monsterExpItem;
    //生物经验值项目父级
    public Transform monsterExpItemParent;
    //猫先冒险下的等级锁
    public int currentMaoXianLv = -1;
    //pk加载动画
    public Animator pkLoad;
    //左右名字Text
    public Text[] nameTxts;

    /// <summary>
    /// Keyed by the 1-based `pkPostion` (1–9) and filled by `addMonsToSence`. `canMonInfoClick`
    /// reads it, and an entry is overwritten when the same position is loaded again.
    /// </summary>
    [HideInInspector]
    //左右队伍物种信息
    public Dictionary<int, JsonData> monsterLeftList;
    [HideInInspector]
    public Dictionary<int, JsonData> monsterRightList;
    //抓人信息
    public JsonData buzhuaData;
    //降临数据
    private JsonData jianglinData;
    //降临索引
    private int jianglinIndex;
    //技能降临索引
    private int jlSKIndex;
    /// <summary>
    /// JSON object keyed by the round number as a string ("1", "2", …), each holding an array of
    /// attack entries. `animOver` takes the round count from `pkLogo.Count`, so the keys must run
    /// contiguously from 1.
    /// </summary>
    private JsonData pkLogo;
    //回合数
    private int huihe;
    //回合内攻击索引
    private int gjjc;
    //lostJson主要解决中毒总是不能发
    private JsonData lostJson;
    /// <summary>
    /// PK完成后的回调
    /// </summary>
    public delegate void PkCloseHandle();
    /// <summary>
    /// `startPK` replaces any earlier handler with the one passed in. `ClosePk` invokes it.
    /// </summary>
    public event PkCloseHandle pkClose;
    /// <summary>
    /// 胜利动画
    /// </summary>
    public GameObject shengjiGm;
    /// <summary>
    /// 失败动画
    /// </summary>
    public GameObject shibaiGm;
    /// <summary>
    /// 主要是动画
    /// </summary>
    public bool isGoPkAnim = true;
    /// <summary>
    /// PK动画底档
    /// </summary>
    public bool isDiDang = false;
    void Start()
    {
        // Without this subscription, playback would stop after the first animation, because each
        // step only starts from an `animOver` call.
        MC.animOver += animOver;
    }

    /// <summary>
    /// The dictionaries are created in `Awake` so they exist before any `startPK` or
    /// `addMonsToSence` call.
    /// </summary>
    void Awake()
    {
        monsterLeftList = new Dictionary<int, JsonData>();
        monsterRightList = new Dictionary<int, JsonData>();
    }

    public void init()
    {
        MC.init();
    }

    /// <summary>
    /// 跳过动画
    /// </summary>
    public void tiaoGuo()
    {
        if (isTiaoGuo)
        {
            UM.messageRect.showMessage("战斗结算中。");
            return;
        }
        // The 5-round minimum applies outside the adventure lock (`currentMaoXianLv` == -1) or
        // when the lock is at or above `UM.maoxianLevel`. For example, lock 3 with `maoxianLevel`
        // 5 may skip at once, while lock 5 or -1 must wait until round 5.
        if (currentMaoXianLv >= UM.maoxianLevel || currentMaoXianLv == -1)
        {
            if (huihe < 5)
            {
                UM.messageRect.showMessage("这场战斗如此精彩，观看5回合再跳过也不迟！");
                return;
            }
        }
        // From here on, the next `animOver` call ends the fight through `pkOver`. Meanwhile
        // `Time.timeScale` 5 plays the remaining animations five times faster. `pkOver` restores
        // the `CheckAccelerate` and `HG` flags changed here.
        isTiaoGuo = true;
        CheckAccelerate.lastT = -1;
        CheckAccelerate.pkCheck = false;
        HG.isGetMsg = false;
        Time.timeScale = 5;
    }
    /// <summary>
    /// PK结束
    /// </summary>
    public void pkOver()
    {
        // Undoes the skip settings and per-fight state before showing the result, so the next
        // fight starts at normal speed with no leftover poison entry.
        CheckAccelerate.lastT = -1;
        CheckAccelerate.pkCheck = true;
        HG.isGetMsg = true;
        lostJson = null;
        UM.pkEftList.Clear();
        currentMaoXianLv = -1;
        Time.timeScale = 1;
        isGoPkAnim = false;
        isDiDang = false;
        UM.setActiveForAnim(PkResultDialog, true, 0, true);
        // Capture data is passed to `BZ` once and then cleared, so a later fight without "buzhuo"
        // does not reuse it.
        BZ.init(buzhuaData);
        buzhuaData = null;

        if (shengliWoWPlayer == "1")
        {
            shibaiGm.SetActive(false);
            UM.playAudio(audioShengLi, false);
            UM.setActiveForAnim(shengjiGm, true, 0, false);
        }
        else
        {
            if (!JL.msgTxt.gameObject.activeSelf)
            {
                JL.msgTxt.gameObject.SetActive(true);
                JL.msgTxt.text = "提升食物链,等级,更换强力生物,换装备,换阵,再试试！";
            }
            UM.playAudio(audioShiBai, false);
            shengjiGm.SetActive(false);
            UM.setActiveForAnim(shibaiGm, true, 0, false);
            List<TalkContentModel> ms = new List<TalkContentModel>();
            TalkContentModel modl = new TalkContentModel();
            modl.nickName = "伊泽拉";
            modl.content = "胜败乃小岛常事，站起来，快去提升食物链,等级,更换强力生物,换装备,给生物挑选一个好的站位,再试试！";
            modl.headId = "65";
            modl.isLeft = false;
            ms.Add(modl);
            UM.TK.startTk(ms, null);
        }
        // If the reward item panel is showing, it pops in from 5x scale down to 1x over one
        // second.
        if (JL.wpImg.transform.parent.gameObject.activeSelf)
        {
            JL.wpImg.rectTransform.parent.localScale = Vector3.one * 5;
            JL.wpImg.rectTransform.parent.DOScale(1, 1);
        }

    }

    /// <summary>
    /// 关闭PK面板
    /// </summary>
    public void ClosePk()
    {
        closeMosInfoGm();
        // Removes the experience items that `updateMonExp` created under `monsterExpItemParent`.
        JhDataInfo.clearAllGm(monsterExpItemParent);
        isPking = false;
        MC.pkDispose();
        JL.gameObject.SetActive(false);
        JL.msgTxt.gameObject.SetActive(false);
        JL.wpTxt.transform.parent.gameObject.SetActive(false);
        UM.audioSource.Stop();
        UM.playBackMusic(UM.audioManager.bg_Default);
        UM.setActiveForAnim(pkView, false, 0, true);
        if (pkClose != null)
        {
            pkClose();
        }
        // Unloads resources and forces a collection after the effect and buff prefabs loaded for
        // this fight are released by `MC.pkDispose`.
        Resources.UnloadUnusedAssets();
        System.GC.Collect();
    }
    //物种信息点击
    public void canMonInfoClick(int index)
    {
        // Buttons are 0-based: 0–8 map to left positions 1–9 and 9–17 to right positions 1–9. For
        // example, button 11 becomes 12, then 3, which is right position 3. A position with no
        // monster throws `KeyNotFoundException`.
        index++;
        UM.setActiveForAnim(moInfoGm.gameObject, true, 0, true);
        JsonData jd;
        if (index > 9)
        {
            index -= 9;
            jd = monsterRightList[index];
        }
        else
        {
            jd = monsterLeftList[index];
        }
        moInfoGm.setData(jd);
    }
    //关闭物种信息
    public void closeMosInfoGm()
    {
        UM.setActiveForAnim(moInfoGm.gameObject, false, 0, true);
        skDesGm.SetActive(false);
        // If playback paused while the panel was open, closing it resumes the loop.
        if (isDiDang)
        {
            isDiDang = false;
            animOver();
        }
    }
    void OnEnable()
    {

    }

    /// <summary>
    /// 加载动画
    /// </summary>
    /// <param name="b">是否打开</param>
    public void setPkLoad(bool b)
    {
        if (b)
        {
            pkLoad.gameObject.SetActive(true);
            pkLoad.SetTrigger("open");
        }
        else
        {
            // Only triggers the close animation. `loadResource` deactivates the object 0.8 s
            // later.
            pkLoad.SetTrigger("close");
        }
    }

    //更新物种经验显示
    public void updateMonExp(JsonData jd)
    {
        // For each monster in `jd`, it compares the new data with the stored copy and adds an item
        // only when experience or level increased. For example, old level 5 with 80 exp against
        // new level 6 with 10 exp shows an item with the level-up badge. Each id must already
        // exist in `UserInfoJH.userMonsters`.
        for (int i = 0; i < jd.Count; i++)
        {
            Monsters oldMon = UserInfoJH.userMonsters[jd[i]["id"].ToString()];
            Monsters newMon = JHDataTools.getMonster(jd[i]);
            if (newMon.exp > oldMon.exp || newMon.level > oldMon.level)
            {
                MonsterExtItemModel mie = Instantiate(monsterExpItem);
                mie.transform.SetParent(monsterExpItemParent, false);
                mie.head.overrideSprite = JhUtils.getMonseterIcon(newMon.mid);
                mie.expSlider.maxValue = newMon.needExp;
                mie.expSlider.value = newMon.exp;
                if (newMon.level <= oldMon.level)
                {
                    mie.upLevelGm.SetActive(false);
                }
                mie.lv.text = newMon.level.ToString();
                mie.mName.text = newMon.name;
            }
            // The stored monster is replaced even when nothing increased, so later comparisons
            // start from this fight's result.
            UserInfoJH.userMonsters[jd[i]["id"].ToString()] = newMon;
        }
    }

    /**
     * 开始pk
     * 
     */
    public void startPK(JsonData jd, string[] PkNames, PkCloseHandle pl, int bgIndex = -1)
    {
        if (isPking)
        {
            UM.messageRect.showMessage("战斗中，请勿多次操作");
            return;
        }
        isTiaoGuo = false;
        string notMos = jd["notMos"].ToString();
        // A value of "1" aborts before anything is shown or loaded, and `isPking` stays false.
        if (notMos == "1")
        {
            UM.messageRect.showMessage("数据异常，你获胜！");
            return;
        }
        if (bgIndex == -1)
        {
            // `Random.Range` with int arguments excludes the upper bound, so any index from 0 to
            // `Length - 1` can be chosen.
            bgView.overrideSprite = bgList[UnityEngine.Random.Range(0, bgList.Length)];
        }
        else
        {
            bgView.overrideSprite = bgList[bgIndex];
        }
        UM.playBackMusic(UM.audioManager.bg_pk);
        pkClose = null;
        pkClose = pl;
        Time.timeScale = 1;
        isGoPkAnim = true;
        isDiDang = false;
        nameTxts[0].text = PkNames[0];
        nameTxts[1].text = PkNames[1];
        // Round counting restarts at 1 for each fight, and `loadResource` later sets `gjjc`.
        huihe = 1;
        huiheTxt.text = "第 " + huihe + " 回合";
        // Blocks input during loading. `loadResource` hides it once playback has begun.
        UM.pingBi.SetActive(true);
        setPkLoad(true);
        // Optional. It stays null when the fight data has no "buzhuo" key.
        buzhuaData = JHJsonUtils.optionJson(jd, "buzhuo");
        StartCoroutine(loadResource(jd));
    }
    /// <summary>
    /// 加载资源
    /// </summary>
    /// <param name="jd"></param>
    /// <returns></returns>
    public IEnumerator loadResource(JsonData jd)
    {
        // Gives the load animation 0.6 s to open before the PK view appears.
        yield return new WaitForSeconds(0.6f);
        pkView.SetActive(true);

        init();

        JsonData guaiWuInfo = jd["guaiWuInfo"];
        //加载怪物
        for (int i = 0; i < guaiWuInfo.Count; i++)
        {
            addMonsToSence(guaiWuInfo[i]);
        }
        shengliWoWPlayer = jd["shengli"].ToString();
        pkLogo = jd["pkLogo"];
        // The two shared effects are added with `Add`, which throws if the key is already present.
        // Skill effects below are checked with `ContainsKey` first, so repeated names in
        // `effResArrs` are loaded once.
        MC.tempEffectRes.Add("jh", Resources.Load<PkEffect>("share/jh"));
        MC.tempEffectRes.Add("namalAttick", Resources.Load<PkEffect>("share/namalAttick"));
        JsonData effResArrs = jd["effResArrs"];
        for (int i = 0; i < effResArrs.Count; i++)
        {
            if (!MC.tempEffectRes.ContainsKey(effResArrs[i].ToString()))
            {
                MC.tempEffectRes.Add(effResArrs[i].ToString(), (Resources.Load<PkEffect>("Skills/" + effResArrs[i].ToString())));
            }
        }
        // Each loaded effect is instantiated once off-screen at (1000,1000,1000) and destroyed
        // after one second. Missing resources load as null and are skipped with a warning.
        foreach (PkEffect p in MC.tempEffectRes.Values)
        {
            if (p == null)
            {
                Debug.LogWarning("skeffectError");
                continue;
            }
            PkEffect lp = Instantiate(p);
            lp.transform.transform.localPosition = new Vector3(1000, 1000, 1000);
            UnityEngine.Object.Destroy(lp.gameObject, 1f);
        }
        // Waits one frame between the effect and buff preloading steps.
        yield return 0;
        JsonData tempBuffRes = jd["buffResArrs"];//预加载BUffMosRes
        for (int i = 0; i < tempBuffRes.Count; i++)
        {
            if (!MC.tempBuffRes.ContainsKey(tempBuffRes[i].ToString()))
            {
                MC.tempBuffRes.Add(tempBuffRes[i].ToString(), Resources.Load<GameObject>("buff/" + tempBuffRes[i].ToString()));
            }
        }
        foreach (GameObject p in MC.tempBuffRes.Values)
        {
            if (p == null)
            {
                Debug.LogWarning("bufferror");
                continue;
            }
            GameObject lp = Instantiate(p);
            lp.transform.transform.localPosition = new Vector3(1000, 1000, 1000);
            Destroy(lp, 1f);
        }

        yield return 0;
        /*****PK*****/

        jianglinIndex = 0;
        jlSKIndex = 0;
        setPkLoad(false);
        // With descent data, it waits 0.8 s and plays those skills first, and `goJianglin` then
        // starts round 1 itself. Otherwise the attack loop starts after the same 0.8 s.
        if (((IDictionary) jd).Contains("jianglin"))//是否存在降临技能
        {
            yield return new WaitForSeconds(0.8f);
            jianglinData = jd["jianglin"];
            goJianglin();
        }
        else
        {
            gjjc = 0;
            StartCoroutine(waitGoPkForT(0.8f));
        }
        // `isPking` becomes true only after this further 0.8 s, so the first `animOver` can run
        // before it is set.
        yield return new WaitForSeconds(0.8f);
        pkLoad.gameObject.SetActive(false);
        UM.pingBi.SetActive(false);
        isPking = true;
    }

    /// <summary>
    /// 添加怪物到场景中
    /// </summary>
    public void addMonsToSence(JsonData guaiWuInfo)
    {
        string mid = guaiWuInfo["mid"].ToString();
        string zhongzu = guaiWuInfo["zhongzu"].ToString();
        // `pkPostion` is 1-based and used as an index into the 9-slot arrays after subtracting 1.
        // Side "2" is the right team, and every other value goes left.
        int index = int.Parse(guaiWuInfo["pkPostion"].ToString());
        string p = guaiWuInfo["p"].ToString();
        Image mosGm = null;
        Slider blood = null;
        Slider power = null;
        Sequence sequence;
        if (p != "2")
        {
            mosGm = MC.lefts[index - 1];
            blood = MC.leftXueTiaos[index - 1];
            power = MC.leftMoTiaos[index - 1];
            monsterLeftList[index] = guaiWuInfo;
            sequence = MC.leftAdleList[index - 1];
        }
        else
        {
            monsterRightList[index] = guaiWuInfo;
            mosGm = MC.rights[index - 1];
            blood = MC.rightXueTiaos[index - 1];
            power = MC.rightMoTiaos[index - 1];
            sequence = MC.rightAdleList[index - 1];
        }
        sequence.Play();
        mosGm.gameObject.SetActive(true);
        Sprite s = JhUtils.getMonseterModel(mid);
        // Records which monster id each image shows.
        MC.lostModles[mosGm] = mid;
        mosGm.overrideSprite = s;
        mosGm.SetNativeSize();
        // Keeps 80% of the sprite's native size, for example 200×300 becomes 160×240.
        mosGm.rectTransform.sizeDelta = new Vector2(mosGm.rectTransform.sizeDelta.x * 0.8f, mosGm.rectTransform.sizeDelta.y * 0.8f);
        if (guaiWuInfo["isBY"].ToString() == "1")
        {
            JhDataInfo.setByColor(guaiWuInfo["byColor"].ToString(), mosGm);
        }
        else
        {
            mosGm.material = null;
        }
        blood.gameObject.SetActive(true);
        power.gameObject.SetActive(true);
        // Both bars start full: `maxValue` and `value` take the same parsed health or mana.
        blood.maxValue = blood.value = int.Parse(guaiWuInfo["shengming"].ToString());
        power.maxValue = power.value = int.Parse(guaiWuInfo["mofa"].ToString());
        // Expects a child named "info" with a `PKNameIcon` beside the mana bar.
        PKNameIcon pni = power.transform.parent.FindChild("info").GetComponent<PKNameIcon>();
        pni.icon.overrideSprite = Resources.Load<Sprite>("zhongzu/" + JhDataInfo.getZhongzu(zhongzu));
        pni.nameTxt.text = guaiWuInfo["name"].ToString();
    }
    /// <summary>
    /// 降临
    /// 降临不止一个技能
    ///*****************************
    /// </summary>
    public void goJianglin()
    {

        // Walks `jianglinData` entries in order, each with an "sk" array. It shows one skill every
        // 0.8 s, and an entry with no skills left advances to the next entry at once. For example,
        // entries with 2 and 1 skills give three `showJiangLin` calls 0.8 s apart, then round 1
        // starts through `animOver` with `huihe` = 1 and `gjjc` = 0.
        if (jianglinIndex >= jianglinData.Count)
        {
            huihe = 1;
            gjjc = 0;
            animOver();
            return;
        }
        int index = int.Parse(jianglinData[jianglinIndex]["pkPostion"].ToString());
        bool isLeft = true;
        if (jianglinData[jianglinIndex]["p"].ToString() == "2")
        {
            isLeft = false;
        }
        if (jlSKIndex < jianglinData[jianglinIndex]["sk"].Count)
        {
            MC.showJiangLin(index, jianglinData[jianglinIndex]["sk"][jlSKIndex], isLeft);
            jlSKIndex++;
            // `Invoke` calls by method name, which is why the parameterless `goJianglinForTime`
            // wrapper exists.
            Invoke("goJianglinForTime", 0.8f);
        }
        else
        {
            jlSKIndex = 0;
            jianglinIndex++;
            goJianglin();
        }


    }

    private void goJianglinForTime()
    {
        goJianglin();
    }

    /// <summary>
    /// 开始演示过程*******
    /// </summary>
    public void goPking(JsonData bgjData, bool isPlayer2, JsonData gjData, int gjP)
    {
        MC.startAttack(gjP, gjData, bgjData, isPlayer2);
    }
    /// <summary>
    /// 动画执行完毕
    /// </summary>
    public void animOver()
    {
        // The first call after `tiaoGuo` ends the fight instead of playing the next entry.
        if (isTiaoGuo)
        {
            pkOver();
            return;
        }

        if (!isGoPkAnim)
        {
            isDiDang = true;
            return;
        }

        // Poison from the entry that just finished plays before the next entry starts.
        if (lostJson != null)
        {
            zhongdu(lostJson);
            lostJson = null;
        }
        // The fight is over once `huihe` passes the last round. With 3 rounds, it ends when
        // `huihe` reaches 4 and calls `pkOver` after one second.
        if (huihe >= pkLogo.Count + 1)
        {
            Invoke("pkOver", 1f);
            return;
        }
        if (gjjc < pkLogo[huihe + ""].Count)
        {
            JsonData jd = pkLogo[huihe + ""][gjjc];
            // Set even for entries that cannot attack, so the recursive call below applies their
            // poison at once before moving on.
            lostJson = jd;
            string canAttact = jd["canAttact"].ToString();
            if (canAttact != "1")
            {
                gjjc++;
                animOver();
                return;
            }
            string action = jd["action"].ToString();
            // A nonzero "isjh" sends the entry through `MC.changeGw` with that value. Otherwise
            // summon entries go to `zhaohuanSkilss` and attacks go to `goPking`.
            int ji = JHJsonUtils.optionInt(jd, "isjh");
            bool isPlayer2 = false;
            if (jd["p"].ToString() == "2")
            {
                isPlayer2 = true;
            }
            int gjP = int.Parse(jd["gjP"].ToString());
            // Incremented before dispatch, so the next `animOver` reads the following entry.
            gjjc++;
            if (action == "zhaohuan")//换怪物
            {
                if (ji != 0)
                {
                    StartCoroutine(MC.changeGw(gjP, ji, null, isPlayer2, jd, true));
                }
                else
                {
                    StartCoroutine(MC.zhaohuanSkilss(gjP, isPlayer2, jd));
                }
            }
            else
            {
                JsonData bgjData = JHJsonUtils.optionJson(jd, "bgjData");
                // An attack entry without "bgjData" ends the fight immediately.
                if (bgjData == null)
                {
                    pkOver();
                    return;
                }
                if (ji != 0)
                {
                    StartCoroutine(MC.changeGw(gjP, ji, bgjData, isPlayer2, jd, false));
                }
                else
                {
                    goPking(bgjData, isPlayer2, jd, gjP);
                }

            }
        }
        else
        {
            // At a round's end, each of the 9 positions per side drops the buffs whose
            // `checkBuff()` returns true. Names are collected first because removing from a
            // `Dictionary` while enumerating it throws `InvalidOperationException`.
            for (int i = 0; i < 9; i++)
            {
                Dictionary<string, BuffData> bgs = MC.lefts[i].GetComponent<BuffModel>().buffs;
                List<string> ds = new List<string>();
                List<string> ds2 = new List<string>();
                foreach (BuffData bd in bgs.Values)
                {
                    if (bd.checkBuff())
                    {
                        ds.Add(bd.buffName);
                    }
                }
                for (int j = 0; j < ds.Count; j++)
                {
                    bgs.Remove(ds[j]);
                }
                bgs = MC.rights[i].GetComponent<BuffModel>().buffs;
                foreach (BuffData bd in bgs.Values)
                {
                    if (bd.checkBuff())
                    {
                        ds2.Add(bd.buffName);
                    }
                }
                for (int j = 0; j < ds2.Count; j++)
                {
                    bgs.Remove(ds2[j]);
                }
            }
            huihe++;
            gjjc = 0;
            huiheTxt.text = "第 " + huihe + " 回合";
            // `From()` makes the round text shrink from 1.5x back to its normal scale over 0.5 s.
            huiheTxt.transform.DOScale(1.5f, 0.5f).From();
            animOver();
        }
    }

    /// <summary>
    /// 等待GOPK
    /// </summary>
    /// <returns></returns>
    public IEnumerator waitGoPkForT(float waitT = 0.6f)
    {
        // `loadResource` calls this with 0.8 s, overriding the 0.6 s default.
        yield return new WaitForSeconds(waitT);
        animOver();
    }

    /// <summary>
    /// 中毒系统
    /// </summary>
    public void zhongdu(JsonData jd)
    {
        //中毒
        if (((IDictionary) jd).Contains("du"))
        {
            for (int i = 0; i < jd["du"].Count; i++)
            {
                JsonData du = jd["du"][i];
                int pi = int.Parse(du["pkPostion"].ToString());
                int p = int.Parse(du["p"].ToString());
                int shengming = int.Parse(du["shengming"].ToString());
                int mofa = int.Parse(du["mofa"].ToString());
                string zdzh = du["sh"].ToString();
                int isZhaoHuan = JHJsonUtils.optionInt(du, "isZhaoHuan");
                Image mosImg;
                Slider blood;
                Slider power;
                bool isRi = false;
                if (p == 1)
                {
                    blood = MC.leftXueTiaos[pi - 1];
                    power = MC.leftMoTiaos[pi - 1];
                    mosImg = MC.lefts[pi - 1];
                }
                else
                {
                    isRi = true;
                    blood = MC.rightXueTiaos[pi - 1];
                    power = MC.rightMoTiaos[pi - 1];
                    mosImg = MC.rights[pi - 1];
                }
                power.value = mofa;
                // Each damage number is delayed `i * 0.2` s so several poison hits appear one
                // after another, for example the third at 0.4 s.
                MC.showShanghai(isRi, zdzh, mosImg.rectTransform, blood, shengming, false, true, i * 0.2f, false);
                // Health below 1 starts the death animation with a 0.5 s delay.
                if (shengming < 1)
                {
                    MC.setDeath(blood, power, mosImg,isZhaoHuan, 0.5f);
                }
            }
        }
    }
}
