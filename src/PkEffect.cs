/*
 * Plays a skill effect's sound after `wait` seconds. The sound is skipped if a clip with the same
 * name was started within the last 0.1 s. `UM` is found in `Start`, so `showAudio` must run after
 * `Start`.
 */
using UnityEngine;
using System;
using System.Collections;
//技能特效
public class PkEffect : MonoBehaviour
{
    public AudioClip ac;
    private UIUtilManager UM;

    public float wait = 0;
    void Start()
    {
        UM = GameObject.Find("MainCameraUM").GetComponent<UIUtilManager>();
    }

    public IEnumerator showAudio()
    {
        yield return new WaitForSeconds(wait);
        if (UM.pkEftList.Contains(ac.name))
        {
            yield break;
        }
        else
        {
            UM.pkEftList.Add(ac.name);
            Invoke("removeAudio", 0.1f);
        }
        UM.playAudio(ac, false);
    }
    private void removeAudio()
    {
        UM.pkEftList.Remove(ac.name);
    }

}
