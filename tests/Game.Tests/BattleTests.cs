/*
 * Each test logs in, opens or finds a panel in the main scene, works its buttons, and checks the
 * shown text, the requests that were sent (through Play.sent and sentAll), and the replay that
 * AppGlobal.UM.PC runs through its MoveControl. Refusal branches come from Play.setAnswer, which
 * swaps an endpoint's answer before the call that asks for it. Play.answer returns the current
 * answer as JsonData. A test edits that object and writes it back, so only the edited fields
 * differ from the sample. The tests share state that persists between them: AppGlobal.UM,
 * UserInfoJH's item and creature maps, and Time.timeScale. Engine.runUntil polls its condition up
 * to the limit given, so it is used wherever a result arrives only after a request or an
 * animation.
 */
using System.Linq;
using LitJson;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

// The battle jobs: each fight's log replays through the main scene's PKControl/MoveControl.
public class BattleTests
{
    [Fact]
    public void anArenaChallengeReplaysTheFightToItsRewards()
    {
        Play.login();
        JinJiChang jjc = Play.open<JinJiChang>();
        // The rival rows below exist only once this first info answer has been shown, so this wait
        // guards every read of the panel that follows.
        Assert.True(Engine.runUntil(() => jjc.pkCount.text == "本日剩余挑战次数：5", 100));
        Assert.Equal("当前排名：12", jjc.paiMingTxt.text);
        // the rivals fill the slots from the last child backwards
        JinjiModel rival = jjc.tiaoZhanParent.GetChild(4).GetComponent<JinjiModel>();
        Assert.Equal("对手甲", rival.nameTxt.text);
        // A slot below the filled ones stays hidden. It holds no rival.
        Assert.False(jjc.tiaoZhanParent.GetChild(1).gameObject.activeSelf);
        rival.headBt.onClick.Invoke();
        // The count falls from 5 to 4 only after the challenge answer is handled. After that, the
        // sent bid and the new gold total can be read at once.
        Assert.True(Engine.runUntil(() => jjc.pkCount.text == "本日剩余挑战次数：4", 10));
        Assert.Equal("5001", Play.sent("PkInfo/jinJiChangPk", "bid"));
        Assert.Equal("10600", AppGlobal.UM.jinBi.text);
        PKControl pc = AppGlobal.UM.PC;
        // The replay starts separately from the answer, so isPking needs its own wait before the
        // names and creatures are checked.
        Assert.True(Engine.runUntil(() => pc.isPking, 100));
        Assert.Equal("对手甲", pc.nameTxts[1].text);
        // the creatures stand by position and side
        MoveControl mc = pc.MC;
        Assert.Equal("岩石怪", mc.lefts[4].transform.FindChild("info").GetComponent<PKNameIcon>().nameTxt.text);
        Assert.True(mc.rights[2].gameObject.activeSelf);
        Assert.False(mc.rights[0].gameObject.activeSelf);
        // The right side's third health bar is scaled to that creature's health in the log, so its
        // maxValue is 300.
        Assert.Equal(300, mc.rightXueTiaos[2].maxValue);
        // the descent skill shows before the first round
        Assert.Contains(mc.skillsView.GetComponentsInChildren<SKillName>(true), n => n.skName.text == "坚壁");
        // a fight under five rounds can't be skipped
        pc.tiaoGuo();
        // The skip is refused while fewer than five rounds have been shown. Only the message
        // changes, and the fight goes on.
        Assert.Equal("这场战斗如此精彩，观看5回合再跳过也不迟！", Play.message());
        // the player taps a creature: its panel and a skill's description
        pc.canMonInfoClick(1);
        Assert.StartsWith("小火龙", pc.moInfoGm.nameTxt.text);
        Assert.Equal("生命:500", pc.moInfoGm.hp.text);
        PKCanMoInfoDown sk = pc.moInfoGm.sksParent.GetChild(0).GetComponent<PKCanMoInfoDown>();
        sk.OnPointerDown(new PointerEventData());
        Assert.Contains("火球术", sk.descriptionGm.text);
        pc.closeMosInfoGm();
        // the damage numbers and skill names show as the fight goes
        ShangNumber sn = mc.SN;
        Assert.True(Engine.runUntil(() => mc.skillsView.GetComponentsInChildren<SKillName>(true).Any(n => n.skName.text == "剧毒"), 200));
        // SequenceEqual compares order as well as items. The images of one damage popup must be
        // exactly an empty sprite followed by bjNumbers 1, 5 and 0.
        Assert.True(Engine.runUntil(() => mc.skillsView.GetComponentsInChildren<Shanghai>(true).Any(h => h.GetComponentsInChildren<Image>(true).Select(d => d.sprite).SequenceEqual(new[] { null, sn.bjNumbers[1], sn.bjNumbers[5], sn.bjNumbers[0] })), 400));
        // the poison buff holds for two rounds
        BuffModel poisoned = mc.lefts[1].GetComponent<BuffModel>();
        Assert.True(Engine.runUntil(() => poisoned.buffs.ContainsKey("zhongdu"), 200));
        Assert.True(Play.awaitFightEnd());
        // Checking after the fight ends shows that the poison entry was removed when its rounds
        // ran out, rather than left on the creature.
        Assert.Empty(poisoned.buffs);
        // A dead creature keeps its slot but shows deathIcon, and its health bar is hidden.
        Assert.Equal(mc.deathIcon, mc.rights[2].overrideSprite);
        Assert.Equal(mc.deathIcon, mc.rights[4].overrideSprite);
        Assert.False(mc.rightXueTiaos[4].gameObject.activeSelf);
        Assert.True(pc.shengjiGm.activeSelf);
        // the rewards, and the creatures that gained exp
        Assert.Equal("经验+30", pc.JL.expTxt.text);
        Assert.Equal("元宝+100", pc.JL.jinbiTxt.text);
        Assert.Equal(50, UserInfoJH.userMonsters["502"].exp);
        // There is one exp row for each creature that gained exp in the answer, which gives two
        // here.
        Assert.Equal(2, pc.monsterExpItemParent.childCount);
        // closing the fight reloads the ranking
        pc.ClosePk();
        // The first getJinJiChangInfo request went out when the panel opened. A second one proves
        // that ClosePk reloads the ranking.
        Assert.True(Engine.runUntil(() => Play.sentAll("PkInfo/getJinJiChangInfo").Length == 2, 10));
        Assert.False(pc.isPking);
        // With the refused answer set, the same head button shows only the server's message.
        Play.setAnswer("PkInfo/jinJiChangPk", "{\"state\":\"0\",\"msg\":\"今日挑战次数已用完\"}");
        rival.headBt.onClick.Invoke();
        Assert.Equal("今日挑战次数已用完", Play.awaitMessage("今日挑战次数已用完"));
    }

    [Fact]
    public void theTowerSetsACreatureSkipsItsFightsAndPaysOut()
    {
        Play.login();
        AppGlobal.UM.maoxianLevel = 3;
        QianChengTa tower = Play.open<QianChengTa>();
        Assert.True(Engine.runUntil(() => tower.shengyuTxt.text == "今日剩余次数:2", 10));
        Assert.Equal("当前关卡:3\n当前奖金:300\n最高记录:5", tower.infoTxt.text);
        Assert.Equal("小火龙", tower.modelInfo.moName.text);
        tower.modelClick();
        // Entering with nothing picked gives the refusal. The second enterSelect, after a pick,
        // sends the picked creature's userMid (502).
        tower.enterSelect();
        Assert.Equal("您还未选择出战生物！", Play.message());
        Assert.Equal(2, tower.seleParent.childCount);
        tower.seleParent.GetChild(1).GetComponent<PaiWeiModel>().modelButtn.onClick.Invoke();
        tower.enterSelect();
        Assert.True(Engine.runUntil(() => tower.modelInfo.moName.text == "岩石怪", 10));
        Assert.Equal("502", Play.sent("QianCengTa/topMonsterForQianCeng", "userMid"));
        Assert.False(tower.selMonGm.activeSelf);
        // the tower lets a player past level 1 skip its fight at once
        tower.pkGo();
        PKControl pc = AppGlobal.UM.PC;
        Assert.True(Engine.runUntil(() => pc.isPking, 100));
        Assert.Equal("千层塔Lv4", pc.nameTxts[1].text);
        Assert.Equal("奖金+400", pc.JL.jinbiTxt.text);
        Assert.Equal("千层塔徽章", UserInfoJH.userWupinList["80005"].name);
        pc.tiaoGuo();
        // The first skip sets Time.timeScale to 5 and stops the message poll. The second one, made
        // while the fight is settling, only shows a message.
        Assert.Equal(5, Time.timeScale);
        Assert.False(pc.HG.isGetMsg);
        pc.tiaoGuo();
        Assert.Equal("战斗结算中。", Play.message());
        Assert.True(Play.awaitFightEnd(100));
        // Both the time scale and the poll are back to normal once the fight ends. Later tests
        // depend on this because the values are global.
        Assert.Equal(1, Time.timeScale);
        Assert.True(pc.HG.isGetMsg);
        pc.ClosePk();
        // Closing the fight sends the tower info request again, so two have gone out in all.
        Assert.True(Engine.runUntil(() => Play.sentAll("QianCengTa/getQianChengInfo").Length == 2, 10));
        DialogisOK dialog = AppGlobal.UM.dialogisOK;
        tower.jiangliClick();
        Assert.Equal("确定领取奖励吗？", dialog.msgTxt.text);
        dialog.okClick();
        Assert.Equal("领取成功", Play.awaitMessage("领取成功"));
        // The reward's gold is added to the shown total only after the dialog is confirmed.
        Assert.Equal("11100", AppGlobal.UM.jinBi.text);
        // a lost fight offers the halved reward when it closes
        JsonData lost = Play.answer("QianCengTa/qianCengPk");
        lost["shengli"] = "0";
        Play.setAnswer("QianCengTa/qianCengPk", lost.ToJson());
        tower.pkGo();
        Assert.True(Engine.runUntil(() => pc.isPking, 100));
        pc.tiaoGuo();
        // the result dialog stays open from the fight before
        Assert.True(Engine.runUntil(() => pc.shibaiGm.activeSelf, 100));
        Assert.StartsWith("胜败乃小岛常事", AppGlobal.UM.TK.rightModel.content.text);
        pc.ClosePk();
        // When a lost fight closes, the halved-reward text goes into the same dialog that later
        // confirms the claim.
        Assert.Equal("很遗憾,您本次挑战失败，奖金减半，请领取奖励吧！", dialog.msgTxt.text);
    }

    [Fact]
    public void rankedShowsTheTierSwapsACreatureAndAMatchPaysItsItem()
    {
        Play.login();
        // the two slots are the scene's own, the picker's entry a prefab
        PaiWei pw = Play.open<PaiWei>();
        Assert.True(Engine.runUntil(() => pw.duanWeiTxt.text == "当前段位:黄金3", 10));
        Assert.Equal("等级:5评分:15.5", pw.pa1.lv.text);
        Assert.Equal("岩石怪", pw.pa2.moName.text);
        pw.modelClick(2);
        pw.enterSelect();
        Assert.Equal("您还未选择出战生物！", Play.message());
        // Child 0 of the picker is the entry that is clicked. The values sent below are checked to
        // be that creature's id (501) and the slot that was clicked (2).
        pw.seleParent.GetChild(0).GetComponent<PaiWeiModel>().modelButtn.onClick.Invoke();
        pw.enterSelect();
        Assert.True(Engine.runUntil(() => !pw.selMonGm.activeSelf, 10));
        var sent = Play.sentAll("JhActivitys/upPaiweMons").Last().values;
        Assert.Equal("2", sent["p"]);
        Assert.Equal("501", sent["userMid"]);
        pw.piPei(1);
        // The gold reaching 10700 is the sign that the match answer was handled. The reward text
        // and the item are read only after that.
        Assert.True(Engine.runUntil(() => AppGlobal.UM.jinBi.text == "10700", 10));
        Assert.Equal("1", Play.sent("JhActivitys/paiWeiPk", "type"));
        JiangLi jl = AppGlobal.UM.PC.JL;
        Assert.Equal("首次突破", jl.msgTxt.text);
        Assert.Equal("段位宝箱×1", jl.wpTxt.text);
        Assert.Equal("段位宝箱", UserInfoJH.userWupinList["80004"].name);
        Assert.Equal("排位对手", AppGlobal.UM.PC.nameTxts[1].text);
        // a second later the tier reloads
        Assert.True(Engine.runUntil(() => Play.sentAll("JhActivitys/getPaiWeiUpInfo").Length == 2, 40));
    }

    // the first map's level buttons, opened on the adventure map
    static MaoXianControl levels()
    {
        // The level buttons belong to MaoXianControl, which is looked up only after one frame has
        // run on the opened first map.
        Play.open<Adventure>().openLevel(1);
        Engine.frame();
        return Play.find<MaoXianControl>();
    }

    [Fact]
    public void anAdventureLevelTellsItsStoryFightsAndUnlocksTheNext()
    {
        Play.login();
        // a player who has passed the story (the login sample starts at 0)
        UIUtilManager um = AppGlobal.UM;
        um.maoxianLevel = 1;
        Adventure adv = Play.open<Adventure>();
        // Map 2 is locked until map 1 is cleared, so only a message shows and the map view stays
        // as it was.
        adv.openLevel(2);
        Assert.Equal("通关诺森德后开启", Play.message());
        adv.openLevel(1);
        Assert.True(adv.levelList[0].activeSelf);
        Assert.False(adv.maps.activeSelf);
        adv.openMaps();
        Assert.True(adv.maps.activeSelf);
        Assert.False(adv.levelList[0].activeSelf);
        MaoXianControl mxc = levels();
        // The second level is beyond maoxianLevel 1, so it is refused with a message.
        mxc.maoxians[1].onClick.Invoke();
        Assert.Equal("年轻人，您前面关卡还未通过考验噢。", Play.message());
        // the newest level tells its story first
        mxc.maoxians[0].onClick.Invoke();
        Assert.StartsWith("！！！！这里是", um.TK.leftModel.content.text);
        while (um.TK.gameObject.activeSelf) um.TK.nextTk();
        // The stamina text drops to 18 once the fight answer is handled. The level sent is the
        // button's own level, 1.
        Assert.True(Engine.runUntil(() => um.TiLi == "18", 10));
        Assert.Equal("1", Play.sent("PkInfo/maoxian", "level"));
        Assert.Equal("10500", um.jinBi.text);
        JiangLi jl = um.PC.JL;
        Assert.Equal("经验+40", jl.expTxt.text);
        Assert.Equal("经验药水×1", jl.wpTxt.text);
        Assert.True(UserInfoJH.userWupinList.ContainsKey("80001"));
        Assert.Equal("冒险:1", um.PC.nameTxts[1].text);
        Assert.True(Play.awaitFightEnd());
        // the fight offers its capture, then the next level opens
        Assert.True(um.PC.BZ.gameObject.activeSelf);
        um.PC.ClosePk();
        // Closing a won fight on the newest level raises maoxianLevel from 1 to 2. It also moves
        // the selection effect onto the second button.
        Assert.Equal(2, um.maoxianLevel);
        Assert.Equal(mxc.maoxians[1].transform, mxc.GetComponent<LevelControl>().selectEffGm.parent);
        // a first clear goes on with the guide's talk
        Assert.StartsWith("哇，你居然获得了", um.TK.rightModel.content.text);
    }

    [Fact]
    public void theForeignEnvoyFightOpensTheChestPick()
    {
        Play.login();
        UIUtilManager um = AppGlobal.UM;
        um.maoxianLevel = 2;
        JsonData envoy = Play.answer("PkInfo/maoxian");
        // State "5" selects the envoy branch: its message, the envoy's name, and the chest pick
        // after closing in place of a level unlock.
        envoy["state"] = "5";
        envoy["exp"] = "60";
        envoy["jinbi"] = "200";
        Play.setAnswer("PkInfo/maoxian", envoy.ToJson());
        // a level already passed plays without its story
        levels().maoxians[0].onClick.Invoke();
        Assert.Equal("异域挑战者接受了你单挑的申请", Play.awaitMessage("异域挑战者接受了你单挑的申请", 10));
        Assert.Equal("经验+60", um.PC.JL.expTxt.text);
        Assert.Equal("元宝+200", um.PC.JL.jinbiTxt.text);
        Assert.Equal("异域使者", um.PC.nameTxts[1].text);
        Assert.True(Play.awaitFightEnd());
        um.PC.ClosePk();
        // the level stays, the chests open
        Assert.Equal(2, um.maoxianLevel);
        BaoXiang bx = um.baoXiang;
        Assert.True(bx.gameObject.activeSelf);
        string chest = Play.answer("TongLing/openBaoXiang").ToJson();
        // The refused answer comes first and the saved real one is restored next, so the same
        // chest button is tried both ways.
        Play.setAnswer("TongLing/openBaoXiang", "{\"state\":\"0\",\"msg\":\"宝箱已开启\"}");
        bx.openBaoXiang(1);
        Assert.Equal("宝箱已开启", Play.awaitMessage("宝箱已开启", 10));
        Play.setAnswer("TongLing/openBaoXiang", chest);
        bx.openBaoXiang(1);
        Assert.True(Engine.runUntil(() => bx.bgClose.activeSelf, 10));
        // the picked chest shows its item, the other two the items left
        Assert.Equal("2", bx.baoxiangs[1].overrideSprite.name);
        Assert.Equal("5", bx.baoxiangs[0].overrideSprite.name);
        Assert.Equal("6", bx.baoxiangs[2].overrideSprite.name);
        Assert.Equal(bx.baoxiangs[1].transform.localPosition, bx.showWpSelectGm.localPosition);
        Assert.Equal("体力药水", UserInfoJH.userWupinList["80002"].name);
    }

    [Fact]
    public void aNewPlayersStoryLeadsThroughTheFirstFightToTheRoleChoice()
    {
        Play.login(false);
        FirstAnimOne story = Play.find<FirstAnimOne>();
        Text line = story.diaLog.transform.FindChild("Walk").GetComponent<Text>();
        Assert.True(Engine.runUntil(() => line.text.StartsWith("我叫米洛尔"), 100));
        // each tap goes on once the step before has shown
        Assert.True(Engine.runUntil(() => { story.diaLogBt.onClick.Invoke(); return line.text.StartsWith("你准备好了"); }, 1000));
        string firstPk = Play.answer("UserInfo/getFirstPkLogo").ToJson();
        Play.setAnswer("UserInfo/getFirstPkLogo", "{\"state\":\"0\",\"msg\":\"战斗数据异常\"}");
        Assert.True(Engine.runUntil(() => { story.diaLogBt.onClick.Invoke(); return Play.message() == "战斗数据异常"; }, 1000));
        // an answer that isn't JSON offers the retry button
        Play.setAnswer("UserInfo/getFirstPkLogo", "<html>");
        // A body that isn't JSON doesn't reach the message path. It brings up the retry object
        // instead.
        story.goFirstPk();
        Assert.True(Engine.runUntil(() => story.pkReLoadClickGm.activeSelf, 100));
        // the retry button asks again
        Play.setAnswer("UserInfo/getFirstPkLogo", firstPk);
        story.goFirstPk();
        UIUtilManager um = AppGlobal.UM;
        Assert.True(Engine.runUntil(() => um.PC.isPking, 100));
        Assert.Equal("天使部落", um.PC.nameTxts[0].text);
        // ten seconds in, the guide stops the fight, talks, and has the player tap a creature
        Assert.True(Engine.runUntil(() => um.TK.gameObject.activeSelf, 400));
        Assert.StartsWith("勇敢的造物者", um.TK.rightModel.content.text);
        while (um.TK.gameObject.activeSelf) um.TK.nextTk();
        // While the guide waits for the creature tap, the fight's animation stays stopped.
        // isGoPkAnim is false and the guide view is shown.
        Assert.False(um.PC.isGoPkAnim);
        Assert.True(um.newPlayerView.gameObject.activeSelf);
        um.PC.MC.lefts[1].GetComponent<Button>().onClick.Invoke();
        Assert.Equal("非常聪明，下面你就好好欣赏这场战斗吧！", um.TK.rightModel.content.text);
        um.TK.nextTk();
        Assert.True(Play.awaitFightEnd());
        um.PC.ClosePk();
        // then the role choice
        Assert.True(Play.find<FirstLogin>().gameObject.activeSelf);
    }

    [Fact]
    public void aCounterThatKillsTheAttackerLeavesItsBodyWhenTheTargetIsASummon()
    {
        Play.login();
        PKControl pc = AppGlobal.UM.PC;
        MoveControl mc = pc.MC;
        JsonData log = Play.answer("PkInfo/jinJiChangPk");
        // This is the first hit of round 1. Its target is marked as a summon and given a counter
        // skill whose gjShengMing of "0" leaves the attacker at no health.
        JsonData hit = log["pkLogo"]["1"][0]["bgjData"][0];
        hit["isZhaoHuan"] = "1";
        hit["bgjArrSks"] = JsonMapper.ToObject("[{\"mofa\":\"80\",\"skillsVal\":\"500\",\"skName\":\"反击\",\"skId\":\"2\",\"action\":\"fanji\",\"gjShengMing\":\"0\",\"skBaoJi\":\"0\"}]");
        // startPK takes the log and the two side names; nameTxts show the names, as the last test
        // checks.
        pc.startPK(log, new[] { "a", "b" }, null, 0);
        Assert.True(Engine.runUntil(() => pc.isPking, 100));
        Assert.True(Engine.runUntil(() => mc.lefts[1].overrideSprite == mc.deathIcon, 400));
        // The attacker shows deathIcon but its object stays active, so its body is left on the
        // field.
        Assert.True(mc.lefts[1].gameObject.activeSelf);
    }

    [Fact]
    public void aReplayRefusesALogWithoutCreaturesAndASecondStart()
    {
        Play.login();
        PKControl pc = AppGlobal.UM.PC;
        JsonData log = Play.answer("PkInfo/jinJiChangPk");
        // A log marked with no creatures is refused with a message, and the fight view is closed
        // within 30 frames.
        log["notMos"] = "1";
        pc.startPK(log, new[] { "a", "b" }, null, 0);
        Assert.Equal("数据异常，你获胜！", Play.message());
        Engine.frames(30);
        Assert.False(pc.pkView.activeSelf);
        log["notMos"] = "0";
        pc.startPK(log, new[] { "a", "b" }, null, 0);
        Assert.True(Engine.runUntil(() => pc.isPking, 100));
        // A start made during a running fight is refused. The names from the first start stay.
        pc.startPK(log, new[] { "c", "d" }, null, 0);
        Assert.Equal("战斗中，请勿多次操作", Play.message());
        Assert.Equal("a", pc.nameTxts[0].text);
    }
}
