using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using LitJson;
using GameServerStub;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// the engine and the game keep static state: one test at a time
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Plays the game as the player would: the server stand-in on a free loopback port, the start's
// scenes, frames run back to back; time-outs are frame counts.
public static class Play
{
    public static readonly GameServer server;
    static int players;

    static Play()
    {
        string data = Path.Combine(Path.GetTempPath(), "jhd-tests-" + Guid.NewGuid().ToString("N"));
        Environment.SetEnvironmentVariable("GAME_DATA_PATH", data);
        // the server's files are copied, so a test may change its update files
        string serverData = Path.Combine(data, "server");
        Directory.CreateDirectory(serverData);
        foreach (string f in Directory.GetFiles(AppContext.BaseDirectory, "*", SearchOption.AllDirectories).Where(f => f.Contains("tempFile") && !f.Contains("Resources") || f.EndsWith("answers.json")))
        {
            string to = Path.Combine(serverData, Path.GetRelativePath(AppContext.BaseDirectory, f));
            Directory.CreateDirectory(Path.GetDirectoryName(to));
            File.Copy(f, to);
        }
        server = new GameServer(serverData);
        string url = server.start(0);
        Environment.SetEnvironmentVariable("GAME_SERVER", url);
        AppGlobal.GET_SERVER_IP = url;
        Scenes.register();
    }

    public static string serverData { get { return server.dataDir; } }

    // a fresh player on the main scene's login stage, through the loading scene
    public static void start()
    {
        boot();
        Assert.True(Engine.runUntil(() => find<LoginInit>() != null && find<GongGao>().gameObject.activeSelf, 300));
        // the notices closed, the player picks the first server
        find<GongGao>().close();
        Engine.frame();
        find<SelectServer>().selectRect.GetChild(0).GetComponent<Button>().onClick.Invoke();
    }

    // the game started anew: the loading scene
    public static void boot()
    {
        foreach (var a in changed) server.setAnswer(a.Key, a.Value);
        changed.Clear();
        Engine.reset();
        AppGlobal.USER_ID = "0";
        AppGlobal.COOKIE = "";
        SceneManager.LoadScene("loading");
        Engine.frame();
    }

    // registers a new account through the game's register form, then logs in with it
    public static string login(bool withRole = true)
    {
        start();
        string name = "p" + (++players) + (DateTime.Now.Ticks % 100000).ToString("D5");
        // the register button swaps the login form for the register form
        find<Login>().gameObject.SetActive(false);
        Register reg = find<Register>();
        reg.gameObject.SetActive(true);
        reg.uname.text = name;
        reg.pwd1.text = reg.pwd2.text = "secret1";
        reg.submit();
        Assert.True(Engine.runUntil(() => message() == "注册成功", 100));
        if (withRole) server.accounts[name].nickName = name.Substring(0, 5);
        Login login = find<Login>();
        login.LoginGo();
        Assert.True(Engine.runUntil(() => AppGlobal.USER_ID != "0", 100));
        Engine.frames(2);
        return name;
    }

    static readonly Dictionary<string, string> changed = new Dictionary<string, string>();

    // the server's sample answer for an action
    public static JsonData answer(string action) { return JsonMapper.ToObject(server.answers[action].ToJsonString()); }

    // the server answers an action otherwise until the next test starts
    public static void setAnswer(string action, string json)
    {
        if (!changed.ContainsKey(action)) changed[action] = server.answers[action].ToJsonString();
        server.setAnswer(action, json);
    }

    // what this session sent for an action: the requests, and the last one's value for a key
    public static GameServerStub.ReceivedRequest[] sentAll(string action) { return server.requestsFor(action).Where(r => r.cookie == AppGlobal.COOKIE).ToArray(); }
    public static string sent(string action, string key) { return sentAll(action).Last().values[key]; }

    // runs frames until the fight replay shows its result
    public static bool awaitFightEnd(int frames = 3000)
    {
        return Engine.runUntil(() => AppGlobal.UM.PC.PkResultDialog.activeSelf, frames);
    }

    // the main scene's own panel T, opened as its main-window button does
    public static T open<T>() where T : Component
    {
        T c = find<T>();
        c.gameObject.SetActive(true);
        return c;
    }

    // row i of a list, leaving out rows destroyed this frame
    public static Transform row(Transform list, int i) { return list.Cast<Transform>().Where(t => t.gameObject != null).ElementAt(i); }

    // the component of type T in the scene, active or not
    public static T find<T>() where T : Component
    {
        return Engine.sceneObjects().Select(g => g.GetComponents<T>().FirstOrDefault()).FirstOrDefault(c => c != null);
    }

    // the text of the last message shown
    public static string message() { return AppGlobal.UM.messageRect.msgTxt.text; }

    // runs frames until the message box shows text
    public static string awaitMessage(string text, int frames = 100)
    {
        Engine.runUntil(() => message() == text, frames);
        return message();
    }
}
