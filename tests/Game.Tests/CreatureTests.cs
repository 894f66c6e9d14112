using System.Linq;
using LitJson;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

// The creature jobs, each from its button, against the server stand-in.
public class CreatureTests
{
    // the job's panel as the scene holds it: placeholders fill its references
    static T open<T>(string name, System.Action<T> join = null) where T : Component
    {
        GameObject go = new GameObject(name);
        go.SetActive(false);
        T c = go.AddComponent<T>();
        if (join != null) join(c);
        go.SetActive(true);
        return c;
    }

    static Text[] texts(int n) { return Enumerable.Range(0, n).Select(i => new GameObject("t" + i).AddComponent<Text>()).ToArray(); }

    static string sent(string action, string key) { return Play.server.requestsFor(action).Last().values[key]; }

    [Fact]
    public void threeCellsCreateACreatureAndLeaveTheBackpack()
    {
        Play.login();
        // the panel counts a cell by its kind 1-7 (the login's sample cell is 301)
        UserInfoJH.userWupinList["10004"].wpId = "7";
        CreateMoester cm = open<CreateMoester>("createMonster", c => c.txtCount = texts(7));
        Assert.Equal("3", cm.txtCount[6].text);
        cm.submit();
        Assert.Equal("请先添加3个细胞", Play.message());
        cm.addYs(0);
        Assert.Equal("材料不足", Play.message());
        for (int i = 0; i < 4; i++) cm.addYs(6);
        Assert.Equal("材料已满，请创造", Play.message());
        Assert.Equal("0", cm.txtCount[6].text);
        cm.submit();
        Assert.True(Engine.runUntil(() => cm.resultGm.activeSelf, 100));
        Assert.Equal("7", sent("Monster/createMonster", "jy3"));
        Assert.Equal("恭喜创造出  <color=#>小火龙</color>", cm.resultTitle.text);
        Assert.Equal(3, cm.skParent.childCount);
        Assert.True(UserInfoJH.userMonsters.ContainsKey("90001"));
        Assert.False(UserInfoJH.userWupinList.ContainsKey("10004"));
        // a new player's first creature: the guide talks on
        AppGlobal.UM.maxShangZhen = "1";
        cm.closing();
        Assert.True(AppGlobal.UM.TK.gameObject.activeSelf);
    }

    [Fact]
    public void twoFreeCreaturesBreedAndTheConsumedParentLeaves()
    {
        Play.login();
        // a creature made from cells joins the two of the login
        JHDataTools.addUsMonster(Play.answer("Monster/createMonster")["mos"]);
        FanZhi fz = open<FanZhi>("fanzhi");
        System.Func<int, Button> row = i => fz.monParent.GetChild(i).GetComponent<Button>();
        Assert.Equal("等级:5", row(0).GetComponent<MonsterItemScript>().levelTxt.text);
        row(0).onClick.Invoke();
        Assert.Equal("参战的生物不能进行繁殖", Play.message());
        row(1).onClick.Invoke();
        row(1).onClick.Invoke();
        Assert.Equal("这只生物已经选择,请选择其他生物", Play.message());
        fz.fsubmit();
        Assert.Equal("繁殖需要2只生物噢", Play.message());
        row(2).onClick.Invoke();
        fz.clreanIndex(1);
        Assert.Equal("未选择", fz.names[1].text);
        row(2).onClick.Invoke();
        Assert.Equal("小火龙", fz.names[1].text);
        fz.fsubmit();
        Assert.True(Engine.runUntil(() => fz.resultGm.activeSelf, 100));
        Assert.Equal("90001", sent("Monster/fanzhiMonster", "umid2"));
        Assert.Equal("恭喜您繁殖出  <color=#>小火龙</color>", fz.resultTitle.text);
        Assert.Equal(new[] { "501", "502", "90002" }, UserInfoJH.userMonsters.Keys);
        Engine.frame();
        Assert.Equal(3, fz.monParent.childCount);
        Assert.Equal("未选择", fz.names[1].text);
    }
}
