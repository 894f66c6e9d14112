/*
 * Queues achievements and shows them one at a time as a pop-up, each for two seconds with a
 * half-second gap before the next.
 */
using UnityEngine;
using System.Collections;
using LitJson;
using System.Collections.Generic;
using UnityEngine.UI;

public class ChengJiuDg : MonoBehaviour {
    /// <summary>
    /// Each entry holds the name, the added points and the description.
    /// </summary>
    List<string[]> lis=new List<string[]>();
    bool isGo = false;//false未开始，ture已开始
    public Text cjValueTxt;
    public Text nameTxt;
    public Text desTxt;
    public void addChengJiuDg(JsonData chengJiuJh) {
        for (int i = 0; i < chengJiuJh.Count; i++)
        {
            print(chengJiuJh[i]["name"].ToString());
           
                lis.Add(new string[3] { chengJiuJh[i]["name"].ToString(), chengJiuJh[i]["addCj"].ToString(), chengJiuJh[i]["des"].ToString() });
           
        }
        
        gameObject.SetActive(true);
        // The coroutine runs on UM, so it keeps going while this object is hidden between entries.
        AppGlobal.UM.StartCoroutine(goCj());
    }
    IEnumerator goCj() {
        // isGo keeps a single chain running, and entries added in the meantime are picked up when
        // the chain restarts itself. Three queued entries take about 7.5 seconds.
        if (!isGo)
        {
            isGo = true;
            if (lis.Count > 0)
            {
                AppGlobal.UM.setActiveForAnim(gameObject, true, 0, false);

                nameTxt.text = lis[0][0];
                cjValueTxt.text = lis[0][1];
                desTxt.text = lis[0][2];
                
                lis.RemoveAt(0);
                Debug.Log(lis.Count);
                yield return new WaitForSeconds(2f);
               
                AppGlobal.UM.setActiveForAnim(gameObject, false, 0, false);
               
                yield return new WaitForSeconds(0.5f);
               
                isGo = false;
                AppGlobal.UM.StartCoroutine(goCj());
            }
            else
            {
                isGo = false;
            }
        }
    }
}
