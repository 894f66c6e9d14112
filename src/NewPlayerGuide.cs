/*
 * Drives a scripted first-play tutorial made of two kinds of step. One kind hands a list of guide
 * lines to AppGlobal.UM.TK.startTk, and the next step goes in that call's completion callback. The
 * other kind spotlights a single button: it turns on the shared overlay newPlayerView and the
 * pointer selectTf, moves the button under the overlay so it sits above it, puts the pointer on it
 * and adds a one-shot click listener. That listener removes itself, returns the button to the
 * parent saved in tempParent, hides the overlay and pointer, and often starts the next step.
 * Because tempParent and tempButton hold one button at a time, a spotlight must be closed before
 * the next one opens.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using DG.Tweening;
using LitJson;

/// <summary>
/// Declares no Unity lifecycle methods, so nothing here runs by itself; a chain of steps begins
/// only when one of the public methods is called.
/// </summary>
public class NewPlayerGuide : MonoBehaviour
{

    /// <summary>
    /// 地图按钮
    /// </summary>
    public Button mapBt;

    /// <summary>
    /// 第一个冒险
    /// </summary>
    public Button maoxianLv1;

    /// <summary>
    /// 冒险脚本
    /// </summary>
    public MaoXianControl MXC;

    //  首次PK的引导变量
    private Button currentButton;

    /// <summary>
    /// Callback saved by firstPk_toMonInfo and run by firstPk_toMonInfo_click when the spotlighted
    /// monster is tapped. currentButton is its paired button. Both are kept apart from tempButton,
    /// so that battle flow never goes through clearClick.
    /// </summary>
    private Talk.mHandle currentFun;



    /// <summary>
    /// 地图按钮的父级
    /// </summary>
    public Transform mapBtParent;

    /// <summary>
    /// 暂时保存数据位置变量
    /// </summary>
    public Transform mapTf;

    /// <summary>
    /// Original parent of the button currently under the spotlight. It is written when a spotlight
    /// opens and read when it closes, to put the button back. There is a single slot, so the order
    /// open, click, next open has to hold.
    /// </summary>
    private Transform tempParent;

  


    /// <summary>
    /// 创建生物界面
    /// </summary>
    public GameObject createMoGm;

    /// <summary>
    /// 提示性光效
    /// </summary>
    public RectTransform selectEffGm;

    ///<summary>
    ///  创建完成第一只生物,则提示进入布阵
    /// </summary>
    public GameObject buZhenGm;

    /// <summary>
    /// 布阵进来的引导
    /// </summary>
    public GameObject buZhenNewPlayer;


    /// <summary>
    /// 食物链引导界面
    /// </summary>
    public GameObject shiWuLianGo;

    /// <summary>
    /// 创造生物画面
    /// </summary>
    public Transform createMoesterGo;

    /// <summary>
    /// 食物链按钮
    /// </summary>
    public Button shiwulian;

    /// <summary>
    /// 领地提示
    /// </summary>
    public Button buluoBt;

    /// <summary>
    /// 上个点击的button
    /// </summary>
    private Button tempButton;


    /// <summary>
    /// 预设替换的脚本
    /// </summary>
    public Adventure AV;

    /// <summary>
    /// 布阵界面
    /// </summary>
    public GameObject buzhenGm;

    /// <summary>
    /// 生物界面
    /// </summary>
    public GameObject[] monsterGms;


    /// <summary>
    /// Spotlighted by goHeadInfo. Its click shows shulianduDes and plays the proficiency dialog.
    /// </summary>
    public Button headBt;

    /// <summary>
    /// 熟练度描述界面
    /// </summary>
    public GameObject shulianduDes;

    /// <summary>
    /// 商店
    /// </summary>
    public Button shopGmBt;

    /// <summary>
    /// 常规商店 购买
    /// </summary>
    public Button shopItemBt;

    /// <summary>
    /// 活动按钮
    /// </summary>
    public Button huodongBt;

    /// <summary>
    /// 生物操作
    /// </summary>
    public Button monsterItemBt;

    /// <summary>
    /// 生物操作
    /// </summary>
    public Button createElement;

    /// <summary>
    /// 记录点击的次数
    /// </summary>
    private int cCount;

    /// <summary>
    /// 生物操作
    /// </summary>
    public Button createElement2;

    /// <summary>
    /// 食物链界面
    /// </summary>
    public GameObject[] shiwulianNeedCloses;
    /// <summary>
    /// Spotlighted by goshiwulian. Before spotlighting, the array above is hidden by goshiwulian,
    /// goShop, goHuoDong and case 13 of maoXianOverTalk, so those panels do not cover the target.
    /// </summary>
    public Button shiwulianBt;




    #region 首个PK 生物
    /// <summary>
    /// Plays the first-battle lesson and passes fun as the startTk callback, so the caller decides
    /// what runs after the last line.
    /// </summary>
    public void firstPk(Talk.mHandle fun)
    {



        // Entries with isLeft true and no nickName or headId are the player's replies. All other
        // entries are the guide's lines, with headId "75".
        List<TalkContentModel> ls = new List<TalkContentModel>();

        ls.Add(new TalkContentModel() { nickName = "指引者", content = "勇敢的造物者，没想到你真的来到了这个弱肉强食的世界。等你很久了！我是“米洛尔”先生吩咐来给接待您的【精灵族】法师，也是你的导师。请多多关照吧！", headId = "75", isLeft = false });
        ls.Add(new TalkContentModel() { nickName = "指引者", content = "下面就由我来给你讲解一下战斗技巧吧！", headId = "75", isLeft = false });
        ls.Add(new TalkContentModel() { nickName = "指引者", content = "进化岛里面的战斗是非常讲究策略性的。注意听噢！不然进入岛屿后被奇怪的生物煮了就不要怪我了！", headId = "75", isLeft = false });
        ls.Add(new TalkContentModel() { nickName = "指引者", content = "我方和敌方各有9个位置（通过提升食物链，可以增加出战个数）,攻击顺序是：攻击者正对面第一个单位（特殊技能除外），其次是列的第一个敌人，以此类推", headId = "75", isLeft = false });
        ls.Add(new TalkContentModel() { content = "不是吧....那我可以全携带秒全屏，切后排的呀", isLeft = true });
        ls.Add(new TalkContentModel() { nickName = "指引者", content = "进化岛里面的造物者们可是很聪明的，当有一天你遇到真正的智者，你会发现新的领悟", headId = "75", isLeft = false });
        ls.Add(new TalkContentModel() { nickName = "指引者", content = "然后我给你说说<进化>,这里的进化可不是简单的'进阶''进化'那种无脑的战斗外进化，而是战斗中进化。", headId = "75", isLeft = false });
        ls.Add(new TalkContentModel() { nickName = "指引者", content = "是的，这里每个生物都拥有自己的特殊属性【悟性】，每次行动会增加相当于悟性的【进化值】，当进化值满100的时候,则会进化，进化后属性大幅度提升，还会变身成为【基因】上的怪物，并且获得其部分技能", headId = "75", isLeft = false });
        ls.Add(new TalkContentModel() { content = "。。。听上去好有趣，可你没告诉我基因是什么.", isLeft = true });
        ls.Add(new TalkContentModel() { nickName = "指引者", content = "【基因】是这个岛屿生物的精髓，给你的生物装备好基因后，当发生进化时就会变成基因上的样子。不过基因可是珍贵的，商店只能买到最基本的3种。我所知道的基因种类有594种呢", headId = "75", isLeft = false });
        ls.Add(new TalkContentModel() { nickName = "指引者", content = "你可以在战斗中点击生物，就可以查看该生物的基本信息和属性，你来试一试吧！", headId = "75", isLeft = false });

        // Nothing else runs in this method, so any follow-up, such as firstPk_toMonInfo, must be
        // started from inside fun.
        AppGlobal.UM.TK.startTk(ls, fun);


    }



    /// <summary>
    /// Spotlights a monster in battle without using addEvent. The parent goes to tempParent, but
    /// the button and callback go to currentButton and currentFun. The pointer is placed by
    /// anchoredPosition rather than by world position.
    /// </summary>
    public void firstPk_toMonInfo(Talk.mHandle fun, Button monsterBt)
    {

        AppGlobal.UM.selectTf.gameObject.SetActive(true);
        AppGlobal.UM.newPlayerView.gameObject.SetActive(true);
        tempParent = monsterBt.transform.parent;
        // SetParent keeps the default worldPositionStays, so the monster stays where it appears on
        // screen. Its localPosition is now measured in newPlayerView space, which the pointer line
        // below relies on.
        monsterBt.transform.SetParent(AppGlobal.UM.newPlayerView);
    
        // Puts the pointer 50 units above the monster in overlay space. For example, a button at
        // local (120, -40) puts the pointer at (120, 10).
        AppGlobal.UM.selectTf.anchoredPosition = new Vector2(monsterBt.transform.localPosition.x, monsterBt.transform.localPosition.y + 50);
        currentFun = fun;
        currentButton = monsterBt;
        monsterBt.onClick.AddListener(firstPk_toMonInfo_click);

    }

    /// <summary>
    /// Runs the saved callback before cleanup, so while it runs the button is still under the
    /// overlay and the overlay is still shown. Only after that does it detach itself and restore
    /// the button.
    /// </summary>
    private void firstPk_toMonInfo_click()
    {
        currentFun();
        currentButton.onClick.RemoveListener(firstPk_toMonInfo_click);
        currentButton.transform.SetParent(tempParent);
        AppGlobal.UM.selectTf.gameObject.SetActive(false);
        AppGlobal.UM.newPlayerView.gameObject.SetActive(false);
    }

    /// <summary>
    /// Single closing line after the monster-info step. fun runs when the player finishes reading
    /// it.
    /// </summary>
    public void firstPk_moninfo_Out(Talk.mHandle fun)
    {
        List<TalkContentModel> ls = new List<TalkContentModel>();

        ls.Add(new TalkContentModel() { nickName = "指引者", content = "非常聪明，下面你就好好欣赏这场战斗吧！", headId = "75", isLeft = false });
        AppGlobal.UM.TK.startTk(ls, fun);
    }

    #endregion


    #region 地图冒险第一次引导
    //第一次引导
    public void firstGuideTalk()
    {

        List<TalkContentModel> ls = new List<TalkContentModel>();

        ls.Add(new TalkContentModel() { nickName = "指引者", content = "欢迎来到《达尔文进化岛》，跟着我的脚步，先去试一试你选择的生物战斗能力如何吧！", headId = "75", isLeft = false });

        // The map-button spotlight is built only after the welcome line ends. The button's return
        // parent is the inspector field mapBtParent, not tempParent, which is why firstLogin can
        // restore it without a saved value.
        AppGlobal.UM.TK.startTk(ls, delegate ()
        {
            // worldPositionStays false keeps the button's local position values under the overlay.
            // The pointer then copies the world position that results.
            mapBt.transform.SetParent(AppGlobal.UM.newPlayerView, false);
            AppGlobal.UM.selectTf.position = mapBt.transform.position;

            AppGlobal.UM.newPlayerView.gameObject.SetActive(true);

            mapBt.onClick.AddListener(firstLogin);

            AppGlobal.UM.selectTf.gameObject.SetActive(true);
        });


    }


    /// <summary>
    /// Second map step: it returns the map button and moves the spotlight to maoxianLv1. The
    /// overlay and pointer stay on, so there is no gap between the two highlights.
    /// </summary>
    void firstLogin()
    {
        mapBt.transform.SetParent(mapBtParent, false); //改变父亲级别

        mapBt.onClick.RemoveListener(firstLogin);

        maoxianLv1.transform.SetParent(AppGlobal.UM.newPlayerView, false);

        AppGlobal.UM.selectTf.position = maoxianLv1.transform.position;




        maoxianLv1.onClick.AddListener(firstMaoxianClick);





    }



    /// <summary>
    /// Third map step: maoxianLv1 goes to mapTf rather than to a saved parent. Then the first stage
    /// entry, MXC.maoxians[0], is spotlighted, with its own parent stored in tempParent.
    /// </summary>
    void firstMaoxianClick()
    {


        maoxianLv1.onClick.RemoveListener(firstMaoxianClick);
        maoxianLv1.transform.SetParent(mapTf, false);

        tempParent = MXC.maoxians[0].transform.parent;

        MXC.maoxians[0].transform.SetParent(AppGlobal.UM.newPlayerView, false);
        AppGlobal.UM.selectTf.position = MXC.maoxians[0].transform.position;

        MXC.maoxians[0].onClick.AddListener(firstMaoLv1Click);
    }

    /// <summary>
    /// Ends the chain that firstGuideTalk started, closing the stage-one spotlight and hiding the
    /// overlay and pointer.
    /// </summary>
    private void firstMaoLv1Click()
    {
        MXC.maoxians[0].onClick.RemoveListener(firstMaoLv1Click);
        MXC.maoxians[0].transform.SetParent(tempParent);
        AppGlobal.UM.selectTf.gameObject.SetActive(false);
        AppGlobal.UM.newPlayerView.gameObject.SetActive(false);
    }
    #endregion

    #region 食物链为2引导

    /// <summary>
    /// After the food-chain level 2 line, hides shiWuLianGo, shows the formation panel through
    /// setActiveForAnim and turns on the formation-guide object buZhenNewPlayer.
    /// </summary>
    public void firstOverShiWuLian()
    {

        List<TalkContentModel> ls = new List<TalkContentModel>();

        ls.Add(new TalkContentModel() { nickName = "指引者", content = "你已经达到了食物链2级，可以同时上阵2只生物了。赶紧试一试吧", headId = "75", isLeft = false });

        AppGlobal.UM.TK.startTk(ls, delegate ()
        {
            shiWuLianGo.SetActive(false);
            AppGlobal.UM.setActiveForAnim(buZhenGm, true);
            buZhenNewPlayer.SetActive(true);
        });

    }

    #region 同灵神殿
    /// <summary>
    /// Every daily-mode entry (tongLing, ranShaoJunTuan, paiWei, qianCengTa, lingdiZhiZheng,
    /// huSongCaiBao) does the same thing. It hides shiWuLianGo, gets the riChang panel by path,
    /// spotlights the named entry under bg/content, and plays that mode's dialog only once the
    /// entry is tapped.
    /// </summary>
    public void tongLing()
    {
        shiWuLianGo.SetActive(false);
        GameObject daying = GameObject.Find("Window/dialog/riChang");
        daying.gameObject.SetActive(true);

        // FindChild follows the relative path inside the panel. The Button found here becomes
        // tempButton, which is the one clearClick later releases.
        tempButton = daying.transform.FindChild("bg/content/tongling").GetComponent<Button>();
        addEvent(tempButton, tongLing_Click);

    }

    public void tongLing_Click()
    {

        // Releases the spotlight first, so the dialog below starts with the overlay already
        // hidden. The handler passed must be the same method that addEvent registered.
        clearClick(tongLing_Click);


        List<TalkContentModel> ls = new List<TalkContentModel>();

        ls.Add(new TalkContentModel() { nickName = "指引者", content = "哇，你已经达到了食物链15段了，你现在可以去参加【通灵神殿】多人副本了！该副本可以多个玩家一起玩。", headId = "75", isLeft = false });
        ls.Add(new TalkContentModel() { nickName = "指引者", content = "你可以选择创建房间，也可以选择加入其他人的房间。", headId = "75", isLeft = false });
        ls.Add(new TalkContentModel() { nickName = "指引者", content = "每个玩家只可以上阵一个生物，最多可以5个玩家同时上阵！", headId = "75", isLeft = false });
        ls.Add(new TalkContentModel() { nickName = "指引者", content = "每成功通过一关，都会有一个大宝箱奖励，据说里面全是非常稀有的道具噢！当你通关时候，还会有一个额外的大宝箱，里面的道具更加珍贵！赶紧叫上小伙伴去试一试吧！！", headId = "75", isLeft = false });

        // A null callback ends this branch; no further step is chained.
        AppGlobal.UM.TK.startTk(ls, null);

    }
    #endregion

    #region 炎魔之王
    public void ranShaoJunTuan()
    {
        shiWuLianGo.SetActive(false);
        GameObject daying = GameObject.Find("Window/dialog/riChang");
        daying.gameObject.SetActive(true);
        // Only the child path differs from tongLing; the spotlight and release sequence is the
        // same.
        tempButton = daying.transform.FindChild("bg/content/ransaojuntuan").GetComponent<Button>();
        addEvent(tempButton, ranShaoJunTuan_Click);
    }

    public void ranShaoJunTuan_Click()
    {

        // Same order as tongLing_Click: release the entry, then talk.
        clearClick(ranShaoJunTuan_Click);


        List<TalkContentModel> ls = new List<TalkContentModel>();

        ls.Add(new TalkContentModel() { nickName = "指引者", content = "炎魔之王，很多人听到这个名字都已经畏惧三尺！然后还是有无数的勇士去挑战他！", headId = "75", isLeft = false });
        ls.Add(new TalkContentModel() { nickName = "指引者", content = "他会把富裕的宝藏送给他所欣赏的造物者！", headId = "75", isLeft = false });

        AppGlobal.UM.TK.startTk(ls, null);

    }
    #endregion

    #region 排位
    public void paiWei()
    {
        shiWuLianGo.SetActive(false);
        GameObject daying = GameObject.Find("Window/dialog/riChang");
        daying.gameObject.SetActive(true);
        // The ranked-match entry is spotlighted through the shared helper, so its parent is saved
        // in tempParent.
        tempButton = daying.transform.FindChild("bg/content/paiwei").GetComponent<Button>();
        addEvent(tempButton, paiWei_Click);
    }

    public void paiWei_Click()
    {

        clearClick(paiWei_Click);


        List<TalkContentModel> ls = new List<TalkContentModel>();

        ls.Add(new TalkContentModel() { nickName = "指引者", content = "在这里，你可以匹配到各地的造物者，有的人精通双生物实力战斗，有的人精通5生物策略战斗。", headId = "75", isLeft = false });
        ls.Add(new TalkContentModel() { nickName = "指引者", content = "每个赛季都会有大量的奖励噢。千万不要错过！", headId = "75", isLeft = false });

        AppGlobal.UM.TK.startTk(ls, null);

    }
    #endregion

    #region 千层塔
    public void qianCengTa()
    {
        shiWuLianGo.SetActive(false);
        GameObject daying = GameObject.Find("Window/dialog/riChang");
        daying.gameObject.SetActive(true);

        // Child path for the tower entry; closing it is left to qianCengTa_Click through
        // clearClick.
        tempButton = daying.transform.FindChild("bg/content/qianCengTa").GetComponent<Button>();
        addEvent(tempButton, qianCengTa_Click);
    }

    public void qianCengTa_Click()
    {

        clearClick(qianCengTa_Click);


        List<TalkContentModel> ls = new List<TalkContentModel>();

        ls.Add(new TalkContentModel() { nickName = "指引者", content = "现在你可以去挑战令人畏惧的千层塔了，斗智斗勇！", headId = "75", isLeft = false });
        ls.Add(new TalkContentModel() { nickName = "指引者", content = "每次胜利都会获得大量的奖金，你可以选择领奖走人，也可以选择继续挑战。当你被打败的时候，奖励会减半噢！所以别太贪心噢！", headId = "75", isLeft = false });

        AppGlobal.UM.TK.startTk(ls, null);

    }
    #endregion

    #region 领地
    public void lingdiZhiZheng()
    {
        shiWuLianGo.SetActive(false);
        GameObject daying = GameObject.Find("Window/dialog/riChang");
        daying.gameObject.SetActive(true);
        // Territory entry; its dialog plays only after the tap, with no chained step.
        tempButton = daying.transform.FindChild("bg/content/lingDi").GetComponent<Button>();
        addEvent(tempButton, lingdiZhiZheng_Click);
    }

    public void lingdiZhiZheng_Click()
    {

        clearClick(lingdiZhiZheng_Click);


        List<TalkContentModel> ls = new List<TalkContentModel>();

        ls.Add(new TalkContentModel() { nickName = "指引者", content = "恭喜你，你已经达到了食物链10段，现在开始你可以占领属于你的领地了。占领满180分钟，有可能获得【孢子】噢！可以大幅度提升生物战斗力", headId = "75", isLeft = false });
        ls.Add(new TalkContentModel() { nickName = "指引者", content = "领地每5级食物链分化为一个区域，你现在处于的是最低级的领地。所以不用担心其他高级的造物者来骚扰你噢！", headId = "75", isLeft = false });
        ls.Add(new TalkContentModel() { nickName = "指引者", content = "你也可以去打劫其他的造物者，来获得额外的奖励！", headId = "75", isLeft = false });

        AppGlobal.UM.TK.startTk(ls, null);

    }
    #endregion

    #region 护送

    public void huSongCaiBao()
    {
        shiWuLianGo.SetActive(false);
        GameObject daying = GameObject.Find("Window/dialog/riChang");
        daying.gameObject.SetActive(true);
        tempButton = daying.transform.FindChild("bg/content/husong").GetComponent<Button>();
        // The handler here is husonClick, and it must be passed to clearClick unchanged so that
        // the listener is really removed.
        addEvent(tempButton, husonClick);
    }

    void husonClick()
    {

        clearClick(husonClick);


        List<TalkContentModel> ls = new List<TalkContentModel>();

        ls.Add(new TalkContentModel() { nickName = "指引者", content = "护送分为3个等级，等级越高，奖励越多。", headId = "75", isLeft = false });
        ls.Add(new TalkContentModel() { nickName = "指引者", content = "以你现在的实力，可以选择护送1级的财宝。护送后，1小时后就可以来领取奖励！如果被其他玩家打劫，那么奖励会相应减少", headId = "75", isLeft = false });
        ls.Add(new TalkContentModel() { nickName = "指引者", content = "当然你也可以去打劫其他的造物者。", headId = "75", isLeft = false });

        AppGlobal.UM.TK.startTk(ls, null);

    }
    #endregion
    #endregion

    #region 食物链2引导开始
    public void overShiWuLian2()
    {
        List<TalkContentModel> ls = new List<TalkContentModel>();

        ls.Add(new TalkContentModel() { nickName = "指引者", content = "提升了食物链，适当调整自己的阵容排列。使得战斗收益最大化！才是聪明的选择！", headId = "75", isLeft = false });

        // When the line ends, goHeadInfo spotlights the title button and leads into the
        // proficiency explanation.
        AppGlobal.UM.TK.startTk(ls, delegate ()
        {
            goHeadInfo();
        });
    }

    //冒险6引导 
    public void firstMaoLv6Init()
    {

        // Opens the adventure level list every time. firstMaoLv4Init and firstMaoLv5Init, by
        // contrast, skip this call when AV's object is already active.
        AV.openLevel(1);


        // Stage entries are zero-based, so stage six is maoxians[5].
        addEvent(MXC.maoxians[5], firstMaoLv6Click);


    }

    /// <summary>
    /// The stage-entry handlers for stages 2 to 7 repeat this body with their own index. Each one
    /// removes only its own handler, so later taps on that entry no longer run tutorial code.
    /// </summary>
    private void firstMaoLv6Click()
    {
        MXC.maoxians[5].onClick.RemoveListener(firstMaoLv6Click);
        MXC.maoxians[5].transform.SetParent(tempParent);
        AppGlobal.UM.selectTf.gameObject.SetActive(false);
        AppGlobal.UM.newPlayerView.gameObject.SetActive(false);
    }
    #endregion


    /// <summary>
    /// 完成第一个生物的创建
    /// </summary>
    public void overFirstCreateMoester()
    {

        List<TalkContentModel> ls = new List<TalkContentModel>();

        ls.Add(new TalkContentModel() { nickName = "指引者", content = "恭喜你成功创造出了你第一只生物，除了使用细胞创造，在野外也有可能碰到非常稀有的生物噢。甚至许多野生的生物，是无法使用细胞创造的！", headId = "75", isLeft = false });
        ls.Add(new TalkContentModel() { nickName = "指引者", content = "龙族是统领大地的生灵，他们是无法在野外碰到的。【传奇生物】位于食物链的顶端，只有被他认可的造物者，他们才会跟随你。另外还有2个问题你要记住噢！", headId = "75", isLeft = false });
        ls.Add(new TalkContentModel() { content = "什么问题呢？", isLeft = true });
        ls.Add(new TalkContentModel() { nickName = "指引者", content = "1.必须达到指定的食物链等级才能同时召唤2只生物上场。", headId = "75", isLeft = false });
        ls.Add(new TalkContentModel() { nickName = "指引者", content = "2.这个世界已经发现的生物类型达到了325种，你所创造的生物类型和你冒险的进度有关，也就是说你冒险打开得越多，你所创造的生物数量越多！", headId = "75", isLeft = false });
        ls.Add(new TalkContentModel() { nickName = "指引者", content = "为了你出战第二个伙伴，我们先去挑战食物链提升自己的出战数量吧！", headId = "75", isLeft = false });

        // After the six lines finish, it spotlights the food-chain button, shows the food-chain
        // panel and hides the creation screen (the parent of createMoesterGo). Both visibility
        // changes go through setActiveForAnim.
        AppGlobal.UM.TK.startTk(ls, delegate ()
        {
            initShiWuLian();
            AppGlobal.UM.setActiveForAnim(shiWuLianGo, true);
            AppGlobal.UM.setActiveForAnim(createMoesterGo.parent.gameObject, false);
        });
    }

    /// <summary>
    /// A hand-written spotlight that differs from addEvent in two ways: tempButton is left
    /// untouched, and the button keeps its local values (worldPositionStays false). shiwulianClick
    /// closes it.
    /// </summary>
    public void initShiWuLian()
    {
        AppGlobal.UM.selectTf.gameObject.SetActive(true);
        AppGlobal.UM.newPlayerView.gameObject.SetActive(true);
        tempParent = shiwulian.transform.parent;
        shiwulian.transform.SetParent(AppGlobal.UM.newPlayerView, false);
        AppGlobal.UM.selectTf.position = shiwulian.transform.position;
        shiwulian.onClick.AddListener(shiwulianClick);
    }

    private void shiwulianClick()
    {
        shiwulian.onClick.RemoveListener(shiwulianClick);
        shiwulian.transform.SetParent(tempParent);
        AppGlobal.UM.selectTf.gameObject.SetActive(false);
        AppGlobal.UM.newPlayerView.gameObject.SetActive(false);
    }

    /// <summary>
    /// 第级冒险的通关后对话
    /// </summary>
    /// <param name="Lv"></param>
    public void maoXianOverTalk(int Lv)
    {
        // The dialog is chosen from maoxianLevel - 1, not from Lv; Lv only selects the follow-up
        // in the switch below. For example, with maoxianLevel 4 the list comes from getOverTak(3).
        List<TalkContentModel> ls = MaoXianTalkInit.getOverTak(AppGlobal.UM.maoxianLevel - 1);

        AppGlobal.UM.TK.startTk(ls, delegate ()
        {
            List<TalkContentModel> ls1;
            // Only the values 1 to 11, 13 and 14 have cases. For 12, or any other value, the
            // dialog plays and nothing follows.
            switch (Lv)
            {
                case 1:

                    firstGuideTalk();


                    break;
                case 2:
                    openMonsterDg();
                    break;
                case 3:
                    // Case 3 starts the three-tap creation spotlight before the creation panel is
                    // shown.
                    initCreateElemen();
                    AppGlobal.UM.setActiveForAnim(createMoGm, true);
                    break;
                case 4:
                    //开启生物属性界面
                    openMonsterAddQianLi();
                    break;
                case 5:
                    // Opened by hierarchy path. GameObject.Find returns null for inactive objects,
                    // so the closed panel is found under the active "Window/dialog".
                    GameObject daying = GameObject.Find("Window/dialog").transform.FindChild("handbook").gameObject;
                    daying.SetActive(true);
                    break;
                case 6:
                    goMonsterItem();
                    break;
                case 7:
                    goshiwulian();
                    break;
                case 8:
                    goShop();
                    break;
                case 9:
                    // Same path-based lookup as case 5, this time for the huoyue panel.
                    GameObject daying2 = GameObject.Find("Window/dialog").transform.FindChild("huoyue").gameObject;
                    daying2.SetActive(true);
                    break;
                case 10:
                    goHuoDong();
                    break;
                case 11:

                    // Opens the level list first, then reveals the hidden gm child of the first
                    // level entry.
                    AV.openLevel(1);


                    // tempButton is set here and set again to the same button inside addEvent,
                    // after the unlock line, so the later clearClick finds it.
                    tempButton = AV.levelList[0].transform.FindChild("gm").GetComponent<Button>();
                    tempButton.gameObject.SetActive(true);
                    ls1 = new List<TalkContentModel>();

                    ls1.Add(new TalkContentModel() { nickName = "指引者", content = "恭喜你，已经解锁了诺森德额外副本《守护战争》。一个重要的人，等着你去解救呢！", headId = "75", isLeft = false });

                    AppGlobal.UM.TK.startTk(ls1, delegate ()
                    {
                        addEvent(tempButton, game_shouHuClick);
                    });

                    break;
                case 13:

                    // Hides the panels that would cover the screen, then fires buluoBt's onClick
                    // listeners directly, as if the player had tapped it.
                    for (int i = 0; i < shiwulianNeedCloses.Length; i++)
                    {
                        shiwulianNeedCloses[i].SetActive(false);
                    }

                    buluoBt.onClick.Invoke();

                    break;
                case 14:

                    GameObject daying3 = GameObject.Find("Window/dialog").transform.FindChild("jingjichang").gameObject;
                    daying3.SetActive(true);
                    break;
            }





        });


    }


    /// <summary>
    /// Only closes the spotlight; the unlock branch chains no further step.
    /// </summary>
    private void game_shouHuClick()
    {

        clearClick(game_shouHuClick);
    }

    /// <summary>
    /// 开始进行生物属性界面
    /// </summary>
    private void openMonsterAddQianLi()
    {

        // Shows the first monster panel so that the path lookup below can reach its huigen button.
        monsterGms[0].gameObject.SetActive(true);

        tempButton = monsterGms[0].transform.FindChild("bg/infoPage/infoData/huigen").GetComponent<Button>();
        addEvent(tempButton, openMonsterAddQianLiClick);

        // addEvent has already put the pointer on the button. This line moves it onto the button's
        // add child, so the arrow marks that part.
        AppGlobal.UM.selectTf.position = tempButton.transform.FindChild("add").position;

    }

    private void openMonsterAddQianLiClick()
    {
        clearClick(openMonsterAddQianLiClick);

    }


    #region 生物
    /// <summary>
    /// Equipment step: show monsterGms[0], play one line, then hide every other monster panel from
    /// index 1 upward and spotlight equipment slot 0.
    /// </summary>
    public void openMonsterDg()
    {

        monsterGms[0].gameObject.SetActive(true);

        List<TalkContentModel> ls = new List<TalkContentModel>();

        ls.Add(new TalkContentModel() { nickName = "指引者", content = "打开生物面板，点击右边装备栏！可以为生物装备上合适的基因或者装备，使得它变得更加强大。", headId = "75", isLeft = false });


        AppGlobal.UM.TK.startTk(ls, delegate ()
        {

            for (int i = 1; i < monsterGms.Length; i++)
            {
                monsterGms[i].SetActive(false);
            }

            tempButton = monsterGms[0].transform.FindChild("bg/rightZhuangBei/selectWupin/0").GetComponent<Button>();
            addEvent(tempButton, monWpClick);
        });

    }

    /// <summary>
    /// Chains straight into a second spotlight. clearClick must restore the slot before addEvent
    /// overwrites tempParent with the parent of the yes button, so the order of these two calls
    /// matters.
    /// </summary>
    public void monWpClick()
    {
        clearClick(monWpClick);

        tempButton = monsterGms[0].transform.FindChild("bg/OkOrNoDialog/yes").GetComponent<Button>();
        addEvent(tempButton, zhuangBeiYesClick);

    }

    public void zhuangBeiYesClick()
    {

        clearClick(zhuangBeiYesClick);


        List<TalkContentModel> ls = new List<TalkContentModel>();

        ls.Add(new TalkContentModel() { nickName = "指引者", content = "你已经为你的伙伴装备上了【巨人基因】，那么他进化的时候就会变成巨人的模样。并且会获得巨人强大的能力【铁甲】噢！", headId = "75", isLeft = false });
        // The other panels reappear while the list is still being built, so they are visible
        // during the dialog rather than after it.
        for (int i = 1; i < monsterGms.Length; i++)
        {
            monsterGms[i].SetActive(true);
        }
        ls.Add(new TalkContentModel() { nickName = "指引者", content = "当你手指，在力量|敏捷|魔力区域<color=yellow>按下</color>的时候就会显示该生物的加成，在性格区域按下时就会显示生物的性格加成！", headId = "75", isLeft = false });
        ls.Add(new TalkContentModel() { nickName = "指引者", content = "一只生物，它拥有一个合适的性格往往会让它能力大大不同！", headId = "75", isLeft = false });
        ls.Add(new TalkContentModel() { content = "那我的生物什么时候才会进化呢？", isLeft = true });
        ls.Add(new TalkContentModel() { nickName = "指引者", content = "别着急，跟我来.....", headId = "75", isLeft = false });

        AppGlobal.UM.TK.startTk(ls, delegate ()
        {

            // After the dialog every panel is hidden, index 0 included, before the guide moves on
            // to stage two.
            for (int i = 0; i < monsterGms.Length; i++)
            {
                monsterGms[i].SetActive(false);
            }

            firstMaoLv2Init();

        });
    }

    /// <summary>
    /// Two-line evolution explanation; fun runs when it ends.
    /// </summary>
    public void fisrtGoLv2(Talk.mHandle fun)
    {
        List<TalkContentModel> ls = new List<TalkContentModel>();

        ls.Add(new TalkContentModel() { nickName = "指引者", content = "你的生物每一次行动，都会增加相当于【悟性】的进化值（悟性可以在战斗中，点击你的生物查看）", headId = "75", isLeft = false });
        ls.Add(new TalkContentModel() { nickName = "指引者", content = "每一次击杀敌人，增加50点进化值。当进化值满100点时，就会发生神奇的进化效果拉。注意观察吧！", headId = "75", isLeft = false });

        AppGlobal.UM.TK.startTk(ls, delegate ()
        {
            fun();
        });
    }
    #endregion

    /// <summary>
    /// 清除点击事件
    /// </summary>
    public void clearClick(UnityEngine.Events.UnityAction ea)
    {

        // Precondition: the current spotlight was opened by addEvent, or tempButton and tempParent
        // were set by hand. ea must be the registered handler. UnityEvent removal matches target
        // and method, so passing the same method removes it.
        tempButton.onClick.RemoveListener(ea);
        // The default worldPositionStays keeps the button at its on-screen spot as it returns to
        // its saved parent.
        tempButton.transform.SetParent(tempParent);
        AppGlobal.UM.selectTf.gameObject.SetActive(false);
        AppGlobal.UM.newPlayerView.gameObject.SetActive(false);
    }


    /// <summary>
    /// 冒险第二关的起始
    /// </summary>
    public void firstMaoLv2Init()
    {

        // Opens the level list before spotlighting stage two (maoxians[1]), so the entry is shown.
        AV.openLevel(1);

        addEvent(MXC.maoxians[1], firstMaoLv2Click);
    }

    private void firstMaoLv2Click()
    {
        MXC.maoxians[1].onClick.RemoveListener(firstMaoLv2Click);
        MXC.maoxians[1].transform.SetParent(tempParent);
        AppGlobal.UM.selectTf.gameObject.SetActive(false);
        AppGlobal.UM.newPlayerView.gameObject.SetActive(false);
    }

    /// <summary>
    /// 去冒险第三关
    /// </summary>
    public void toFirstMaoLv3()
    {

        List<TalkContentModel> ls = new List<TalkContentModel>();

        ls.Add(new TalkContentModel() { nickName = "指引者", content = "非常聪明。不过布阵也是十分注重策略的！", headId = "75", isLeft = false });
        ls.Add(new TalkContentModel() { nickName = "指引者", content = "如果你仔细观察，敌人的攻击顺序，你会发现，敌人是优先攻击你前排的。所以一般情况下，造物者们都会把力量成长比较高的生物放在第一列。", headId = "75", isLeft = false });
        ls.Add(new TalkContentModel() { nickName = "指引者", content = "这样普通攻击都不会伤害到你后排的小伙伴了！你记住了吗？ 当然，这个岛上也有很多神奇的生物，他们可以无视这个规矩。", headId = "75", isLeft = false });

        AppGlobal.UM.TK.startTk(ls, delegate ()
        {
            // After the formation advice, it reopens the level list, spotlights stage three and
            // closes buzhenGm.
            AV.openLevel(1);
            firstMaoLv3Init();
            buzhenGm.SetActive(false);
        });
    }



    /// <summary>
    /// Makes no openLevel call; toFirstMaoLv3 opens the list just before calling this.
    /// </summary>
    public void firstMaoLv3Init()
    {

        addEvent(MXC.maoxians[2], firstMaoLv3Click);
    }

    private void firstMaoLv3Click()
    {
        MXC.maoxians[2].onClick.RemoveListener(firstMaoLv3Click);
        MXC.maoxians[2].transform.SetParent(tempParent);
        AppGlobal.UM.selectTf.gameObject.SetActive(false);
        AppGlobal.UM.newPlayerView.gameObject.SetActive(false);
    }

    public void firstMaoLv4Init()
    {
        // Opens the list only when AV's object is inactive, so a list that is already open is not
        // opened again.
        if (!AV.gameObject.activeSelf)
        {
            AV.openLevel(1);
        }

        addEvent(MXC.maoxians[3], firstMaoLv4Click);
    }

    private void firstMaoLv4Click()
    {
        MXC.maoxians[3].onClick.RemoveListener(firstMaoLv4Click);
        MXC.maoxians[3].transform.SetParent(tempParent);
        AppGlobal.UM.selectTf.gameObject.SetActive(false);
        AppGlobal.UM.newPlayerView.gameObject.SetActive(false);
    }

    public void firstMaoLv5Init()
    {

        if (!AV.gameObject.activeSelf)
        {
            AV.openLevel(1);
        }
        addEvent(MXC.maoxians[4], firstMaoLv5Click);
    }

    private void firstMaoLv5Click()
    {
        MXC.maoxians[4].onClick.RemoveListener(firstMaoLv5Click);
        MXC.maoxians[4].transform.SetParent(tempParent);
        AppGlobal.UM.selectTf.gameObject.SetActive(false);
        AppGlobal.UM.newPlayerView.gameObject.SetActive(false);
    }
    /// <summary>
    /// Makes no openLevel call, so the stage-seven entry is reachable only if the list is already
    /// showing.
    /// </summary>
    public void firstMaoLv7Init()
    {

        addEvent(MXC.maoxians[6], firstMaoLv7Click);
    }

    private void firstMaoLv7Click()
    {
        MXC.maoxians[6].onClick.RemoveListener(firstMaoLv7Click);
        MXC.maoxians[6].transform.SetParent(tempParent);
        AppGlobal.UM.selectTf.gameObject.SetActive(false);
        AppGlobal.UM.newPlayerView.gameObject.SetActive(false);
    }


    #region 头衔
    /// <summary>
    /// Hides the food-chain panel, then spotlights the title button.
    /// </summary>
    public void goHeadInfo()
    {
        shiWuLianGo.SetActive(false);
        addEvent(headBt, goHeadInfoClick);
    }

    /// <summary>
    /// On tap it shows shulianduDes, releases headBt by hand (the same steps as clearClick), and
    /// ends with a null-callback dialog.
    /// </summary>
    private void goHeadInfoClick()
    {
        shulianduDes.SetActive(true);

        headBt.onClick.RemoveListener(goHeadInfoClick);
        headBt.transform.SetParent(tempParent);
        AppGlobal.UM.selectTf.gameObject.SetActive(false);
        AppGlobal.UM.newPlayerView.gameObject.SetActive(false);

        List<TalkContentModel> ls = new List<TalkContentModel>();

        ls.Add(new TalkContentModel() { nickName = "指引者", content = "你的熟练度，会直接影响着对应种族的属性，熟练度等级越高，该种族额外属性加成越多。", headId = "75", isLeft = false });
        ls.Add(new TalkContentModel() { nickName = "指引者", content = "如果你想变得更厉害，那只有专注，专注1-2个种族熟练度去提升，才是一个聪明的抉择", headId = "75", isLeft = false });
        ls.Add(new TalkContentModel() { nickName = "指引者", content = "好了，你先熟悉一下周围的环境。", headId = "75", isLeft = false });
        AppGlobal.UM.TK.startTk(ls, null);

    }
    #endregion

    #region 商店

    /// <summary>
    /// Hides the covering panels and spotlights the shop button. The tap plays the four shop-tab
    /// lines, and only then is the regular-shop item button spotlighted.
    /// </summary>
    public void goShop()
    {

        for (int i = 0; i < shiwulianNeedCloses.Length; i++)
        {
            shiwulianNeedCloses[i].SetActive(false);
        }

        addEvent(shopGmBt, shopClick);
    }

    private void shopClick()
    {
        shulianduDes.SetActive(true);

        shopGmBt.onClick.RemoveListener(shopClick);
        shopGmBt.transform.SetParent(tempParent);
        AppGlobal.UM.selectTf.gameObject.SetActive(false);
        AppGlobal.UM.newPlayerView.gameObject.SetActive(false);


        List<TalkContentModel> ls = new List<TalkContentModel>();

        ls.Add(new TalkContentModel() { nickName = "指引者", content = "【道具】：这里可以使用元宝购买非常实用的道具，比如【灵魂锁链】【野果】恢复体力....", headId = "75", isLeft = false });
        ls.Add(new TalkContentModel() { nickName = "指引者", content = "【盘古石】：可以购买各种常见的技能石，技能石可以给生物学习新的技能。也可能遗忘哦！搭配的方法上万种呢！不过大多数较稀有的盘古石这里都是没有卖的！", headId = "75", isLeft = false });
        ls.Add(new TalkContentModel() { nickName = "指引者", content = "【生物】：这里你可以直接和其他造物者们，发起交易。你可以在这里出售，或者购买生物。性价比很高的噢！", headId = "75", isLeft = false });
        ls.Add(new TalkContentModel() { nickName = "指引者", content = "【细胞】：这里是你们造物者最常来的地方。想要变得更加厉害，拥有更多的搭配，就购买细胞去研究出更为强大的生物吧！", headId = "75", isLeft = false });

        AppGlobal.UM.TK.startTk(ls, delegate ()
        {
            addEvent(shopItemBt, shopItemClick);
        });



    }

    /// <summary>
    /// Last shop step: it closes the item spotlight and explains cells. The null callback ends the
    /// chain.
    /// </summary>
    private void shopItemClick()
    {


        shulianduDes.SetActive(true);

        shopItemBt.onClick.RemoveListener(shopItemClick);
        shopItemBt.transform.SetParent(tempParent);
        AppGlobal.UM.selectTf.gameObject.SetActive(false);
        AppGlobal.UM.newPlayerView.gameObject.SetActive(false);

        List<TalkContentModel> ls = new List<TalkContentModel>();

        ls.Add(new TalkContentModel() { nickName = "指引者", content = "使用3个细胞可以创造出一个生物，不同细胞组合会有不同的生物，3个相同的细胞还有可能出现生物异形噢", headId = "75", isLeft = false });
        ls.Add(new TalkContentModel() { nickName = "指引者", content = "细胞的获取方式有很多，活动，多人副本，冒险，交易都可以获得细胞，最直接的就是在商店直接购买细胞！", headId = "75", isLeft = false });

        AppGlobal.UM.TK.startTk(ls, null);






    }
    #endregion

    #region 活动商店
    /// <summary>
    /// Same hide-then-spotlight pattern as goShop, applied to the activity button.
    /// </summary>
    public void goHuoDong()
    {

        for (int i = 0; i < shiwulianNeedCloses.Length; i++)
        {
            shiwulianNeedCloses[i].SetActive(false);
        }

        addEvent(huodongBt, goHuoDongClick);
    }

    private void goHuoDongClick()
    {
        shulianduDes.SetActive(true);

        huodongBt.onClick.RemoveListener(goHuoDongClick);
        huodongBt.transform.SetParent(tempParent);
        AppGlobal.UM.selectTf.gameObject.SetActive(false);
        AppGlobal.UM.newPlayerView.gameObject.SetActive(false);


        List<TalkContentModel> ls = new List<TalkContentModel>();

        ls.Add(new TalkContentModel() { nickName = "指引者", content = "日常活动面板你可以得到大量的元宝，钻石，装备，盘古石，基因。", headId = "75", isLeft = false });
        ls.Add(new TalkContentModel() { nickName = "指引者", content = "千万不要错过噢！", headId = "75", isLeft = false });
        AppGlobal.UM.TK.startTk(ls, null);
    }
    #endregion

    #region 操作生物
    public void goMonsterItem()
    {

        // Shows monster panel 0. monsterItemBt is spotlighted only after the single line ends.
        monsterGms[0].gameObject.SetActive(true);

        List<TalkContentModel> ls = new List<TalkContentModel>();

        ls.Add(new TalkContentModel() { nickName = "指引者", content = "关于生物的操作，可以点击生物模型,或者操作按钮可以弹出生物操作面板", headId = "75", isLeft = false });



        AppGlobal.UM.TK.startTk(ls, delegate ()
        {

            addEvent(monsterItemBt, monsterClick);

        });


    }

    private void monsterClick()
    {
        shulianduDes.SetActive(true);

        monsterItemBt.onClick.RemoveListener(monsterClick);
        monsterItemBt.transform.SetParent(tempParent);
        AppGlobal.UM.selectTf.gameObject.SetActive(false);
        AppGlobal.UM.newPlayerView.gameObject.SetActive(false);


        List<TalkContentModel> ls = new List<TalkContentModel>();

        ls.Add(new TalkContentModel() { nickName = "指引者", content = "【转为图鉴】：可以把不需要的生物，转换为图鉴，转换后生物会消失。只有收集了图鉴后，才可以查看到该生物的全部数据噢！收集爱好者最爱做的事情拉！", headId = "75", isLeft = false });
        ls.Add(new TalkContentModel() { nickName = "指引者", content = "【孢子】：每一只生物都可以携带最多6个孢子，每个种类的孢子只能同时存在2个，孢子也可以升级，销毁。提升生物能力必备", headId = "75", isLeft = false });
        ls.Add(new TalkContentModel() { nickName = "指引者", content = "【转生】：将一只生物等级重置到1级，属性会有所上升！", headId = "75", isLeft = false });
        ls.Add(new TalkContentModel() { nickName = "指引者", content = "【性格转换】：携带<性格宝石>,就可以转换该生物的性格。一只好的生物，性格也很重要噢！", headId = "75", isLeft = false });
        ls.Add(new TalkContentModel() { nickName = "指引者", content = "【献祭】：可以把不需要的生物，作为祭品分解掉。献祭后该生物会消失，同时你会获得相应种族的<熟练度>。", headId = "75", isLeft = false });


        // After the five operation descriptions, it hides panel 0 and continues to the stage-six
        // spotlight.
        AppGlobal.UM.TK.startTk(ls, delegate ()
        {
            monsterGms[0].gameObject.SetActive(false);
            firstMaoLv6Init();
        });

    }
    #endregion


    #region 创建生物，领地
    /// <summary>
    /// A spotlight that waits for three taps. cCount resets here, so a repeated run starts counting
    /// from zero.
    /// </summary>
    public void initCreateElemen()
    {
        AppGlobal.UM.selectTf.gameObject.SetActive(true);
        AppGlobal.UM.newPlayerView.gameObject.SetActive(true);
        tempParent = createElement.transform.parent;
        createElement.transform.SetParent(AppGlobal.UM.newPlayerView, false);
        AppGlobal.UM.selectTf.position = createElement.transform.position;
        createElement.onClick.AddListener(createElemenClick);
        cCount = 0;
    }

    private void createElemenClick()
    {
        // Example: taps 1 and 2 give cCount 1 and 2 and return with the spotlight kept. Tap 3
        // gives 3, passes the check and moves on.
        cCount++;
        if (cCount < 3)//当点击达到3次的时候，出现引导到第二个lable
        {
            return;
        }
        createElement.onClick.RemoveListener(createElemenClick);
        // The first button must be returned before initCreate2Elemen overwrites tempParent with
        // the second button's parent.
        createElement.transform.SetParent(tempParent);
        initCreate2Elemen();
    }

    public void initCreate2Elemen()
    {

        // The overlay and pointer are still on from the first creation spotlight, so only the
        // button and pointer move here.
        tempParent = createElement2.transform.parent;
        createElement2.transform.SetParent(AppGlobal.UM.newPlayerView, false);
        AppGlobal.UM.selectTf.position = createElement2.transform.position;
        createElement2.onClick.AddListener(createElemen2Click);
    }

    private void createElemen2Click()
    {
        createElement2.onClick.RemoveListener(createElemen2Click);
        createElement2.transform.SetParent(tempParent);
        // Ends the creation chain by hiding the overlay and pointer.
        AppGlobal.UM.selectTf.gameObject.SetActive(false);
        AppGlobal.UM.newPlayerView.gameObject.SetActive(false);
    }
    #endregion




    #region 食物链
    //食物链

    public void goshiwulian()
    {

        // Hides the covering panels before the food-chain button is spotlighted.
        for (int i = 0; i < shiwulianNeedCloses.Length; i++)
        {
            shiwulianNeedCloses[i].SetActive(false);
        }

        addEvent(shiwulianBt, goshiwulianClick);
    }

    private void goshiwulianClick()
    {
        shiwulianBt.onClick.RemoveListener(goshiwulianClick);
        shiwulianBt.transform.SetParent(tempParent);
        AppGlobal.UM.selectTf.gameObject.SetActive(false);
        AppGlobal.UM.newPlayerView.gameObject.SetActive(false);

        List<TalkContentModel> ls = new List<TalkContentModel>();

        ls.Add(new TalkContentModel() { nickName = "指引者", content = "想要证明自己，那唯一的办法就是让自己达到食物链的顶层。", headId = "75", isLeft = false });
        ls.Add(new TalkContentModel() { nickName = "指引者", content = "这个世界，只有食物链才能真正代表你的实力。", headId = "75", isLeft = false });

        AppGlobal.UM.TK.startTk(ls, delegate ()
        {
            // After the dialog, the food-chain entry shiwulian is spotlighted again. addEvent
            // saves its current parent anew, so shiwuLian3Click puts it back correctly.
            addEvent(shiwulian, shiwuLian3Click);

        });
    }

    void shiwuLian3Click()
    {
        shiwulian.onClick.RemoveListener(shiwuLian3Click);
        shiwulian.transform.SetParent(tempParent);
        AppGlobal.UM.selectTf.gameObject.SetActive(false);
        AppGlobal.UM.newPlayerView.gameObject.SetActive(false);
    }


    #endregion

    ///<summary>
    ///添加点击引导动作
    /// </summary>
    void addEvent(Button bt, UnityEngine.Events.UnityAction evt)
    {
        // Central spotlight helper. It records the button for clearClick, saves its parent, lifts
        // it above the overlay and adds evt. Each evt must close the spotlight, either with
        // clearClick or with the same steps written out.
        tempButton = bt;
        AppGlobal.UM.selectTf.gameObject.SetActive(true);
        AppGlobal.UM.newPlayerView.gameObject.SetActive(true);
        tempParent = bt.transform.parent;
        // The default worldPositionStays true keeps the button at the same screen spot, and the
        // pointer then copies that position.
        bt.transform.SetParent(AppGlobal.UM.newPlayerView);

        AppGlobal.UM.selectTf.position = bt.transform.position;
        bt.onClick.AddListener(evt);
    }
}
