/*
 * Runs an arena screen. On enable it resumes the idle head animations, plays the arena music and
 * posts for ranking info. The reply fills up to five opponent slots, and each slot's head button
 * starts a fight that posts the encrypted opponent uid. A successful fight reply lowers the local
 * challenge count, fills the reward texts and hands the data to PC.startPK, whose callback reloads
 * the ranking. direnNickName carries the clicked opponent's name from the button listener to the
 * fight reply.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using LitJson;
using DG.Tweening;
using System;
using UnityEngine.UI;



public class JinJiChang : MonoBehaviour
{


    JinjiModel[] Direns;


    public Transform tiaoZhanParent;

    public AudioClip audioJingjiChang;

    public UIUtilManager UM;

    public PKControl PC;

    public GameObject isFirstGM;

    public Text nickName;

    int TzCount = 0;

    public Text pkCount;

    public Text paiMingTxt;

    List<Sequence> seqs = new List<Sequence>();


    void Awake()
    {

        // Slots are stored in reverse child order: child 0 becomes Direns[4] and child 4 becomes
        // Direns[0]. tiaoZhanParent needs at least five children, each with a JinjiModel.
        Direns = new JinjiModel[5];

        for (int i = 0; i < 5; i++)
        {
            Direns[4 - i] = tiaoZhanParent.GetChild(i).GetComponent<JinjiModel>();
            Direns[4 - i].gameObject.SetActive(false);
            animAdle(Direns[4 - i].headBt.image.rectTransform);
        }
    }

    public void animAdle(RectTransform img)
    {
        Sequence s = DOTween.Sequence();
        // Each head gets its own random period between 0.3 and 0.8 s, so the looping breathing
        // tweens stay out of step. Each sequence is kept in seqs so it can be paused and resumed.
        float randTime = UnityEngine.Random.Range(0.3f, 0.8f);
        s.Append(img.DOScaleY(0.98f, randTime));
        s.Append(img.DOScaleY(1, randTime));
        s.SetLoops(-1);
        s.Insert(1,null);
        seqs.Add(s);
    }


    void OnDisable()
    {
        UM.playBackMusic(UM.audioManager.bg_Default);
        // The tweens are paused rather than killed, so OnEnable can resume the same sequences.
        for (int i = 0; i < seqs.Count; i++)
        {
            seqs[i].Pause();
        }
    }

    string direnNickName = string.Empty;

    void OnEnable()
    {
        for (int i = 0; i < seqs.Count; i++)
        {
            seqs[i].Play();
        }
        nickName.text = UM.nickName.text;
        UM.playBackMusic(audioJingjiChang);
        UM.loding.showLoding();
        loadPaiMing();
    }

    void loadPaiMing()
    {
        UM.loding.showLoding();
        HtppUtil hu = new HtppUtil();
        WWWForm wf = new WWWForm();
        hu.resultHandler += new HtppUtil.ResultEvent(hu_resultHandler);
        hu.post(AppGlobal.SERVER_IP + ServerAction.getJinJiChangInfo, wf);
    }

    void hu_resultHandler(WWW www, JsonData jd)
    {
        UM.loding.closeLoding();
        // On a network error or empty JSON, the arena panel closes itself.
        if (www.error != null)
        {
            UM.messageRect.showMessage("服务器连接失败,请检查网络");
            UM.setActiveForAnim(this.gameObject, false, 0, true);
            return;
        }
        if (jd == null)
        {
            Debug.Log("json空的");
            UM.setActiveForAnim(this.gameObject, false, 0, true);
            return;
        }



        JsonData direns = jd["data"];
        // Every slot is hidden first, so slots beyond the returned entry count stay hidden. The
        // data array is expected to hold at most five entries, one per slot.
        for (int i = 0; i < Direns.Length; i++)
        {
            Direns[i].gameObject.SetActive(false);
        }
        TzCount = int.Parse(jd["pkCount"].ToString());
        pkCount.text = "本日剩余挑战次数：" + TzCount;
        paiMingTxt.text = "当前排名：" + jd["paiMin"].ToString();
        // The rank is compared as text, so only the exact string 1 shows the first-place marker.
        if (jd["paiMin"].ToString() == "1")
        {
            isFirstGM.SetActive(true);
        }
        else
        {
            isFirstGM.SetActive(false);
        }
        if (direns == null)
        {
            return;
        }
        for (int i = 0; i < direns.Count; i++)
        {
            // Listeners are cleared on each reload; otherwise repeated loads would stack several
            // goPK calls on one button.
            Direns[i].headBt.onClick.RemoveAllListeners();
            // bid and tempNickName are declared inside the loop, so each closure captures its own
            // opponent rather than the last one.
            string bid = direns[i]["uid"].ToString();
            Direns[i].headBt.image.overrideSprite = JhUtils.getMonseterModel(direns[i]["headGid"].ToString());
            Direns[i].headBt.image.SetNativeSize();
            string tempNickName = direns[i]["nickName"].ToString();
            Direns[i].nameTxt.text = tempNickName;
            Direns[i].paiMing.text = "排名:" + direns[i]["paiMin"].ToString();
            Direns[i].gameObject.SetActive(true);
            Direns[i].headBt.onClick.AddListener(delegate {
                direnNickName = tempNickName;
                goPK(bid);
            });
        }
    }

    void goPK(string bid)
    {
        PC.currentMaoXianLv = -1;
        UM.loding.showLoding();
        HtppUtil hu = new HtppUtil();
        WWWForm wf = new WWWForm();
        wf.AddField("bid",JHCodeUtil.Encrypt( bid,AppGlobal.MMKey));
        hu.resultHandler += new HtppUtil.ResultEvent(goPK_resultHandler);
        hu.post(AppGlobal.SERVER_IP + ServerAction.jinJiChangPk, wf);
    }

    void goPK_resultHandler(WWW www, JsonData jd )
    {
        UM.loding.closeLoding();
        if (www.error != null)
        {
            UM.messageRect.showMessage("服务器连接失败,请检查网络");
            return;
        }
        if (jd == null)
        {
            Debug.Log("json空的");
            return;
        }
        // Any state other than 1 shows the server message and starts no fight.
        if(jd["state"].ToString()!="1")
        {
            UM.messageRect.showMessage(jd["msg"].ToString());
            return;
            }
        UM.pingBi.SetActive(true);
        // The local count drops by one and is clamped at zero, so a count of 0 stays 0 instead of
        // showing -1.
        TzCount--;
        if (TzCount < 0)
        {
            TzCount = 0;
        }
        pkCount.text = "本日剩余挑战次数：" + TzCount;
        // Player name first, then the opponent name saved when the head button was clicked.
        string[] pknames = { UM.nickName.text, direnNickName };
        PC.JL.gameObject.SetActive(true);
        PC.updateMonExp(jd["newMos"]);
        UM.jinBi.text = jd["usJinBi"].ToString();
        PC.JL.expTxt.text = "经验+" + jd["exp"].ToString();
        PC.JL.jinbiTxt.text = "元宝+" + jd["jinbi"].ToString();
        // The callback reloads the ranking after the fight, refreshing the slots and the count
        // from the server.
        PC.startPK(jd,pknames, delegate {
            
            loadPaiMing();
        }, -1);
        StartCoroutine(IeShowPaiMing());
    }

    /// <summary>
    /// Turns pingBi off one second after a successful fight reply switched it on.
    /// </summary>
    IEnumerator IeShowPaiMing()
    {
        yield return new WaitForSeconds(1);
        UM.pingBi.SetActive(false);
    }

    void Start()
    {

    }


    void Update()
    {

    }
}
