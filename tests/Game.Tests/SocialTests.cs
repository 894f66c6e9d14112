/*
 * Tests for the events, activity, achievement, talent, profile, chat and friend panels. Each test
 * logs in, either directly or through a helper, and then opens a panel. It calls button handlers
 * or panel methods, advances Engine frames until replies have been applied, and then checks UI
 * text and the state held in UserInfoJH and AppGlobal.UM. Replies come from Play.setAnswer, and
 * outgoing fields are read back with Play.sent and Play.server.requestsFor. Several tests save the
 * default answer with Play.answer(...).ToJson(), swap in a refusal, and then restore it, so one
 * action can be checked both ways.
 */
using System.Linq;
using LitJson;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Events, activity, achievements, talents, profile and social jobs against the server stand-in.
public class SocialTests
{
    // the events panel from its button, on its first event (the free lunch)
    static HuoDongCtrl eventsPanel()
    {
        Play.login();
        // Counting the food-info requests made so far lets the wait below spot the one sent by
        // opening the panel, whatever login already sent; runUntil gives up after 20 frames and
        // the assertion then fails.
        int asked = Play.server.requestsFor("FuLi/getFoodInfo").Count;
        Play.open<ShowFuli>().showFuliPanel();
        Assert.True(Engine.runUntil(() => Play.server.requestsFor("FuLi/getFoodInfo").Count > asked, 20));
        // One more frame lets the reply fill the lunch view before the controller is returned.
        Engine.frame();
        return Play.find<HuoDongCtrl>();
    }

    /// <summary>
    /// When path names no child, FindChild returns null and GetComponent then throws, so a missing
    /// node fails the test at this call.
    /// </summary>
    static Text text(Transform t, string path) { return t.FindChild(path).GetComponent<Text>(); }

    [Fact]
    public void theEventsPanelListsEventsFeedsLunchAndHatchesAnEgg()
    {
        HuoDongCtrl hd = eventsPanel();
        // The left list has five event buttons; the tests use index 0 for lunch, 1 for wishes, 2
        // for recharge, 3 for exchange and 4 for the egg.
        Assert.Equal(5, hd.leftParent.childCount);
        Assert.Equal("许愿池", text(hd.leftParent.GetChild(1), "Text").text);
        Assert.True(hd.rightLunchUI.gameObject.activeSelf);
        hd.rightLunchUI.FindChild("GetLunch").GetComponent<Button>().onClick.Invoke();
        // Claiming lunch replies through the OK dialog, so the test waits up to 20 frames for it
        // before reading the message and the stamina it reports.
        Assert.True(Engine.runUntil(() => AppGlobal.UM.dialogisOK.gameObject.activeSelf, 20));
        Assert.Equal("吃饱了，体力+20", AppGlobal.UM.dialogisOK.msgTxt.text);
        Assert.Equal("50", AppGlobal.UM.TiLi);
        // the egg: its view, then a hatched creature
        hd.leftParent.GetChild(4).GetComponent<Button>().onClick.Invoke();
        // Picking the egg swaps the right side: the egg view shows and the lunch view hides.
        Assert.True(hd.aggUI.gameObject.activeSelf);
        Assert.False(hd.rightLunchUI.gameObject.activeSelf);
        hd.fuHuaEggClick();
        // awaitMessage is given the expected text and returns what appeared; the hatched creature
        // is then found in userMonsters under key 603.
        Assert.Equal("孵化成功", Play.awaitMessage("孵化成功"));
        Assert.Equal("小水妖", UserInfoJH.userMonsters["603"].name);
        // no free lunch left today
        Play.setAnswer("FuLi/getFoodInfo", "{\"canEat\":\"0\"}");
        // Clicking the lunch tab requests food info again; two frames let the canEat 0 reply
        // relabel the button.
        hd.leftParent.GetChild(0).GetComponent<Button>().onClick.Invoke();
        Engine.frames(2);
        Assert.Equal("已经领取", hd.rightLunchUI.FindChild("GetLunch").GetComponentInChildren<Text>().text);
    }

    [Fact]
    public void aWishRunsItsCountdownRefreshesForDiamondsAndIsClaimed()
    {
        HuoDongCtrl hd = eventsPanel();
        hd.leftParent.GetChild(1).GetComponent<Button>().onClick.Invoke();
        // Two frames let the wish request go out and its reply fill GetWishUI.
        Engine.frames(2);
        Transform ui = hd.rightWishUI.FindChild("GetWishUI");
        Assert.Equal("领取愿望倒计时01时30分", text(ui, "OutTime").text);
        Assert.Equal("刷新愿望", text(ui, "WishButton").text);
        // While a wish is running its button refreshes instead, and first asks for confirmation
        // with the 10-diamond cost.
        ui.FindChild("WishButton").GetComponent<Button>().onClick.Invoke();
        Assert.Equal("正在许愿中,刷新许愿需要10钻石!", AppGlobal.UM.dialogisOK.msgTxt.text);
        // Confirming charges the diamonds, leaving 90, and the refreshed wish restarts its
        // countdown at 24 hours.
        AppGlobal.UM.dialogisOK.okBt.onClick.Invoke();
        Engine.frames(2);
        Assert.Equal("90", AppGlobal.UM.zuanShi.text);
        Assert.Equal("领取愿望倒计时24时00分", text(ui, "OutTime").text);
        // claimed, the view is asked again
        int asked = Play.server.requestsFor("FuLi/getWishInfo").Count;
        // Claiming lists the reward in the item dialog and fetches wish info once more, hence
        // asked + 1.
        ui.FindChild("GetWishButton").GetComponent<Button>().onClick.Invoke();
        Engine.frames(2);
        Assert.Equal("体力药水", AppGlobal.UM.wuPinJLDig.wpParent.GetChild(1).FindChild("name").GetComponent<Text>().text);
        Assert.Equal(asked + 1, Play.server.requestsFor("FuLi/getWishInfo").Count);
    }

    [Fact]
    public void aRechargeTierIsClaimedOnceReachedElseTheRechargeScreenOpens()
    {
        HuoDongCtrl hd = eventsPanel();
        hd.leftParent.GetChild(2).GetComponent<Button>().onClick.Invoke();
        Engine.frames(2);
        // The banner shows the total recharged; the first tier lies within it, so its button reads
        // claimable.
        Assert.Equal("当前充值:10元", text(hd.rightChargeUI, "Image/chongzhiTxt").text);
        Transform rows = hd.rightChargeUI.FindChild("content");
        Button first = rows.GetChild(0).FindChild("Button").GetComponent<Button>();
        Assert.Equal("可领取", first.GetComponentInChildren<Text>().text);
        // The claim sends that tier's hid, 1, then relabels the button as claimed and shows the
        // reward dialog.
        first.onClick.Invoke();
        Engine.frames(2);
        Assert.Equal("1", Play.sent("FuLi/getSumChongZhiJl", "hid"));
        Assert.Equal("已领取", first.GetComponentInChildren<Text>().text);
        Assert.Equal("体力药水", AppGlobal.UM.wuPinJLDig.wpParent.GetChild(1).FindChild("name").GetComponent<Text>().text);
        // 50 yuan not reached: the recharge screen instead
        rows.GetChild(1).FindChild("Button").GetComponent<Button>().onClick.Invoke();
        // An unreached tier sends no claim; it hides the events panel and shows the recharge
        // screen held by showFuli.
        Assert.False(hd.gameObject.activeSelf);
        Assert.True(hd.showFuli.CZJM.activeSelf);
    }

    [Fact]
    public void theExchangeShowsEveryRowAndBuysOne()
    {
        HuoDongCtrl hd = eventsPanel();
        hd.leftParent.GetChild(3).GetComponent<Button>().onClick.Invoke();
        Engine.frames(2);
        Transform ui = hd.rightExchangeUI;
        Assert.Equal("智慧药水", text(ui, "Item1/title").text);
        // Item1 is priced in gold, so its price icon carries the gold sprite.
        Assert.Equal(hd.showFuli.goldSp, ui.FindChild("Item1/diamond").GetComponent<Image>().overrideSprite);
        Assert.Equal("已经售完", text(ui, "Item3/diamondNum").text);
        // the last row w4 shows too
        Assert.Equal("火焰细胞", text(ui, "Item4/title").text);
        Assert.Equal("300", text(ui, "Item4/diamondNum").text);
        // The default purchase answer is saved as JSON so it can be put back after the refused
        // try.
        string bought = Play.answer("FuLi/fuli_duiHuan_gouMai").ToJson();
        Play.setAnswer("FuLi/fuli_duiHuan_gouMai", "{\"state\":\"0\",\"msg\":\"钻石不足\"}");
        ui.FindChild("Item2/Button").GetComponent<Button>().onClick.Invoke();
        Assert.Equal("钻石不足", Play.awaitMessage("钻石不足"));
        // A refused purchase shows only the server's msg, and Item2 keeps its price of 20.
        Assert.Equal("20", text(ui, "Item2/diamondNum").text);
        Play.setAnswer("FuLi/fuli_duiHuan_gouMai", bought);
        ui.FindChild("Item2/Button").GetComponent<Button>().onClick.Invoke();
        Engine.frames(2);
        // With the saved answer back, buying Item2 sends its id 2, marks it sold out and updates
        // the gold and diamond totals shown.
        Assert.Equal("2", Play.sent("FuLi/fuli_duiHuan_gouMai", "id"));
        Assert.Equal("已经售完", text(ui, "Item2/diamondNum").text);
        Assert.Equal("4900", text(ui, "Gold/Button/Text").text);
        Assert.Equal("100", AppGlobal.UM.zuanShi.text);
    }

    [Fact]
    public void dailyActivitySumsPointsOpensChestsAndGoesToATask()
    {
        Play.login();
        HuoYue hy = Play.open<HuoYue>();
        // Two frames cover the activity request and its reply.
        Engine.frames(2);
        Assert.Equal("今日活跃:20", hy.titleTxt.text);
        // An opened chest takes the sprite at the same index of opendedImgs; chest 0 already
        // counts as opened.
        Assert.Equal(hy.opendedImgs[0], hy.baoXiangs[0].image.overrideSprite);
        // unfinished tasks first, the last unfinished on top
        Assert.Equal("击败异域使者1次", text(hy.itemParent.GetChild(0), "title").text);
        Assert.Equal("2/5", text(hy.itemParent.GetChild(2), "jindu").text);
        // Finished tasks come after the unfinished ones, and their button is labelled done.
        Assert.Equal("已完成", hy.itemParent.GetChild(3).FindChild("bt").GetChild(0).GetComponent<Text>().text);
        string chest = Play.answer("Option2/getHuoYueBaoXiang").ToJson();
        Play.setAnswer("Option2/getHuoYueBaoXiang", "{\"state\":\"0\",\"msg\":\"活跃度不足\"}");
        // getHuoYueJl is tried first against a refusal, which must show only as a message, and
        // then against the saved answer.
        hy.getHuoYueJl();
        Assert.Equal("活跃度不足", Play.awaitMessage("活跃度不足"));
        Play.setAnswer("Option2/getHuoYueBaoXiang", chest);
        hy.getHuoYueJl();
        Engine.frames(2);
        // The successful claim opens the next chest, index 1, and puts one item 10061 in the bag.
        Assert.Equal(hy.opendedImgs[1], hy.baoXiangs[1].image.overrideSprite);
        Assert.Equal(1, UserInfoJH.userWupinList["10061"].count);
        // An unfinished task's button either explains the task with a message, as row 0 does, or
        // leaves for its screen, as row 2 does by hiding this panel and showing DaTi.
        hy.itemParent.GetChild(0).FindChild("bt").GetComponent<Button>().onClick.Invoke();
        Assert.Equal("每个整点会在随机地图刷新异域使者,击败他们即可获得奖励！", Play.message());
        hy.itemParent.GetChild(2).FindChild("bt").GetComponent<Button>().onClick.Invoke();
        Assert.False(hy.gameObject.activeSelf);
        Assert.True(Play.find<DaTi>().gameObject.activeInHierarchy);
    }

    [Fact]
    public void achievementsListClaimableFirstAndAClaimAddsTheItem()
    {
        Play.login();
        ChengJiu cj = Play.open<ChengJiu>();
        Engine.frames(2);
        // The total of achievement points is shown first, at 30 here.
        Assert.Equal("总成就点：30", cj.cvalTxt.text);
        Transform first = cj.itemParent.GetChild(0);
        Assert.Equal("初来乍到", text(first, "name").text);
        // An achieved time follows a label and a newline; row 2 has no time, so its dc text is
        // empty.
        Assert.Equal("达成时间\n2017-01-01 10:00:00", text(first, "dc").text);
        Assert.Equal("×5", first.FindChild("wp").GetComponentInChildren<Text>().text);
        // Row 1 cannot be claimed, so its button is hidden.
        Assert.False(cj.itemParent.GetChild(1).FindChild("bt").gameObject.activeSelf);
        Assert.Equal("", text(cj.itemParent.GetChild(2), "dc").text);
        // Claiming sends the achievement id and adds its reward, bringing item 10001 to 10; the
        // row then loses its button.
        first.FindChild("bt").GetComponent<Button>().onClick.Invoke();
        Assert.Equal("领取成功", Play.awaitMessage("领取成功"));
        Assert.Equal("1", Play.sent("UserInfo/lingQuChengJiu", "id"));
        Assert.Equal(10, UserInfoJH.userWupinList["10001"].count);
        Assert.False(first.FindChild("bt").gameObject.activeSelf);
        // The same Transform now sits at index 2, so the claimed row is moved within the list
        // rather than rebuilt.
        Assert.Equal(first, cj.itemParent.GetChild(2));
        // claimed elsewhere meanwhile: the panel reopened, the claim refused
        Play.setAnswer("UserInfo/lingQuChengJiu", "{\"state\":\"0\",\"msg\":\"已经领取过了\"}");
        // After the panel is switched off and on and given two frames, row 0 offers a claim again,
        // and the server's refusal must leave the count at 10.
        cj.gameObject.SetActive(false);
        cj.gameObject.SetActive(true);
        Engine.frames(2);
        cj.itemParent.GetChild(0).FindChild("bt").GetComponent<Button>().onClick.Invoke();
        Assert.Equal("已经领取过了", Play.awaitMessage("已经领取过了"));
        Assert.Equal(10, UserInfoJH.userWupinList["10001"].count);
    }

    [Fact]
    public void anAnswerCarryingNewAchievementsShowsThemOneByOne()
    {
        Play.login();
        // Submitting an avatar here only delivers a reply whose chengJiuJh array holds two new
        // achievements.
        Play.setAnswer("UserInfo/changeHead", "{\"msg\":\"ok\",\"chengJiuJh\":[{\"name\":\"换装\",\"addCj\":\"5\",\"des\":\"换一次头像\"},{\"name\":\"新面孔\",\"addCj\":\"10\",\"des\":\"换两次头像\"}]}");
        ChangeHead ch = Play.open<ChangeHead>();
        // headSelect picks head 2 directly so that submit passes its selection check.
        ch.headSelect("2");
        ch.submit();
        ChengJiuDg dg = AppGlobal.UM.chengJiuDg;
        // The first entry shows within 10 frames, with the new-achievement image lit and its name
        // and points.
        Assert.True(Engine.runUntil(() => dg.gameObject.activeSelf, 10));
        Assert.True(AppGlobal.UM.newChengJiuImg.activeSelf);
        Assert.Equal("换装", dg.nameTxt.text);
        Assert.Equal("5", dg.cjValueTxt.text);
        // two seconds shown, half a second hidden, then the next
        Engine.frames(65);
        // 65 frames clear the two seconds and 20 more clear the half second, so a frame here
        // stands for about a thirtieth of a second.
        Assert.False(dg.gameObject.activeSelf);
        Engine.frames(20);
        Assert.Equal("新面孔", dg.nameTxt.text);
        Assert.True(dg.gameObject.activeSelf);
        // After the last entry the dialog closes and no further entry follows.
        Engine.frames(80);
        Assert.False(dg.gameObject.activeSelf);
    }

    [Fact]
    public void talentsShowLevelBonusAndCostAndLevelUp()
    {
        Play.login();
        TalentSystem ts = Play.open<TalentSystem>();
        Engine.frames(2);
        ItemModel item = ts.itemParent.GetChild(0).GetComponent<ItemModel>();
        // Row 0 is at level 2 with +40 life and a cost of 1503; level 3 shows +60, which fits 20
        // per level.
        Assert.Equal("Lv2", item.lvTxt.text);
        Assert.Equal("生命+40", item.desTxt.text);
        Assert.Equal("所需元宝:1503", item.expText.text);
        // upLv sends the row index as index, not a talent id.
        ts.upLv(0);
        Assert.Equal("提升成功", Play.awaitMessage("提升成功"));
        Assert.Equal("0", Play.sent("UserInfo/upTianFu", "index"));
        // Afterwards gold reads 4000, and the same row updates in place to the next level's bonus
        // and cost.
        Assert.Equal("4000", AppGlobal.UM.jinBi.text);
        Assert.Equal("生命+60", item.desTxt.text);
        Assert.Equal("所需元宝:2009", item.expText.text);
        // A refused raise keeps the level 3 that the first raise reached.
        Play.setAnswer("UserInfo/upTianFu", "{\"state\":\"0\",\"msg\":\"金币不足\"}");
        ts.upLv(0);
        Assert.Equal("金币不足", Play.awaitMessage("金币不足"));
        Assert.Equal("Lv3", item.lvTxt.text);
    }

    [Fact]
    public void theProfileShowsThePlayerAndTheirMastery()
    {
        Play.login();
        UserScript us = Play.open<UserScript>();
        // Mastery texts are keyed by race and shown as current/needed, next to each race's level.
        Assert.Equal("300/488", us.shulianduLits["longzu"].text);
        Assert.Equal("Lv2", us.levelLits["longzu"].text);
        Assert.Equal("120/188", us.shulianduLits["juyan"].text);
        // Nickname, gold, VIP level and head sprite all mirror the player's own data.
        Assert.Equal(AppGlobal.UM.nickName.text, us.nickName.text);
        Assert.Equal("5000", us.gold.text);
        Assert.Equal("VIP1", us.vip.text);
        Assert.Equal("1", us.headImg.sprite.name);
    }

    [Fact]
    public void theAvatarIsPickedFromOwnCreaturesAndSaved()
    {
        Play.login();
        ChangeHead ch = Play.open<ChangeHead>();
        // The head list has one entry per creature the player owns, two here.
        Assert.Equal(2, ch.headList.childCount);
        ch.submit();
        // Submitting before picking a head is refused with a prompt.
        Assert.Equal("请选择要更换的头像", Play.message());
        // Picking the second entry previews head 2; saving sends that creature's id 502 as
        // userMid, while HeadId becomes 2.
        ch.headList.GetChild(1).GetComponent<Button>().onClick.Invoke();
        Assert.Equal("2", ch.userHead.overrideSprite.name);
        ch.submit();
        Assert.Equal("更换头像成功", Play.awaitMessage("更换头像成功"));
        Assert.Equal("502", Play.sent("UserInfo/changeHead", "userMid"));
        Assert.Equal("2", AppGlobal.UM.HeadId);
    }

    [Fact]
    public void renamingChecksTheNameThenSpendsTheCard()
    {
        Play.login();
        GaiMing gm = Play.open<GaiMing>();
        gm.newNickName.text = "阿";
        gm.submit();
        // A one-character name fails the length check.
        Assert.Equal("你的名字应该大于2个字符小于6位", Play.message());
        gm.newNickName.text = "客服小王";
        gm.submit();
        // A name holding a banned word is refused with that word named, and the Where confirms
        // that no rename request carried it.
        Assert.Equal("操作失败,含有违禁字:客服", Play.message());
        Assert.Empty(Play.server.requestsFor("UserInfo/updateNickName").Where(r => r.values["nickName"] == "客服小王"));
        // The trailing space is trimmed before sending; success spends rename card 10003, updates
        // the shown nickname and closes the panel.
        gm.newNickName.text = "岛主 ";
        gm.submit();
        Assert.Equal("改名成功", Play.awaitMessage("改名成功"));
        Assert.Equal("岛主", Play.sent("UserInfo/updateNickName", "nickName"));
        Assert.Equal("岛主", AppGlobal.UM.nickName.text);
        Assert.False(UserInfoJH.userWupinList.ContainsKey("10003"));
        Assert.False(gm.gameObject.activeSelf);
        // without a rename card the shop opens on its diamond page
        Play.setAnswer("UserInfo/updateNickName", "{\"state\":\"3\",\"msg\":\"没有改名卡\"}");
        // State 3 means no card: its msg is shown, the shop opens, and the shop list is requested
        // with type zuanshi.
        gm.gameObject.SetActive(true);
        gm.submit();
        Assert.Equal("没有改名卡", Play.awaitMessage("没有改名卡"));
        Assert.True(Play.find<ShopManager>().gameObject.activeInHierarchy);
        Assert.Equal("zuanshi", Play.sent("Shop/getShopList", "type"));
    }

    [Fact]
    public void anotherPlayersCardOffersFriendshipUntilAdded()
    {
        Play.login();
        // SUI is the shared player-card panel; showUsInfo asks for the player given as suid.
        SeeUserInfo sui = AppGlobal.UM.SUI;
        string card = Play.answer("Chat/canUsInfo").ToJson();
        // A refused lookup shows its msg and leaves the panel hidden.
        Play.setAnswer("Chat/canUsInfo", "{\"state\":\"0\",\"msg\":\"玩家不存在\"}");
        sui.showUsInfo("1");
        Assert.Equal("玩家不存在", Play.awaitMessage("玩家不存在"));
        Assert.False(sui.gameObject.activeSelf);
        Play.setAnswer("Chat/canUsInfo", card);
        // A player who is found fills the card, and since they are not yet a friend the add button
        // shows.
        sui.showUsInfo("9002");
        Engine.frames(2);
        Assert.Equal("9002", Play.sent("Chat/canUsInfo", "suid"));
        Assert.Equal("岛民阿草", sui.nickNameTxt.text);
        Assert.Equal("部落:天使部落(勇者)", sui.buluoTxt.text);
        Assert.Equal("竞技场:36", sui.jinjichangTxt.text);
        Assert.True(sui.addFBt.activeSelf);
        // addFriend sends the nickname, stores the friend under their uid and adds a row to the
        // friends list, found through hasMsgListGms.
        sui.addFriend();
        Assert.Equal("已添加好友", Play.awaitMessage("已添加好友"));
        Assert.Equal("岛民阿草", Play.sent("Chat/addFirend", "nickName"));
        Assert.Equal("岛民阿草", UserInfoJH.friends["9002"].nickName);
        Assert.Equal("岛民阿草", Play.find<FirendsControls>().hasMsgListGms["9002"].transform.parent.GetComponent<CharItem>().nickName.text);
        // a friend's card offers no button
        sui.showUsInfo("9002");
        Engine.frames(2);
        // Once the player is a friend, the add button stays hidden.
        Assert.False(sui.addFBt.activeSelf);
    }

    [Fact]
    public void theLeaderboardNeedsLevelTenAndShowsEachBoard()
    {
        Play.login();
        OpenTools ot = Play.open<OpenTools>();
        // The gate reads the text of AppGlobal.UM.level, so setting it to 9 and then 10 checks
        // both sides of the limit.
        AppGlobal.UM.level.text = "9";
        ot.openPaiHang();
        Assert.Equal("食物链达到10，才可以查看排行数据", Play.message());
        Assert.False(ot.paihangGm.activeSelf);
        AppGlobal.UM.level.text = "10";
        ot.openPaiHang();
        // The default board is shiwulian, and of rows 0 to 19 only the 3 filled with data stay
        // active.
        Engine.frames(2);
        PaiHangBang ph = ot.paihangGm.GetComponent<PaiHangBang>();
        Assert.Equal("食物链", ph.titleTxt.text);
        Assert.Equal("shiwulian", Play.sent("Option/getPaiHangData", "type"));
        Assert.Equal("岛民阿花", text(ph.itemParent.GetChild(0), "val2").text);
        Assert.Equal("99.5", text(ph.itemParent.GetChild(0), "val3").text);
        Assert.Equal(3, Enumerable.Range(0, 20).Count(i => ph.itemParent.GetChild(i).gameObject.activeSelf));
        // init switches boards, relabelling the headers and requesting the data again.
        ph.init("buluo");
        Engine.frames(2);
        Assert.Equal("部落名", ph.t2.text);
        Assert.Equal("99", text(ph.itemParent.GetChild(0), "val3").text);
        // a row without a third value shows a dash
        Play.setAnswer("Option/getPaiHangData", "{\"data\":[{\"val1\":\"28\",\"val2\":\"岛民阿花\"}]}");
        ph.init("shengwu");
        Engine.frames(2);
        Assert.Equal("-", text(ph.itemParent.GetChild(0), "val3").text);
    }

    [Fact]
    public void rankedTiersClimbFiveDivisionsThenKingCountsOn()
    {
        Play.login();
        // val1 values 31, 29, 12 and 0 give the tiers checked below; they fit five divisions per
        // tier from 0: 12 is tier 12/5 = 2, the third, division 12 % 5 + 1 = 3, and from 25 the
        // king number is val1 − 24, so 29 gives 5 and 31 gives 7.
        Play.setAnswer("Option/getPaiHangData", "{\"data\":[{\"val1\":\"31\",\"val2\":\"a\",\"val3\":null},{\"val1\":\"29\",\"val2\":\"b\",\"val3\":null},{\"val1\":\"12\",\"val2\":\"c\",\"val3\":null},{\"val1\":\"0\",\"val2\":\"d\",\"val3\":null}]}");
        PaiHangBang ph = Play.open<PaiHangBang>();
        ph.init("paiwei");
        Engine.frames(2);
        Assert.Equal("段位", ph.t1.text);
        string[] tiers = Enumerable.Range(0, 4).Select(i => text(ph.itemParent.GetChild(i), "val1").text).ToArray();
        Assert.Equal(new[] { "王者7", "王者5", "黄金3", "青铜1" }, tiers);
        // A null val3 shows a dash, just as a missing one does.
        Assert.Equal("-", text(ph.itemParent.GetChild(0), "val3").text);
    }

    // the chat lines shown, by their text
    static CharItem line(ChatGetMessage cm, string content)
    {
        // Includes inactive lines and returns null when none matches, which lets the waits below
        // poll for a line until it appears.
        return cm.content.GetComponentsInChildren<CharItem>(true).FirstOrDefault(c => c.content.text == content);
    }

    // the world chat window, its lines from the scene's own and others' templates
    static ChatWindowControl chat()
    {
        return Play.open<ChatWindowControl>();
    }

    [Fact]
    public void worldChatPollsWhileOpenAndSendsFromLevelTen()
    {
        Play.login();
        ChatWindowControl cw = chat();
        ChatGetMessage cm = cw.CM;
        Engine.frames(2);
        CharItem hello = line(cm, "大家好");
        // Other players' lines are cloned from the other template and the player's own lines from
        // me, as the clone names show.
        Assert.Equal("other(Clone)", hello.name);
        Assert.Equal("岛民阿花:", hello.nickName.text);
        Assert.Equal("食物链:12", hello.level.text);
        Assert.Equal("VIP2", line(cm, "有人一起打千层塔吗").vipTxt.text);
        // the speaker's head opens their card
        hello.head.GetComponent<Button>().onClick.Invoke();
        Engine.frames(2);
        // Tapping the speaker's head requests their card with uid 9001.
        Assert.Equal("9001", Play.sent("Chat/canUsInfo", "suid"));
        // Sending is gated on level 10 read from the shown level text, and whitespace-only input
        // is refused.
        AppGlobal.UM.level.text = "9";
        cm.contxt.text = "你好";
        cm.sendMessageJH();
        Assert.Equal("食物链达到10级才可以发言噢！", Play.message());
        AppGlobal.UM.level.text = "10";
        cm.contxt.text = "  ";
        cm.sendMessageJH();
        Assert.Equal("请输入聊天内容", Play.message());
        // the separator of shared creatures is blanked out
        cm.contxt.text = "一起¤打塔";
        cm.sendMessageJH();
        // Sending clears the input at once.
        Assert.Equal("", cm.contxt.text);
        // the next poll, two seconds after the last reply, brings it back as the player's own
        Assert.True(Engine.runUntil(() => line(cm, "一起 打塔") != null, 100));
        Assert.Equal("me(Clone)", line(cm, "一起 打塔").name);
        Assert.Equal(AppGlobal.UM.nickName.text + ":", line(cm, "一起 打塔").nickName.text);
        // Closing the window stops polling: 100 frames let any poll already under way finish, and
        // the next 200 frames must add none.
        cw.gameObject.SetActive(false);
        Engine.frames(100);
        int polls = Play.server.requestsFor("Chat/getMessage").Count;
        Engine.frames(200);
        Assert.Equal(polls, Play.server.requestsFor("Chat/getMessage").Count);
    }

    [Fact]
    public void aSharedCreatureIsSentByIdAndItsLineOpensIt()
    {
        Play.login();
        ChatWindowControl cw = chat();
        ChatSelectMos sel = Play.open<ChatSelectMos>();
        // The picker lists the player's two creatures with the first one shown; picking the second
        // shows its race.
        Assert.Equal(2, sel.moitemParent.childCount);
        Assert.Equal("小火龙", sel.nameJh.text);
        sel.moitemParent.GetChild(1).GetComponent<Button>().onClick.Invoke();
        Assert.Equal("种族:巨岩", sel.zhongzu.text);
        // sendMsg closes the picker and sends the creature as ¤id¤name, here id 502.
        sel.sendMsg();
        Engine.frames(2);
        Assert.False(sel.gameObject.activeSelf);
        Assert.Equal("¤502¤岩石怪", Play.sent("Chat/sendMessage", "content"));
        // When read back, such a line shows the name in colour, and its button requests that
        // creature by umid 502.
        Assert.True(Engine.runUntil(() => line(cw.CM, "<color=#2800FFFF>岩石怪</color>") != null, 100));
        line(cw.CM, "<color=#2800FFFF>岩石怪</color>").btn.onClick.Invoke();
        Engine.frames(2);
        Assert.Equal("502", Play.sent("Monster/getSingerMonsterInfo", "umid"));
    }

    // the main window after its first message poll, the next poll answering these lines
    static HttpGetMsg polled(string msgs)
    {
        Play.login();
        HttpGetMsg hgm = Play.find<HttpGetMsg>();
        // sysMessages filling up marks the first poll as done; the edited answer then feeds the
        // later polls.
        Assert.True(Engine.runUntil(() => hgm.sysMessages.Count > 0, 100));
        JsonData next = Play.answer("Chat/getFirendMessage");
        // Only msgs is replaced, so the rest of the default answer stays as it was.
        next["msgs"] = JsonMapper.ToObject(msgs);
        Play.setAnswer("Chat/getFirendMessage", next.ToJson());
        return hgm;
    }

    [Fact]
    public void aFriendsLineShowsInTheirOpenChatWhileSystemLinesWaitBehindAMarker()
    {
        HttpGetMsg hgm = polled("[{\"id\":\"100\",\"jhType\":\"friend\",\"uid\":\"9001\",\"nickName\":\"岛民阿花\",\"content\":\"在吗\",\"headGid\":\"3\",\"level\":\"12\",\"vipLevel\":\"0\",\"createTime\":\"\"},"
            + "{\"id\":\"101\",\"jhType\":\"sys\",\"isNotify\":\"0\",\"msg\":\"维护补偿\",\"waitTime\":\"0\",\"createTime\":\"\",\"wpInfo\":\"\"}]");
        FirendsControls fc = Play.open<FirendsControls>();
        // The friend row is reached through its marker in hasMsgListGms, whose parent holds the
        // CharItem; the marker is showing before the row is opened.
        CharItem friend = fc.hasMsgListGms["9001"].transform.parent.GetComponent<CharItem>();
        Assert.Equal("岛民阿花", friend.nickName.text);
        Assert.True(fc.hasMsgListGms["9001"].gameObject.activeSelf);
        // Opening the chat puts the friend in the title, hides their marker and removes them from
        // msgNewList.
        friend.btn.onClick.Invoke();
        Engine.frame();
        Assert.Equal("岛民阿花", fc.titleTxt.text);
        Assert.False(fc.hasMsgListGms["9001"].gameObject.activeSelf);
        Assert.False(hgm.msgNewList.ContainsKey("9001"));
        System.Func<string[]> lines = () => fc.msgContent.GetComponentsInChildren<CharItem>(true).Select(c => c.content.text).ToArray();
        // At first only the kept line shows; the new one arrives with a later poll within 400
        // frames and is also kept in oldMsg.
        Assert.Equal(new[] { "你好呀，一起玩吧" }, lines());
        Assert.True(Engine.runUntil(() => lines().Length == 2, 400));
        Assert.Equal("在吗", lines()[1]);
        Assert.Equal("岛民阿花:", fc.msgContent.GetChild(1).GetComponent<CharItem>().nickName.text);
        Assert.Equal(2, fc.oldMsg["9001"].Count);
        // A system line does not go to the friend's chat: it lights sysTishi and is appended to
        // sysMessages, whose entry starts with the msg.
        Assert.True(fc.sysTishi.gameObject.activeSelf);
        Assert.Equal("维护补偿", hgm.sysMessages.Last()[0]);
    }

    // the lines of the open chat
    static CharItem[] lines(FirendsControls fc) { return fc.msgContent.GetComponentsInChildren<CharItem>(true); }

    [Fact]
    public void aSystemMessageCarryingItemsIsClaimedOnce()
    {
        Play.login();
        FirendsControls fc = Play.open<FirendsControls>();
        // Waits for the first poll to deliver the system messages the window lists.
        Assert.True(Engine.runUntil(() => fc.HGM.sysMessages.Count > 0, 100));
        // A message without items has its claim button hidden.
        Assert.False(lines(fc).Single(c => c.content.text == "你获得了新手礼包").btn.gameObject.activeSelf);
        // Claiming sends the message id 4, shows the reward dialog and adds the item, bringing
        // 10005 to 4.
        lines(fc).Single(c => c.content.text == "停服维护补偿，请领取").btn.onClick.Invoke();
        WPJiangLi jl = AppGlobal.UM.wuPinJLDig;
        Assert.True(Engine.runUntil(() => jl.gameObject.activeSelf, 100));
        Assert.Equal("4", Play.sent("Chat/getMsgWp", "id"));
        Assert.Equal("体力药水", jl.wpParent.GetChild(0).FindChild("name").GetComponent<Text>().text);
        Assert.Equal(4, UserInfoJH.userWupinList["10005"].count);
        Engine.frame();
        // A frame later the line's button is hidden, and a direct second claim is refused by the
        // server.
        Assert.False(lines(fc).Single(c => c.content.text == "停服维护补偿，请领取").btn.gameObject.activeSelf);
        fc.getMsgWp("4");
        Assert.Equal("已经领取过了", Play.awaitMessage("已经领取过了"));
    }

    [Fact]
    public void aLineToAFriendIsSentShownAsOwnAndKept()
    {
        Play.login();
        FirendsControls fc = Play.open<FirendsControls>();
        fc.hasMsgListGms["9001"].transform.parent.GetComponent<CharItem>().btn.onClick.Invoke();
        fc.contxt.text = "  ";
        // Whitespace-only text is refused.
        fc.sendFirendMsg();
        Assert.Equal("请输入聊天内容", Play.message());
        fc.contxt.text = "明天一起打塔";
        fc.sendFirendMsg();
        Engine.frames(2);
        // The line goes out with the friend's uid as fuid, and the input is cleared.
        Assert.Equal("9001", Play.sent("Chat/sendFirendMsg", "fuid"));
        Assert.Equal("明天一起打塔", Play.sent("Chat/sendFirendMsg", "content"));
        Assert.Equal("", fc.contxt.text);
        // shown as the player's own, and there again when the chat is reopened
        fc.openSysMsg();
        fc.openFirendMsg("9001");
        Engine.frame();
        // The last line, cloned from msgItemMe, is the sent line under the player's own nickname.
        CharItem me = lines(fc).Last();
        Assert.Equal(fc.msgItemMe.name + "(Clone)", me.name);
        Assert.Equal(AppGlobal.UM.nickName.text + ":", me.nickName.text);
        Assert.Equal("明天一起打塔", me.content.text);
    }

    [Fact]
    public void noticesScrollOneAfterAnotherThenTheTickerHides()
    {
        // Both entries are notices with isNotify 1; the second one has waitTime 3.
        HttpGetMsg hgm = polled("[{\"id\":\"100\",\"jhType\":\"sys\",\"isNotify\":\"1\",\"msg\":\"甲\",\"waitTime\":\"0\",\"createTime\":\"\",\"wpInfo\":\"\"},"
            + "{\"id\":\"101\",\"jhType\":\"sys\",\"isNotify\":\"1\",\"msg\":\"乙\",\"waitTime\":\"3\",\"createTime\":\"\",\"wpInfo\":\"\"}]");
        JHnotify jf = hgm.JF;
        // The first notice shows within 400 frames.
        Assert.True(Engine.runUntil(() => jf.notIfyTxt.text == "甲", 400));
        // each shows ten seconds
        Engine.frames(290);
        Assert.Equal("甲", jf.notIfyTxt.text);
        // Between 290 and 310 frames the ticker moves on to the second notice, and 310 frames
        // after that it has hidden itself.
        Engine.frames(20);
        Assert.Equal("乙", jf.notIfyTxt.text);
        Assert.True(jf.gameObject.activeSelf);
        Engine.frames(310);
        Assert.False(jf.gameObject.activeSelf);
    }
}
