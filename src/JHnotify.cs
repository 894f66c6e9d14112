/*
 * Queues messages and shows them one at a time, ten seconds each, in notIfyTxt. addMes waits the
 * given whole number of seconds before enqueuing. isGo marks a running goMes chain so that only
 * one chain runs. goMes hides the panel and clears isGo once the queue is empty.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;

public class JHnotify : MonoBehaviour
{

    public Text notIfyTxt;
    bool isGo = false;
    List<string> mess =new List<string>();
    public UIUtilManager UM;


    public IEnumerator addMes(string msg, string wait)
    {
        // int.Parse throws if wait is empty or not an integer.
        int waitInt = int.Parse(wait);
        yield return new WaitForSeconds(waitInt);
        this.gameObject.SetActive(true);
        mess.Add(msg);
        if (!isGo)
        {
            AppGlobal.UM.StartCoroutine(goMes());
        }
    }



    public IEnumerator goMes()
    {
        isGo = true;
        if (mess.Count > 0)
        {
            UM.setActiveForAnim(this.gameObject, true, 0, false);
            notIfyTxt.text = mess[0];
            mess.RemoveAt(0);
            yield return new WaitForSeconds(10);
            AppGlobal.UM.StartCoroutine(goMes());
        }
        else
        {
            UM.setActiveForAnim(this.gameObject, false, 0, false);
            isGo = false;
        }
    }
}
