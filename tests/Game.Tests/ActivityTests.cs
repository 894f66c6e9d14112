using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Battles II: the raid boss, territory, the team dungeon, the treasure dig, the quiz, the activity
// menu and the new-player guide, each from its start or button against the server stand-in.
public class ActivityTests
{
    [Fact]
    public void theRaidBossShowsItsHealthAndRankingThenAFightPaysOutAndOffersTheChests()
    {
        Play.login();
        quiet();
        // the ranking holds ten rows in the scene
        RanShaoJunTuan rs = Play.open<RanShaoJunTuan>();
        Assert.True(Engine.runUntil(() => rs.gjCount.text == "挑战次数:3", 100));
        Assert.Equal("炎魔剩余生命值:999000", rs.shengMing.text);
        Text[] rows = rs.itemParent.GetComponentsInChildren<Text>();
        Assert.EndsWith("2.</color></size></b>勇者乙  <color=red>9000</color>", rows[1].text);
        Assert.EndsWith("10.</color></size></b>  -", rows[9].text);
        rs.tzYanMo();
        Assert.True(Engine.runUntil(() => AppGlobal.UM.jinBi.text == "11200", 10));
        Assert.Equal("元宝+100", rs.JL.jinbiTxt.text);
        Assert.Equal("对炎魔造成了1000点伤害", rs.JL.msgTxt.text);
        Assert.Equal(50, UserInfoJH.userMonsters["501"].exp);
        Assert.True(Play.awaitFightEnd());
        // the boss was reloaded three seconds after the fight began
        Assert.Equal(2, Play.server.requestsFor("JhActivitys/getRanShaoJunTuan").Count(r => r.values["reqId"] == AppGlobal.USER_ID));
        // closing the fight offers the chests
        AppGlobal.UM.PC.ClosePk();
        Assert.True(Engine.runUntil(() => AppGlobal.UM.baoXiang.gameObject.activeSelf, 10));
        // out of attempts: the message, and the server's gold and count
        Play.setAnswer("JhActivitys/ranShaoJunTuanPk", "{\"state\":\"2\",\"msg\":\"今日挑战次数已用完\",\"usJinBi\":\"11000\",\"gjCount\":\"0\"}");
        rs.tzYanMo();
        Assert.Equal("今日挑战次数已用完", Play.awaitMessage("今日挑战次数已用完"));
        Assert.Equal("挑战次数:0", rs.gjCount.text);
        Assert.Equal("11000", AppGlobal.UM.jinBi.text);
        // any other refusal shows only its message
        Play.setAnswer("JhActivitys/ranShaoJunTuanPk", "{\"state\":\"0\",\"msg\":\"炎魔已被击败\"}");
        rs.gjCount.text = "";
        rs.tzYanMo();
        Assert.Equal("炎魔已被击败", Play.awaitMessage("炎魔已被击败"));
        Assert.Equal("", rs.gjCount.text);
    }

    [Fact]
    public void territoryListsTheSlotsOccupiesOneAfterAFightAndPaysTheReward()
    {
        Play.login();
        quiet();
        // six slots in the scene
        LingDi ld = Play.open<LingDi>();
        Assert.True(Engine.runUntil(() => ld.infoTxt.text != "", 10));
        Assert.Equal("区域:1区\n今日剩余占领次数：3\n你还未占领领地", ld.infoTxt.text);
        Assert.Equal("<9>领主乙", ld.parentTf.GetChild(2).GetComponentInChildren<Text>().text);
        Assert.True(ld.parentTf.GetChild(2).GetChild(1).gameObject.activeSelf);
        Assert.Equal("【点击占领】", ld.parentTf.GetChild(1).GetComponentInChildren<Text>().text);
        ld.occupyLingDi(2);
        Assert.True(Engine.runUntil(() => UserInfoJH.userWupinList.ContainsKey("80006"), 10));
        Assert.Equal("2", Play.sent("LingDi/occupyLingDi", "index"));
        Assert.Equal("元宝+200", AppGlobal.UM.PC.JL.jinbiTxt.text);
        // the gold shows once the fight is closed, and the list is loaded again
        Assert.Equal("5000", AppGlobal.UM.jinBi.text);
        Assert.True(Play.awaitFightEnd());
        int lists = Play.server.requestsFor("LingDi/getLingDiList").Count;
        AppGlobal.UM.PC.ClosePk();
        Assert.Equal("11400", AppGlobal.UM.jinBi.text);
        Engine.frame();
        Assert.Equal(lists + 1, Play.server.requestsFor("LingDi/getLingDiList").Count);
        // the reward ends the occupation after a confirmation
        ld.getRewardClick();
        AppGlobal.UM.dialogisOK.okClick();
        Assert.Equal("领取成功", Play.awaitMessage("领取成功"));
        Assert.Equal("11600", AppGlobal.UM.jinBi.text);
        Assert.True(UserInfoJH.userWupinList.ContainsKey("80007"));
        // a refused slot: the message, and the list again
        Play.setAnswer("LingDi/occupyLingDi", "{\"state\":\"0\",\"msg\":\"今日占领次数已用完\"}");
        lists = Play.server.requestsFor("LingDi/getLingDiList").Count;
        ld.occupyLingDi(4);
        Assert.Equal("今日占领次数已用完", Play.awaitMessage("今日占领次数已用完"));
        Assert.Equal(lists + 1, Play.server.requestsFor("LingDi/getLingDiList").Count);
    }

    [Fact]
    public void theTeamDungeonJoinsARoomSendsACreatureFightsAndOpensTheFinalChest()
    {
        Play.login();
        // five places in the room
        TongLing tl = Play.open<TongLing>();
        tl.selectRoom();
        Assert.True(Engine.runUntil(() => tl.seleltRoomParent.childCount == 2, 10));
        Transform row = tl.seleltRoomParent.GetChild(1);
        Assert.Equal("玩家丙的房间 困难 1/5", string.Join(" ", new[] { "name", "nandu", "coutn" }.Select(n => row.FindChild(n).GetComponent<Text>().text)));
        row.GetComponent<Button>().onClick.Invoke();
        Assert.Equal("加入房间成功", Play.awaitMessage("加入房间成功"));
        Assert.Equal("7002", Play.sent("TongLing/inTLRoom", "roomId"));
        Assert.Equal("当前第1关(普通)", tl.roomTitle.text);
        Assert.Equal("<7>玩家乙", tl.selectRoomParent.GetChild(1).FindChild("name").GetComponent<Text>().text);
        Assert.Equal("空缺", tl.selectRoomParent.GetChild(2).FindChild("name").GetComponent<Text>().text);
        // the creature for place 3: none picked, then the second one
        tl.battle(3);
        tl.battleEnter();
        Assert.Equal("您还未选择出战生物！", Play.message());
        Assert.Equal(2, tl.seleParent.childCount);
        tl.seleParent.GetChild(1).GetComponent<PaiWeiModel>().modelButtn.onClick.Invoke();
        tl.battleEnter();
        Assert.Equal("出战成功", Play.awaitMessage("出战成功"));
        var sent = Play.sentAll("TongLing/tlBattle").Last().values;
        Assert.Equal("3 7002 " + UserInfoJH.userMonsters.Values.ElementAt(1).userMoId, sent["p"] + " " + sent["roomId"] + " " + sent["mid"]);
        // the last stage won: the reward, then the final chest
        Play.setAnswer("TongLing/tlPk", Play.answer("TongLing/tlPk").ToJson().Replace("\"lv\":\"2\"", "\"lv\":\"4\""));
        tl.gotlPk();
        Assert.True(Engine.runUntil(() => UserInfoJH.userWupinList.ContainsKey("80008"), 10));
        Assert.True(Play.awaitFightEnd());
        AppGlobal.UM.PC.ClosePk();
        Assert.Equal("您已经通关，领取终极宝箱后会自动退出副本！", tl.roomTitle.text);
        Assert.True(tl.baoxiang.gameObject.activeSelf);
        tl.openBaoXiang();
        Assert.True(Engine.runUntil(() => UserInfoJH.userWupinList.ContainsKey("80009"), 10));
        Assert.Equal("10", tl.baoxiang.overrideSprite.name);
        tl.closeRoom();
        Assert.Equal("已退出房间", Play.awaitMessage("已退出房间"));
        Assert.False(tl.roomGm.activeSelf);
    }

    [Fact]
    public void theTeamDungeonCreatesARoomReloadsItAndHandlesAFullRoomAndSpentRewards()
    {
        Play.login();
        TongLing tl = Play.open<TongLing>();
        tl.createTl(3);
        Assert.True(Engine.runUntil(() => tl.roomGm.activeSelf && tl.roomTitle.text == "当前第1关(普通)", 10));
        Assert.Equal("3", Play.sent("TongLing/createTLRoom", "nandu"));
        Assert.False(tl.baoxiang.gameObject.activeSelf);
        // a reload asks for the room that was made
        Play.setAnswer("TongLing/tlReLoad", "{\"state\":\"1\",\"monArrs\":[{\"pkPostion\":\"5\",\"sourceMid\":\"2\",\"isBY\":\"1\",\"byColor\":\"1\",\"lv\":\"9\",\"nickName\":\"玩家丁\"}]}");
        tl.reLoad();
        Assert.True(Engine.runUntil(() => tl.selectRoomParent.GetChild(4).FindChild("name").GetComponent<Text>().text == "<9>玩家丁", 10));
        Assert.Equal("7001", Play.sent("TongLing/tlReLoad", "roomId"));
        Assert.Equal("空缺", tl.selectRoomParent.GetChild(0).FindChild("name").GetComponent<Text>().text);
        // a full room: the message, and its fresh list replaces the rows
        tl.selectRoom();
        Assert.True(Engine.runUntil(() => tl.seleltRoomParent.childCount == 2, 10));
        Play.setAnswer("TongLing/inTLRoom", "{\"state\":\"2\",\"msg\":\"房间已满\",\"data\":[{\"id\":\"7003\",\"tgName\":\"玩家戊的房间\",\"nandu\":\"3\",\"ct\":\"4\"}]}");
        tl.inRooming("7001");
        Assert.Equal("房间已满", Play.awaitMessage("房间已满"));
        Assert.True(Engine.runUntil(() => tl.seleltRoomParent.childCount == 1, 2));
        Assert.Equal("噩梦", tl.seleltRoomParent.GetChild(0).FindChild("nandu").GetComponent<Text>().text);
        // a stage won with the day's rewards spent moves the title on and offers no chest
        Play.setAnswer("TongLing/tlPk", Play.answer("TongLing/tlPk").ToJson().Replace("\"isJiangLi\":\"1\"", "\"isJiangLi\":\"0\""));
        tl.roomTitle.text = "当前第1关(普通)";
        tl.gotlPk();
        Assert.True(Play.awaitFightEnd());
        AppGlobal.UM.PC.ClosePk();
        Assert.Equal("您今天奖励次数已满，无法再获得奖励！", Play.message());
        Assert.Equal("当前第2关(普通)", tl.roomTitle.text);
        Assert.False(AppGlobal.UM.baoXiang.gameObject.activeSelf);
    }

    [Fact]
    public void theTreasureDigShowsTheGridDigsTheTileItWasGivenAndReloads()
    {
        Play.login();
        quiet();
        KaoGu kg = Play.open<KaoGu>();
        Assert.True(Engine.runUntil(() => kg.isDaoMu, 100));
        Assert.Equal(" × 3", kg.baoTuTxt.text);
        Assert.Equal("幸运值:10", kg.xinYunTxt.text);
        Assert.Equal(kg.notNullImg, kg.muImgs[1].overrideSprite);
        Assert.Equal("11", kg.muImgs[2].overrideSprite.name);
        Assert.Equal(kg.openEdImg, kg.muImgs[4].overrideSprite);
        // a dug tile is skipped; the third one is sent as the player's pick
        kg.openDaoMu(4);
        kg.openDaoMu(2);
        Assert.True(Engine.runUntil(() => kg.daomuMsgTxt.text == "挖到了宝物", 10));
        Assert.Equal("3", Play.server.requestsFor("Option/DaoMuing").Single(r => r.values["reqId"] == AppGlobal.USER_ID).values["index"]);
        Assert.Equal("幸运值:12", kg.xinYunTxt.text);
        Assert.Equal(" × 2", kg.baoTuTxt.text);
        Assert.True(UserInfoJH.userWupinList.ContainsKey("80010"));
        Assert.True(AppGlobal.UM.pingBi.activeSelf);
        Assert.True(Engine.runUntil(() => !AppGlobal.UM.pingBi.activeSelf, 100));
        Assert.Equal("11", kg.muImgs[2].overrideSprite.name);
        // gold instead of an item
        Play.setAnswer("Option/DaoMuing", "{\"state\":\"1\",\"msg\":\"挖到了元宝\",\"xinYun\":\"13\",\"ct\":\"1\",\"userWpId\":\"80110\",\"needBaoTu\":\"1\",\"wpId\":\"0\",\"jinbi\":\"5300\"}");
        kg.openDaoMu(0);
        Assert.True(Engine.runUntil(() => AppGlobal.UM.jinBi.text == "5300", 10));
        Assert.True(Engine.runUntil(() => !AppGlobal.UM.pingBi.activeSelf, 100));
        Assert.Equal(kg.notNullImg, kg.muImgs[0].overrideSprite);
        // no map left: the message, and input comes back
        Play.setAnswer("Option/DaoMuing", "{\"state\":\"0\",\"msg\":\"藏宝图不足\"}");
        kg.openDaoMu(1);
        Assert.Equal("藏宝图不足", Play.awaitMessage("藏宝图不足"));
        Assert.False(AppGlobal.UM.pingBi.activeSelf);
        // a reload refused, then one that deals a new grid
        string reload = Play.answer("Option/reloadDaoMu").ToJson();
        Play.setAnswer("Option/reloadDaoMu", "{\"state\":\"2\",\"msg\":\"无需刷新\",\"ct\":\"1\"}");
        kg.reloadDaomu();
        Assert.Equal("无需刷新", Play.awaitMessage("无需刷新"));
        Play.setAnswer("Option/reloadDaoMu", reload);
        kg.reloadDaomu();
        Assert.Equal("刷新成功", Play.awaitMessage("刷新成功"));
        Assert.Equal("13", kg.muImgs[1].overrideSprite.name);
    }

    [Fact]
    public void theQuizSendsTheAnswerAddsTheRewardAndShowsTheNextQuestion()
    {
        Play.login();
        quiet();
        DaTi dt = Play.open<DaTi>();
        Assert.True(Engine.runUntil(() => dt.currentTid == "301", 10));
        Assert.Equal("岛上有几个种族？ 5 7 9 1/10", string.Join(" ", new[] { dt.timu, dt.d1, dt.d2, dt.d3, dt.tiCount }.Select(t => t.text)));
        dt.huida("2");
        Assert.Equal("回答正确", Play.awaitMessage("回答正确"));
        var sent = Play.sentAll("JhActivitys/daTiMu").Last().values;
        Assert.Equal("301 2", sent["tid"] + " " + sent["daan"]);
        // the gold is added to the shown total; the reward pops up and goes two seconds later
        Assert.Equal("5050", AppGlobal.UM.jinBi.text);
        JiangLi jl = dt.GetComponentInChildren<JiangLi>();
        Assert.Equal("生物经验+10 元宝+50 答题奖品×1 名望+5", string.Join(" ", new[] { jl.expTxt, jl.jinbiTxt, jl.wpTxt, jl.mingWangTxt }.Select(t => t.text)));
        Assert.True(UserInfoJH.userWupinList.ContainsKey("80011"));
        Assert.Equal(50, UserInfoJH.userMonsters["501"].exp);
        Assert.Equal("炎魔属于哪个种族？ 2/10", dt.timu.text + " " + dt.tiCount.text);
        Assert.True(Engine.runUntil(() => dt.GetComponentInChildren<JiangLi>() == null, 100));
        // a wrong answer shows only the message; the tenth answered ends the quiz
        Play.setAnswer("JhActivitys/daTiMu", "{\"state\":\"0\",\"msg\":\"回答错误\"}");
        dt.huida("1");
        Assert.Equal("回答错误", Play.awaitMessage("回答错误"));
        Assert.Equal("2/10", dt.tiCount.text);
        Assert.False(dt.datiOver.activeSelf);
        Play.setAnswer("JhActivitys/daTiMu", "{\"state\":\"1\",\"msg\":\"回答正确\",\"jinbi\":\"50\",\"exp\":\"10\",\"num\":\"11\",\"isOk\":\"1\",\"newMos\":[]}");
        dt.huida("3");
        Assert.True(Engine.runUntil(() => dt.datiOver.activeSelf, 10));
        // left and opened again when all ten are answered: the finished panel
        dt.gameObject.SetActive(false);
        dt.huida("1");
        Assert.Equal("请重新进入答题界面", Play.message());
        Play.setAnswer("JhActivitys/getToDayTiMus", "{\"state\":\"1\",\"num\":\"11\"}");
        dt.gameObject.SetActive(true);
        Assert.True(Engine.runUntil(() => dt.datiOver.activeSelf, 10));
    }

    [Fact]
    public void theActivityMenuOpensWhatThePlayersLevelReaches()
    {
        Play.login();
        // the masks show in the scene; at level 10 escort, tower and territory are open
        RiChang rc = Play.open<RiChang>();
        Assert.Equal("False False False True True True", string.Join(" ", masks(rc).Select(m => m.activeSelf)));
        // each entry of the menu, and the panel it opens
        string[] entries = { "husong", "qianCengTa", "lingDi", "paiwei", "tongling", "ransaojuntuan" }, panels = { "huSong", "qianCengTa", "lingDi", "paiWei", "tongLing", "ranShao" };
        string results()
        {
            return string.Join(" ", entries.Select((e, i) =>
            {
                GameObject panel = rc.transform.parent.Find(panels[i]).gameObject;
                panel.SetActive(false);
                AppGlobal.UM.messageRect.msgTxt.text = "";
                rc.transform.Find("bg/content/" + e).GetComponent<Button>().onClick.Invoke();
                return panel.activeSelf ? "open" : Play.message();
            }));
        }
        Assert.Equal("open open open 开启排位赛，需要食物链达到12段哦！ 开启通灵神殿，需要食物链达到15段哦！ 开启燃烧军团，需要食物链达到17段哦！", results());
        Assert.False(rc.gameObject.activeSelf);
        // at 17 every one is open
        AppGlobal.UM.level.text = "17";
        rc.gameObject.SetActive(true);
        Assert.DoesNotContain(masks(rc), m => m.activeSelf);
        Assert.Equal("open open open open open open", results());
    }

    [Fact]
    public void theGuideSkipsAStageWithoutTalkAndHoldsTheLineUpUntilTwoArePlaced()
    {
        Play.login();
        UIUtilManager um = AppGlobal.UM;
        NewPlayerGuide g = um.newPlayerGuide;
        // stage 6 has no closing talk: its step starts at once
        um.maoxianLevel = 6;
        g.maoXianOverTalk(6);
        Assert.True(g.monsterGms[0].activeSelf);
        Assert.Equal("关于生物的操作，可以点击生物模型,或者操作按钮可以弹出生物操作面板", um.TK.rightModel.content.text);
        um.TK.nextTk();
        Assert.Equal(um.newPlayerView, g.monsterItemBt.transform.parent);
        // stage 13: the panels that cover it close and the territory button is pressed
        int pressed = 0;
        g.buluoBt.onClick.AddListener(() => pressed++);
        g.shiwulianNeedCloses[0].SetActive(true);
        um.maoxianLevel = 13;
        g.maoXianOverTalk(13);
        um.TK.nextTk();
        Assert.Equal(1, pressed);
        Assert.False(g.shiwulianNeedCloses[0].activeSelf);
        // at stage 3 the line-up stays open with one creature placed, and its guide shows
        um.maoxianLevel = 3;
        // eight creature cells in the scene
        BuZhenSelectMonster bz = Play.open<BuZhenSelectMonster>();
        GameObject buzhen = bz.gameObject;
        bz.closeBuZhen(buzhen);
        Assert.Equal("请先上阵2只生物噢！", Play.message());
        Assert.True(buzhen.activeSelf);
        Assert.True(g.buZhenNewPlayer.activeSelf);
        um.maoxianLevel = 4;
        bz.closeBuZhen(buzhen);
        Assert.True(Engine.runUntil(() => !buzhen.activeSelf, 30));
    }

    [Fact]
    public void theGuideLeadsFromTheThirdStageThroughCreatingACreatureToTheFoodChain()
    {
        Play.login();
        UIUtilManager um = AppGlobal.UM;
        NewPlayerGuide g = um.newPlayerGuide;
        Talk tk = um.TK;
        // the third stage first cleared: its closing talk, then the cell labels are pointed at
        um.maoxianLevel = 3;
        g.maoXianOverTalk(3);
        Assert.StartsWith("下面我给你讲讲生物的创造", tk.rightModel.content.text);
        tk.nextTk();
        Assert.Equal("这么神奇，我去试一试。", tk.leftModel.content.text);
        tk.nextTk();
        Assert.False(tk.gameObject.activeSelf);
        Assert.True(g.createMoGm.activeSelf);
        Transform home = g.createElement2.transform.parent;
        Assert.Equal(um.newPlayerView, g.createElement.transform.parent);
        // three taps on the first label move the marker to the second
        g.createElement.onClick.Invoke();
        g.createElement.onClick.Invoke();
        Assert.Equal(um.newPlayerView, g.createElement.transform.parent);
        g.createElement.onClick.Invoke();
        Assert.NotEqual(um.newPlayerView, g.createElement.transform.parent);
        Assert.Equal(um.newPlayerView, g.createElement2.transform.parent);
        g.createElement2.onClick.Invoke();
        Assert.Equal(home, g.createElement2.transform.parent);
        Assert.False(um.newPlayerView.gameObject.activeSelf);
        // the creation panel closed with one place in the line-up: six lines, then the food chain
        um.maxShangZhen = "1";
        Play.find<CreateMoester>().closing();
        for (int i = 0; i < 5; i++) tk.nextTk();
        Assert.StartsWith("为了你出战第二个伙伴", tk.rightModel.content.text);
        tk.nextTk();
        Assert.False(tk.gameObject.activeSelf);
        Assert.True(g.shiWuLianGo.activeSelf);
        Assert.Equal(um.newPlayerView, g.shiwulian.transform.parent);
        g.shiwulian.onClick.Invoke();
        Assert.False(um.selectTf.gameObject.activeSelf);
        Assert.NotEqual(um.newPlayerView, g.shiwulian.transform.parent);
    }

    [Fact]
    public void theGuideWalksTheMapToTheFirstLevelAndOpensTheHandbookActivityAndArena()
    {
        Play.login();
        UIUtilManager um = AppGlobal.UM;
        NewPlayerGuide g = um.newPlayerGuide;
        Talk tk = um.TK;
        // stage 1: the main window's map button, the first map on it, then its first level
        um.maoxianLevel = 1;
        g.maoXianOverTalk(1);
        while (tk.gameObject.activeSelf) tk.nextTk();
        Assert.Equal(um.newPlayerView, g.mapBt.transform.parent);
        g.mapBt.onClick.Invoke();
        Assert.True(g.AV.gameObject.activeSelf);
        Assert.Equal(um.newPlayerView, g.maoxianLv1.transform.parent);
        g.maoxianLv1.onClick.Invoke();
        Assert.True(g.AV.levelList[0].activeSelf);
        Engine.frame();
        Button first = g.MXC.maoxians[0];
        Assert.Equal(um.newPlayerView, first.transform.parent);
        first.onClick.Invoke();
        Assert.NotEqual(um.newPlayerView, first.transform.parent);
        Assert.False(um.newPlayerView.gameObject.activeSelf);
        // stages 5, 9 and 14 open the main window's handbook, daily activity and arena
        foreach (var (stage, panel) in new[] { (5, "handbook"), (9, "huoyue"), (14, "jingjichang") })
        {
            um.maoxianLevel = stage;
            g.maoXianOverTalk(stage);
            while (tk.gameObject.activeSelf) tk.nextTk();
            Assert.NotNull(GameObject.Find("Window/dialog/" + panel));
        }
        Assert.True(Play.find<HuoYue>().gameObject.activeSelf);
        Assert.True(Play.find<JinJiChang>().gameObject.activeSelf);
    }

    static GameObject[] masks(RiChang r) { return new[] { r.husonMask, r.qianCengMask, r.lingDiMask, r.paiWeiMask, r.tongLingMask, r.ranShaoMask }; }

    // the message poll stopped (a fight's end turns it on again, so it also waits long), so the
    // server's sample balance doesn't overwrite the gold that a job shows
    static void quiet()
    {
        HttpGetMsg hgm = Play.find<HttpGetMsg>();
        hgm.isGetMsg = false;
        hgm.waitTime = 100000;
    }
}
