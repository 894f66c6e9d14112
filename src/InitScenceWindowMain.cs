/*
 * On wake, frees unused assets, forces a garbage collection, starts the default music, calls
 * hgm.RecMsg(1), activates each object in needOpenGM and triggers the player guide. Start then
 * calls signSystem.openSign.
 */
using UnityEngine;

public class InitScenceWindowMain : MonoBehaviour
{

    public GameObject[] needOpenGM;

    public HttpGetMsg hgm;

    public UIUtilManager UM;

    public Talk TK;

    public UnityEngine.UI.Button mapBt;

    public MaoXianControl MXC;

    public SignSystem signSystem;

    // Use this for initialization
    void Start()
    {
        signSystem.openSign();
    }

    void Awake()
    {
        Resources.UnloadUnusedAssets();
        System.GC.Collect();
        UM.playBackMusic(UM.audioManager.bg_Default);
        hgm.RecMsg(1);
        foreach (GameObject go in needOpenGM)
        {
            go.SetActive(true);
        }

        AppGlobal.UM.newPlayerGuide.maoXianOverTalk(UM.maoxianLevel);

    }





}
