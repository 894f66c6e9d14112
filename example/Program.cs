// The start: does the Unity player's part. Registers the scenes, loads "loading" and runs frames
// in real time until the game quits or the time limit (seconds, first argument; 60 by default) passes.
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Program
{
    public static void Main(string[] args)
    {
        float seconds = args.Length > 0 ? float.Parse(args[0]) : 60;
        Debug.Log("Game server: " + AppGlobal.GET_SERVER_IP);
        Scenes.register();
        SceneManager.LoadScene("loading");
        Engine.runRealTime(seconds);
        // nothing is drawn: the texts on screen go to the log instead
        Debug.Log("On screen:");
        foreach (GameObject go in Engine.sceneObjects())
            foreach (Text t in go.GetComponents<Text>())
                if (go.activeInHierarchy && t.text != "") Debug.Log("  " + Engine.pathOf(go) + ": " + t.text.Replace("\n", " / "));
    }
}
