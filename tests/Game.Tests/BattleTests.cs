using System.Linq;
using LitJson;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

// The battle jobs: each fight's log replays through the main scene's PKControl/MoveControl.
public class BattleTests
{
    static T open<T>(string name) where T : Component
    {
        GameObject go = new GameObject(name);
        go.SetActive(false);
        T c = go.AddComponent<T>();
        go.SetActive(true);
        return c;
    }

    [Fact]
    public void anArenaChallengeReplaysTheFightToItsRewards()
    {
        Play.login();
        JinJiChang jjc = open<JinJiChang>("jinJiChang");
        Assert.True(Engine.runUntil(() => jjc.pkCount.text == "本日剩余挑战次数：5", 100));
        Assert.Equal("当前排名：12", jjc.paiMingTxt.text);
        // the rivals fill the slots from the last child backwards
        JinjiModel rival = jjc.tiaoZhanParent.GetChild(4).GetComponent<JinjiModel>();
        Assert.Equal("对手甲", rival.nameTxt.text);
        Assert.False(jjc.tiaoZhanParent.GetChild(1).gameObject.activeSelf);
        rival.headBt.onClick.Invoke();
        Assert.True(Engine.runUntil(() => jjc.pkCount.text == "本日剩余挑战次数：4", 10));
        Assert.Equal("5001", Play.server.requestsFor("PkInfo/jinJiChangPk").Last().values["bid"]);
        Assert.Equal("10600", AppGlobal.UM.jinBi.text);
        PKControl pc = AppGlobal.UM.PC;
        Assert.True(Engine.runUntil(() => pc.isPking, 100));
        Assert.Equal("对手甲", pc.nameTxts[1].text);
        // the creatures stand by position and side
        MoveControl mc = pc.MC;
        Assert.Equal("岩石怪", mc.lefts[4].transform.FindChild("info").GetComponent<PKNameIcon>().nameTxt.text);
        Assert.True(mc.rights[2].gameObject.activeSelf);
        Assert.False(mc.rights[0].gameObject.activeSelf);
        Assert.Equal(300, mc.rightXueTiaos[2].maxValue);
        // a fight under five rounds can't be skipped
        pc.tiaoGuo();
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
        Assert.True(Engine.runUntil(() => mc.skillsView.GetComponentsInChildren<Shanghai>(true).Any(h => h.GetComponentsInChildren<Image>(true).Select(d => d.sprite).SequenceEqual(new[] { null, sn.bjNumbers[1], sn.bjNumbers[5], sn.bjNumbers[0] })), 400));
        // the poison buff holds for two rounds
        BuffModel poisoned = mc.lefts[1].GetComponent<BuffModel>();
        Assert.True(Engine.runUntil(() => poisoned.buffs.ContainsKey("zhongdu"), 200));
        Assert.True(Play.awaitFightEnd());
        Assert.Empty(poisoned.buffs);
        Assert.Equal(mc.deathIcon, mc.rights[2].overrideSprite);
        Assert.Equal(mc.deathIcon, mc.rights[4].overrideSprite);
        Assert.False(mc.rightXueTiaos[4].gameObject.activeSelf);
        Assert.True(pc.shengjiGm.activeSelf);
        // the rewards, and the creatures that gained exp
        Assert.Equal("经验+30", pc.JL.expTxt.text);
        Assert.Equal("元宝+100", pc.JL.jinbiTxt.text);
        Assert.Equal(50, UserInfoJH.userMonsters["502"].exp);
        Assert.Equal(2, pc.monsterExpItemParent.childCount);
        // closing the fight reloads the ranking
        pc.ClosePk();
        Assert.True(Engine.runUntil(() => Play.server.requestsFor("PkInfo/getJinJiChangInfo").Count == 2, 10));
        Assert.False(pc.isPking);
        Play.setAnswer("PkInfo/jinJiChangPk", "{\"state\":\"0\",\"msg\":\"今日挑战次数已用完\"}");
        rival.headBt.onClick.Invoke();
        Assert.Equal("今日挑战次数已用完", Play.awaitMessage("今日挑战次数已用完"));
    }
}
