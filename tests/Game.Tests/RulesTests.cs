/*
 * Checks the game's data rules directly, without the server. The monster and item rows are built
 * as JSON and passed to JHDataTools, while the panel and dialog tests drive UIUtilManager's
 * helpers on the started main scene. The tests share static state, so the item test empties the
 * held list before it counts.
 */
using LitJson;
using UnityEngine;
using Xunit;

// The rules that the game's own added classes carry for the jobs.
public class RulesTests
{
    // the main scene, on its login stage
    static void scene() { Play.start(); }

    [Fact]
    public void aMonstersStatsGrowWithLevelAndItsPersonality()
    {
        scene();
        // The personality table goes in before getMonster, so the row's xingGeId 7 finds val1 0.5
        // for speed and val2 3 for liliang.
        JHDataTools.initXingGe(JsonMapper.ToObject("[{\"id\":\"7\",\"xname\":\"急躁\",\"des\":\"\",\"val1\":\"0.5\",\"val2\":\"3\",\"ziduan1\":\"speed\",\"ziduan2\":\"liliang\"}]"));
        JsonData mon = JsonMapper.ToObject("{\"id\":\"9\",\"mid\":\"1\",\"name\":\"龙\",\"liliang\":\"8\",\"minjie\":\"0\",\"moli\":\"0\",\"sAttack\":\"0\",\"sHujia\":\"0\",\"sFakang\":\"0\",\"speed\":\"10\",\"level\":\"2\",\"shengming\":\"0\",\"exp\":\"0\",\"needExp\":\"9\",\"mofa\":\"0\",\"baoji\":\"0\",\"pkPostion\":\"0\",\"lingQi\":\"0\",\"teGong\":\"0\",\"huiGen\":\"0\",\"akJhValue\":\"0\",\"liliangAdd\":\"1\",\"minjieAdd\":\"0\",\"moliAdd\":\"0\",\"pingJia\":\"1\",\"Skills\":\"x|1\",\"zhongzu\":\"longzu\",\"byColor\":\"0\",\"isBY\":\"0\",\"xingGeId\":\"7\"}");
        Monsters m = JHDataTools.getMonster(mon);
        // strength 8 + 2 levels x 1 = 10, then +3 flat from the personality
        Assert.Equal(13, m.liliang);
        // speed 10 + 50% from the personality
        Assert.Equal(15, m.speed);
        // The row's own shengming, sAttack and lingQi are zero, so these three come only from what
        // getMonster derives for the level 2 row.
        Assert.Equal(50, m.shengming);
        Assert.Equal(12, m.sAttack);
        Assert.Equal(2, m.lingQi);
    }

    [Fact]
    public void itemsCountUpAndDownAndGoAtZero()
    {
        // userWupinList is static and outlives other tests, so it is emptied before counting.
        UserInfoJH.userWupinList.Clear();
        string item = "{\"uwpid\":\"5\",\"wupinId\":\"1\",\"iconId\":\"1\",\"guaiWuId\":\"0\",\"name\":\"药\",\"description\":\"\",\"skils\":\"\",\"zname\":\"道具\",\"sAttack\":\"0\",\"sFakang\":\"0\",\"sHujia\":\"0\",\"liliang\":\"0\",\"minjie\":\"0\",\"moli\":\"0\",\"speed\":\"0\",\"shengming\":\"0\",\"mofa\":\"0\",\"baoji\":\"0\",\"gouMaiGod\":\"1\",\"count\":\"COUNT\",\"akJhValue\":\"0\",\"teGong\":\"0\",\"wpLevel\":\"1\",\"lingQi\":\"0\",\"xixue\":\"0\",\"baojish\":\"0\"}";
        JHDataTools.addUserWuPin(JsonMapper.ToObject(item.Replace("COUNT", "3")));
        Assert.Equal("药", UserInfoJH.userWupinList["5"].name);
        // an item already held takes the answer's total
        JHDataTools.addUserWuPin(JsonMapper.ToObject(item.Replace("COUNT", "4")));
        // A second answer of 4 leaves 4, not 3 + 4 = 7.
        Assert.Equal(4, UserInfoJH.userWupinList["5"].count);
        JHDataTools.removeUserWuPin("5", 3);
        Assert.Equal(1, UserInfoJH.userWupinList["5"].count);
        // Called without a count, the remaining 1 goes, and at zero the key is removed.
        JHDataTools.removeUserWuPin("5");
        Assert.False(UserInfoJH.userWupinList.ContainsKey("5"));
    }

    [Fact]
    public void setActiveForAnimShowsAndHidesAfterItsDelay()
    {
        scene();
        GameObject panel = Play.find<VipDescription>().gameObject;
        AppGlobal.UM.setActiveForAnim(panel, true, 1f);
        // After 15 frames the 1-second delay has not run out; after 35 in all it has. Hiding with
        // no delay happens at once.
        Engine.frames(15);
        Assert.False(panel.activeSelf);
        Engine.frames(20);
        Assert.True(panel.activeSelf);
        AppGlobal.UM.setActiveForAnim(panel, false);
        Assert.False(panel.activeSelf);
    }

    [Fact]
    public void theConfirmDialogRunsItsCallbackOnlyOnOk()
    {
        scene();
        DialogisOK dialog = AppGlobal.UM.dialogisOK;
        int runs = 0;
        dialog.openDialog("确定?", "好", "不", () => runs++);
        Assert.Equal("确定?", dialog.msgTxt.text);
        Assert.Equal("好", dialog.okTxt.text);
        // Cancel closes the dialog without the callback, so the dialog is opened again for the OK
        // case.
        dialog.cancelBt.onClick.Invoke();
        Assert.Equal(0, runs);
        Assert.False(dialog.gameObject.activeSelf);
        dialog.openDialog("确定?", "好", "不", () => runs++);
        dialog.okBt.onClick.Invoke();
        Assert.Equal(1, runs);
        Assert.False(dialog.gameObject.activeSelf);
    }
}
