/*
 * Runs the shop, market, backpack, VIP, recharge, gift, cd-key and settings jobs through their
 * panels' handlers after Play.login. Each test checks the messages shown, the fields sent on each
 * route, and the gold, diamonds, items and creatures kept in AppGlobal.UM and UserInfoJH.
 * Play.sentAll gives every request on a route, and Last() picks the one just made. The static
 * helpers find a backpack cell by item id, add an item built from the login's first item, open the
 * backpack and give its cells two frames to fill, and tap a cell.
 */
using System.Linq;
using LitJson;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The economy jobs (shop, market, backpack, recharge, gifts, settings), each from its button.
public class EconomyTests
{
    [Fact]
    public void theShopListsItemsAndSellsThemForGold()
    {
        Play.login();
        ShopManager sm = Play.find<ShopManager>();
        sm.showShop(false);
        // The gold shop's list fills with four rows once its answer arrives.
        Assert.True(Engine.runUntil(() => sm.itemContent.childCount == 4, 100));
        ShopItemData water = Play.row(sm.itemContent, 1).GetComponent<ShopItemData>();
        Assert.Equal("体力药水", water.nameTxt.text);
        // gold items sell back for 90%
        Assert.Equal("180", water.maichu.text);
        Assert.Equal("5%", water.zhangfu.text);
        Play.row(sm.itemContent, 0).GetComponent<ShopItemData>().bt.onClick.Invoke();
        Assert.Equal("智慧药水", sm.itName.text);
        Assert.True(sm.infoPage.activeSelf);
        // A count of 101 is refused, and the box is reset to 1.
        sm.wpCountTxt.text = "101";
        sm.goumai();
        Assert.Equal("数量错误，应该在1-100", Play.message());
        Assert.Equal("1", sm.wpCountTxt.text);
        // Buying 3 adds them to the 3 already held, making 6.
        sm.wpCountTxt.text = "3";
        sm.goumai();
        Assert.Equal("购买成功", Play.awaitMessage("购买成功"));
        var sent = Play.sentAll("Shop/gouMaiForJinBi").Last();
        Assert.Equal("1", sent.values["id"]);
        Assert.Equal("3", sent.values["gmCount"]);
        Assert.Equal("4900", AppGlobal.UM.jinBi.text);
        Assert.Equal(6, UserInfoJH.userWupinList["10001"].count);
        // the row takes the new price
        ShopItemData wise = Play.row(sm.itemContent, 0).GetComponent<ShopItemData>();
        // After the purchase the row shows the answer's new price 101; the sell price, 90% of 101,
        // is 90.9 and is shown cut down to 90.
        Assert.Equal("101", wise.goumai.text);
        Assert.Equal("90", wise.maichu.text);
        Assert.Equal("1%", wise.zhangfu.text);
    }

    [Fact]
    public void theDiamondShopSellsForDiamondsAndAFailedPurchaseOpensRecharge()
    {
        Play.login();
        ShopManager sm = Play.find<ShopManager>();
        sm.showShop(true);
        Assert.True(Engine.runUntil(() => sm.itemContent.childCount == 4, 100));
        // The diamond shop shows the diamond icon beside the prices.
        Assert.True(sm.isZuanShiIcon.activeSelf);
        Assert.Equal("10", Play.row(sm.itemContent, 0).GetComponent<ShopItemData>().goumai.text);
        // a gene lists the skills it carries
        Play.row(sm.itemContent, 3).GetComponent<ShopItemData>().bt.onClick.Invoke();
        Assert.EndsWith("附带技能:</color><color=#00AAFFFF>\n【火球术】</color>", sm.itDesc.text);
        // Buying the gene takes 10 diamonds, 100 down to 90.
        sm.goumai();
        Assert.True(Engine.runUntil(() => AppGlobal.UM.zuanShi.text == "90", 100));
        Assert.Equal("201", Play.sent("Shop/gouMaiForZuanShi", "id"));
        // A refused diamond purchase closes the shop and opens recharge.
        Play.setAnswer("Shop/gouMaiForZuanShi", "{\"state\":\"0\",\"msg\":\"钻石不足\"}");
        sm.goumai();
        Assert.Equal("钻石不足", Play.awaitMessage("钻石不足"));
        Assert.False(sm.gameObject.activeSelf);
        Assert.True(sm.chongZhiGm.activeSelf);
    }

    [Fact]
    public void aCreatureOnTheMarketIsShownThenBought()
    {
        Play.login();
        SelectMonsterInfo smi = Play.open<SelectMonsterInfo>();
        ShopManager sm = Play.open<ShopManager>();
        Engine.frame();
        // Buying before a creature is chosen is refused once ok is pressed.
        sm.goumaiMon();
        AppGlobal.UM.dialogisOK.okClick();
        Assert.Equal("操作错误", Play.message());
        // The market list fills with two rows.
        sm.monsterClick(0);
        Assert.True(Engine.runUntil(() => sm.itemContent.childCount == 2, 100));
        ShopItemData wolf = Play.row(sm.itemContent, 0).GetComponent<ShopItemData>();
        Assert.Equal("疾风狼(8)", wolf.nameTxt.text);
        // A market row shows name(level), the seller in the sell column and the grade in the
        // change column.
        Assert.Equal("岛民阿花", wolf.maichu.text);
        Assert.Equal("A", wolf.zhangfu.text);
        wolf.bt.onClick.Invoke();
        // Tapping a row shows its price and asks for the creature's details by its id, 701.
        Assert.Equal("50", sm.moInfoZuanshiTxt.text);
        Assert.True(Engine.runUntil(() => smi.nameJh.text == "疾风狼", 100));
        Assert.Equal("701", Play.sent("Monster/getSingerMonsterInfo", "umid"));
        Assert.Equal("种族:兽族", smi.zhongzu.text);
        Assert.Equal("性格:勇敢", smi.xinggeTxt.text);
        Assert.Equal("3", smi.sksParent.GetChild(0).GetComponent<PKCanMoInfoDown>().skid);
        // After the confirm question, ok sends the purchase.
        sm.goumaiMon();
        Assert.Equal("确定购买该生物?", AppGlobal.UM.dialogisOK.msgTxt.text);
        AppGlobal.UM.dialogisOK.okClick();
        Assert.True(Engine.runUntil(() => UserInfoJH.userMonsters.ContainsKey("601"), 100));
        Assert.Equal("701", Play.sent("Shop/gouMaiMons", "userMid"));
        // The purchase takes 50 diamonds, 100 down to 50, adds creature 601 and closes the info
        // view.
        Assert.Equal("50", AppGlobal.UM.zuanShi.text);
        Assert.False(smi.mInfo.activeSelf);
        // after a short page the next is the first again; after a full one, the second
        JsonData list = Play.answer("Shop/getShopMonList");
        for (int i = 0; i < 18; i++) list["data"].Add(list["data"][0]);
        Play.setAnswer("Shop/getShopMonList", list.ToJson());
        // Twenty rows are a full page; this nextPage, coming after the short two-row page, asks
        // for page 0.
        sm.nextPage();
        Assert.True(Engine.runUntil(() => sm.itemContent.childCount == 20, 100));
        Assert.Equal("0", Play.sent("Shop/getShopMonList", "page"));
        // After a full page, nextPage asks for page 1.
        sm.nextPage();
        Engine.frame();
        Assert.Equal("1", Play.sent("Shop/getShopMonList", "page"));
    }

    [Fact]
    public void aCreatureIsPutUpForSaleWithinItsPriceBounds()
    {
        Play.login();
        ShopChuShouMon sc = Play.open<ShopChuShouMon>();
        // the first creature is picked: it is in the line-up
        Assert.Equal("上阵的怪物不能出售", Play.message());
        // Both creatures are listed, but the in-battle one was refused when it was picked on open.
        Assert.Equal(2, sc.monParent.childCount);
        sc.monParent.GetChild(1).GetComponent<Button>().onClick.Invoke();
        Assert.Equal("岩石怪", sc.nameTxt.text);
        // Prices outside 10 to 900000 are refused, and the box is set to the bound.
        sc.priceValueTxt.text = "5";
        sc.submit();
        Assert.Equal("价格至少为10钻石", Play.message());
        Assert.Equal("10", sc.priceValueTxt.text);
        sc.priceValueTxt.text = "900001";
        sc.submit();
        Assert.Equal("价格最多为900000钻石", Play.message());
        Assert.Equal("900000", sc.priceValueTxt.text);
        // The price is sent trimmed, as 300.
        sc.priceValueTxt.text = " 300 ";
        sc.submit();
        Assert.Equal("上架成功", Play.awaitMessage("上架成功"));
        var sent = Play.sentAll("Shop/chuShouMons").Last();
        Assert.Equal("502", sent.values["userMid"]);
        Assert.Equal("300", sent.values["pic"]);
        // The sold creature leaves, and the panel closes.
        Assert.False(UserInfoJH.userMonsters.ContainsKey("502"));
        Assert.False(sc.gameObject.activeSelf);
    }

    /// <summary>
    /// Returns the index of the first cell showing that item, or -1 when no cell shows it.
    /// </summary>
    static int cell(Backpacks bk, string uwpId)
    {
        for (int i = 0; i < bk.backPackParent.childCount; i++)
            if (bk.backPackParent.GetChild(i).GetComponent<WuPinGmselect>().usWpId == uwpId) return i;
        return -1;
    }

    // a player's item with another id and type
    static void addItem(string uwpId, string wpId, string type = "道具", string level = "1")
    {
        // The login answer's first item is edited in place and then added.
        JsonData it = Play.answer("Command/login")["userWupin"][0];
        it["uwpid"] = uwpId; it["wupinId"] = wpId; it["zname"] = type; it["wpLevel"] = level;
        JHDataTools.addUserWuPin(it);
    }

    static Backpacks openBackpack()
    {
        Backpacks bk = Play.open<Backpacks>();
        // Two frames let the backpack fill its cells.
        Engine.frames(2);
        return bk;
    }

    static void press(Backpacks bk, string uwpId)
    {
        bk.backPackParent.GetChild(cell(bk, uwpId)).GetComponent<Button>().onClick.Invoke();
    }

    [Fact]
    public void theBackpackListsItemsAndUsesAStaminaPotion()
    {
        Play.login();
        Backpacks bk = openBackpack();
        // The first cell of the items tab is 10001, with 5 of it.
        WuPinGmselect first = bk.backPackParent.GetChild(0).GetComponent<WuPinGmselect>();
        Assert.Equal("10001", first.usWpId);
        Assert.Equal("5", first.wpNum.text);
        // Five of the 64 cells hold an item, and the rest have no usWpId.
        Assert.Equal(5, Enumerable.Range(0, 64).Count(i => bk.backPackParent.GetChild(i).GetComponent<WuPinGmselect>().usWpId != null));
        // Switching to the equipment tab refills the same cells, so cell 0 now shows the armour
        // 10002.
        bk.openZhuangbei();
        Assert.Equal("10002", first.usWpId);
        Assert.Equal("装备", bk.desTxtbt.text);
        bk.openDaoju();
        // The stamina potion's dialog shows its buy price of 200.
        press(bk, "10005");
        Assert.True(bk.desDialog.activeSelf);
        Assert.Equal("体力药水", bk.desName.text);
        Assert.Equal("购价:200", bk.desGod.text);
        bk.dialogOkClick();
        Assert.Equal("使用成功", Play.awaitMessage("使用成功"));
        Assert.Equal("10005", Play.sent("Shop/useWuPin", "uwpId"));
        // Using it sets stamina to 40 and leaves 1 of the 2 potions.
        Assert.Equal("40", AppGlobal.UM.TiLi);
        Assert.Equal(1, UserInfoJH.userWupinList["10005"].count);
    }

    [Fact]
    public void eachAnswerOfUsingAnItemUpdatesItsOwnPart()
    {
        Play.login();
        Backpacks bk = openBackpack();
        JsonData gift = Play.answer("Option2/drawLiBao");
        JsonData mons = Play.answer("Command/login")["mos"];
        mons[0]["level"] = "6";
        // Each state updates its own part: 13 gold, 1006 diamonds, 14 proficiency, 1007 diamonds
        // and items, 1008 existing creatures, 2 a new creature, and 0 nothing.
        string[] answers =
        {
            "{\"state\":\"13\",\"rCount\":\"2\",\"jinbi\":\"5100\"}",
            "{\"state\":\"1006\",\"zuanshi\":\"120\"}",
            "{\"state\":\"14\",\"shulianArr\":{\"longzu\":\"500\"}}",
            "{\"state\":\"1007\",\"zuanshi\":\"80\",\"wpData\":" + gift["wpData"].ToJson() + "}",
            "{\"state\":\"1008\",\"newMos\":" + mons.ToJson() + "}",
            "{\"state\":\"2\",\"newMos\":" + gift["newMos"].ToJson() + "}",
            "{\"state\":\"0\",\"rCount\":\"1\"}",
        };
        foreach (string a in answers)
        {
            JsonData jd = JsonMapper.ToObject(a);
            // Each answer gets its own message, so each wait matches only its own step.
            jd["msg"] = "用了" + jd["state"];
            Play.setAnswer("Shop/useWuPin", jd.ToJson());
            // The same item is used each round; only the answer changes.
            press(bk, "10001");
            bk.dialogOkClick();
            Assert.Equal("用了" + jd["state"], Play.awaitMessage("用了" + jd["state"]));
        }
        Assert.Equal("5100", AppGlobal.UM.jinBi.text);
        Assert.Equal("80", AppGlobal.UM.zuanShi.text);
        Assert.Equal("500", UserInfoJH.ShuLianDus["longzu"].ToString());
        // The items from the gift's wpData give 5 of item 10021.
        Assert.Equal(5, UserInfoJH.userWupinList["10021"].count);
        // The 1008 answer carried 501 at level 6.
        Assert.Equal(6, UserInfoJH.userMonsters["501"].level);
        Assert.True(UserInfoJH.userMonsters.ContainsKey("602"));
        // only the answers that used it take it away
        Assert.Equal(3, UserInfoJH.userWupinList["10001"].count);
    }

    [Fact]
    public void itemsThatOpenAnotherPanelSendNothingButTheProficiencyChoice()
    {
        Play.login();
        // Items 2004 and 14 are added as 20001 and 20002 to reach the colour and proficiency
        // cases.
        addItem("20001", "2004");
        addItem("20002", "14");
        Backpacks bk = openBackpack();
        int used = Play.server.requestsFor("Shop/useWuPin").Count;
        // the rename card opens the rename panel, which uses the card itself
        press(bk, "10003");
        bk.dialogOkClick();
        Assert.True(bk.gaiMingGm.activeSelf);
        Assert.False(bk.gameObject.activeSelf);
        bk.gameObject.SetActive(true);
        Engine.frames(2);
        press(bk, "10004");
        bk.dialogOkClick();
        Assert.True(bk.createMoester.activeSelf);
        bk.gameObject.SetActive(true);
        Engine.frames(2);
        // The colour item only shows how to use it and opens the creature panel.
        press(bk, "20001");
        bk.dialogOkClick();
        Assert.Equal("该道具不能直接使用，请在生物面板点击生物模型，选择换个颜色", Play.message());
        Assert.True(bk.monsterDG.activeSelf);
        Engine.frames(2);
        // None of these three sent a use request.
        Assert.Equal(used, Play.server.requestsFor("Shop/useWuPin").Count);
        // the proficiency potion asks for a race, then uses it
        bk.gameObject.SetActive(true);
        Engine.frames(2);
        press(bk, "20002");
        // The proficiency potion first opens the race choice.
        bk.dialogOkClick();
        SelectShuLianDu sel = bk.selectShuLianGm;
        Assert.True(sel.gameObject.activeSelf);
        Assert.Equal("选择你需要增加熟练度的种族", sel.titleTxt.text);
        Play.setAnswer("Shop/useWuPin", "{\"state\":\"14\",\"msg\":\"熟练度增加\",\"rCount\":\"1\",\"shulianArr\":{\"juyan\":\"220\"}}");
        // The race picked, index 2, is sent as pm1 along with the item.
        sel.click(2);
        Assert.Equal("熟练度增加", Play.awaitMessage("熟练度增加"));
        var sent = Play.sentAll("Shop/useWuPin").Last();
        Assert.Equal("20002", sent.values["uwpId"]);
        // The answer's juyan proficiency, 220, is stored, and the potion count drops from 5 to 4.
        Assert.Equal("2", sent.values["pm1"]);
        Assert.Equal("220", UserInfoJH.ShuLianDus["juyan"].ToString());
        Assert.Equal(4, UserInfoJH.userWupinList["20002"].count);
    }

    [Fact]
    public void anItemIsSoldAndAPreciousOneAsksFirst()
    {
        Play.login();
        addItem("20003", "101", "装备", "4");
        Backpacks bk = openBackpack();
        press(bk, "10001");
        // An ordinary item sells at once.
        bk.chushou();
        Assert.Equal("出售成功", Play.awaitMessage("出售成功"));
        Assert.Equal("10001", Play.sent("Shop/chuShou", "id"));
        // Selling one adds 90 gold, 5000 to 5090.
        Assert.Equal("5090", AppGlobal.UM.jinBi.text);
        Assert.Equal(4, UserInfoJH.userWupinList["10001"].count);
        bk.openZhuangbei();
        press(bk, "20003");
        // The level 4 item asks before selling.
        bk.chushou();
        Assert.Equal("该物品极其珍贵，确定卖出？", AppGlobal.UM.dialogisOK.msgTxt.text);
        // A refused sale keeps the item and the gold.
        Play.setAnswer("Shop/chuShou", "{\"state\":\"0\",\"msg\":\"物品不存在\"}");
        AppGlobal.UM.dialogisOK.okClick();
        Assert.Equal("物品不存在", Play.awaitMessage("物品不存在"));
        Assert.True(UserInfoJH.userWupinList.ContainsKey("20003"));
        Assert.Equal("5090", AppGlobal.UM.jinBi.text);
    }

    [Fact]
    public void vipInfoShowsEachLevelAndWhatTheNextNeeds()
    {
        Play.login();
        VipDescription vd = Play.open<VipDescription>();
        // The panel opens on the player's level, VIP1.
        Assert.Equal("VIP1", vd.currentVipTxt.text);
        Assert.Equal("VIP1特权：体力上限+10", vd.des.text);
        // VIP2 needs 50, 10 is paid
        Assert.Equal("您当前VIP等级为VIP1,再充值40元到达VIP2", vd.titleTxt.text);
        vd.vipClick(5);
        Assert.Equal("VIP5特权：体力上限+50", vd.des.text);
        // At level 12, re-enabling the panel shows the top-level title and VIP12's privilege.
        AppGlobal.UM.vipLevel = 12;
        vd.gameObject.SetActive(false);
        vd.gameObject.SetActive(true);
        Assert.Equal("您已经是尊贵的VIP顶级玩家", vd.titleTxt.text);
        Assert.Equal("VIP12特权：体力上限+120", vd.des.text);
        // the top level needs nothing more
        Assert.Equal(0, JhDataInfo.getNextVipNum(12, 20000));
    }

    [Fact]
    public void aRechargeOpensThePaymentPageOnceInThreeSeconds()
    {
        Play.login();
        Application.lastOpenedURL = null;
        int orders = Play.server.requestsFor("AlipayJh/createOrder").Count;
        ChongZhi cz = Play.open<ChongZhi>();
        Assert.Equal("再充值40元就可以到达", cz.titleTxt.text);
        Assert.Equal("VIP2", cz.nextVipText.text);
        // The second press is refused with the wait message, and only one order is made.
        cz.chongzhi("6");
        cz.chongzhi("6");
        Assert.Equal("正在处理，稍等3秒", Play.message());
        Assert.Equal("请在稍后弹出的网页进行支付", Play.awaitMessage("请在稍后弹出的网页进行支付"));
        Assert.Equal(orders + 1, Play.server.requestsFor("AlipayJh/createOrder").Count);
        string url = Application.lastOpenedURL;
        // The payment page URL carries an order number starting with JH and the total fee.
        Assert.StartsWith(AppGlobal.SERVER_IP + "jhd/index.php/AlipayJh/webAliPay?WIDout_trade_no=JH", url);
        Assert.Contains("&WIDtotal_fee=6&", url);
        WWW page = new WWW(url);
        Assert.True(Engine.runUntil(() => page.isDone, 100));
        // Fetching the page shows it as unpaid.
        Assert.Contains("未支付", page.text);
        // three seconds later another order may go
        Engine.frames(90);
        // An amount of 0 gets the wrong-amount message.
        cz.chongzhi("0");
        Assert.Equal("充值金额错误", Play.awaitMessage("充值金额错误"));
    }

    [Fact]
    public void onAndroidTheOrderGoesToTheChannelBillingWhichAnswersUnpaid()
    {
        Play.login();
        Application.lastOpenedURL = null;
        ChongZhi cz = Play.open<ChongZhi>();
        // The platform is set back to WindowsPlayer in finally so that later tests run on it.
        Application.platform = RuntimePlatform.Android;
        try
        {
            cz.chongzhi("30");
            Assert.Equal("支付未完成", Play.awaitMessage("支付未完成"));
            // The amount goes as pTId, and no page is opened.
            Assert.Equal("30", Play.sent("AlipayJh/createOrder", "pTId"));
            Assert.Null(Application.lastOpenedURL);
        }
        finally { Application.platform = RuntimePlatform.WindowsPlayer; }
    }

    [Fact]
    public void theFirstRechargeGiftNeedsVipOne()
    {
        Play.login();
        // the main window's first-recharge button opens the gift
        Button bt = GameObject.Find("Window/shouChongBt").GetComponent<Button>();
        bt.onClick.Invoke();
        ShouChongGm sc = Play.find<ShouChongGm>();
        // At VIP 0 the gift refers the player to recharge, hides itself and opens recharge.
        AppGlobal.UM.vipLevel = 0;
        sc.drawLibao();
        Assert.Equal("请先充值任意金额后再回来领取大礼包吧！", Play.message());
        Assert.True(sc.chongzhiGm.activeSelf);
        Assert.False(sc.gameObject.activeSelf);
        // At VIP 1 the gift gives creature 602 and 5 of item 10021, then closes.
        AppGlobal.UM.vipLevel = 1;
        sc.gameObject.SetActive(true);
        sc.drawLibao();
        Assert.Equal("领取成功", Play.awaitMessage("领取成功"));
        Assert.Equal("幽灵", UserInfoJH.userMonsters["602"].name);
        Assert.Equal(5, UserInfoJH.userWupinList["10021"].count);
        Assert.False(sc.gameObject.activeSelf);
        Engine.frame();
        // The button is destroyed; Unity's overloaded == reports a destroyed object as null.
        Assert.True(bt == null);
    }

    [Fact]
    public void aCdKeyIsExchangedForItems()
    {
        Play.login();
        JhSetting set = Play.open<JhSetting>();
        // " a " is refused as a wrong code.
        set.cdInputTxt.text = " a ";
        set.exchangeCdKey();
        Assert.Equal("请输入正确的礼包码", Play.message());
        // A valid code opens the reward dialog with the items the answer gives.
        set.cdInputTxt.text = "GIFT2024";
        set.exchangeCdKey();
        WPJiangLi jl = AppGlobal.UM.wuPinJLDig;
        Assert.True(Engine.runUntil(() => jl.gameObject.activeSelf, 100));
        Assert.Equal("GIFT2024", Play.sent("Option2/exchangeCdKey", "cdKey"));
        Assert.Equal("火焰细胞", jl.wpParent.GetChild(1).FindChild("name").GetComponent<Text>().text);
        Assert.Equal(2, UserInfoJH.userWupinList["10022"].count);
        // The input box is cleared after the exchange.
        Assert.Equal("", set.cdInputTxt.text);
    }

    [Fact]
    public void settingsStartFromPlayerPrefsAndKeepEachChoice()
    {
        Play.login();
        // Both prefs are set before the panel opens, so the panel starts from them: size 2 gives a
        // width of 820 in a window.
        PlayerPrefs.SetInt("screenIndex", 2);
        PlayerPrefs.SetInt("isFull", 0);
        JhSetting set = Play.open<JhSetting>();
        Assert.Equal(820, Screen.width);
        Assert.False(Screen.fullScreen);
        Assert.Equal(" 是否全屏:╳", set.isFullTxt.text);
        Assert.Equal("声音：开", set.audioText.text);
        // Turning on full screen stores isFull 1 and resets screenIndex to 0.
        set.toggleIsFull();
        Assert.Equal("是否全屏:√", set.isFullTxt.text);
        Assert.True(Screen.fullScreen);
        Assert.Equal(1, PlayerPrefs.GetInt("isFull"));
        Assert.Equal(0, PlayerPrefs.GetInt("screenIndex"));
        // a smaller size leaves full screen
        set.setPx(3);
        Assert.Equal(640, Screen.width);
        Assert.False(Screen.fullScreen);
        Assert.Equal(0, PlayerPrefs.GetInt("isFull"));
        Assert.Equal(3, PlayerPrefs.GetInt("screenIndex"));
        // Sound off stores canAudio 0 and mutes the music; on again sets volume 0.4.
        set.toggleAudio();
        Assert.Equal("声音：关", set.audioText.text);
        Assert.Equal(0, PlayerPrefs.GetInt("canAudio"));
        Assert.Equal(0f, AppGlobal.UM.bgAudioSource.volume);
        set.toggleAudio();
        Assert.Equal(0.4f, AppGlobal.UM.bgAudioSource.volume);
        // On any platform but Windows the full-screen toggle only shows a message.
        Application.platform = RuntimePlatform.Android;
        try
        {
            set.toggleIsFull();
            Assert.Equal("该设置只有在Windows上有效果", Play.message());
        }
        finally { Application.platform = RuntimePlatform.WindowsPlayer; }
    }
}
