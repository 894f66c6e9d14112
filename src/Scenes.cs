// The game's two scenes, built in code in place of the scene files (which aren't written): each
// object holds its game component and is joined to what opens it; placeholders fill the rest.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public static class Scenes
{
    public static void register()
    {
        Engine.registerScene("loading", loading);
        Engine.registerScene("main", main);
    }

    static GameObject make(string name, Transform parent, bool active)
    {
        GameObject go = new GameObject(name);
        go.SetActive(false);
        if (parent != null) go.transform.SetParent(parent, false);
        go.SetActive(active);
        return go;
    }

    // a closed panel under parent holding T
    static T panel<T>(string name, Transform parent) where T : Component
    {
        return make(name, parent, false).AddComponent<T>();
    }

    // a part of the scene file that the code only reaches into: a placeholder under owner
    static Transform part(Component owner, string name)
    {
        return Engine.placeholderChild(owner.transform, name).transform;
    }

    // a part of owner's own that another panel's field of its type mustn't share
    static T part<T>(Component owner, string name) where T : Component
    {
        return part(owner, name).GetComponent<T>();
    }

    // a list whose rows the code counts: n placeholder rows, named by index or as given
    static Transform rows(Component owner, string name, int n, params string[] names)
    {
        Transform list = part(owner, name);
        for (int i = 0; i < n; i++) Engine.placeholderChild(list, names.Length > 0 ? names[i] : i.ToString());
        return list;
    }

    // a main-window button that opens what it is bound to
    static Button button(string name, Transform parent, UnityEngine.Events.UnityAction click)
    {
        Button bt = make(name, parent, true).AddComponent<Button>();
        bt.onClick.AddListener(click);
        return bt;
    }

    static readonly string[] races = { "putong", "shouzu", "wangling", "jingling", "juyan", "najia", "longzu" };

    // the tribe window over its two screens, the tribe's own screen two levels down: leaving the
    // tribe destroys the window, and its button builds it anew
    static BuLuo tribe(Transform dialog)
    {
        BuLuo buluo = panel<BuLuo>("buluo", dialog);
        buluo.notBuluo = make("notBuluo", buluo.transform, false);
        buluo.inbuluo = make("inBuluo", buluo.transform, false);
        NotBuluo nb = buluo.notBuluo.AddComponent<NotBuluo>();
        nb.inBuLuo = buluo.inbuluo;
        // a new tribe's race buttons
        Transform choice = make("zhongzu", nb.transform, true).transform;
        foreach (string race in races)
        {
            Transform t = make(race, choice, true).transform;
            t.gameObject.AddComponent<Button>().onClick.AddListener(() => nb.zhongzuClick(t));
        }
        InBuLuo inBuLuo = make("main", buluo.inbuluo.transform, true).AddComponent<InBuLuo>();
        // the appoint steps share one panel
        GameObject renMing = make("renMing", inBuLuo.transform, false);
        inBuLuo.renMingP1 = make("renMingP1", renMing.transform, false);
        inBuLuo.renMingP2 = make("renMingP2", renMing.transform, false);
        return buluo;
    }

    static void loading()
    {
        GameObject go = make("loading", null, false);
        VersionUpdate vu = go.AddComponent<VersionUpdate>();
        // the retry cover: a tap anywhere asks again
        vu.reloadBt = button("reloadBt", go.transform, vu.getServers).gameObject;
        vu.reloadBt.SetActive(false);
        go.SetActive(true);
    }

    static void main()
    {
        GameObject cam = make("MainCameraUM", null, false);
        UIUtilManager um = cam.AddComponent<UIUtilManager>();
        cam.AddComponent<InitJhData>();
        cam.SetActive(true);

        // the login stage: notices, then the server list, then the login form
        GameObject stage = make("loginGm", null, false);
        LoginInit li = stage.AddComponent<LoginInit>();
        SelectServer ss = make("selectServer", stage.transform, false).AddComponent<SelectServer>();
        GongGao gg = make("gongGao", stage.transform, false).AddComponent<GongGao>();
        GameObject form = make("login", stage.transform, false);
        Login login = form.AddComponent<Login>();
        Register reg = make("register", stage.transform, false).AddComponent<Register>();
        // a new player: the story and first fight, then the role choice
        FirstAnimOne story = make("firstAnim", stage.transform, false).AddComponent<FirstAnimOne>();
        FirstLogin role = make("selectRole", stage.transform, false).AddComponent<FirstLogin>();
        li.serverRect = ss;
        li.GG = gg;
        ss.loginGm = form;
        login.loginGm = stage;
        reg.loginGm = form;
        reg.RegGm = reg.gameObject;
        reg.LI = li;
        login.firstSelectRole = story.gameObject;
        story.selectRoleGm = role.gameObject;
        role.loginGm = stage;

        // the fight replay runs on an object that is always there, its reward popup the one that the panels show
        GameObject pk = make("pk", null, false);
        pk.AddComponent<PKControl>();
        pk.AddComponent<MoveControl>();
        pk.SetActive(true);

        // the main window, opened after login; its panels wait closed under dialog
        GameObject window = make("Window", null, false);
        InitScenceWindowMain main = window.AddComponent<InitScenceWindowMain>();
        HttpGetMsg hgm = window.AddComponent<HttpGetMsg>();
        SignSystem sign = make("sign", window.transform, false).AddComponent<SignSystem>();
        main.hgm = hgm;
        main.signSystem = sign;
        login.scenceWindow = window;
        role.scenceWindow = window;
        login.signSystem = sign;
        Transform dialog = make("dialog", window.transform, true).transform;

        // economy
        ShopManager shop = panel<ShopManager>("shop", dialog);
        SelectMonsterInfo monInfo = panel<SelectMonsterInfo>("monInfo", dialog);
        monInfo.sksParent = rows(monInfo, "sks", 10);
        panel<ShopChuShouMon>("chuShou", dialog);
        Backpacks backpack = panel<Backpacks>("backpack", dialog);
        panel<SelectShuLianDu>("shuLianDu", dialog);
        panel<VipDescription>("vip", dialog);
        ChongZhi chongZhi = panel<ChongZhi>("chongZhi", dialog);
        ShouChongGm shouChong = panel<ShouChongGm>("shouChong", dialog);
        panel<JhSetting>("setting", dialog);
        GaiMing gaiMing = panel<GaiMing>("gaiMing", dialog);
        shop.chongZhiGm = chongZhi.gameObject;
        shouChong.chongzhiGm = chongZhi.gameObject;
        // one first-recharge button, gone once the player has recharged
        shouChong.shouchonBtGm = login.shouChongGm = button("shouChongBt", window.transform, () => shouChong.gameObject.SetActive(true)).gameObject;

        // the player, events and social
        panel<ChangeHead>("head", dialog);
        UserScript user = panel<UserScript>("user", dialog);
        user.shulianParent = rows(user, "shulian", races.Length, races);
        TalentSystem talent = panel<TalentSystem>("talent", dialog);
        string[] fields = { "shengming", "sAttack", "sHujia", "sFakang", "speed", "mofa" }, names = { "生命", "攻击", "护甲", "法抗", "速度", "魔法" };
        talent.itemParent = rows(talent, "items", fields.Length, fields);
        for (int i = 0; i < fields.Length; i++)
        {
            ItemModel item = talent.itemParent.GetChild(i).gameObject.AddComponent<ItemModel>();
            item.itemFd = fields[i];
            item.itemName = names[i];
        }
        panel<ChengJiu>("chengJiu", dialog);
        HuoYue huoYue = panel<HuoYue>("huoyue", dialog);
        ShowFuli fuli = panel<ShowFuli>("fuli", dialog);
        fuli.CZJM = chongZhi.gameObject;
        fuli.dialog = dialog;
        OpenTools tools = panel<OpenTools>("tools", dialog);
        tools.paihangGm = panel<PaiHangBang>("paiHang", dialog).gameObject;
        ChatWindowControl chat = panel<ChatWindowControl>("chat", dialog);
        ChatGetMessage chatMsg = chat.gameObject.AddComponent<ChatGetMessage>();
        chatMsg.chatItemMe = make("me", chat.transform, false).AddComponent<CharItem>();
        chatMsg.chatItemOther = make("other", chat.transform, false).AddComponent<CharItem>();
        ChatSelectMos share = panel<ChatSelectMos>("chatShare", dialog);
        share.skParent = rows(share, "sks", 10);
        FirendsControls friends = panel<FirendsControls>("firends", dialog);
        friends.HGM = hgm;
        friends.firendItem = part<CharItem>(friends, "firendItem");
        friends.msgItemMe = part<CharItem>(friends, "msgItemMe");
        friends.msgItemOther = part<CharItem>(friends, "msgItemOther");
        friends.sysMsgItem = part<CharItem>(friends, "sysMsgItem");
        panel<LunTan>("lunTan", dialog);

        // creatures
        CreateMoester create = panel<CreateMoester>("createMonster", dialog);
        create.txtCount = new Text[7];
        for (int i = 0; i < 7; i++)
        {
            CreateItemDown cell = make("cell" + (i + 1), create.transform, true).AddComponent<CreateItemDown>();
            cell.cm = create;
            cell.index = i;
            create.txtCount[i] = make("count", cell.transform, true).AddComponent<Text>();
        }
        GameObject fanZhi = panel<FanZhi>("fanzhi", dialog).gameObject;
        MonsterSelect monsters = panel<MonsterSelect>("monsterSelect", dialog);
        // the equipment picker that the creature panel and the line-up open
        WupinSelect wpSelect = panel<WupinSelect>("wpSelect", dialog);
        wpSelect.wupinParent = rows(wpSelect, "wupins", 8);
        BaoZi baoZi = panel<BaoZi>("baozi", dialog);
        baoZi.selectBaoZiParent = rows(baoZi, "baozis", 8);
        baoZi.baoziImgArr = new Image[6];
        for (int i = 0; i < 6; i++) baoZi.baoziImgArr[i] = part(baoZi, "bao" + i).GetChild(0).GetComponent<Image>();
        panel<ZhuZao>("zhuzao", dialog);
        // the line-up: eight creature cells named by their place on the page, nine slots named by position
        BuZhenSelectMonster buzhen = panel<BuZhenSelectMonster>("buzhen", dialog);
        buzhen.parentGw = rows(buzhen, "cells", 8);
        for (int i = 0; i < 8; i++) buzhen.parentGw.GetChild(i).GetChild(0).name = i.ToString();
        PkPostion pkPostion = buzhen.gameObject.AddComponent<PkPostion>();
        for (int i = 0; i < 9; i++)
        {
            Transform slot = part(buzhen, (i + 1).ToString());
            slot.gameObject.AddComponent<BuZhenDropMe>();
            pkPostion.pkMonsters[i] = slot.GetChild(0).GetComponent<Button>();
        }
        pkPostion.buzhenGm = buzhen.gameObject;
        backpack.createMoester = create.gameObject;
        backpack.monsterDG = monsters.gameObject;
        backpack.fanZhiGm = fanZhi;
        backpack.gaiMingGm = gaiMing.gameObject;

        // battles and activities
        panel<JinJiChang>("jingjichang", dialog);
        PaiWei ranked = panel<PaiWei>("paiWei", dialog);
        GameObject paiWei = ranked.gameObject;
        ranked.pa1 = part<PaiWeiModel>(ranked, "pa1");
        ranked.pa2 = part<PaiWeiModel>(ranked, "pa2");
        ranked.seleItem = part<PaiWeiModel>(ranked, "seleItem");
        QianChengTa tower = panel<QianChengTa>("qianCengTa", dialog);
        GameObject qianCengTa = tower.gameObject;
        tower.modelInfo = part<PaiWeiModel>(tower, "modelInfo");
        tower.seleItem = part<PaiWeiModel>(tower, "seleItem");
        RanShaoJunTuan ranShao = panel<RanShaoJunTuan>("ranShao", dialog);
        ranShao.itemParent = rows(ranShao, "items", 10);
        foreach (Transform row in ranShao.itemParent) row.gameObject.AddComponent<Text>();
        LingDi lingDi = panel<LingDi>("lingDi", dialog);
        lingDi.parentTf = rows(lingDi, "lingDis", 6);
        TongLing tongLing = panel<TongLing>("tongLing", dialog);
        tongLing.selectRoomParent = rows(tongLing, "places", 5);
        tongLing.seleItem = part<PaiWeiModel>(tongLing, "seleItem");
        GameObject kaoGu = panel<KaoGu>("kaoGu", dialog).gameObject;
        GameObject daTi = panel<DaTi>("daTi", dialog).gameObject;
        // the escort, the handbook and the food chain have no class of their own
        GameObject huSong = make("huSong", dialog, false);
        make("handbook", dialog, false);
        GameObject shiWuLian = make("shiWuLian", dialog, false);
        backpack.daomuGM = kaoGu;
        huoYue.daoMuGm = kaoGu;
        huoYue.daTiGm = daTi;
        huoYue.huSongGm = huSong;
        huoYue.lingDiGm = lingDi.gameObject;
        huoYue.paiWeiGm = paiWei;
        huoYue.qianCengTaGm = qianCengTa;
        huoYue.ranshaoGm = ranShao.gameObject;
        huoYue.tongLingGm = tongLing.gameObject;
        // the activity menu: each entry opens its panel from its level on
        RiChang riChang = panel<RiChang>("riChang", dialog);
        // the masks show until the player's level opens their entry
        riChang.husonMask = part(riChang, "husonMask").gameObject; riChang.qianCengMask = part(riChang, "qianCengMask").gameObject;
        riChang.lingDiMask = part(riChang, "lingDiMask").gameObject; riChang.paiWeiMask = part(riChang, "paiWeiMask").gameObject;
        riChang.tongLingMask = part(riChang, "tongLingMask").gameObject; riChang.ranShaoMask = part(riChang, "ranShaoMask").gameObject;
        Transform entries = make("content", make("bg", riChang.transform, true).transform, true).transform;
        button("husong", entries, () => riChang.openHuSongCaiBao(huSong));
        button("qianCengTa", entries, () => riChang.openQianCeng(qianCengTa));
        button("lingDi", entries, () => riChang.openLingDi(lingDi.gameObject));
        button("paiwei", entries, () => riChang.openPaiWei(paiWei));
        button("tongling", entries, () => riChang.opeTongLing(tongLing.gameObject));
        button("ransaojuntuan", entries, () => riChang.opeRanShao(ranShao.gameObject));
        BuLuo buluo = tribe(dialog);
        ShowTankeGame tank = panel<ShowTankeGame>("tankGame", dialog);
        tank.window = window.transform;

        // the adventure map: seven maps of ten levels, the level buttons and their control on the first
        Adventure adventure = panel<Adventure>("adventure", dialog);
        adventure.maps = make("maps", adventure.transform, true);
        adventure.levelList = new List<GameObject>();
        for (int i = 0; i < 7; i++) adventure.levelList.Add(make("map" + (i + 1), adventure.transform, false));
        GameObject levels = adventure.levelList[0];
        levels.AddComponent<MaoXianControl>();
        levels.AddComponent<LevelControl>();
        // the extra dungeon's entry
        make("gm", levels.transform, false).AddComponent<Button>();

        // the main window's buttons that the new-player guide points at
        Transform mapBtParent = make("buttons", window.transform, true).transform;
        Button mapBt = button("mapBt", mapBtParent, () => adventure.gameObject.SetActive(true));
        main.mapBt = mapBt;
        NewPlayerGuide guide = make("newPlayerGuide", cam.transform, true).AddComponent<NewPlayerGuide>();
        um.newPlayerGuide = guide;
        guide.mapBt = mapBt;
        guide.mapBtParent = mapBtParent;
        guide.AV = adventure;
        guide.mapTf = adventure.maps.transform;
        guide.maoxianLv1 = button("maoxianLv1", guide.mapTf, () => adventure.openLevel(1));
        guide.buluoBt = button("buluoBt", mapBtParent, () =>
        {
            if (buluo == null) buluo = tribe(dialog);
            buluo.gameObject.SetActive(true);
        });
        guide.shopGmBt = button("shopBt", mapBtParent, () => shop.showShop(false));
        guide.huodongBt = button("huodongBt", mapBtParent, () => fuli.showFuliPanel());
        guide.headBt = button("headBt", mapBtParent, () => user.gameObject.SetActive(true));
        guide.shiwulianBt = button("shiwulianBt", mapBtParent, () => shiWuLian.SetActive(true));
        guide.shiWuLianGo = shiWuLian;
        guide.createMoGm = create.gameObject;
        guide.buZhenGm = guide.buzhenGm = buzhen.gameObject;
        levels.GetComponent<LevelControl>().createMoGm = create.gameObject;
        stage.SetActive(true);
    }
}
