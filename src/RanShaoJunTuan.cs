/*
 * Shows a shared boss event. On enable it fetches the player's attack count, the boss's remaining
 * health and a top-ten damage list, and tzYanMo posts an attack. A successful attack fills the
 * reward panel and updates monster experience and gold. It then starts the fight view through
 * PKControl, whose callback opens the chest, and reloads the panel three seconds later.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using LitJson;

public class RanShaoJunTuan : MonoBehaviour {

    public UIUtilManager UM;
    Text[] paiItems;
    public Transform itemParent;
    public Text shengMing;
    public Text gjCount;
    public PKControl PC;
    public JiangLi JL;
    void Awake()
    {
        // Collected once. The list loop indexes ten entries, so itemParent needs at least ten Text
        // children.
        paiItems = itemParent.GetComponentsInChildren<Text> ();
    }
    void OnEnable()
    {
        PC.currentMaoXianLv = -1;
        UM.loding.showLoding ();
        init ();
    }
    void init()
    {
        HtppUtil _http = new HtppUtil ();
        WWWForm _form = new WWWForm ();
        _http.resultHandler += hu_resultHandler;
        _http.post (AppGlobal.SERVER_IP + ServerAction.getRanShaoJunTuan, _form);
    }

    void hu_resultHandler (WWW www, JsonData jd)
    {
        UM.loding.closeLoding ();
        if (www.error != null)
        {
            //服务器挂了
            UM.messageRect.showMessage ("服务器连接失败,请检查网络");
            return;
        }
        if (jd == null)
        {
            //JSON 为空
            Debug.Log ("json空的");
            return;
        }
        if (jd["state"].ToString()=="1")
        {
            JsonData resultArr = jd ["resultArr"];
            gjCount.text = "挑战次数:"+resultArr ["gjCount"];
            shengMing.text = "炎魔剩余生命值:"+resultArr ["shengMing"];
            JsonData jds = jd ["paiHangs"];
            // All ten rows are written every time. With 3 entries in "paiHangs", rows 1-3 show a
            // name and damage, and rows 4-10 show only the rank and a dash.
            for(int i=0;i<10;i++)
            {
                if (i < jds.Count)
                {
                    paiItems [i].text ="<b><size=32><color=#FF8E00FF>"+(i+1)+".</color></size></b>" + jds [i] ["nickName"]+"  <color=red>"+jds[i]["sh"]+"</color>";
                }
                else
                {
                    paiItems [i].text = "<b><size=32><color=#FF8E00FF>"+(i + 1) + ".</color></size></b>"+"  -";
                }
            }
        }
    }

    public void tzYanMo()
    {
        UM.loding.showLoding ();
        HtppUtil _http = new HtppUtil ();
        WWWForm _form = new WWWForm ();
        _http.resultHandler += huPk_resultHandler;
        _http.post (AppGlobal.SERVER_IP + ServerAction.ranShaoJunTuanPk, _form);
    }

    void OnDisable()
    {
        // The boss message is shown only by a successful attack, so it is hidden again whenever
        // the panel closes.
        JL.msgTxt.gameObject.SetActive (false);
    }

    void huPk_resultHandler (WWW www, JsonData jd)
    {
        UM.loding.closeLoding ();
        if (www.error != null)
        {
            //服务器挂了
            UM.messageRect.showMessage ("服务器连接失败,请检查网络");
            return;
        }
        if (jd == null)
        {
            //JSON 为空
            Debug.Log ("json空的");
            return;
        }
        // Only state "1" runs the fight. Other states show the server message.
        if (jd["state"].ToString()=="1")
        {
            JL.gameObject.SetActive (true);
            JL.msgTxt.gameObject.SetActive (true);
            PC.updateMonExp (jd["newMos"]);
            UM.jinBi.text = jd ["usJinBi"].ToString ();
            JL.expTxt.text = "经验+" + jd ["exp"].ToString ();
            JL.jinbiTxt.text = "元宝+" + jd ["jinbi"].ToString ();
            JL.msgTxt.text = jd ["ymMsg"].ToString ();
            string[] canshu = { UM.nickName.text, "燃烧军团" };
            PC.startPK (jd, canshu, delegate() {
                UM.baoXiang.showBaoXiang();
            } , 2);
            // The panel reloads 3 seconds after the attack so that health, count and ranks reflect
            // it. This reload shows no loading overlay.
            StartCoroutine (waitShowInfo ());
        }
        else
        {
            UM.messageRect.showMessage (jd["msg"].ToString ());

            // State "2" is a refusal that still carries the player's updated gold and attack
            // count.
            if(jd["state"].ToString()=="2")
            {
                UM.jinBi.text = jd ["usJinBi"].ToString ();
                gjCount.text = "挑战次数:" + jd ["gjCount"];
            }
        }
    }

    IEnumerator waitShowInfo()
    {
        yield return new WaitForSeconds (3.0f);
        init ();
    }
}
