using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Battles II: the raid boss, territory, the team dungeon, the treasure dig, the quiz, the activity
// menu and the new-player guide, each from its start or button against the server stand-in.
public class ActivityTests
{
    // the job's component on its own panel, as the scene holds it; join sets what the scene would
    static T open<T>(System.Action<T> join = null) where T : MonoBehaviour
    {
        GameObject go = new GameObject(typeof(T).Name);
        go.SetActive(false);
        T c = go.AddComponent<T>();
        if (join != null) join(c);
        go.SetActive(true);
        return c;
    }

    [Fact]
    public void theRaidBossShowsItsHealthAndRankingThenAFightPaysOutAndAChestIsPicked()
    {
        Play.login();
        // the ranking holds ten rows in the scene
        RanShaoJunTuan rs = open<RanShaoJunTuan>(r => { for (int i = 0; i < 10; i++) new GameObject("row" + i).AddComponent<Text>().transform.SetParent(r.itemParent, false); });
        Assert.True(Engine.runUntil(() => rs.gjCount.text == "挑战次数:3", 100));
        Assert.Equal("炎魔剩余生命值:999000", rs.shengMing.text);
        Text[] rows = rs.itemParent.GetComponentsInChildren<Text>();
        Assert.EndsWith("2.</color></size></b>勇者乙  <color=red>9000</color>", rows[1].text);
        Assert.EndsWith("10.</color></size></b>  -", rows[9].text);
        rs.tzYanMo();
        // the answer's gold at once (the message poll may set it again later)
        Assert.True(Engine.runUntil(() => AppGlobal.UM.jinBi.text == "11200", 10));
        Assert.Equal("元宝+100", rs.JL.jinbiTxt.text);
        Assert.Equal("对炎魔造成了1000点伤害", rs.JL.msgTxt.text);
        Assert.Equal(50, UserInfoJH.userMonsters["501"].exp);
        Assert.True(Play.awaitFightEnd());
        // the boss was reloaded three seconds after the fight began
        Assert.Equal(2, Play.server.requestsFor("JhActivitys/getRanShaoJunTuan").Count(r => r.values["reqId"] == AppGlobal.USER_ID));
        // closing the fight offers the chests; the picked one shows its item, the others theirs
        AppGlobal.UM.PC.ClosePk();
        BaoXiang bx = AppGlobal.UM.baoXiang;
        Assert.True(Engine.runUntil(() => bx.gameObject.activeSelf, 10));
        bx.openBaoXiang(1);
        Assert.True(Engine.runUntil(() => UserInfoJH.userWupinList.ContainsKey("80002"), 10));
        Assert.Equal(new[] { "5", "2", "6" }, bx.baoxiangs.Select(b => b.overrideSprite.name));
        // out of attempts: the message, and the server's gold and count
        Play.setAnswer("JhActivitys/ranShaoJunTuanPk", "{\"state\":\"2\",\"msg\":\"今日挑战次数已用完\",\"usJinBi\":\"11000\",\"gjCount\":\"0\"}");
        rs.tzYanMo();
        Assert.Equal("今日挑战次数已用完", Play.awaitMessage("今日挑战次数已用完"));
        Assert.Equal("挑战次数:0", rs.gjCount.text);
        Assert.Equal("11000", AppGlobal.UM.jinBi.text);
    }
}
