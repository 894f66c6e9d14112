using System.Linq;
using LitJson;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

// The server stand-in answers as the player's own server: each job run twice in a session, from its button, gives
// what the job's code computes from the player's input.
public class ServerTests
{
    /// <summary>
    /// Counted before and after each job: a job that succeeds adds exactly one entry to
    /// userMonsters.
    /// </summary>
    static int creatures { get { return UserInfoJH.userMonsters.Count; } }

    // three of the login's fire cells (wupinId 7) made into a creature
    static void create()
    {
        int had = creatures;
        CreateMoester cm = Play.open<CreateMoester>();
        for (int i = 0; i < 3; i++) cm.addYs(6);
        cm.submit();
        // The server's answer lands some frames later, so the count is polled for up to 100
        // frames.
        Assert.True(Engine.runUntil(() => creatures == had + 1, 100));
        cm.gameObject.SetActive(false);
    }

    [Fact]
    public void creaturesMadeCaughtOrBoughtTwiceAreEachKeptUnderAnIdOfTheirOwn()
    {
        Play.login();
        create();
        // three more cells, as the login gave them
        JHDataTools.addUserWuPin(Play.answer("Command/login")["userWupin"][3]);
        create();
        Assert.Equal("7", Play.sent("Monster/createMonster", "jy1"));
        // the creature that an adventure met, caught twice
        BuZhuo bz = AppGlobal.UM.PC.BZ;
        for (int i = 0; i < 2; i++)
        {
            int had = creatures;
            // The same adventure answer is used each time, so both catches must add a new entry
            // rather than replace one.
            bz.init(Play.answer("PkInfo/maoxian")["buzhuo"]);
            bz.buzhuo();
            Assert.True(Engine.runUntil(() => creatures == had + 1, 100));
        }
        // the market's two creatures bought, each from its row
        Play.open<SelectMonsterInfo>();
        ShopManager sm = Play.open<ShopManager>();
        Engine.frame();
        foreach (int i in new[] { 0, 1 })
        {
            int had = creatures;
            sm.monsterClick(0);
            // monsterClick rebuilds the rows, and old rows linger until destroyed, so only live
            // rows are counted before row picks one.
            Assert.True(Engine.runUntil(() => sm.itemContent.Cast<Transform>().Count(t => t.gameObject != null) == 2, 100));
            Play.row(sm.itemContent, i).GetComponent<ShopItemData>().bt.onClick.Invoke();
            Engine.frames(2);
            sm.goumaiMon();
            // goumaiMon opens the confirm dialog, and okClick accepts it.
            AppGlobal.UM.dialogisOK.okClick();
            Assert.True(Engine.runUntil(() => creatures == had + 1, 100));
        }
        Assert.Equal(new[] { "701", "702" }, Play.sentAll("Shop/gouMaiMons").Select(r => r.values["userMid"]));
        // Eight in all: the login's two, two created, two caught and two bought. The repeated
        // names show that repeats are kept apart.
        Assert.Equal(new[] { "小火龙", "岩石怪", "小火龙", "小火龙", "幽灵", "幽灵", "疾风狼", "水灵" }, UserInfoJH.userMonsters.Values.Select(m => m.name));
    }

    [Fact]
    public void aSacrificeTakesTheSentCreatureAndALineupDropPlacesIt()
    {
        string name = Play.login();
        create();
        Assert.True(UserInfoJH.userMonsters.ContainsKey("90001"));
        // 90001 dropped on place 2, then 502 on place 3
        BuZhenSelectMonster bsm = Play.open<BuZhenSelectMonster>();
        foreach (var drop in new[] { new[] { "90001", "2" }, new[] { "502", "3" } })
        {
            // Finds which of the eight lineup cells shows the creature to drag.
            int cell = Enumerable.Range(0, 8).First(i => bsm.indexToUserMoId(i) == drop[0]);
            // The drag is replayed by hand: it starts on the cell's icon and drops on the panel
            // child named by the place number.
            PointerEventData e = new PointerEventData { pointerDrag = bsm.parentGw.GetChild(cell).GetChild(0).gameObject };
            e.pointerDrag.GetComponent<BuZhenDragMe>().OnBeginDrag(e);
            bsm.transform.Find(drop[1]).GetComponent<BuZhenDropMe>().OnDrop(e);
            Assert.True(Engine.runUntil(() => UserInfoJH.userMonsters.ContainsKey(drop[0]) && UserInfoJH.userMonsters[drop[0]].pkPostion.ToString() == drop[1], 100));
        }
        // In key order 501, 502, 90001: 501 stays on 1, 502 went to 3 and 90001 to 2.
        Assert.Equal(new[] { 1, 3, 2 }, UserInfoJH.userMonsters.Values.Select(m => m.pkPostion));
        bsm.gameObject.SetActive(false);
        // 501 sacrificed (the panel shows it first), then 90001
        MonsterSelect ms = Play.open<MonsterSelect>();
        Assert.Equal("501", MonsterSelect.currentUserMosId);
        ms.xianjiMos();
        AppGlobal.UM.dialogisOK.okBt.onClick.Invoke();
        Assert.True(Engine.runUntil(() => !UserInfoJH.userMonsters.ContainsKey("501"), 100));
        // One frame lets the panel settle after the removal before the next creature is selected.
        Engine.frame();
        ms.moSelect("90001");
        ms.xianjiMos();
        AppGlobal.UM.dialogisOK.okBt.onClick.Invoke();
        Assert.True(Engine.runUntil(() => !UserInfoJH.userMonsters.ContainsKey("90001"), 100));
        Assert.Equal(new[] { "502" }, UserInfoJH.userMonsters.Keys);
        // the game started again: the login gives the creature left, where it was placed
        Play.start();
        Login login = Play.find<Login>();
        // The same account and the password that login gave it, so the server's saved state comes
        // back.
        login.uname.text = name;
        login.pwd.text = "secret1";
        login.LoginGo();
        Assert.True(Engine.runUntil(() => AppGlobal.USER_ID != "0", 100));
        Assert.Equal(new[] { "502" }, UserInfoJH.userMonsters.Keys);
        Assert.Equal(3, UserInfoJH.userMonsters["502"].pkPostion);
    }

    [Fact]
    public void aNewPlayersFirstAdventureFightsTakeTheCreatureOfTheRole()
    {
        Play.login(false);
        FirstLogin role = Play.find<FirstLogin>();
        role.gameObject.SetActive(true);
        role.nickNameTxt.text = "初战" + (System.DateTime.Now.Ticks % 1000);
        role.submitNickName();
        Assert.True(Engine.runUntil(() => Play.find<InitScenceWindowMain>().gameObject.activeSelf, 100));
        Assert.Equal(new[] { "501" }, UserInfoJH.userMonsters.Keys);
        UIUtilManager um = AppGlobal.UM;
        // the first level, passed in the story, fought twice
        um.maoxianLevel = 2;
        foreach (int exp in new[] { 50, 60 })
        {
            Play.open<Adventure>().openLevel(1);
            Engine.frame();
            Play.find<MaoXianControl>().maoxians[0].onClick.Invoke();
            Assert.True(Engine.runUntil(() => um.PC.isPking, 100));
            // Read as each fight starts: 50, then 60, so the second fight starts from the exp the
            // first left.
            Assert.Equal(exp, UserInfoJH.userMonsters["501"].exp);
            Assert.True(Play.awaitFightEnd());
            Assert.Single(UserInfoJH.userMonsters);
            um.PC.ClosePk();
            // The result and catch panels are closed so the next level opens on a clear screen.
            um.PC.BZ.gameObject.SetActive(false);
        }
    }

    // runs frames until the main window's message poll has answered twice more
    static void twoPolls()
    {
        int polls = Play.sentAll("Chat/getFirendMessage").Length;
        // Waiting for two polls past the count taken now ensures at least one poll was both sent
        // and answered after the job; the extra frame applies that answer.
        Assert.True(Engine.runUntil(() => Play.sentAll("Chat/getFirendMessage").Length >= polls + 2, 600));
        Engine.frame();
    }

    [Fact]
    public void theMessagePollKeepsTheGoldAndTribeThatTheAnswersGave()
    {
        Play.login();
        // bought in the shop, twice
        ShopManager sm = Play.open<ShopManager>();
        sm.showShop(false);
        for (int i = 0; i < 2; i++)
        {
            Assert.True(Engine.runUntil(() => sm.itemContent.Cast<Transform>().Count(t => t.gameObject != null) == 4, 100));
            Play.row(sm.itemContent, 0).GetComponent<ShopItemData>().bt.onClick.Invoke();
            sm.goumai();
            // The purchase sets the gold shown, and the two polls after it must not put it back.
            Assert.True(Engine.runUntil(() => AppGlobal.UM.jinBi.text == "4900", 100));
            twoPolls();
            Assert.Equal("4900", AppGlobal.UM.jinBi.text);
        }
        sm.gameObject.SetActive(false);
        // a tribe made, left, and made again
        for (int i = 0; i < 2; i++)
        {
            AppGlobal.UM.newPlayerGuide.buluoBt.onClick.Invoke();
            BuLuo bl = Play.find<BuLuo>();
            NotBuluo nb = bl.notBuluo.GetComponent<NotBuluo>();
            nb.blNameTxt.text = "雷霆谷";
            // The race is chosen by its button under zhongzu before createBl.
            nb.transform.Find("zhongzu/longzu").GetComponent<Button>().onClick.Invoke();
            nb.createBl();
            Assert.True(Engine.runUntil(() => AppGlobal.UM.blId == "3603", 100));
            twoPolls();
            Assert.Equal("3603", AppGlobal.UM.blId);
            Assert.Equal("400", AppGlobal.UM.zuanShi.text);
            // the info tab asks for the tribe made
            InBuLuo ib = bl.inbuluo.transform.Find("main").GetComponent<InBuLuo>();
            ib.click(0);
            Engine.frames(2);
            Assert.Equal("3603", Play.sent("Option/buLuoInfo", "blId"));
            ib.exitBuLuo();
            Assert.True(Engine.runUntil(() => AppGlobal.UM.blId == "0", 100));
            twoPolls();
            // Leaving sets blId to 0, and the polls must keep it there; the next loop then makes
            // the tribe again from scratch.
            Assert.Equal("0", AppGlobal.UM.blId);
        }
    }
}
