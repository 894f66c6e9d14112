using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The account jobs, each from its start or button, against the server stand-in.
public class AccountTests
{
    [Fact]
    public void aNewerServerVersionOpensTheUpdateAddressAndOffersRetry()
    {
        Play.server.version = "2.0";
        try
        {
            // Cleared first, so an address opened by an earlier test can't satisfy the assert
            // below.
            Application.lastOpenedURL = null;
            Play.boot();
            VersionUpdate vu = Play.find<VersionUpdate>();
            Assert.True(Engine.runUntil(() => vu.reloadBt.activeSelf, 100));
            Assert.Equal(Play.server.baseAddress + "download", Application.lastOpenedURL);
            Assert.StartsWith("检测到最新版本", vu.loadingDes.text);
        }
        finally { Play.server.version = "1.0"; }
    }

    [Fact]
    public void aChangedUpdateFileIsOfferedDownloadedAndThenMainLoads()
    {
        string dir = Path.Combine(Play.serverData, "tempFile", "Win", "tempFile");
        string list = File.ReadAllText(Path.Combine(dir, "files.txt"));
        string bundle = File.ReadAllText(Path.Combine(dir, "huodong.bytes"));
        try
        {
            // Each }} in the bundle gets an empty extra entry before it, which changes the file's
            // bytes and so its hash.
            string changed = bundle.Replace("}}", "},\"extra\":{}}");
            File.WriteAllText(Path.Combine(dir, "huodong.bytes"), changed);
            // The list names only this file, in name|hash|size form. The hash is the one the game
            // itself computes for the changed bytes, and the size is 0.0001.
            File.WriteAllText(Path.Combine(dir, "files.txt"), "huodong.bytes|" + new VersionUpdate().md5file(Path.Combine(dir, "huodong.bytes")) + "|0.0001\n");
            Play.boot();
            VersionUpdate vu = Play.find<VersionUpdate>();
            Assert.True(Engine.runUntil(() => vu.isOkDownGm.activeSelf, 100));
            Assert.StartsWith("发现", vu.upTxt.text);
            vu.downClick();
            Assert.True(Engine.runUntil(() => Play.find<LoginInit>() != null, 100));
            Assert.Equal(changed, File.ReadAllText(Path.Combine(Application.persistentDataPath, "huodong.bytes")));
        }
        finally
        {
            File.WriteAllText(Path.Combine(dir, "files.txt"), list);
            File.WriteAllText(Path.Combine(dir, "huodong.bytes"), bundle);
            // The downloaded copy in the persistent folder is put back too, so it matches the
            // restored list for later boots.
            File.WriteAllText(Path.Combine(Application.persistentDataPath, "huodong.bytes"), bundle);
        }
    }

    [Fact]
    public void aFailedFileListOrDownloadOffersARetryThatComparesAnew()
    {
        string files = Path.Combine(Play.serverData, "tempFile", "Win", "tempFile", "files.txt");
        string list = File.ReadAllText(files);
        try
        {
            // no file list: the retry cover, and main doesn't load
            File.Delete(files);
            Play.boot();
            VersionUpdate vu = Play.find<VersionUpdate>();
            Assert.True(Engine.runUntil(() => vu.reloadBt.activeSelf, 100));
            Assert.Equal("网络错误！点击任意位置重试3", vu.loadingDes.text);
            Assert.Null(Play.find<LoginInit>());
            // a listed file that can't be downloaded: the retry compares again from nothing
            File.WriteAllText(files, "missing.bytes|0|0.5\n");
            // Invoking onClick stands in for a tap on the retry cover.
            vu.reloadBt.GetComponent<Button>().onClick.Invoke();
            Assert.True(Engine.runUntil(() => vu.isOkDownGm.activeSelf, 100));
            vu.downClick();
            Assert.True(Engine.runUntil(() => vu.reloadBt.activeSelf, 100));
            vu.reloadBt.GetComponent<Button>().onClick.Invoke();
            Assert.True(Engine.runUntil(() => vu.isOkDownGm.activeSelf, 100));
            // The 0.5 in the list shows as 0.50MB, the same size as on the first offer.
            Assert.Equal("发现0.50MB文件需要更新", vu.upTxt.text);
        }
        finally { File.WriteAllText(files, list); }
    }

    [Fact]
    public void noticesShowThenTheLastUsedServerComesFirstAndIsPicked()
    {
        Play.start();
        Assert.Equal(Play.server.baseAddress, AppGlobal.SERVER_IP);
        Assert.Equal(PlayerPrefs.GetString("oldServer"), AppGlobal.serverId);
        Assert.True(Play.find<Login>().gameObject.activeSelf);
        // the second server picked is remembered and listed first next time
        PlayerPrefs.SetString("oldServer", "2");
        Play.boot();
        Assert.True(Engine.runUntil(() => Play.find<GongGao>() != null && Play.find<GongGao>().gameObject.activeSelf, 300));
        GongGao gg = Play.find<GongGao>();
        Assert.Equal("这是本地的服务器替身：账号只保存在它运行期间。", gg.gonggaoTxt.text);
        Transform first = Play.find<SelectServer>().selectRect.GetChild(0);
        // Server 2 heads the list only because it is now the remembered one.
        Assert.Equal("2-二区", first.FindChild("Text").GetComponent<Text>().text);
    }

    [Fact]
    public void registerChecksItsFields()
    {
        Play.start();
        Register reg = Play.find<Register>();
        // Each case repairs the previous fault, so one rule fails at a time. The last is the
        // exception: its name has a banned word and also breaks the name rule, with the password
        // still too short, yet only the banned word is reported, so that check runs first.
        reg.uname.text = "bob1"; reg.pwd1.text = "secret1"; reg.pwd2.text = "other12";
        reg.submit();
        Assert.Equal("2次密码输入不一致", Play.message());
        reg.uname.text = "b ob"; reg.pwd2.text = "secret1";
        reg.submit();
        Assert.Equal("账号只能是字母和数字(2-15位)", Play.message());
        reg.uname.text = "bob1"; reg.pwd1.text = reg.pwd2.text = "abc";
        reg.submit();
        Assert.Equal("密码只能是字母或数字(6-15位)", Play.message());
        reg.uname.text = "客服01"; reg.submit();
        Assert.Equal("操作失败,含有违禁字:客服", Play.message());
        // No register request for bob1 reached the server, so every rejection above happened in
        // the client.
        Assert.DoesNotContain(Play.server.requestsFor("Command/register"), r => r.values["uname"] == "bob1");
    }

    [Fact]
    public void loginAsksForFieldsAndRejectsAWrongPassword()
    {
        // Play.login leaves the account's name in PlayerPrefs, where the fresh start reads it
        // back.
        string name = Play.login();
        Play.start();
        Login login = Play.find<Login>();
        // the fields come back from PlayerPrefs
        Assert.Equal(name, login.uname.text);
        login.uname.text = "";
        login.LoginGo();
        Assert.Equal("请输入账号密码", Play.message());
        login.uname.text = name; login.pwd.text = "wrong12";
        // Only the server can tell the password is wrong, so the message comes later and
        // awaitMessage waits for it; USER_ID stays "0" because no login succeeded.
        login.LoginGo();
        Assert.Equal("密码错误", Play.awaitMessage("密码错误"));
        Assert.Equal("0", AppGlobal.USER_ID);
    }

    [Fact]
    public void loginFillsThePlayerAndOpensTheMainWindow()
    {
        string name = Play.login();
        UIUtilManager um = AppGlobal.UM;
        Assert.Equal("5000", um.jinBi.text);
        Assert.Equal("VIP1", um.vipText.text);
        Assert.Equal("30", um.maxTiLi);
        Assert.Equal(2, UserInfoJH.userMonsters.Count);
        Assert.True(Play.find<InitScenceWindowMain>().gameObject.activeSelf);
        Assert.Equal(Play.server.accounts[name].nickName, um.nickName.text);
        // MMKey is the cookie's last 16 characters.
        Assert.Equal(AppGlobal.COOKIE.Substring(AppGlobal.COOKIE.Length - 16), AppGlobal.MMKey);
        Assert.Equal(name, PlayerPrefs.GetString("uName"));
        // the login stage goes two seconds later
        Engine.frames(70);
        Assert.Null(Play.find<LoginInit>());
        // the password is kept encrypted, and the next start fills the form with it
        Assert.NotEqual("secret1", PlayerPrefs.GetString("pwd"));
        Play.start();
        Assert.Equal("secret1", Play.find<Login>().pwd.text);
    }

    [Fact]
    public void aNewPlayerGoesToTheStoryThenNamesARole()
    {
        Play.login(false);
        Assert.True(Play.find<FirstAnimOne>().gameObject.activeSelf);
        Assert.False(Play.find<InitScenceWindowMain>().gameObject.activeSelf);
        FirstLogin role = Play.find<FirstLogin>();
        // The role form is opened directly rather than played through the story.
        role.gameObject.SetActive(true);
        role.selectMon(2);
        role.nickNameTxt.text = " 勇 ";
        role.submitNickName();
        // One character with spaces around it is rejected; the three characters below pass.
        Assert.Equal("勇士，你的名字应该大于2个字符小于6位", Play.message());
        role.nickNameTxt.text = "小勇士";
        role.submitNickName();
        Assert.True(Engine.runUntil(() => Play.find<InitScenceWindowMain>().gameObject.activeSelf, 100));
        Assert.Equal("小勇士", AppGlobal.UM.nickName.text);
        var sent = Play.sentAll("UserInfo/setNickName").Last();
        // The chosen monster, 2, goes out as selectId in the last setNickName request.
        Assert.Equal("2", sent.values["selectId"]);
        // the main window holds, closed, every panel that its buttons open
        string[] panels = { "ShopManager", "Backpacks", "ChongZhi", "UserScript", "HuoYue", "ChatWindowControl", "FirendsControls", "CreateMoester",
            "MonsterSelect", "BuZhenSelectMonster", "JinJiChang", "RiChang", "KaoGu", "DaTi", "BuLuo", "ShowTankeGame", "Adventure", "LunTan" };
        Transform dialog = GameObject.Find("Window/dialog").transform;
        // Each panel type is looked up by name in the Game assembly and must sit, inactive, among
        // the dialog's children.
        Assert.All(panels, p => Assert.Contains(dialog.Cast<Transform>(), t => !t.gameObject.activeSelf && t.GetComponent(System.Type.GetType(p + ", Game")) != null));
    }

    [Fact]
    public void theMainWindowPollsMessagesIntoTheHudTheTickerAndTheFriends()
    {
        string name = Play.login();
        HttpGetMsg hgm = Play.find<HttpGetMsg>();
        // the first poll goes out after a second; its notices are skipped
        Assert.True(Engine.runUntil(() => hgm.sysMessages.Count > 0, 100));
        // The last chat item in the friends panel holds the gift notice from that first poll.
        Assert.Equal("你获得了新手礼包", hgm.FC.msgContent.GetComponentsInChildren<CharItem>(true).Last().content.text);
        Play.server.addMessage("Chat/getFirendMessage", "{\"jhType\":\"sys\",\"isNotify\":\"1\",\"msg\":\"服务器维护\",\"waitTime\":\"0\",\"createTime\":\"\",\"wpInfo\":\"\"}");
        Play.server.addMessage("Chat/getFirendMessage", "{\"jhType\":\"friend\",\"uid\":\"777\",\"nickName\":\"路人\",\"content\":\"你好\",\"headGid\":\"1\",\"level\":\"3\",\"vipLevel\":\"0\",\"createTime\":\"\"}");
        // the server's player changed meanwhile (a recharge)
        Play.server.accounts[name].jinbi = "4321";
        Play.server.accounts[name].vipLevel = "2";
        // The poll answer now carries the changed player fields. The queued notice and friend
        // message must arrive with it within the wait below.
        Play.setAnswer("Chat/getFirendMessage", "{\"syslastId\":\"0\",\"userInfo\":{\"jinbi\":\"4321\",\"zuanshi\":\"9\",\"vipLevel\":\"2\",\"tiLi\":\"25\",\"blId\":\"0\",\"mingWang\":\"0\",\"rechargeRMB\":\"30.5\"},\"msgs\":[]}");
        JHnotify jf = hgm.JF;
        Assert.True(Engine.runUntil(() => AppGlobal.UM.jinBi.text == "4321" && jf.notIfyTxt.text == "服务器维护", 400));
        // At vipLevel 2 the stamina cap is 40, against 30 at VIP1 right after login.
        Assert.Equal("40", AppGlobal.UM.maxTiLi);
        // The rechargeRMB of "30.5" comes through as 30, its whole part.
        Assert.Equal(30, AppGlobal.UM.chongzhiRMB);
        // the unread friend is listed first with its marker on
        Assert.True(hgm.msgNewList.ContainsKey("777"));
        Assert.True(hgm.FC.hasMsgListGms["777"].gameObject.activeSelf);
        Assert.Equal(1, hgm.FC.hasMsgListGms["777"].transform.parent.GetSiblingIndex());
    }

    [Fact]
    public void dailySignInShowsTheRewardAndAddsIt()
    {
        Play.login();
        SignSystem sign = Play.find<SignSystem>();
        Assert.True(sign.gameObject.activeSelf);
        // two days claimed: the third is marked next
        Assert.True(sign.signItemLists[1].maskImg.gameObject.activeSelf);
        Assert.Equal(sign.signItemLists[2].transform, sign.selectTf.parent);
        // sign sends the claim, and the reward dialog opens once the answer is in.
        sign.sign();
        WPJiangLi jl = AppGlobal.UM.wuPinJLDig;
        Assert.True(Engine.runUntil(() => jl.gameObject.activeSelf, 100));
        Assert.Equal("智慧药水", jl.wpParent.GetChild(0).FindChild("name").GetComponent<Text>().text);
        // the answer carries the item's new total
        Assert.Equal(6, UserInfoJH.userWupinList["10001"].count);
        // A single frame is enough for the sign-in panel to be destroyed.
        Engine.frame();
        Assert.Null(Play.find<SignSystem>());
    }

    [Fact]
    public void aSessionTheServerForgotGoesBackToTheMainScene()
    {
        Play.login();
        Play.server.dropSessions();
        Play.find<SignSystem>().sign();
        Assert.True(Engine.runUntil(() => Play.find<LoginInit>() != null && Play.find<InitScenceWindowMain>() != null && !Play.find<InitScenceWindowMain>().gameObject.activeSelf, 100));
        // the main scene says why, once
        Assert.Equal("登录超时|账号在其他地方登录", Play.awaitMessage("登录超时|账号在其他地方登录", 10));
        // ErrorInfo is empty again once the message has been shown.
        Assert.Null(AppGlobal.ErrorInfo);
    }
}
