/*
 * Drives the tribe window end to end against the test server: each test logs a player in, opens
 * the window through its main-window button and works one tab by calling its handlers or invoking
 * its buttons. Canned server answers are swapped for a failure reply first and then restored, so
 * each action is checked once for a refused request and once for a granted one. The helpers
 * inTribe and openTribe set up that state, and count reads how many requests of one action were
 * sent, which shows when a list was reloaded.
 */
using System.Linq;
using LitJson;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The tribe jobs: the tribe window picks its screen by the player's tribe id, then each tab's job.
public class TribeTests
{
    // the tribe window, opened by its main-window button
    static BuLuo openTribe()
    {
        // Invoking the button's onClick runs its listeners directly, without any pointer input.
        AppGlobal.UM.newPlayerGuide.buluoBt.onClick.Invoke();
        return Play.find<BuLuo>();
    }

    // a player whom the server reports in tribe 3601, the tribe window open on its info tab
    static InBuLuo inTribe()
    {
        // Only the server-side account is changed, so the client learns the id from the server;
        // the next line waits, with a limit of 400, until the client's own tribe id reads 3601.
        Play.server.accounts[Play.login()].blId = "3601";
        Assert.True(Engine.runUntil(() => AppGlobal.UM.blId == "3601", 400));
        BuLuo bl = openTribe();
        Assert.False(bl.notBuluo.activeSelf);
        // The info tab is the child "main" under the in-tribe screen, not the screen object
        // itself.
        InBuLuo ib = bl.inbuluo.transform.Find("main").GetComponent<InBuLuo>();
        Assert.True(ib.gameObject.activeInHierarchy);
        return ib;
    }

    // how often this player sent an action (the server keeps every test's requests)
    static int count(string action) { return Play.sentAll(action).Length; }

    [Fact]
    public void withoutATribeTheTribesAreListedAndOneIsAppliedTo()
    {
        Play.login();
        BuLuo bl = openTribe();
        Assert.True(bl.notBuluo.activeSelf);
        Assert.False(bl.inbuluo.activeSelf);
        NotBuluo nb = bl.notBuluo.GetComponent<NotBuluo>();
        // The list is filled from a reply, so the test waits for two children and then reads the
        // second one as the listed tribe.
        Assert.True(Engine.runUntil(() => nb.itemParent.childCount == 2, 10));
        Transform row = nb.itemParent.GetChild(1);
        Assert.Equal("精灵林", row.FindChild("val1").GetComponent<Text>().text);
        Assert.Equal("2", row.FindChild("val2").GetComponent<Text>().text);
        Button apply = row.FindChild("val3").GetComponent<Button>();
        apply.onClick.Invoke();
        // The apply button hides as soon as it is pressed, before the reply message arrives.
        Assert.False(apply.gameObject.activeSelf);
        Assert.Equal("申请已发送", Play.awaitMessage("申请已发送"));
        // The id sent is that of the applied-to row, not the player's own tribe.
        Assert.Equal("3602", Play.sent("Option/shenQingBuLuo", "blId"));
    }

    [Fact]
    public void creatingATribeChecksItsNameAndRaceThenPaysAndOpensIt()
    {
        Play.login();
        BuLuo bl = openTribe();
        NotBuluo nb = bl.notBuluo.GetComponent<NotBuluo>();
        // A name of only spaces is refused, and so is one of seven characters.
        nb.blNameTxt.text = "   ";
        nb.createBl();
        Assert.Equal("部落的名字应该大于1个字符小于6位", Play.message());
        nb.blNameTxt.text = "一二三四五六七";
        nb.createBl();
        Assert.Equal("部落的名字应该大于1个字符小于6位", Play.message());
        nb.blNameTxt.text = " 雷霆谷 ";
        nb.createBl();
        Assert.Equal("请选择你部落的种族", Play.message());
        // Every refusal so far came from the client, so no create request has been sent.
        Assert.Equal(0, count("Option/createBl"));
        nb.transform.Find("zhongzu/longzu").GetComponent<Button>().onClick.Invoke();
        // The canned success answer is saved as JSON so it can be put back after the failure reply
        // below.
        string ok = Play.answer("Option/createBl").ToJson();
        Play.setAnswer("Option/createBl", "{\"state\":\"0\",\"msg\":\"钻石不足\"}");
        nb.createBl();
        Assert.Equal("钻石不足", Play.awaitMessage("钻石不足"));
        // On a refused create the player's tribe id stays "0".
        Assert.Equal("0", AppGlobal.UM.blId);
        Play.setAnswer("Option/createBl", ok);
        nb.createBl();
        Assert.Equal("创建成功", Play.awaitMessage("创建成功"));
        Assert.Equal("雷霆谷", Play.sent("Option/createBl", "blName"));
        Assert.Equal("longzu", Play.sent("Option/createBl", "zhongzu"));
        Assert.Equal("3603", AppGlobal.UM.blId);
        // The diamond count shown, 400, comes from the success answer.
        Assert.Equal("400", AppGlobal.UM.zuanShi.text);
        Assert.False(nb.gameObject.activeSelf);
        Assert.True(bl.inbuluo.activeSelf);
        // After creating, the window switches screens and asks for the new tribe's info by its id,
        // 3603.
        Assert.Equal("3603", Play.sent("Option/buLuoInfo", "blId"));
    }

    [Fact]
    public void theInfoTabShowsTheTribeAndItsBonus()
    {
        InBuLuo ib = inTribe();
        Assert.True(Engine.runUntil(() => ib.blNameTxt.text == "龙之谷", 10));
        Assert.Equal("3601", Play.sent("Option/buLuoInfo", "blId"));
        // level 3: 50 members; a chief gets one more step of the bonus
        Assert.Equal("部落：龙之谷\n酋长:酋长甲\n种族:" + JhDataInfo.getZhongzu("longzu") + "\n等级:3(120/500)\n成员数量:12/50\n当前加成：攻击+2", ib.buLuoInfoTxt.text);
        Play.setAnswer("Option/buLuoInfo", "{\"state\":\"0\",\"msg\":\"部落不存在\"}");
        // Tab 0 reloads the info; a failed reply only shows its message.
        ib.click(0);
        Assert.Equal("部落不存在", Play.awaitMessage("部落不存在"));
    }

    [Fact]
    public void membersAreListedExpelledAppointedAndViewed()
    {
        InBuLuo ib = inTribe();
        // Expelling with no member selected is refused locally.
        ib.tiChuBuLuo();
        Assert.Equal("你还未选择", Play.message());
        ib.click(1);
        // The member list is also read from its second child.
        Assert.True(Engine.runUntil(() => ib.itemParent.childCount == 2, 10));
        Transform row = ib.itemParent.GetChild(1);
        Assert.Equal("村民", row.FindChild("val2").GetComponent<Text>().text);
        Assert.Equal("20", row.FindChild("val4").GetComponent<Text>().text);
        // Pressing a row selects that member and opens the member dialog with their name.
        row.GetComponent<Button>().onClick.Invoke();
        Assert.True(ib.zhuChuGM.activeSelf);
        Assert.Equal("村民乙", ib.zhuChuText.text);
        SeeUserInfo sui = AppGlobal.UM.SUI;
        string info = Play.answer("Chat/canUsInfo").ToJson();
        Play.setAnswer("Chat/canUsInfo", "{\"state\":\"0\",\"msg\":\"玩家不存在\"}");
        ib.chengyuanInfoClcik();
        Assert.Equal("玩家不存在", Play.awaitMessage("玩家不存在"));
        // On a failed lookup the profile window stays hidden.
        Assert.False(sui.gameObject.activeSelf);
        Play.setAnswer("Chat/canUsInfo", info);
        ib.chengyuanInfoClcik();
        Assert.True(Engine.runUntil(() => sui.nickNameTxt.text == "岛民阿草", 10));
        // The uid looked up, 5102, is the selected member's.
        Assert.Equal("5102", Play.sent("Chat/canUsInfo", "suid"));
        Assert.Equal("部落:天使部落(勇者)", sui.buluoTxt.text);
        ib.tiChuBuLuo();
        Assert.Equal("已踢出部落", Play.awaitMessage("已踢出部落"));
        Assert.Equal("5102", Play.sent("Option/tiChuBuLuo", "tiChuUid"));
        // Two list requests: one from opening the tab and one reload after the expulsion.
        Assert.Equal(2, count("Option/buLuoChengYuan"));
        ib.renMing(0);
        Assert.Equal("任命成功", Play.awaitMessage("任命成功"));
        Assert.Equal("0", Play.sent("Option/renMingBuLuo", "type"));
        Assert.Equal("5102", Play.sent("Option/renMingBuLuo", "taUid"));
        Assert.True(ib.renMingP1.activeSelf);
        // After appointing, the dialog holding renMingP1 is closed while renMingP1 itself stays
        // active.
        Assert.False(ib.renMingP1.transform.parent.gameObject.activeSelf);
    }

    [Fact]
    public void handingOverTheChiefNeedsASecondPressWithinTheWindow()
    {
        InBuLuo ib = inTribe();
        ib.click(1);
        Assert.True(Engine.runUntil(() => ib.itemParent.childCount == 2, 10));
        ib.itemParent.GetChild(1).GetComponent<Button>().onClick.Invoke();
        // The first press of type 1 only asks for confirmation within one second.
        ib.renMing(1);
        Assert.Equal("你确定要转让酋长之位？，在1秒内再次点击以确定", Play.message());
        // 1.33 s later the first press has lapsed: this one only asks again
        Engine.frames(40);
        ib.renMing(1);
        Engine.frames(2);
        Assert.Equal(0, count("Option/renMingBuLuo"));
        // Pressed again within the window, the handover is sent with type 1.
        ib.renMing(1);
        Assert.Equal("任命成功", Play.awaitMessage("任命成功"));
        Assert.Equal("1", Play.sent("Option/renMingBuLuo", "type"));
        Assert.Equal("5102", Play.sent("Option/renMingBuLuo", "taUid"));
    }

    [Fact]
    public void buildingPaysAndUpdatesTheProficiencies()
    {
        InBuLuo ib = inTribe();
        ib.click(2);
        Assert.True(ib.jianSheGm.activeSelf);
        Assert.False(ib.buLuoInfoTxt.gameObject.activeSelf);
        Play.setAnswer("Option/jianShe", "{\"state\":\"0\",\"msg\":\"金币不足\"}");
        // jianShe(1) only picks the build type; goJianShe sends it for the given race.
        ib.jianShe(1);
        ib.goJianShe("juyan");
        Assert.Equal("金币不足", Play.awaitMessage("金币不足"));
        // Gold stays at 5000 when building is refused.
        Assert.Equal("5000", AppGlobal.UM.jinBi.text);
        Play.setAnswer("Option/jianShe", "{\"state\":\"1\",\"msg\":\"建设成功\",\"jinbi\":\"4000\",\"zuanshi\":\"90\",\"shulianArr\":{\"juyan\":\"130\"}}");
        ib.goJianShe("juyan");
        Assert.Equal("建设成功", Play.awaitMessage("建设成功"));
        Assert.Equal("1", Play.sent("Option/jianShe", "jianSheType"));
        Assert.Equal("juyan", Play.sent("Option/jianShe", "zhongzu"));
        // On success gold drops from 5000 to 4000 and diamonds read 90, both from the reply, and
        // the juyan proficiency becomes 130.
        Assert.Equal("4000", AppGlobal.UM.jinBi.text);
        Assert.Equal("90", AppGlobal.UM.zuanShi.text);
        Assert.Equal("130", UserInfoJH.ShuLianDus["juyan"].ToString());
        // only type 0 closes the amount dialog
        Assert.True(ib.shuLianDuGm.activeSelf);
        // Type 0 is chosen and sent, which hides the amount dialog.
        ib.jianShe(0);
        ib.goJianShe("juyan");
        Assert.False(ib.shuLianDuGm.activeSelf);
    }

    [Fact]
    public void theShopSpendsContributionOnAnItem()
    {
        InBuLuo ib = inTribe();
        ib.click(3);
        Assert.True(Engine.runUntil(() => ib.currentGongXianTxt.text == "当前可用贡献度：500", 10));
        string ok = Play.answer("Option/buyGoods").ToJson();
        Play.setAnswer("Option/buyGoods", "{\"state\":\"0\",\"msg\":\"贡献度不足\"}");
        // buyGoods(2) sends type 2; a refused buy adds no item 80012.
        ib.buyGoods(2);
        Assert.Equal("贡献度不足", Play.awaitMessage("贡献度不足"));
        Assert.False(UserInfoJH.userWupinList.ContainsKey("80012"));
        Play.setAnswer("Option/buyGoods", ok);
        ib.buyGoods(2);
        Assert.Equal("购买成功", Play.awaitMessage("购买成功"));
        Assert.Equal("2", Play.sent("Option/buyGoods", "type"));
        Assert.Equal("部落补给", UserInfoJH.userWupinList["80012"].name);
        // The reply brings the item and leaves 450 of the 500 contribution, 50 spent.
        Assert.Equal("当前可用贡献度：450", ib.currentGongXianTxt.text);
    }

    [Fact]
    public void anApplicationIsAnsweredAndTheListReloads()
    {
        InBuLuo ib = inTribe();
        // Answering with no application selected is refused locally.
        ib.optShenQing(1);
        Assert.Equal("你还未选择", Play.message());
        ib.click(4);
        // The application list has no extra child: its single row is child 0.
        Assert.True(Engine.runUntil(() => ib.addItemParent.childCount == 1, 10));
        Transform row = ib.addItemParent.GetChild(0);
        Assert.Equal("300", row.FindChild("val3").GetComponent<Text>().text);
        row.GetComponent<Button>().onClick.Invoke();
        Assert.True(ib.shenQingDig.activeSelf);
        Assert.Equal("申请者丙", ib.shenQingItemTitle.text);
        ib.optShenQing(1);
        Assert.Equal("已处理申请", Play.awaitMessage("已处理申请"));
        Assert.False(ib.shenQingDig.activeSelf);
        Assert.Equal("5103", Play.sent("Option/optShenQing", "sqUid"));
        Assert.Equal("3601", Play.sent("Option/optShenQing", "blId"));
        Assert.Equal("1", Play.sent("Option/optShenQing", "opType"));
        // Two application list requests: the tab's load and the reload after answering.
        Assert.Equal(2, count("Option/buLuoShenQing"));
    }

    [Fact]
    public void aRaidFightsThenShowsItsGainsAndReloadsTheTargets()
    {
        InBuLuo ib = inTribe();
        ib.click(5);
        Assert.True(Engine.runUntil(() => ib.qiangduoItemParent.childCount == 2, 10));
        Assert.Equal("当前部落资源:1000", ib.blQiangTitleTxt.text);
        Assert.Equal("3601", Play.sent("Option/getQiangDuoList", "blId"));
        Transform row = ib.qiangduoItemParent.GetChild(0);
        Assert.Equal("敌方甲", row.FindChild("nickName").GetComponent<Text>().text);
        string ok = Play.answer("Option/blQiangDuo").ToJson();
        Play.setAnswer("Option/blQiangDuo", "{\"state\":\"0\",\"msg\":\"今日抢夺次数已用完\"}");
        row.FindChild("val3").GetComponent<Button>().onClick.Invoke();
        Assert.Equal("今日抢夺次数已用完", Play.awaitMessage("今日抢夺次数已用完"));
        // On a refused raid the result panel stays hidden.
        Assert.False(AppGlobal.UM.PC.JL.gameObject.activeSelf);
        Play.setAnswer("Option/blQiangDuo", ok);
        row.FindChild("val3").GetComponent<Button>().onClick.Invoke();
        Assert.True(Play.awaitFightEnd());
        Assert.Equal("5201", Play.sent("Option/blQiangDuo", "tuid"));
        PKControl pc = AppGlobal.UM.PC;
        // Name slot 1 in the fight screen holds the opponent.
        Assert.Equal("敌方甲", pc.nameTxts[1].text);
        Assert.True(pc.JL.gameObject.activeSelf);
        Assert.Equal("贡献+20", pc.JL.expTxt.text);
        Assert.Equal("资源+50", pc.JL.jinbiTxt.text);
        // Closing the fight screen reloads the raid targets, a second list request.
        pc.ClosePk();
        Assert.True(Engine.runUntil(() => count("Option/getQiangDuoList") == 2, 10));
    }

    [Fact]
    public void leavingTheTribeClosesTheWindowAndClearsTheTribe()
    {
        InBuLuo ib = inTribe();
        // The whole tribe window is the info tab's grandparent.
        GameObject window = ib.transform.parent.parent.gameObject;
        string ok = Play.answer("Option/exitBuLuo").ToJson();
        Play.setAnswer("Option/exitBuLuo", "{\"state\":\"0\",\"msg\":\"酋长不能退出部落\"}");
        ib.exitBuLuo();
        Assert.Equal("酋长不能退出部落", Play.awaitMessage("酋长不能退出部落"));
        // A refused exit leaves the tribe id unchanged.
        Assert.Equal("3601", AppGlobal.UM.blId);
        Play.setAnswer("Option/exitBuLuo", ok);
        ib.exitBuLuo();
        Assert.Equal("已退出部落", Play.awaitMessage("已退出部落"));
        Assert.Equal("0", AppGlobal.UM.blId);
        // The window is gone after one frame; Unity's == treats a destroyed object as null.
        Engine.frame();
        Assert.True(window == null);
        // the tribe button builds the window anew, on the screen without a tribe
        Assert.True(openTribe().notBuluo.activeSelf);
    }
}
