using System.Linq;
using LitJson;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Events, activity, achievements, talents, profile and social jobs against the server stand-in.
public class SocialTests
{
    // a component as the scene would hold it, opened
    static T open<T>(string name) where T : Component
    {
        GameObject go = new GameObject(name);
        go.SetActive(false);
        T c = go.AddComponent<T>();
        go.SetActive(true);
        return c;
    }

    // the events panel from its button, on its first event (the free lunch)
    static HuoDongCtrl eventsPanel()
    {
        Play.login();
        int asked = Play.server.requestsFor("FuLi/getFoodInfo").Count;
        open<ShowFuli>("fuli").showFuliPanel();
        Assert.True(Engine.runUntil(() => Play.server.requestsFor("FuLi/getFoodInfo").Count > asked, 20));
        Engine.frame();
        return Play.find<HuoDongCtrl>();
    }

    static Text text(Transform t, string path) { return t.FindChild(path).GetComponent<Text>(); }

    [Fact]
    public void theEventsPanelListsEventsFeedsLunchAndHatchesAnEgg()
    {
        HuoDongCtrl hd = eventsPanel();
        Assert.Equal(5, hd.leftParent.childCount);
        Assert.Equal("许愿池", text(hd.leftParent.GetChild(1), "Text").text);
        Assert.True(hd.rightLunchUI.gameObject.activeSelf);
        hd.rightLunchUI.FindChild("GetLunch").GetComponent<Button>().onClick.Invoke();
        Assert.True(Engine.runUntil(() => AppGlobal.UM.dialogisOK.gameObject.activeSelf, 20));
        Assert.Equal("吃饱了，体力+20", AppGlobal.UM.dialogisOK.msgTxt.text);
        Assert.Equal("50", AppGlobal.UM.TiLi);
        // the egg: its view, then a hatched creature
        hd.leftParent.GetChild(4).GetComponent<Button>().onClick.Invoke();
        Assert.True(hd.aggUI.gameObject.activeSelf);
        Assert.False(hd.rightLunchUI.gameObject.activeSelf);
        hd.fuHuaEggClick();
        Assert.Equal("孵化成功", Play.awaitMessage("孵化成功"));
        Assert.Equal("小水妖", UserInfoJH.userMonsters["603"].name);
        // no free lunch left today
        Play.setAnswer("FuLi/getFoodInfo", "{\"canEat\":\"0\"}");
        hd.leftParent.GetChild(0).GetComponent<Button>().onClick.Invoke();
        Engine.frames(2);
        Assert.Equal("已经领取", hd.rightLunchUI.FindChild("GetLunch").GetComponentInChildren<Text>().text);
    }

    [Fact]
    public void aWishRunsItsCountdownRefreshesForDiamondsAndIsClaimed()
    {
        HuoDongCtrl hd = eventsPanel();
        hd.leftParent.GetChild(1).GetComponent<Button>().onClick.Invoke();
        Engine.frames(2);
        Transform ui = hd.rightWishUI.FindChild("GetWishUI");
        Assert.Equal("领取愿望倒计时01时30分", text(ui, "OutTime").text);
        Assert.Equal("刷新愿望", text(ui, "WishButton").text);
        ui.FindChild("WishButton").GetComponent<Button>().onClick.Invoke();
        Assert.Equal("正在许愿中,刷新许愿需要10钻石!", AppGlobal.UM.dialogisOK.msgTxt.text);
        AppGlobal.UM.dialogisOK.okBt.onClick.Invoke();
        Engine.frames(2);
        Assert.Equal("90", AppGlobal.UM.zuanShi.text);
        Assert.Equal("领取愿望倒计时24时00分", text(ui, "OutTime").text);
        ui.FindChild("GetWishButton").GetComponent<Button>().onClick.Invoke();
        Engine.frames(2);
        Assert.Equal("体力药水", AppGlobal.UM.wuPinJLDig.wpParent.GetChild(1).FindChild("name").GetComponent<Text>().text);
        Assert.Equal(2, Play.server.requestsFor("FuLi/getWishInfo").Count);
    }

    [Fact]
    public void aRechargeTierIsClaimedOnceReachedElseTheRechargeScreenOpens()
    {
        HuoDongCtrl hd = eventsPanel();
        hd.leftParent.GetChild(2).GetComponent<Button>().onClick.Invoke();
        Engine.frames(2);
        Assert.Equal("当前充值:10元", text(hd.rightChargeUI, "Image/chongzhiTxt").text);
        Transform rows = hd.rightChargeUI.FindChild("content");
        Button first = rows.GetChild(0).FindChild("Button").GetComponent<Button>();
        Assert.Equal("可领取", first.GetComponentInChildren<Text>().text);
        first.onClick.Invoke();
        Engine.frames(2);
        Assert.Equal("1", Play.server.requestsFor("FuLi/getSumChongZhiJl").Last().values["hid"]);
        Assert.Equal("已领取", first.GetComponentInChildren<Text>().text);
        Assert.Equal("体力药水", AppGlobal.UM.wuPinJLDig.wpParent.GetChild(1).FindChild("name").GetComponent<Text>().text);
        // 50 yuan not reached: the recharge screen instead
        rows.GetChild(1).FindChild("Button").GetComponent<Button>().onClick.Invoke();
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
        Assert.Equal(hd.showFuli.goldSp, ui.FindChild("Item1/diamond").GetComponent<Image>().overrideSprite);
        Assert.Equal("已经售完", text(ui, "Item3/diamondNum").text);
        // the last row w4 shows too
        Assert.Equal("火焰细胞", text(ui, "Item4/title").text);
        Assert.Equal("300", text(ui, "Item4/diamondNum").text);
        string bought = Play.answer("FuLi/fuli_duiHuan_gouMai").ToJson();
        Play.setAnswer("FuLi/fuli_duiHuan_gouMai", "{\"state\":\"0\",\"msg\":\"钻石不足\"}");
        ui.FindChild("Item2/Button").GetComponent<Button>().onClick.Invoke();
        Assert.Equal("钻石不足", Play.awaitMessage("钻石不足"));
        Assert.Equal("20", text(ui, "Item2/diamondNum").text);
        Play.setAnswer("FuLi/fuli_duiHuan_gouMai", bought);
        ui.FindChild("Item2/Button").GetComponent<Button>().onClick.Invoke();
        Engine.frames(2);
        Assert.Equal("2", Play.server.requestsFor("FuLi/fuli_duiHuan_gouMai").Last().values["id"]);
        Assert.Equal("已经售完", text(ui, "Item2/diamondNum").text);
        Assert.Equal("4900", text(ui, "Gold/Button/Text").text);
        Assert.Equal("100", AppGlobal.UM.zuanShi.text);
    }
}
