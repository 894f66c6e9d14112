/*
 * Plays a scripted intro cutscene on a UI canvas, then asks the server for the first battle. Start
 * begins the background loop tweens, looks up the dialog and chain child objects, and launches
 * Lv1. Each LvN coroutine animates portraits, backgrounds and dialog text, then registers the next
 * StartLvN on diaLogBt; each StartLvN removes itself before starting its coroutine, so one click
 * advances one step. The chain graphic is built in Lv3 by ShowChainEffect and taken down in Lv4 by
 * CloseChain and Hidechain. ToFirstPk fades everything out and calls goFirstPk, whose server reply
 * starts the battle and, 10 s later, the guide sequence in waitGoTk.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using UnityEngine.UI;
public class FirstAnimOne : MonoBehaviour
{
    //所有的台词都用这个
    public GameObject diaLog;
    private Image talkBg;
    private Text talkText;
    /// <summary>
    /// Two portraits: index 0 and 1 are cross-faded with opposite alpha tweens in most steps, so
    /// one is fully visible after each step.
    /// </summary>
    public Image[] manImage;
    /// <summary>
    /// Two backgrounds: index 0 fades in during Lv2 and is replaced by index 1 in Lv5, which
    /// ToFirstPk zooms and fades out.
    /// </summary>
    public Image[] bgImage;
    public Image enemyInWater,enemyUp,enemyLoong;
    public Button diaLogBt;
    /// <summary>
    /// Looping tweens made in Start. Lv2 starts the first two with PlayForward and Lv5 pauses them;
    /// Lv5 starts enemyloongTween and ToFirstPk pauses it.
    /// </summary>
    private Tween enemyInWaterTween, enemyUpTween, enemyloongTween;
    //chain部分
    public  GameObject chain;
    /// <summary>
    /// Filled by ChainInIt from children of chain. Each of the three ring objects has a ring Image
    /// plus a child Image, and each of the two arrows has its own Image plus a child Image.
    /// </summary>
    private GameObject heiLong, guiLong, yanLong;
    private Image heiLongImage, guiLongImage, yanLongImage;
    private Image heiLongRing, guiLongRing, yanLongRing;
    private GameObject arrow1,arrow2;
    private Image guiLongXiBao, yanLongXiBao;
    private Image arrowImage1, arrowImage2;
    private Image startEffect;
    //选择攻击和防守
    public GameObject selectRoleGm,pkReLoadClickGm;
    void Awake()
    {
    }
    void Start()
    {
        AppGlobal.UM.playBackMusic(AppGlobal.UM.audioManager.bg_shiWuLian);
        //背景地水
        enemyInWaterTween = enemyInWater.transform.DOLocalMoveX(-800,25).SetLoops(-1);
        enemyUpTween =enemyUp.transform.DOLocalMoveY(350, 30).SetLoops(-1,LoopType.Yoyo);
        enemyloongTween = enemyLoong.transform.DOLocalMoveY(40, 10).SetLoops(-1, LoopType.Yoyo);
        //相关台词
        talkBg = diaLog.transform.FindChild("whiteBg").GetComponent<Image>();
        talkText = diaLog.transform.FindChild("Walk").GetComponent<Text>();
        StartFirstAn();
        //Chain组件
        ChainInIt();
       
    }
    private void ChainInIt()
    {
        // FindChild returns null for a missing name, so renaming any child under chain makes the
        // .gameObject or GetComponent call that follows throw.
        heiLong = chain.transform.FindChild("HeiLongRing").gameObject;
        guiLong = chain.transform.FindChild("GuiLongRing").gameObject;
        yanLong = chain.transform.FindChild("YanLongRing").gameObject;
        heiLongImage = heiLong.transform.FindChild("HeiLong").GetComponent<Image>();
        guiLongImage = guiLong.transform.FindChild("GuiLong").GetComponent<Image>();
        yanLongImage = yanLong.transform.FindChild("YanLong").GetComponent<Image>();
        heiLongRing=heiLong.GetComponent<Image>();
        guiLongRing = guiLong.GetComponent<Image>();
        yanLongRing= yanLong.GetComponent<Image>();
        arrow1 = chain.transform.FindChild("Arrow1").gameObject;
        arrow2 = chain.transform.FindChild("Arrow2").gameObject;
        guiLongXiBao = arrow1.transform.FindChild("GuiLongXiBao").GetComponent<Image>();
        yanLongXiBao = arrow2.transform.FindChild("YanLongXiBao").GetComponent<Image>();
        arrowImage1 = arrow1.GetComponent<Image>();
        arrowImage2 = arrow2.GetComponent<Image>();
        startEffect = chain.transform.FindChild("StartEffect").GetComponent<Image>();
    }
    private void StartFirstAn()
    {
        StartCoroutine(Lv1());
    }
    IEnumerator Lv1()
    {
        yield return new WaitForSeconds(1f);
        manImage[0].gameObject.SetActive(true);
        manImage[0].DOColor(new Color(1, 1, 1, 1), 1.5f);
        yield return new WaitForSeconds(0.5f);
        talkText.gameObject.SetActive(true); talkBg.gameObject.SetActive(true);
        ShowTalk(1);
        DisPlayTalk(1.5f);
        yield return new WaitForSeconds(1.5f);
        // Pairs with the RemoveListener in StartLv2. Every step uses this add-then-remove pattern,
        // so listeners don't stack and clicks during an animation do nothing.
        diaLogBt.onClick.AddListener(StartLv2);
    }
    //Lv2,Lv2中有Chain，可以显示关于Chain的部分
    public void StartLv2()
    {
        // Removed before the coroutine starts, so a second click can't start Lv2 twice.
        diaLogBt.onClick.RemoveListener(StartLv2);
        StartCoroutine(Lv2());
    }
    IEnumerator Lv2()
    {
        yield return new WaitForSeconds(0.1f);
        bgImage[0].gameObject.SetActive(true);
        bgImage[0].DOColor(new Color(1, 1, 1, 1), 2f);
        enemyInWater.gameObject.SetActive(true); enemyUp.gameObject.SetActive(true);
        enemyInWater.DOColor(new Color(1, 1, 1, 1),2f); enemyUp.DOColor(new Color(1, 1, 1, 1),2f);
        enemyInWaterTween.PlayForward(); enemyUpTween.PlayForward();
        yield return new WaitForSeconds(0.5f);
        manImage[1].gameObject.SetActive(true);
        manImage[0].DOColor(new Color(1, 1, 1, 0), 1.3f);
        manImage[1].DOColor(new Color(1, 1, 1, 1), 1.3f);
        // Dims to 0.2 alpha over 0.5 s and waits those 0.5 s. DisPlayTalk then brings the dialog
        // back, and ShowTalk swaps in the new line.
        HideTalk(0.2f, 0.2f, 0.5f);
        yield return new WaitForSeconds(0.5f);
        DisPlayTalk(0.5f);
        ShowTalk(2);
        yield return new WaitForSeconds(0.5f);
        diaLogBt.onClick.AddListener(StartLv3);
    }
    private void StartLv3() 
    {
        diaLogBt.onClick.RemoveListener(StartLv3);
        StartCoroutine(Lv3());
    }
    IEnumerator Lv3() 
    {
        // The coroutine runs ShowChainEffect in parallel. The 5 s wait equals ShowChainEffect's 3
        // + 1 + 1 s of waits, so the next click is accepted only once the chain is built;
        // startEffect's last 1 s fade can still be running.
        yield return new WaitForSeconds(0.5f);
        manImage[0].DOColor(new Color(1, 1, 1, 1), 1.3f);
        manImage[1].DOColor(new Color(1, 1, 1, 0), 1.3f);
        HideTalk(0.2f, 0.2f, 0.5f);
        yield return new WaitForSeconds(0.5f);
        DisPlayTalk(0.5f);
        ShowTalk(3);
        StartCoroutine(ShowChainEffect());
        yield return new WaitForSeconds(5f);
        diaLogBt.onClick.AddListener(StartLv4);
    }
    //chain效果
    IEnumerator ShowChainEffect()
    {
        // Built in stages. The heiLong ring and its image rise to y 140 and fade in over 3 s. Both
        // arrows and their child images then slide in over 1 s. Next the other two rings move to x
        // -160 and fade in. startEffect fades in last.
        chain.gameObject.SetActive(true);
        chain.transform.DOLocalMoveY(140, 3f);
        heiLong.gameObject.SetActive(true);
        heiLongImage.gameObject.SetActive(true);
        heiLongImage.DOColor(new Color(1, 1, 1, 1), 3f);
        heiLongRing.DOColor(new Color(1, 1, 1, 1), 3f);
        yield return new WaitForSeconds(3f);
        arrow1.gameObject.SetActive(true);
        arrow2.gameObject.SetActive(true);
        guiLongXiBao.gameObject.SetActive(true);
        yanLongXiBao.gameObject.SetActive(true);
        arrow1.transform.DOLocalMove(new Vector3(-10f, 25, 0f), 1f);
        arrow2.transform.DOLocalMove(new Vector3(15f, -50, 0f), 1f);
        arrowImage1.DOColor(new Color(1, 1, 1, 1), 1f);
        arrowImage2.DOColor(new Color(1, 1, 1, 1), 1f);
        guiLongXiBao.DOColor(new Color(1, 1, 1, 1), 1f);
        yanLongXiBao.DOColor(new Color(1, 1, 1, 1), 1f);
        yield return new WaitForSeconds(1f);
        //蝎龙和炎龙出现
        guiLong.gameObject.SetActive(true);
        yanLong.gameObject.SetActive(true);
        guiLongImage.gameObject.SetActive(true);
        yanLongImage.gameObject.SetActive(true);
        guiLong.transform.DOLocalMove(new Vector3(-160f, 25, 0f), 1f);
        yanLong.transform.DOLocalMove(new Vector3(-160f, -192, 0f), 1f);
        guiLongImage.DOColor(new Color(1, 1, 1, 1), 1f);
        yanLongImage.DOColor(new Color(1, 1, 1, 1), 1f);
        guiLongRing.DOColor(new Color(1, 1, 1, 1), 1f);
        yanLongRing.DOColor(new Color(1, 1, 1, 1), 1f);
        yield return new WaitForSeconds(1f);
        startEffect.gameObject.SetActive(true);
        startEffect.DOColor(new Color(1, 1, 1, 1), 1f);
       
    }
    /// <summary>
    /// Fades every chain image to alpha 0 over 2 s and schedules Hidechain 0.1 s after the fades
    /// end. Invoke finds the method by its string name, so renaming Hidechain breaks it without a
    /// compile error.
    /// </summary>
    private void CloseChain() 
    {
        heiLongImage.DOColor(new Color(1, 1, 1, 0), 2f);
        heiLongRing.DOColor(new Color(1, 1, 1, 0), 2f);
        arrowImage1.DOColor(new Color(1, 1, 1, 0), 2f);
        arrowImage2.DOColor(new Color(1, 1, 1, 0), 2f);
        guiLongXiBao.DOColor(new Color(1, 1, 1, 0), 2f);
        yanLongXiBao.DOColor(new Color(1, 1, 1, 0), 2f);
        guiLongImage.DOColor(new Color(1, 1, 1, 0), 2f);
        yanLongImage.DOColor(new Color(1, 1, 1, 0), 2f);
        guiLongRing.DOColor(new Color(1, 1, 1, 0), 2f);
        yanLongRing.DOColor(new Color(1, 1, 1, 0), 2f);
   
        startEffect.DOColor(new Color(1, 1, 1, 0), 2f);
        Invoke("Hidechain", 2.1f);
    }
    /// <summary>
    /// Runs once the fades are finished. It starts move tweens that put the arrows, side rings and
    /// chain at fixed positions, then deactivates every chain object.
    /// </summary>
    private void Hidechain() 
    {
        //还原部分
        arrow1.transform.DOLocalMove(new Vector3(80f, 25, 0f), 1f);
        arrow2.transform.DOLocalMove(new Vector3(90f, -11, 0f), 1f);
        guiLong.transform.DOLocalMove(new Vector3(-200f, 25, 0f), 1f);
        yanLong.transform.DOLocalMove(new Vector3(-200f, -192, 0f), 1f);
        chain.transform.DOLocalMove(new Vector3(-190, 700, 0f), 1f);
        heiLong.gameObject.SetActive(false);
        heiLongImage.gameObject.SetActive(false);
        arrow1.gameObject.SetActive(false);
        arrow2.gameObject.SetActive(false);
        guiLongXiBao.gameObject.SetActive(false);
        yanLongXiBao.gameObject.SetActive(false);
        guiLong.gameObject.SetActive(false);
        yanLong.gameObject.SetActive(false);
        guiLongImage.gameObject.SetActive(false);
        yanLongImage.gameObject.SetActive(false);
        startEffect.gameObject.SetActive(false);
        chain.gameObject.SetActive(false);
       
    }
    private void StartLv4()
    {
        diaLogBt.onClick.RemoveListener(StartLv4);
        StartCoroutine(Lv4());
    }
    /// <summary>
    /// CloseChain starts 1.5 s into this step. The 2.5 s wait after it lets Hidechain, which runs
    /// 2.1 s after CloseChain, finish before the next click is taken.
    /// </summary>
    IEnumerator Lv4()
    {
        yield return new WaitForSeconds(0.5f);

        manImage[0].DOColor(new Color(1, 1, 1, 0), 1.3f);
        manImage[1].DOColor(new Color(1, 1, 1, 1), 1.3f);
        HideTalk(0.2f, 0.2f, 0.5f);
        yield return new WaitForSeconds(0.5f);
        DisPlayTalk(0.5f);
        ShowTalk(4);
        yield return new WaitForSeconds(0.5f);
        CloseChain();
        yield return new WaitForSeconds(2.5f);
        diaLogBt.onClick.AddListener(StartLv5);
    }
    private void StartLv5()
    {
        diaLogBt.onClick.RemoveListener(StartLv5);
        StartCoroutine(Lv5());
    }
    /// <summary>
    /// Cross-fades background 0 into background 1, fades out both water enemies, and fades in
    /// enemyLoong with its tween. At the end of the step it deactivates the replaced objects and
    /// pauses their tweens.
    /// </summary>
    private IEnumerator Lv5()
    {
        yield return new WaitForSeconds(0.5f);
        bgImage[1].gameObject.SetActive(true);
        bgImage[1].DOColor(new Color(1, 1, 1,1),1.6f);
        bgImage[0].DOColor(new Color(1, 1, 1, 0), 1.6f);
        enemyInWater.DOColor(new Color(1, 1, 1, 0),2f);
        enemyUp.DOColor(new Color(1, 1, 1, 0),2f);
        enemyLoong.gameObject.SetActive(true);
        enemyLoong.DOColor(new Color(1,1,1, 1),1f);
        enemyloongTween.PlayForward();
        yield return new WaitForSeconds(0.5f);
        manImage[0].DOColor(new Color(1, 1, 1, 1), 1.3f);
        manImage[1].DOColor(new Color(1, 1, 1, 0), 1.3f);
        HideTalk(0.2f, 0.2f, 0.5f);
        yield return new WaitForSeconds(0.5f);
        DisPlayTalk(0.5f);
        ShowTalk(5);
        yield return new WaitForSeconds(0.5f);
        bgImage[0].gameObject.SetActive(false);
        enemyInWater.gameObject.SetActive(false);
        enemyInWaterTween.Pause();
        enemyUp.gameObject.SetActive(false);
        enemyUpTween.Pause();
        diaLogBt.onClick.AddListener(StartLv6);
    }
    private void StartLv6()
    {
        diaLogBt.onClick.RemoveListener(StartLv6);
        StartCoroutine(Lv6());
    }
    private IEnumerator Lv6()
    {
        yield return new WaitForSeconds(0.5f);
        HideTalk(0.2f, 0.2f, 0.5f);
        yield return new WaitForSeconds(0.5f);
        DisPlayTalk(0.5f);
        ShowTalk(6);
        yield return new WaitForSeconds(0.5f);
        
        diaLogBt.onClick.AddListener(StartLv7);
    }
    private void StartLv7()
    {
        diaLogBt.onClick.RemoveListener(StartLv7);
        StartCoroutine(Lv7());
    }
    private IEnumerator Lv7()
    {
        yield return new WaitForSeconds(0.5f);
        manImage[0].DOColor(new Color(1, 1, 1, 0), 1.3f);
        manImage[1].DOColor(new Color(1, 1, 1, 1), 1.3f);
        HideTalk(0.2f, 0.2f, 0.5f);
        yield return new WaitForSeconds(0.5f);
        DisPlayTalk(0.5f);
        ShowTalk(7);
        yield return new WaitForSeconds(0.5f);

        diaLogBt.onClick.AddListener(StartFirstPk);
    }
    private void StartFirstPk()
    {
        diaLogBt.onClick.RemoveListener(StartFirstPk);
        StartCoroutine(ToFirstPk());
    }
    /// <summary>
    /// Exit sequence lasting 6.9 s (0.5 + 1.5 + 1.4 + 2 + 1.5). It fades out portrait 1, enemyLoong
    /// and the dialog, then zooms background 1 to 1.3× while shifting it. After fading background 1
    /// out it hides the dialog and requests the battle.
    /// </summary>
    private IEnumerator ToFirstPk()
    {
        yield return new WaitForSeconds(0.5f);
        manImage[1].DOColor(new Color(1, 1, 1, 0), 1.6f);
        enemyLoong.DOColor(new Color(1, 1, 1, 0), 1.6f);
        yield return new WaitForSeconds(1.5f);
        HideTalk(0, 0, 1.5f);
        enemyloongTween.Pause(); enemyLoong.gameObject.SetActive(false);
        yield return new WaitForSeconds(1.4f);
        manImage[0].gameObject.SetActive(false); manImage[1].gameObject.SetActive(false);
        bgImage[1].transform.DOScale(new Vector3(1.3f,1.3f,1f),2.5f);
        bgImage[1].transform.DOLocalMove(new Vector3(130,-120,0),2.5f);
        yield return new WaitForSeconds(2f);
        bgImage[1].DOColor(new Color(1, 1, 1, 0), 1.5f);
        yield return new WaitForSeconds(1.5f);
        // Reset after the fade, so background 1 is at scale 1 and the origin if it is shown again.
        bgImage[1].transform.localScale = new Vector3(1f,1f,1f);
        bgImage[1].transform.localPosition = new Vector3(0, 0, 0); 
        bgImage[1].gameObject.SetActive(false);
        talkText.gameObject.SetActive(false); talkBg.gameObject.SetActive(false);
        goFirstPk();
    }
    
    /// <summary>
    /// 隐藏或显示台词
    /// </summary>
    private void HideTalk(float bgValue, float textValue, float showTime)
    {
        // Fades the dialog background and text toward the alpha given in textValue over showTime.
        // Steps pass 0.2 to dim between lines, and ToFirstPk passes 0 to clear it. The white and
        // black tints stay fixed and only alpha changes.
        talkBg.DOColor(new Color(1, 1, 1, textValue), showTime);
        talkText.DOColor(new Color(0, 0, 0, textValue), showTime);
    }
    /// <summary>
    /// Returns the dialog to its reading state: opaque black text over a white background at alpha
    /// 0.31111112.
    /// </summary>
    private void DisPlayTalk(float showTime)
    {
        talkText.DOColor(new Color(0, 0, 0, 1), showTime);
        talkBg.DOColor(new Color(1, 1, 1, 0.31111112f), showTime);
    }
    /// <summary>
    /// 显示文字
    /// </summary>
    /// <param name="frameNum"></param>
    private void ShowTalk(int frameNum)
    {
        // Sets the line for steps 1 through 7 at once, without a tween; any other number leaves
        // the current text as it is.
        switch (frameNum)
        {
            case 1:
                this.talkText.text = "我叫米洛尔.库莱德，今天是我86岁的生日，旁边这位是陪伴了我60来年的老朋友，你也可以称他为生物。";
                break;
            case 2:
                this.talkText.text = "他可是我经历千辛万苦从神秘的进化岛带来的。";
                break;
            case 3:
                this.talkText.text = "神秘的达尔文进化岛上的生物非同寻常！它们的出生既不是通过有性繁殖，也不是通过无性繁殖，而是通过特殊的细胞组合而成。";
                break;
            case 4:
                this.talkText.text = "这些生物并没有具体的寿命，它们甚至不会衰老，不会生病，它们的生存和死亡都在由食物链而决定";
                break;
            case 5:
                this.talkText.text = "由于这些生物的存在，就有了我们'造物者'，我们可以收集不同的细胞，去组合成非常多有趣的生物。";
                break;
            case 6:
                this.talkText.text = "这片岛屿最高的石碑上刻有“物竞天择，适者生存”8个大字。弱小的生物在这里只会在被当作食物。岛屿里面最重要的就是<食物链>只有真正智勇双全的强者能攀登到食物链的顶端。";
                break;
            case 7:
                this.talkText.text = "你准备好了要展开一场神秘的探索的旅程了吗？那么朝着我指引你的道路前进吧。";
                break;
        }
    }
    //开始pk
    public void goFirstPk() {
        // Hidden at the start of each request, so it shows again only if the handler reports a
        // failure. The form is posted with no fields, and each call makes a new HtppUtil with the
        // handler attached.
        pkReLoadClickGm.SetActive(false);
        AppGlobal.UM.loding.showLoding();
        HtppUtil getFirstPkLogo = new HtppUtil();
        WWWForm form = new WWWForm();
        getFirstPkLogo.resultHandler += getFirstPkLogo_resultHandler;
        getFirstPkLogo.post(AppGlobal.SERVER_IP + ServerAction.getFirstPkLogo, form);
    }
    /// <summary>
    /// Runs 10 s after a successful reply, through Invoke by name. It clears isGoPkAnim, runs three
    /// guide steps each started from the previous step's callback, and sets the flag back to true
    /// only after the last. The second step gets the Button on lefts[1].
    /// </summary>
    private void waitGoTk() {
        AppGlobal.UM.PC.isGoPkAnim = false;
        AppGlobal.UM.newPlayerGuide.firstPk(() =>
        {
            AppGlobal.UM.newPlayerGuide.firstPk_toMonInfo(() =>
            {
                AppGlobal.UM.newPlayerGuide.firstPk_moninfo_Out(() =>
                {
                    AppGlobal.UM.PC.isGoPkAnim = true;
                    // If isDiDang was set while the guide ran, it is cleared here and animOver is
                    // called now.
                    if (AppGlobal.UM.PC.isDiDang)
                    {
                        AppGlobal.UM.PC.isDiDang = false;
                        AppGlobal.UM.PC.animOver();
                    }
                });
            }, AppGlobal.UM.PC.MC.lefts[1].GetComponent<Button>());
        });
    }
    void getFirstPkLogo_resultHandler(UnityEngine.WWW www, LitJson.JsonData jd)
    {
        AppGlobal.UM.loding.closeLoding();
        // A network error or an empty JSON body shows the retry object; a state other than "1"
        // only shows the server message.
        if (www.error != null)           //网络错误
        {
            pkReLoadClickGm.SetActive(true);
            AppGlobal.UM.messageRect.showMessage("服务器连接失败,请检查网络");
            return;
        }
        if (jd == null)
        {
            Debug.Log("json空的");
            pkReLoadClickGm.SetActive(true);
            return;
        }
        if (jd["state"].ToString() != "1")
        {
            AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
            return;
        }
        // These two names are passed to startPK with the reply, together with a callback that
        // activates selectRoleGm.
        string[] strNames = new string[] { "天使部落", "亡灵部落" };
        // Scheduled before startPK is called, so the guide timer starts when the reply arrives.
        Invoke("waitGoTk",10);
        AppGlobal.UM.PC.currentMaoXianLv = -1;
        AppGlobal.UM.PC.startPK(jd, strNames,()=> {
            selectRoleGm.SetActive(true);
        }, 0);
    }
}
