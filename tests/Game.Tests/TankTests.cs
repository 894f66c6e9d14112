using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

// The tank mini-game: opened from ShowTankeGame, played with the stick and the fire button.
public class TankTests
{
    // logs in and opens the game as its button does; the start panel waits
    static TankGameCtrl open()
    {
        Play.login();
        GameObject go = new GameObject("tankGame"); go.SetActive(false);
        ShowTankeGame st = go.AddComponent<ShowTankeGame>();
        go.SetActive(true);
        st.ShowGame();
        Assert.True(AppGlobal.UM.loding.gameObject.activeSelf);
        Engine.frame();
        return TankGameCtrl.instance;
    }

    // opens the game and presses its start button
    static TankGameCtrl round()
    {
        TankGameCtrl tg = open();
        startButton(tg).onClick.Invoke();
        Engine.frame();
        return tg;
    }

    static Button startButton(TankGameCtrl tg) { return tg.btnGm.transform.parent.GetComponent<Button>(); }
    static EnemyTank[] enemies(TankGameCtrl tg) { return tg.mapLayer.GetComponentsInChildren<EnemyTank>(); }
    static Text uiText(TankGameCtrl tg, string path) { return tg.UILayer.Find(path).GetComponent<Text>(); }

    [Fact]
    public void showGameOpensTheGameAndARoundSpawnsEnemiesAtTheSpawnPointsOverTime()
    {
        TankGameCtrl tg = open();
        Assert.False(AppGlobal.UM.loding.gameObject.activeSelf);
        Assert.True(tg.startPanel.activeSelf);
        Assert.StartsWith("你们被困在诺德森平原", tg.startPanel.transform.Find("TipsText").GetComponent<Text>().text);
        Assert.Equal("30/30", uiText(tg, "BaseHpSlider/BaseHpText").text);
        Assert.Equal("X4", uiText(tg, "LeafButton/temp").text);
        Assert.Equal(new Vector3(50, 50, 0), tg.player.transform.localPosition);
        // the base's magic circle plays on enable
        Assert.Single(tg.mapLayer.Find("Base(Clone)/mofazhen").GetComponents<ParticleSystem>());

        startButton(tg).onClick.Invoke();
        Assert.False(tg.startPanel.activeSelf);
        Engine.frame();
        Vector3[] spawn = tg.enemyBornPos.Select(t => t.localPosition).ToArray();
        Assert.Equal(new[] { "enemy1(Clone)", "enemy4(Clone)" }, enemies(tg).Select(e => e.name).OrderBy(n => n));
        Assert.All(enemies(tg), e => Assert.Contains(e.transform.localPosition, spawn));
        // the next small tank comes after enemyBornTime[0] less 0.015 s, the second type after its first time
        System.Func<string, int> count = n => enemies(tg).Count(e => e.name == n + "(Clone)");
        Assert.False(Engine.runUntil(() => count("enemy1") == 2, 177));
        Assert.True(Engine.runUntil(() => count("enemy1") == 2, 3));
        Assert.False(Engine.runUntil(() => count("enemy2") == 1, 715));
        Assert.True(Engine.runUntil(() => count("enemy2") == 1, 10));
        // the invisible tank fades out while far from its target
        EnemyTank ghost = enemies(tg).First(e => e.name == "enemy2(Clone)");
        Engine.frames(20);
        Assert.True(ghost.GetComponent<Image>().color.a < 0.1f);
    }
}
