using System.Linq;
using LitJson;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The economy jobs (shop, market, backpack, recharge, gifts, settings), each from its button.
public class EconomyTests
{
    // the job's component as the scene holds it: placeholders fill its references
    static T open<T>(bool active = true) where T : Component
    {
        GameObject go = new GameObject(typeof(T).Name);
        go.SetActive(false);
        T c = go.AddComponent<T>();
        if (active) go.SetActive(true);
        return c;
    }

    static Transform row(Transform list, int i) { return list.Cast<Transform>().Where(t => t.gameObject != null).ElementAt(i); }

    [Fact]
    public void theShopListsItemsAndSellsThemForGold()
    {
        Play.login();
        ShopManager sm = open<ShopManager>(false);
        sm.showShop(false);
        Assert.True(Engine.runUntil(() => sm.itemContent.childCount == 4, 100));
        ShopItemData water = row(sm.itemContent, 1).GetComponent<ShopItemData>();
        Assert.Equal("体力药水", water.nameTxt.text);
        // gold items sell back for 90%
        Assert.Equal("180", water.maichu.text);
        Assert.Equal("5%", water.zhangfu.text);
        row(sm.itemContent, 0).GetComponent<ShopItemData>().bt.onClick.Invoke();
        Assert.Equal("智慧药水", sm.itName.text);
        Assert.True(sm.infoPage.activeSelf);
        sm.wpCountTxt.text = "101";
        sm.goumai();
        Assert.Equal("数量错误，应该在1-100", Play.message());
        Assert.Equal("1", sm.wpCountTxt.text);
        sm.wpCountTxt.text = "3";
        sm.goumai();
        Assert.Equal("购买成功", Play.awaitMessage("购买成功"));
        var sent = Play.server.requestsFor("Shop/gouMaiForJinBi").Last();
        Assert.Equal("1", sent.values["id"]);
        Assert.Equal("3", sent.values["gmCount"]);
        Assert.Equal("4900", AppGlobal.UM.jinBi.text);
        Assert.Equal(6, UserInfoJH.userWupinList["10001"].count);
        // the row takes the new price
        ShopItemData wise = row(sm.itemContent, 0).GetComponent<ShopItemData>();
        Assert.Equal("101", wise.goumai.text);
        Assert.Equal("90", wise.maichu.text);
        Assert.Equal("1%", wise.zhangfu.text);
    }
}
