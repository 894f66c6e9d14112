// The start: does the Unity player's part. Registers the scenes, loads "loading" and runs frames
// in real time until the game quits or the time limit (seconds, first argument; 60 by default) passes.
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Program
{
    public static void Main(string[] args)
    {
        float seconds = args.Length > 0 ? float.Parse(args[0]) : 60;
        Debug.Log("Game server: " + AppGlobal.GET_SERVER_IP);
        Scenes.register();
        SceneManager.LoadScene("loading");
        Engine.runRealTime(seconds);
    }
}
