/*
 * Tests for the tank mini-game, which ShowTankeGame.ShowGame opens. The tests drive it through
 * TankGameCtrl.instance and PlayerInfo.instance, advance Engine frames, and check positions, enemy
 * counts and UI texts. open leaves the start panel up, while round also presses start, which
 * begins spawning enemies. A destroyed Unity object compares equal to null, so removals are
 * checked with == null. Timings are bracketed: a wait that fails for n frames and then passes
 * within a few more pins an interval.
 */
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
        Play.find<ShowTankeGame>().ShowGame();
        // ShowGame shows the loading screen at once; one frame later the game exists and the
        // screen is gone.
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

    /// <summary>
    /// The start button is the parent of btnGm, the label that reads the exit text once a round has
    /// ended.
    /// </summary>
    static Button startButton(TankGameCtrl tg) { return tg.btnGm.transform.parent.GetComponent<Button>(); }
    /// <summary>
    /// Only EnemyTank components under mapLayer count, so destroyed tanks drop out of the list.
    /// </summary>
    static EnemyTank[] enemies(TankGameCtrl tg) { return tg.mapLayer.GetComponentsInChildren<EnemyTank>(); }
    static Text uiText(TankGameCtrl tg, string path) { return tg.UILayer.Find(path).GetComponent<Text>(); }

    [Fact]
    public void showGameOpensTheGameAndARoundSpawnsEnemiesAtTheSpawnPointsOverTime()
    {
        TankGameCtrl tg = open();
        Assert.False(AppGlobal.UM.loding.gameObject.activeSelf);
        Assert.True(tg.startPanel.activeSelf);
        Assert.StartsWith("你们被困在诺德森平原", tg.startPanel.transform.Find("TipsText").GetComponent<Text>().text);
        // Before the round starts, the base is full at 30, the leaf count reads X4 and the player
        // sits at (50, 50).
        Assert.Equal("30/30", uiText(tg, "BaseHpSlider/BaseHpText").text);
        Assert.Equal("X4", uiText(tg, "LeafButton/temp").text);
        Assert.Equal(new Vector3(50, 50, 0), tg.player.transform.localPosition);
        // the base's magic circle plays on enable
        Assert.Single(tg.mapLayer.Find("Base(Clone)/mofazhen").GetComponents<ParticleSystem>());

        startButton(tg).onClick.Invoke();
        // Pressing start hides the panel; one frame later one enemy1 and one enemy4 stand on spawn
        // points.
        Assert.False(tg.startPanel.activeSelf);
        Engine.frame();
        Vector3[] spawn = tg.enemyBornPos.Select(t => t.localPosition).ToArray();
        Assert.Equal(new[] { "enemy1(Clone)", "enemy4(Clone)" }, enemies(tg).Select(e => e.name).OrderBy(n => n));
        Assert.All(enemies(tg), e => Assert.Contains(e.transform.localPosition, spawn));
        // the next small tank comes after enemyBornTime[0] less 0.015 s, the second type after its first time
        System.Func<string, int> count = n => enemies(tg).Count(e => e.name == n + "(Clone)");
        // Failing for 177 frames and passing within 3 more puts the second small tank at about 180
        // frames; the same bracketing places enemy2 between 715 and 725 frames after that.
        Assert.False(Engine.runUntil(() => count("enemy1") == 2, 177));
        Assert.True(Engine.runUntil(() => count("enemy1") == 2, 3));
        Assert.False(Engine.runUntil(() => count("enemy2") == 1, 715));
        Assert.True(Engine.runUntil(() => count("enemy2") == 1, 10));
        // the invisible tank fades out while far from its target
        EnemyTank ghost = enemies(tg).First(e => e.name == "enemy2(Clone)");
        // Twenty frames later, with its target far off, the ghost's image alpha is under 0.1.
        Engine.frames(20);
        Assert.True(ghost.GetComponent<Image>().color.a < 0.1f);
    }

    [Fact]
    public void theStickDrivesThePlayerAndItsShotsKillAnEnemyForItsScore()
    {
        TankGameCtrl tg = round();
        Transform player = tg.player.transform;
        EnemyTank target = enemies(tg).First(e => e.name == "enemy1(Clone)");
        Vector3 at = target.transform.localPosition;
        // the stick held toward the enemy turns and drives the tank; it fires every 2 s
        for (int i = 0; i < 300 && target; i++)
        {
            if (i == 1) tg.shootPointDown();
            Vector3 d = (target.transform.localPosition - player.localPosition).normalized;
            Input.axes["Horizontal"] = d.x; Input.axes["Vertical"] = d.y;
            at = target.transform.localPosition;
            Engine.frame();
        }
        Assert.True(target == null);
        // Releasing fire clears isShoot.
        tg.shootPointUp();
        Assert.False(PlayerAttack.instance.isShoot);
        // One enemy1 kill scores 10, and moving more than 100 from (50, 50) shows the stick drove
        // the tank.
        Assert.Equal("10", tg.showScoreTxt.text);
        Assert.True((player.localPosition - new Vector3(50, 50, 0)).magnitude > 100);
        // the last hit's sparks stop after 0.5 s and go after 1 s, the explosion after 1.5 s
        CFX3_Demo_Translate sparks = tg.mapLayer.GetComponentsInChildren<CFX3_Demo_Translate>()
            .OrderBy(c => (c.transform.localPosition - at).magnitude).First();
        Assert.True(sparks.enabled);
        // After 16 frames the sparks are disabled and the explosion lies within 5 of that
        // position; 16 more frames remove the sparks but not the explosion, and 17 more remove the
        // explosion.
        Engine.frames(16);
        Assert.False(sparks.enabled);
        Transform boom = tg.mapLayer.Find("Boom(Clone)");
        Assert.True((boom.localPosition - at).magnitude < 5);
        Engine.frames(16);
        Assert.True(sparks == null && boom != null);
        Engine.frames(17);
        Assert.True(boom == null);
    }

    [Fact]
    public void whenTheBaseFallsTheRoundEndsAndItsScoreIsUploaded()
    {
        TankGameCtrl tg = round();
        EnemyTank first = enemies(tg).First(e => e.name == "enemy4(Clone)");
        // Hurting enemy4 by its full initialHp kills it at once.
        first.hurt(first.initialHp, Vector3.zero);
        // the enemies shoot the base down
        Assert.True(Engine.runUntil(() => tg.startPanel.activeSelf, 3000));
        Assert.Equal("很遗憾你并没有等到救援，本轮游戏你获得了20分", tg.startPanel.transform.Find("TipsText").GetComponent<Text>().text);
        Assert.Equal("0/30", uiText(tg, "BaseHpSlider/BaseHpText").text);
        Assert.Equal("20", tg.showScoreTxt.text);
        // The button now exits the game, and one frame later every enemy is cleared.
        Assert.Equal("退出游戏", tg.btnGm.text);
        Engine.frame();
        Assert.Empty(enemies(tg));
        // a failed upload shows the server's message and keeps the result
        string answer = Play.answer("OtherGames/updateLoadScore").ToJson();
        Play.setAnswer("OtherGames/updateLoadScore", "{\"state\":\"0\",\"msg\":\"上传失败\"}");
        startButton(tg).onClick.Invoke();
        // A refused upload shows its msg and leaves the game in place.
        Assert.Equal("上传失败", Play.awaitMessage("上传失败"));
        Assert.True(tg != null);
        Play.setAnswer("OtherGames/updateLoadScore", answer);
        startButton(tg).onClick.Invoke();
        // A successful upload destroys the game within 10 frames; the last upload sent carries
        // score 20 and type shouHu, and the loading screen is not left on.
        Assert.True(Engine.runUntil(() => tg == null, 10));
        var sent = Play.sentAll("OtherGames/updateLoadScore").Last();
        Assert.Equal("20", sent.values["gameScore"]);
        Assert.Equal("shouHu", sent.values["type"]);
        Assert.False(AppGlobal.UM.loding.gameObject.activeSelf);
    }

    [Fact]
    public void exitShouWeiAsksThenLeavesWithoutUploading()
    {
        TankGameCtrl tg = round();
        GameObject player = tg.player;
        int sent = Play.server.requestsFor("OtherGames/updateLoadScore").Count;
        // exitShouWeiClick asks through the OK dialog; okClick destroys the game and the player
        // within a frame, and no upload request is added.
        tg.exitShouWeiClick();
        DialogisOK dialog = AppGlobal.UM.dialogisOK;
        Assert.Equal("本论分数将不会上传，确定要退出游戏吗？", dialog.msgTxt.text);
        dialog.okClick();
        Engine.frame();
        Assert.True(tg == null && player == null);
        Assert.Equal(sent, Play.server.requestsFor("OtherGames/updateLoadScore").Count);
    }

    // drags an obstacle from its button to a point of the obstacle layer and lets go
    static void drag(DragObstacleLeaf button, Transform layer, Vector3 at)
    {
        // One event serves begin, drag and end, and two frames pass while the stone is held.
        PointerEventData e = new PointerEventData { position = layer.position + at };
        button.OnBeginDrag(e);
        button.OnDrag(e);
        Engine.frames(2);
        button.OnEndDrag(e);
    }

    [Fact]
    public void draggedStonesHoldEnemiesUntilShotDownAndLeavesFadeAway()
    {
        TankGameCtrl tg = round();
        Transform layer = tg.mapLayer.Find("ObstacleLayer");
        DragObstacleLeaf stone = tg.UILayer.Find("StoneButton").GetComponent<DragObstacleLeaf>();
        // dropped on the base: nothing is placed
        drag(stone, layer, new Vector3(10, 10, 0));
        Assert.Empty(layer.GetComponentsInChildren<ObstacleControl>());
        // A drop on the base places nothing and keeps the stone count at X4.
        Assert.Equal("X4", uiText(tg, "StoneButton/temp").text);
        // halfway along the first small tank's way, snapped to the 60-unit grid
        EnemyTank tank = enemies(tg).First(e => e.name == "enemy1(Clone)");
        Vector3 mid = tank.transform.localPosition / 2;
        drag(stone, layer, mid);
        ObstacleControl rock = layer.GetComponentInChildren<ObstacleControl>();
        // The expected cell (±300, ±180) follows from where enemy1 spawns here, and the drop uses
        // up one stone, taking the count from X4 to X3.
        Assert.Equal(new Vector3(Mathf.Sign(mid.x) * 300, Mathf.Sign(mid.y) * 180, 0), rock.transform.parent.localPosition);
        Assert.Equal("X3", uiText(tg, "StoneButton/temp").text);
        // a leaf counts down from 10 and goes
        drag(tg.UILayer.Find("LeafButton").GetComponent<DragObstacleLeaf>(), layer, new Vector3(-mid.x, 0, 0));
        ObstacleControl leaf = layer.GetComponentsInChildren<ObstacleControl>().First(o => o.propType == PropType.LeafProp);
        Text left = leaf.transform.Find("Text").GetComponent<Text>();
        // One frame after placement the leaf shows 10, and 31 frames later 9, about one step a
        // second; it is gone within 250 more frames, and the leaf count stays at X3.
        Engine.frame();
        Assert.Equal("10", left.text);
        Engine.frames(31);
        Assert.Equal("9", left.text);
        Assert.True(Engine.runUntil(() => leaf == null, 250));
        Assert.Equal("X3", uiText(tg, "LeafButton/temp").text);
        // the tank stops at the stone and shoots it down
        Assert.True(Engine.runUntil(() => rock == null, 600));
        // The tank is held within 80 of the stone's drop point rather than passing it.
        Assert.True(tank != null && (tank.transform.localPosition - mid).magnitude < 80);
        // an enemy shot that meets the stone still being dragged ends there
        PointerEventData held = new PointerEventData { position = layer.position + new Vector3(-300, 300, 0) };
        stone.OnBeginDrag(held);
        stone.OnDrag(held);
        // A clone of the tank's bullet, marked by setFromWhich(false) as an enemy's shot, is
        // placed beside the held icon; two frames later it is gone.
        GameObject shot = Object.Instantiate(tank.bullet);
        shot.transform.SetParent(tg.mapLayer, false);
        shot.GetComponent<Bullet>().setFromWhich(false);
        shot.transform.position = layer.Find("icon").position + new Vector3(10, 10, 0);
        Engine.frames(2);
        Assert.True(shot == null);
    }

    [Fact]
    public void pickUpsWorkOnceWithinTheirCapsAndArmTheSpecialShots()
    {
        TankGameCtrl tg = round();
        PlayerInfo pi = PlayerInfo.instance;
        // The pickups are enemy1's propPres prefabs; each prefab's first child carries the Prop
        // whose pType selects it.
        GameObject[] props = Resources.Load<GameObject>("Game/Tank/enemy1").GetComponent<EnemyTank>().propPres;
        // each is dropped as a dying tank drops it, here under the player
        System.Func<PropType, Vector3, GameObject> place = (t, at) =>
        {
            // place clones a pickup onto the map at a point and lets two frames pass; drop puts it
            // under the player and asserts that it was taken.
            GameObject e = Object.Instantiate(props.First(p => p.transform.GetChild(0).GetComponent<Prop>().pType == t));
            e.transform.SetParent(tg.mapLayer, false);
            e.transform.localPosition = at;
            Engine.frames(2);
            return e;
        };
        System.Action<PropType> drop = t => Assert.True(place(t, tg.player.transform.localPosition) == null);
        // one left lying goes after 6 s
        GameObject away = place(PropType.ShotBullet, new Vector3(300, 300, 0));
        // A hurt of 4 followed by the health pickup brings Hp back to 10.
        pi.hurt(4);
        drop(PropType.HpProp);
        Assert.Equal(10, pi.Hp);
        // BaseHp is set below full, and the base pickup brings it to the cap of 30/30.
        tg.BaseHp = "28|";
        drop(PropType.BaseHpProp);
        Assert.Equal("30/30", uiText(tg, "BaseHpSlider/BaseHpText").text);
        // The stone and leaf pickups add one each, taking both counts from 4 to 5.
        drop(PropType.StoneProp);
        drop(PropType.LeafProp);
        Assert.Equal("X5", uiText(tg, "StoneButton/temp").text);
        Assert.Equal("X5", uiText(tg, "LeafButton/temp").text);
        // The speed pickup shows a countdown starting at 5 and hides after 140 to 160 frames.
        drop(PropType.SpeedProp);
        GameObject speedTips = tg.UILayer.Find("PropSpeedTips").gameObject;
        Assert.Equal("5", speedTips.transform.Find("Text").GetComponent<Text>().text);
        Assert.False(Engine.runUntil(() => !speedTips.activeSelf, 140));
        Assert.True(Engine.runUntil(() => !speedTips.activeSelf, 20));
        // the special shots share one cooldown
        drop(PropType.PenetrateBullet);
        drop(PropType.ShotBullet);
        Transform buttons = tg.UILayer.Find("AttackButton");
        // Firing the single penetrate shot hides its button and starts the shared cooldown, so the
        // shot button fires nothing at once; after 61 frames it fires 5 bullets and ShotNum drops
        // to 0.
        Assert.Equal("1", buttons.Find("PenetrateShoot/Text").GetComponent<Text>().text);
        System.Func<BulletType, int> shots = t => tg.mapLayer.GetComponentsInChildren<Bullet>().Count(b => b.bulletType == t);
        buttons.Find("PenetrateShoot").GetComponent<Button>().onClick.Invoke();
        Assert.Equal(1, shots(BulletType.Penetrate));
        Assert.False(buttons.Find("PenetrateShoot").gameObject.activeSelf);
        buttons.Find("ShotShoot").GetComponent<Button>().onClick.Invoke();
        Assert.Equal(0, shots(BulletType.Shot));
        Engine.frames(61);
        buttons.Find("ShotShoot").GetComponent<Button>().onClick.Invoke();
        Assert.Equal(5, shots(BulletType.Shot));
        Assert.Equal(0, pi.ShotNum);
        // By now the pickup left lying at (300, 300) has timed out.
        Assert.True(away == null);
    }

    [Fact]
    public void aKilledPlayerLosesItsPickUpsAndComesBackAfterTheCountdown()
    {
        TankGameCtrl tg = round();
        PlayerInfo pi = PlayerInfo.instance;
        // A hurt of 6 leaves the player alive; a second one kills it, hiding the player and the
        // stone button and starting the 10-second timer.
        pi.hurt(6);
        Assert.True(pi.isAlive);
        pi.hurt(6);
        Assert.False(tg.player.activeSelf);
        Text timer = uiText(tg, "PlayerDeathTimer");
        Engine.frame();
        Assert.Equal("角色死亡，距离复活还有10秒", timer.text);
        Assert.False(tg.UILayer.Find("StoneButton").gameObject.activeSelf);
        // Respawn comes between 295 and 305 frames, with Hp 10 at (100, 100) and the timer hidden.
        Assert.False(Engine.runUntil(() => tg.player.activeSelf, 295));
        Assert.True(Engine.runUntil(() => tg.player.activeSelf, 10));
        Assert.True(pi.isAlive && pi.Hp == 10);
        Assert.False(timer.gameObject.activeSelf);
        Assert.Equal(new Vector3(100, 100, 0), tg.player.transform.localPosition);
    }
}
