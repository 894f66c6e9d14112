/*
 * Drives each creature job through its panel's handlers, the way a player's taps would, after
 * Play.login has loaded the login data. Each test checks three things: the message shown, the
 * fields sent on a route (read back with Play.sent), and the player's state left in UserInfoJH and
 * AppGlobal.UM. Engine.frames and Engine.runUntil advance frames so that answers and delayed UI
 * changes land before the asserts; runUntil's second argument caps the wait in frames. To test a
 * failure, Play.setAnswer replaces one route's answer, and the normal answer, saved first as JSON,
 * is set back before the success step.
 */
using System.Linq;
using LitJson;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

// The creature jobs, each from its button, against the server stand-in.
public class CreatureTests
{
    // the player owns an item shaped like the login's armour 10002
    static void give(string uwpid, string wupinId, string name, string zname, int count = 1, int level = 1, string on = "0")
    {
        // The ToJson/ToObject round trip builds a separate copy of the login's second backpack
        // item, so the edits below change only that copy.
        JsonData wp = JsonMapper.ToObject(JsonMapper.ToJson(Play.answer("Command/login")["userWupin"][1]));
        wp["uwpid"] = uwpid; wp["wupinId"] = wupinId; wp["name"] = name; wp["zname"] = zname;
        // Count and level are written as strings, the same form as the copied item. guaiWuId names
        // the creature wearing the item; "0" means it is worn by none, as the armour test shows
        // when the armour is taken off.
        wp["count"] = count.ToString(); wp["wpLevel"] = level.ToString(); wp["guaiWuId"] = on;
        JHDataTools.addUserWuPin(wp);
    }

    [Fact]
    public void threeCellsCreateACreatureAndLeaveTheBackpack()
    {
        Play.login();
        CreateMoester cm = Play.open<CreateMoester>();
        // The seventh cell starts at 3, the number needed to create a creature.
        Assert.Equal("3", cm.txtCount[6].text);
        // a cell held down for a while shows what it is
        CreateItemDown cell = cm.transform.Find("cell7").GetComponent<CreateItemDown>();
        // A hold of 10 frames, released and followed by 20 more frames, leaves the text empty, so
        // a short press never shows the description.
        cell.OnPointerDown(new PointerEventData());
        Engine.frames(10);
        cell.OnPointerUp(new PointerEventData());
        Engine.frames(20);
        Assert.Equal("", cell.txt.text);
        cell.OnPointerDown(new PointerEventData());
        // A second press, held without release, fills the name and coloured description within 100
        // frames.
        Assert.True(Engine.runUntil(() => cell.txt.text == "龙族细胞\n<color=green>龙族的细胞</color>", 100));
        Assert.True(cell.dialog.gameObject.activeSelf);
        cell.OnPointerUp(new PointerEventData());
        // Releasing hides the dialog again.
        Assert.False(cell.dialog.gameObject.activeSelf);
        cm.submit();
        Assert.Equal("请先添加3个细胞", Play.message());
        // Index 0 is refused with the not-enough-material message, so the three slots stay free
        // for the loop below.
        cm.addYs(0);
        Assert.Equal("材料不足", Play.message());
        // With 3 cells owned and three slots, the first three adds each move one cell and bring
        // the count to 0, and the fourth is refused as full.
        for (int i = 0; i < 4; i++) cm.addYs(6);
        Assert.Equal("材料已满，请创造", Play.message());
        Assert.Equal("0", cm.txtCount[6].text);
        cm.submit();
        Assert.True(Engine.runUntil(() => cm.resultGm.activeSelf, 100));
        // The third slot's field jy3 carries 7, one more than the index 6 the cell was added with.
        Assert.Equal("7", Play.sent("Monster/createMonster", "jy3"));
        Assert.Equal("恭喜创造出  小火龙", cm.resultTitle.text);
        // skParent gets one child per skill of the created creature, three here.
        Assert.Equal(3, cm.skParent.childCount);
        Assert.True(UserInfoJH.userMonsters.ContainsKey("90001"));
        // The created creature is stored under 90001, and item 10004 is gone from the backpack
        // after creation.
        Assert.False(UserInfoJH.userWupinList.ContainsKey("10004"));
        // a new player's first creature: the guide talks on
        AppGlobal.UM.maxShangZhen = "1";
        // With maxShangZhen at "1", closing the result turns on the guide's TK object.
        cm.closing();
        Assert.True(AppGlobal.UM.TK.gameObject.activeSelf);
    }

    [Fact]
    public void twoFreeCreaturesBreedAndTheConsumedParentLeaves()
    {
        Play.login();
        // a creature made from cells joins the two of the login
        JHDataTools.addUsMonster(Play.answer("Monster/createMonster")["mos"]);
        FanZhi fz = Play.open<FanZhi>();
        System.Func<int, Button> row = i => fz.monParent.GetChild(i).GetComponent<Button>();
        // Row 0 is 501, the login's level 5 creature.
        Assert.Equal("等级:5", row(0).GetComponent<MonsterItemScript>().levelTxt.text);
        row(0).onClick.Invoke();
        Assert.Equal("参战的生物不能进行繁殖", Play.message());
        // The second tap on the same row is refused, so 502 keeps the first place and the second
        // stays empty.
        row(1).onClick.Invoke();
        row(1).onClick.Invoke();
        Assert.Equal("这只生物已经选择,请选择其他生物", Play.message());
        // One chosen creature is not enough to submit.
        fz.fsubmit();
        Assert.Equal("繁殖需要2只生物噢", Play.message());
        row(2).onClick.Invoke();
        // Row 2 filled place 1, and clreanIndex(1) empties it back to the placeholder text.
        fz.clreanIndex(1);
        Assert.Equal("未选择", fz.names[1].text);
        row(2).onClick.Invoke();
        Assert.Equal("小火龙", fz.names[1].text);
        fz.fsubmit();
        Assert.True(Engine.runUntil(() => fz.resultGm.activeSelf, 100));
        // umid2 is the creature in the second place.
        Assert.Equal("90001", Play.sent("Monster/fanzhiMonster", "umid2"));
        Assert.Equal("恭喜您繁殖出  小火龙", fz.resultTitle.text);
        // 90001 is consumed and 90002 added, while 501 and 502 stay; the keys come back in that
        // order.
        Assert.Equal(new[] { "501", "502", "90002" }, UserInfoJH.userMonsters.Keys);
        // After one frame the list has been rebuilt with three rows and the second place is
        // cleared for the next breeding.
        Engine.frame();
        Assert.Equal(3, fz.monParent.childCount);
        Assert.Equal("未选择", fz.names[1].text);
    }

    // presses ok on the confirm dialog that a panel action opened; the answer's message comes back
    static void confirm(string ask, string msg)
    {
        // The dialog must be asking the expected question before ok is pressed.
        Assert.Equal(ask, AppGlobal.UM.dialogisOK.msgTxt.text);
        AppGlobal.UM.dialogisOK.okBt.onClick.Invoke();
        // awaitMessage waits for the answer's message and returns it, so a wrong or missing
        // message fails here.
        Assert.Equal(msg, Play.awaitMessage(msg));
    }

    [Fact]
    public void thePanelListsTheCreaturesAndShowsOnesStatsSkillsAndPersonality()
    {
        Play.login();
        MonsterSelect ms = Play.open<MonsterSelect>();
        // The login gives two creatures, and the first row carries the in-battle mark.
        Assert.Equal(2, ms.monsItemParent.childCount);
        MonsterItemScript first = ms.monsItemParent.GetChild(0).GetComponent<MonsterItemScript>();
        Assert.True(first.isChuZhan.activeSelf);
        // the first is shown: strength 12 + 5 levels x 2.5, +10% from 勇敢
        Assert.Equal("小火龙", ms.nameJh.text);
        Assert.Equal("5(40/100)", ms.level.text);
        // 12 + 5 × 2.5 = 24.5, and 24.5 × 1.1 = 26.95 is shown as 26, so the figure is cut down,
        // not rounded.
        Assert.StartsWith("26 (", ms.liliang.text);
        // Tapping a row sets the static currentUserMosId, which the actions below read as the
        // creature to act on.
        ms.monsItemParent.GetChild(1).GetComponent<Button>().onClick.Invoke();
        Assert.Equal("502", MonsterSelect.currentUserMosId);
        Assert.Equal("坚韧", ms.xingGe.text);
        // skillClick toggles: tapping another index keeps the box open with that skill, and
        // tapping the same index twice in a row closes it.
        ms.skillClick(0);
        Assert.StartsWith("<b><color=#FF9900>坚壁</color></b>", ms.SkillDescription.transform.FindChild("Text").GetComponent<Text>().text);
        ms.skillClick(1);
        Assert.True(ms.SkillDescription.gameObject.activeSelf);
        ms.skillClick(0);
        ms.skillClick(0);
        Assert.False(ms.SkillDescription.gameObject.activeSelf);
        // holding the personality shows what it does
        ms.monCanXingGe.OnPointerDown(new PointerEventData());
        // Holding the personality fills the description with its name in brackets and its effects.
        Assert.Equal("【坚韧】\n护甲+10%，生命+20", ms.monCanXingGe.descriptionGm.text);
        Assert.True(ms.monCanXingGe.descriptionGm.transform.parent.gameObject.activeSelf);
        ms.monCanXingGe.OnPointerUp(new PointerEventData());
        Assert.False(ms.monCanXingGe.descriptionGm.transform.parent.gameObject.activeSelf);
    }

    [Fact]
    public void eachPanelActionIsConfirmedThenTakesTheAnswersCreature()
    {
        Play.login();
        MonsterSelect ms = Play.open<MonsterSelect>();
        // The normal answer is saved as JSON so it can be restored after the failure step.
        string ok = Play.answer("Monster/bianSe").ToJson();
        Play.setAnswer("Monster/bianSe", "{\"state\":\"0\",\"msg\":\"彩虹之泪不足\"}");
        ms.bianseClick();
        confirm("确定消耗彩虹之泪来改变颜色？", "彩虹之泪不足");
        // A failed answer leaves the colour unchanged.
        Assert.Equal("0", UserInfoJH.userMonsters["501"].byColor);
        Play.setAnswer("Monster/bianSe", ok);
        ms.bianseClick();
        confirm("确定消耗彩虹之泪来改变颜色？", "变色成功");
        Assert.Equal("501", Play.sent("Monster/bianSe", "userMid"));
        // On success the creature takes the colour value from the answer, 120.
        Assert.Equal("120", UserInfoJH.userMonsters["501"].byColor);
        ms.xingGeConvet();
        confirm("确定性格转换？", "成功转换为：【聪慧】性格");
        Assert.Equal("聪慧", ms.xingGe.text);
        // Rebirth resets the level to 1 and experience to 0/100, both in the list row and in the
        // detail.
        ms.zhuanSheng();
        confirm("确定重置生物等级？", "转生成功");
        Assert.Equal("等级:1", ms.currentLevelTxt.text);
        Assert.Equal("1(0/100)", ms.level.text);
        ms.reloadAttClick();
        confirm("确定刷新成长？", "刷新成功");
        // Refreshing growth rewrites the strength line, which now ends with a growth of +1.8.
        Assert.EndsWith("+1.8</color>)", ms.liliang.text);
        // the second is sacrificed, then the first turned into its handbook entry
        ms.monsItemParent.GetChild(1).GetComponent<Button>().onClick.Invoke();
        // 502 was made current by the tap above, so it is the one sacrificed.
        ms.xianjiMos();
        confirm("确定献祭生物？", "献祭成功");
        // The sacrifice writes the answer's longzu proficiency, 120.
        Assert.Equal("120", UserInfoJH.ShuLianDus["longzu"].ToString());
        Engine.frame();
        // After a frame the list has one row left and the current creature falls back to 501.
        Assert.Equal(1, ms.monsItemParent.childCount);
        Assert.Equal("501", MonsterSelect.currentUserMosId);
        ms.totujianClick();
        confirm("转为图鉴后生物消失，你将获得该生物图鉴", "已转为图鉴");
        // This route names the field usermid in lower case, while bianSe sends userMid.
        Assert.Equal("501", Play.sent("Option2/unlockMonsterTuJian", "usermid"));
        Engine.frame();
        // Turning the last creature into its handbook entry leaves no creatures and, after a
        // frame, an empty list.
        Assert.Empty(UserInfoJH.userMonsters);
        Assert.Equal(0, ms.monsItemParent.childCount);
    }

    [Fact]
    public void pointsAreAllocatedFromThePoolAndACreatureRenamedWithTheCard()
    {
        Play.login();
        MonsterSelect ms = Play.open<MonsterSelect>();
        ms.showHuiGenDia();
        // The pool starts with 2 points.
        Assert.Equal("当前慧根:2", ms.hgHuiGen.text);
        ms.feiPeiClick();
        Assert.Equal("您还未分配属性", Play.message());
        // The two strength adds use both points, so the magic add finds the pool empty and magic
        // stays at 0.
        ms.huigenClickAdd(ms.hgLiLiang);
        ms.huigenClickAdd(ms.hgLiLiang);
        ms.huigenClickAdd(ms.ghMoLi);
        Assert.Equal("魔力:0", ms.ghMoLi.text);
        // Taking back one strength returns a point; taking back agility at 0 does nothing, so the
        // agility add then uses the returned point and the pool reaches 0.
        ms.huigenClickJian(ms.hgLiLiang);
        ms.huigenClickJian(ms.hgMinJie);
        ms.huigenClickAdd(ms.hgMinJie);
        Assert.Equal("当前慧根:0", ms.hgHuiGen.text);
        ms.feiPeiClick();
        Assert.Equal("分配成功", Play.awaitMessage("分配成功"));
        // The points sent are the final split, one strength and one agility, not each tap.
        Assert.Equal("1", Play.sent("Monster/fenPeiShuXing", "li"));
        Assert.Equal("1", Play.sent("Monster/fenPeiShuXing", "min"));
        Assert.Equal("0", ms.huigenTxt.text);
        Assert.False(ms.huigenDia.activeSelf);
        // the rename card goes with a new name
        ms.gaiMingClick();
        MonGaiMing mgm = ms.MGM;
        Assert.Equal("小火龙", mgm.title.text);
        // The sent name is trimmed, as the " 火龙王 " step below shows; the single character left
        // here is refused by the length rule.
        mgm.newNickName.text = " 龙 ";
        mgm.submit();
        Assert.Equal("名字应该大于2个字符小于6位", Play.message());
        mgm.newNickName.text = " 火龙王 ";
        mgm.submit();
        Assert.Equal("改名成功", Play.awaitMessage("改名成功"));
        // The name is sent without its spaces.
        Assert.Equal("火龙王", Play.sent("Monster/changeMonName", "nickName"));
        Assert.Equal("火龙王", ms.nameJh.text);
        Assert.Equal("火龙王", ms.currentNameTxt.text);
        // The rename card, item 10003, is used up.
        Assert.False(UserInfoJH.userWupinList.ContainsKey("10003"));
        // without a card the shop opens
        Play.setAnswer("Monster/changeMonName", "{\"state\":\"3\",\"msg\":\"改名卡不足\"}");
        // State 3 closes the rename panel and opens the shop SM.
        mgm.submit();
        Assert.True(Engine.runUntil(() => mgm.SM.gameObject.activeSelf, 100));
        Assert.False(mgm.gameObject.activeSelf);
    }

    [Fact]
    public void storedArmourIsWornAndTakenOffAndAStoneTeachesItsSkill()
    {
        Play.login();
        MonsterSelect ms = Play.open<MonsterSelect>();
        WupinSelect ws = ms.wpSelect;
        ws.gameObject.SetActive(true);
        // The login's stored items fit on one page.
        Assert.Equal("1/1", ws.pageTxt.text);
        // Index 5 holds no item, so no dialog opens.
        ws.zhuangBeiClickItem(5);
        Assert.False(ws.zhuangBeiDialog.activeSelf);
        ws.zhuangBeiClickItem(0);
        Assert.Equal("铁甲", ws.zbname.text);
        Assert.Equal("装备", ws.dialogSuTxt.text);
        // The dialog lists one line per non-zero stat, each ending in a newline.
        Assert.Equal("护甲+10\n生命+50\n", ws.zbShuxing.text);
        ws.CloseZBDialog();
        Assert.False(ws.zhuangBeiDialog.activeSelf);
        ws.zhuangBeiClickItem(0);
        // The wear request sends the armour's item id as zbId.
        ws.zhuangbeiZb();
        Assert.Equal("装备成功", Play.awaitMessage("装备成功"));
        Assert.Equal("10002", Play.sent("Monster/zhuangBei", "zbId"));
        // Wearing stores the current creature 501 as the item's guaiWuId and shows the item's icon
        // in the first worn slot zb1.
        Assert.Equal("501", UserInfoJH.userWupinList["10002"].guaiWuId);
        Assert.NotNull(ws.zb1.overrideSprite);
        ws.zhuangbeiUP(1);
        // zhuangbeiUP(0) opens the first worn slot, whose dialog button now reads take off.
        ws.zhuangbeiUP(0);
        Assert.Equal("卸下", ws.dialogSuTxt.text);
        ws.zhuangbeiZb();
        Assert.Equal("操作成功", Play.awaitMessage("操作成功"));
        // Taking it off sets guaiWuId back to "0" and clears the slot's icon.
        Assert.Equal("0", UserInfoJH.userWupinList["10002"].guaiWuId);
        Assert.Null(ws.zb1.overrideSprite);
        // the stone came first back in the list
        ws.zhuangBeiClickItem(0);
        Assert.Equal("学习", ws.dialogSuTxt.text);
        // A skill stone's text is the skill name in brackets, then its race in brackets, then its
        // description on a second line.
        Assert.Equal("<color=#CCF6FFFF>附带技能:</color><color=#00AAFFFF>【撕咬】</color><color=#CCF6FFFF>(shouzu)</color>\n对敌方单体造成物理伤害", ws.zbShuxing.text);
        string learnt = Play.answer("Monster/studySk").ToJson();
        // State 2, skills full, keeps the stone 10006 in the backpack.
        Play.setAnswer("Monster/studySk", "{\"state\":\"2\",\"msg\":\"技能已满\"}");
        ws.zhuangbeiZb();
        Assert.Equal("技能已满", Play.awaitMessage("技能已满"));
        Assert.True(UserInfoJH.userWupinList.ContainsKey("10006"));
        Play.setAnswer("Monster/studySk", learnt);
        ws.zhuangbeiZb();
        // The success message names the creature and the learnt skill; the stone is sent as uwpId
        // and then removed.
        Assert.Equal("恭喜你,你的小火龙聪慧的学会了撕咬", Play.awaitMessage("恭喜你,你的小火龙聪慧的学会了撕咬"));
        Assert.Equal("10006", Play.sent("Monster/studySk", "uwpId"));
        Assert.False(UserInfoJH.userWupinList.ContainsKey("10006"));
        // The learnt skill is added to the creature's skill list.
        Assert.Equal("x|1|2|3", UserInfoJH.userMonsters["501"].Skills);
    }

    [Fact]
    public void aSporeIsImplantedUpgradedAndDestroyed()
    {
        Play.login();
        // Three defence spores are given under item 80108, with spore id 3001.
        give("80108", "3001", "防御孢子", "道具", 3);
        MonsterSelect ms = Play.open<MonsterSelect>();
        BaoZi bz = Play.open<BaoZi>();
        // showBaoZi asks getMonBaoZi for the current creature 501; slot 1 shows Lv2, and the label
        // of slot 3, which is empty, stays hidden.
        bz.showBaoZi();
        Assert.True(Engine.runUntil(() => bz.baoziImgArr[0].transform.parent.GetChild(1).GetComponent<Text>().text == "Lv2", 100));
        Assert.Equal("501", Play.sent("Monster/getMonBaoZi", "userMid"));
        Assert.False(bz.baoziImgArr[2].transform.parent.GetChild(1).gameObject.activeSelf);
        // an empty slot offers the spores owned
        bz.baoziClick(2);
        Assert.True(bz.selectBaoZiGm.activeSelf);
        // Each row shows a spore kind with the count owned, 0 for kinds the player has none of.
        Assert.Equal("防御×3", bz.selectBaoZiParent.GetChild(1).GetChild(0).GetComponent<Text>().text);
        Assert.Equal("速度×0", bz.selectBaoZiParent.GetChild(7).GetChild(0).GetComponent<Text>().text);
        // Confirming before picking a spore is refused.
        bz.selectBaoZiEnter();
        Assert.Equal("请选择需要移植的孢子！", Play.message());
        bz.selectBaoZi(3001);
        bz.selectBaoZiEnter();
        int armour = UserInfoJH.userMonsters["501"].sHujia;
        // The answer fetched after implanting is edited so that slot 3 then holds 3001 at level 1.
        Play.setAnswer("Monster/getMonBaoZi", Play.answer("Monster/getMonBaoZi").ToJson().Replace("\"p3\":null", "\"p3\":\"3001|1\""));
        confirm("孢子植入后无法取下，是否植入？", "植入成功");
        Assert.Equal("3001", Play.sent("Monster/addBaoZi", "baoId"));
        // baoIndex counts from 1, so slot index 2 is sent as 3.
        Assert.Equal("3", Play.sent("Monster/addBaoZi", "baoIndex"));
        // Implanting adds 20 armour and takes one spore, 3 down to 2.
        Assert.Equal(armour + 20, UserInfoJH.userMonsters["501"].sHujia);
        Assert.Equal(2, UserInfoJH.userWupinList["80108"].count);
        Assert.True(Engine.runUntil(() => bz.baoziImgArr[2].transform.parent.GetChild(1).GetComponent<Text>().text == "Lv1", 100));
        // a filled slot offers upgrade and destruction
        bz.baoziClick(2);
        Assert.Equal("防御孢子", bz.baoziTitle.text);
        // A filled slot's tap shows the spore's name, and upgrading sends that slot's index the
        // same way, 3.
        bz.updateBaoZi();
        confirm("是否升级防御孢子？", "升级成功");
        Assert.Equal("3", Play.sent("Monster/upBaoZi", "baoIndex"));
        // After the upgrade the spore item 80108 is gone.
        Assert.False(UserInfoJH.userWupinList.ContainsKey("80108"));
        bz.baoziClick(0);
        bz.removeBaoZi();
        confirm("是否【销毁】！！！攻击孢子？", "销毁成功");
        // Destroying slot index 0 sends baoIndex 1.
        Assert.Equal("1", Play.sent("Monster/deleteBaoZi", "baoIndex"));
    }

    [Fact]
    public void fiveArmoursOfOneLevelForgeANewOne()
    {
        Play.login();
        // Items 80011 to 80014 are level 1 like the login's armour 10002, and 80015 is level 2.
        for (int i = 1; i <= 4; i++) give("8001" + i, "101", "铁甲", "装备");
        give("80015", "102", "钢甲", "装备", 1, 2);
        ZhuZao zz = Play.open<ZhuZao>();
        zz.goHeCheng();
        Assert.Equal("请添加满5个同等级材料", Play.message());
        // pick opens a slot's list, taps a row, confirms, and waits a frame for the slot to show
        // the item.
        System.Action<int, int> pick = (slot, row) =>
        {
            zz.addWuPin(slot);
            zz.wuPinParent.GetChild(row).GetComponent<WuPinGmselect>().wpBt.onClick.Invoke();
            zz.enterClick();
            Engine.frame();
        };
        zz.addWuPin(0);
        // The first slot lists all six wearable items: 10002, 80011 to 80014 and 80015.
        Assert.Equal(6, zz.wuPinParent.childCount);
        zz.enterClick();
        Assert.Equal("请选择要添加的装备", Play.message());
        zz.closeSelectZb();
        Engine.frame();
        pick(0, 0);
        // Forging level 1 items costs 500.
        Assert.Equal("需要:500元宝", zz.needGodTxt.text);
        // the level 2 armour is left out now, and so is the one in the slot
        zz.addWuPin(1);
        // With a level 1 item in slot 0, the list leaves out the level 2 armour and the item
        // already placed: 6 − 2 = 4.
        Assert.Equal(4, zz.wuPinParent.childCount);
        zz.closeSelectZb();
        Engine.frame();
        // Row 0 is always the first item left, so slots 1 to 4 take the next ones in turn.
        for (int i = 1; i < 5; i++) pick(i, 0);
        // Tapping the filled slot 4 empties it, and pick then fills it again with the first item
        // left.
        zz.addWuPin(4);
        pick(4, 0);
        zz.goHeCheng();
        Assert.Equal("熔炼成功", Play.awaitMessage("熔炼成功"));
        // wpInfo is the five item ids in slot order, each followed by "|".
        Assert.Equal("10002|80011|80012|80013|80014|", Play.sent("Option2/rongLian", "wpInfo"));
        // Gold falls by the 500 shown.
        Assert.Equal("4500", AppGlobal.UM.jinBi.text);
        Assert.Equal(new[] { "10001", "10003", "10004", "10005", "10006", "80003", "80015" }, UserInfoJH.userWupinList.Keys.OrderBy(k => k));
        // The slots are cleared, so the cost shows "-", and overImg shows the forged item's sprite
        // 1101.
        Assert.Equal("需要：-元宝", zz.needGodTxt.text);
        Assert.Equal("1101", zz.overImg.overrideSprite.name);
    }

    [Fact]
    public void aCreatureDraggedOntoASlotJoinsTheLineupAndATapRemovesIt()
    {
        Play.login();
        // the eight cells are named by their place on the page
        BuZhenSelectMonster bsm = Play.open<BuZhenSelectMonster>();
        PkPostion pp = bsm.GetComponent<PkPostion>();
        BuZhenDropMe slot2 = bsm.transform.Find("2").GetComponent<BuZhenDropMe>();
        // One of three places is taken.
        Assert.Equal("1/3", pp.shangzhenTxt.text);
        Assert.Equal("小火龙", pp.pkMonsters[0].transform.parent.FindChild("name").GetComponent<Text>().text);
        // nextPage on the only page stays on it.
        bsm.nextPage();
        Assert.Equal("1/1", bsm.pageTxt.text);
        System.Func<int, PointerEventData> drag = i =>
        {
            // The drag starts from the first child of cell i.
            PointerEventData e = new PointerEventData { pointerDrag = bsm.parentGw.GetChild(i).GetChild(0).gameObject };
            e.pointerDrag.GetComponent<BuZhenDragMe>().OnBeginDrag(e);
            return e;
        };
        // The request counts are taken first so the asserts below check only the requests this
        // test makes.
        int added = Play.server.requestsFor("PkInfo/addPkPostion").Count, removes = Play.server.requestsFor("PkInfo/removePkPostion").Count;
        // an empty cell sends nothing
        slot2.OnDrop(drag(5));
        // A cell holding a creature gives its drag a sprite.
        PointerEventData d = drag(1);
        Assert.NotNull(d.pointerDrag.GetComponent<BuZhenDragMe>().currentSprite);
        slot2.OnDrop(d);
        Assert.Equal("上阵成功", Play.awaitMessage("上阵成功"));
        Assert.Equal(added + 1, Play.server.requestsFor("PkInfo/addPkPostion").Count);
        Assert.Equal("502", Play.sent("PkInfo/addPkPostion", "usGuaiWuId"));
        Assert.Equal("2", Play.sent("PkInfo/addPkPostion", "postion"));
        Assert.Equal("2/3", pp.shangzhenTxt.text);
        Assert.True(bsm.parentGw.GetChild(1).GetChild(2).gameObject.activeSelf);
        // pkClickDown(5) on an empty place sends nothing, so the removal count below rises by 2
        // from the two taps on place 1 alone.
        pp.pkClickDown(5);
        string removed = Play.answer("PkInfo/removePkPostion").ToJson();
        // The failed removal keeps 502 at place 2.
        Play.setAnswer("PkInfo/removePkPostion", "{\"state\":\"0\",\"msg\":\"战斗中不能下阵\"}");
        pp.pkClickDown(1);
        Assert.Equal("战斗中不能下阵", Play.awaitMessage("战斗中不能下阵"));
        Assert.Equal(2, UserInfoJH.userMonsters["502"].pkPostion);
        Play.setAnswer("PkInfo/removePkPostion", removed);
        pp.pkClickDown(1);
        Assert.Equal("下阵成功", Play.awaitMessage("下阵成功"));
        // Both the refused and the accepted removal were sent.
        Assert.Equal(removes + 2, Play.server.requestsFor("PkInfo/removePkPostion").Count);
        Assert.Equal("502", Play.sent("PkInfo/removePkPostion", "usGuaiWuId"));
        Assert.Equal(0, UserInfoJH.userMonsters["502"].pkPostion);
        Assert.Equal("1/3", pp.shangzhenTxt.text);
        Assert.False(bsm.parentGw.GetChild(1).GetChild(2).gameObject.activeSelf);
        // early in the adventure two must stay placed
        AppGlobal.UM.maoxianLevel = 3;
        // At maoxianLevel 3 closing is refused, the guide's line-up hint opens, and 30 frames
        // later the panel is still open.
        bsm.closeBuZhen(bsm.gameObject);
        Assert.Equal("请先上阵2只生物噢！", Play.message());
        Assert.True(AppGlobal.UM.newPlayerGuide.buZhenNewPlayer.activeSelf);
        Engine.frames(30);
        Assert.True(bsm.gameObject.activeSelf);
        // From level 4 the panel closes.
        AppGlobal.UM.maoxianLevel = 4;
        bsm.closeBuZhen(bsm.gameObject);
        Assert.True(Engine.runUntil(() => !bsm.gameObject.activeSelf, 100));
    }

    [Fact]
    public void aFightThatMetACreatureOffersItsCaptureWithANet()
    {
        Play.login();
        give("80109", "13", "捕捉网", "道具", 3);
        // The first fight's log gets a buzhuo entry with creature id 5, and the capture panel
        // opens once the fight ends.
        JsonData log = Play.answer("UserInfo/getFirstPkLogo");
        log["buzhuo"] = JsonMapper.ToObject("{\"id\":\"5\"}");
        AppGlobal.UM.PC.startPK(log, new[] { "我", "野外" }, () => { });
        Assert.True(Play.awaitFightEnd());
        BuZhuo bz = AppGlobal.UM.PC.BZ;
        Assert.True(Engine.runUntil(() => bz.gameObject.activeSelf, 100));
        bz.gameObject.SetActive(false);
        // init with null keeps the panel hidden.
        bz.init(null);
        Assert.False(bz.gameObject.activeSelf);
        bz.init(log["buzhuo"]);
        // The creature's picture is the sprite named by its id.
        Assert.Equal("5", bz.moModel.overrideSprite.name);
        string caught = Play.answer("Monster/buZhuaMons").ToJson();
        // State 0 keeps all three nets.
        Play.setAnswer("Monster/buZhuaMons", "{\"state\":\"0\",\"msg\":\"捕捉网不足\"}");
        bz.buzhuo();
        Assert.Equal("捕捉网不足", Play.awaitMessage("捕捉网不足"));
        Assert.Equal(3, UserInfoJH.userWupinList["80109"].count);
        // State 1 takes one net, the item named by rmusWpId, and adds no creature.
        Play.setAnswer("Monster/buZhuaMons", "{\"state\":\"1\",\"msg\":\"它挣脱了\",\"rmusWpId\":\"80109\"}");
        bz.buzhuo();
        Assert.Equal("它挣脱了", Play.awaitMessage("它挣脱了"));
        Assert.Equal(2, UserInfoJH.userWupinList["80109"].count);
        Assert.Equal(2, UserInfoJH.userMonsters.Count);
        // The success answer takes another net, adds the caught creature 90003, and closes the
        // panel.
        Play.setAnswer("Monster/buZhuaMons", caught);
        bz.buzhuo();
        Assert.Equal("捕捉成功", Play.awaitMessage("捕捉成功"));
        Assert.Equal(1, UserInfoJH.userWupinList["80109"].count);
        Assert.Equal("幽灵", UserInfoJH.userMonsters["90003"].name);
        Assert.True(Engine.runUntil(() => !bz.gameObject.activeSelf, 100));
    }

    [Fact]
    public void storageAndLineupPagesHoldEightAndStopAtTheEnds()
    {
        Play.login();
        for (int i = 0; i < 8; i++) give("8002" + i, "101", "皮甲" + i, "装备");
        JsonData mon = Play.answer("Monster/createMonster")["mos"];
        // The ids "9001" + i give 90010 to 90017, each added from the same edited answer.
        for (int i = 0; i < 8; i++) { mon["id"] = "9001" + i; mon["name"] = "龙" + i; JHDataTools.addUsMonster(mon); }
        MonsterSelect ms = Play.open<MonsterSelect>();
        WupinSelect ws = ms.wpSelect;
        ws.gameObject.SetActive(true);
        // The two login items and the eight new armours make 10, which is two pages of 8.
        Assert.Equal("1/2", ws.pageTxt.text);
        // upPage on page 1 and a second nextPage on page 2 both stay put.
        ws.upPage();
        Assert.Equal("1/2", ws.pageTxt.text);
        ws.nextPage();
        ws.nextPage();
        Assert.Equal("2/2", ws.pageTxt.text);
        // page 2 holds the ninth and tenth
        ws.zhuangBeiClickItem(2);
        Assert.False(ws.zhuangBeiDialog.activeSelf);
        // Page 2 index 1 is the tenth item, the last armour given.
        ws.zhuangBeiClickItem(1);
        Assert.Equal("皮甲7", ws.zbname.text);
        // wearing both goes back to the one page left
        ws.zhuangbeiZb();
        Assert.Equal("装备成功", Play.awaitMessage("装备成功"));
        Assert.Equal("2/2", ws.pageTxt.text);
        ws.zhuangBeiClickItem(0);
        ws.zhuangbeiZb();
        Assert.True(Engine.runUntil(() => ws.pageTxt.text == "1/1", 100));
        BuZhenSelectMonster bsm = Play.open<BuZhenSelectMonster>();
        // Ten creatures make two pages of 8.
        Assert.Equal("1/2", bsm.pageTxt.text);
        bsm.nextPage();
        bsm.nextPage();
        Assert.Equal("2/2", bsm.pageTxt.text);
        // Page 2 index 1 is the tenth creature, 90017; index 2 has none and gives null.
        Assert.Equal("90017", bsm.indexToUserMoId(1));
        Assert.Null(bsm.indexToUserMoId(2));
        bsm.showMonsterInfo(1);
        // The name is followed by the rating getPingJia gives for 13.5, in red.
        Assert.Equal("龙7  <color=red>" + JhDataInfo.getPingJia(13.5f) + "</color>", bsm.nameJh.text);
        Assert.Equal("火球术 坚壁 撕咬 ", bsm.skills.text);
        // Back on page 1, index 1 is 502.
        bsm.upPage();
        bsm.upPage();
        Assert.Equal("1/2", bsm.pageTxt.text);
        Assert.Equal("502", bsm.indexToUserMoId(1));
    }

    [Fact]
    public void breedingRefusesACreatureWithGearAndAThird()
    {
        Play.login();
        JHDataTools.addUsMonster(Play.answer("Monster/createMonster")["mos"]);
        JHDataTools.addUsMonster(Play.answer("Monster/buZhuaMons")["newMos"]);
        // 502 wears this armour.
        give("80030", "101", "铁甲", "装备", 1, 1, "502");
        FanZhi fz = Play.open<FanZhi>();
        System.Func<int, Button> row = i => fz.monParent.GetChild(i).GetComponent<Button>();
        // Row 1 (502) is refused because of the armour it wears.
        row(1).onClick.Invoke();
        Assert.Equal("携带装备的生物不允许繁殖", Play.message());
        // Rows 2 and 3 fill both places, 90001 first and the captured creature second.
        row(2).onClick.Invoke();
        row(3).onClick.Invoke();
        Assert.Equal("幽灵", fz.names[1].text);
        // the armour sold, it may breed, but both places are taken
        JHDataTools.removeUserWuPin("80030");
        // With the armour gone 502 may breed, but both places are taken, so the first place keeps
        // 小火龙.
        row(1).onClick.Invoke();
        Assert.Equal("怪物足够,请点击繁殖", Play.message());
        Assert.Equal("小火龙", fz.names[0].text);
    }

    [Fact]
    public void anItemListsItsValuesAndAForgeSlotTappedAgainEmpties()
    {
        Play.login();
        WupinData wd = UserInfoJH.userWupinList["10002"];
        // The text shows a negative attack in red, crit and lifesteal as percents (0.05 as 5%),
        // and lists the skills in brackets.
        wd.attack = -5; wd.baoji = 3; wd.xixue = 0.05f; wd.skils = "0|1|2";
        Assert.Equal("攻击力<color=red>-5</color>\n护甲+10\n暴击+3%\n生命+50\n吸血+5%\n<color=#CCF6FFFF>附带技能:</color><color=#00AAFFFF>【火球术】【坚壁】</color>", JHDataTools.getZhuangBeiShuXing(wd));
        give("80015", "102", "钢甲", "装备", 1, 3);
        ZhuZao zz = Play.open<ZhuZao>();
        zz.addWuPin(0);
        zz.wuPinParent.GetChild(1).GetComponent<WuPinGmselect>().wpBt.onClick.Invoke();
        Assert.Equal("钢甲", zz.nameTxt.text);
        zz.enterClick();
        Engine.frame();
        // The level 3 armour costs 2500, while level 1 cost 500 in the forge test.
        Assert.Equal("需要:2500元宝", zz.needGodTxt.text);
        zz.addWuPin(1);
        // Slot 1 lists nothing: the only other wearable item, 10002, is level 1, not 3.
        Assert.Equal(0, zz.wuPinParent.childCount);
        zz.closeSelectZb();
        // the only slot emptied, any level may come again
        zz.addWuPin(0);
        // The first tap empties the filled slot, and the second opens its list again with both
        // items.
        zz.addWuPin(0);
        Assert.Equal(2, zz.wuPinParent.childCount);
    }
}
