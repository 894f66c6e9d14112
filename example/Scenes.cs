// The two scenes of the Unity player, built in code: the scene files aren't written, so each object
// holds its game component and is joined to the fields that open it; placeholders fill the rest.
using UnityEngine;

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

    static void loading()
    {
        GameObject go = make("loading", null, false);
        go.AddComponent<VersionUpdate>();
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

        // the main window, opened after login
        GameObject window = make("scenceWindow", null, false);
        InitScenceWindowMain main = window.AddComponent<InitScenceWindowMain>();
        HttpGetMsg hgm = window.AddComponent<HttpGetMsg>();
        SignSystem sign = make("sign", window.transform, false).AddComponent<SignSystem>();
        main.hgm = hgm;
        main.signSystem = sign;
        login.scenceWindow = window;
        role.scenceWindow = window;
        login.signSystem = sign;
        stage.SetActive(true);

        // the fight replay runs on an object that is always there
        GameObject pk = make("pk", null, false);
        pk.AddComponent<PKControl>();
        pk.AddComponent<MoveControl>();
        pk.SetActive(true);
    }
}
