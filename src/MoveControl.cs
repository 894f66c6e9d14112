/*
 * Drives the battle-scene visuals for two sides of nine slots each. It caches each slot's Image,
 * its starting position and its two sliders, builds a paused looping idle tween per slot, and
 * plays attack, evolution, summon, buff, death and revive sequences from JsonData records. init
 * must run before any other call, because every lookup indexes the lists it fills. startAttack
 * feeds goAkAnim, which chains tweens into animAk; animAk applies each target's results and then
 * raises animOver through waitAnimOver. Effect and buff prefabs come from tempEffectRes and
 * tempBuffRes, which pkDispose clears along with spawned objects, buffs and PC's monster lists.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using LitJson;

public class MoveControl : MonoBehaviour
{
    /// <summary>
    /// Callback shape for the end of a sequence; it takes no arguments and returns nothing.
    /// </summary>
    public delegate void animOvHandler();

    /// <summary>
    /// Raised directly by waitAnimOver and by zhaohuanSkilss, so a subscriber must be attached
    /// before those run; invoking an event with no handlers throws NullReferenceException.
    /// </summary>
    public event animOvHandler animOver;

    /// <summary>
    /// init reads the first nine children of each parent, one slot per child, and takes the first
    /// Image found under each.
    /// </summary>
    public Transform leftParent;
    public Transform rightParent;

    /// <summary>
    /// The attacker's Image is reparented under this during startAttack, and its x scale becomes -1
    /// when the attacker is player 2 and 1 otherwise.
    /// </summary>
    public Transform animView;

    /// <summary>
    /// Index i holds slot i+1; every caller passes a 1-based position and subtracts one.
    /// </summary>
    public List<Image> lefts = new List<Image>();
    public List<Image> rights = new List<Image>();

    /// <summary>
    /// Parallel to lefts: entry i is the Slider on the child named "shengming" under lefts[i].
    /// </summary>
    public List<Slider> leftXueTiaos = new List<Slider>();
    /// <summary>
    /// Parallel to lefts: entry i is the Slider on the child named "mofa" under lefts[i].
    /// </summary>
    public List<Slider> leftMoTiaos = new List<Slider>();

    public List<Slider> rightXueTiaos = new List<Slider>();
    public List<Slider> rightMoTiaos = new List<Slider>();

    /// <summary>
    /// Filled by animAdle in slot order during the first init, so entry i belongs to slot i+1;
    /// getSanghaiPoint hands these to buffs.
    /// </summary>
    public List<Sequence> leftAdleList = new List<Sequence>();
    public List<Sequence> rightAdleList = new List<Sequence>();

    /// <summary>
    /// World position of all eighteen slot Images, recorded once before any tween moves them; init
    /// restores it on every call and goFuHuo tweens back to it.
    /// </summary>
    private Dictionary<Image, Vector3> pkPostion = new Dictionary<Image, Vector3>();

    public Image te;
    /// <summary>
    /// Instantiated once per number popup in IEshowShanghai, so it must carry a Shanghai component.
    /// </summary>
    public GameObject shanghaiTxt;
    public Transform skillsView;
    /// <summary>
    /// Assigned as overrideSprite when setDeathIE marks a slot as dead.
    /// </summary>
    public Sprite deathIcon;

    public Text jhTxtGm;

    /// <summary>
    /// Instantiated per skill label in showSkilName, so it must carry a SKillName component.
    /// </summary>
    public GameObject skillNameGm;

    /// <summary>
    /// Parent RectTransform of slot 5 on each side; startAttack passes it as centerImg, where
    /// effects covering a whole side are placed.
    /// </summary>
    private RectTransform leftCenterImg;
    private RectTransform rightCentImg;

    public PKControl PC;

    /// <summary>
    /// Guards the one-time caching, so repeated init calls neither append duplicates to the lists
    /// nor hit Dictionary.Add with an existing key, which would throw.
    /// </summary>
    private bool isFirst = true;

    public ShangNumber SN;


    /// <summary>
    /// Maps a slot Image to the monster id last set by changeGw; fuhuoAtTime and goFuHuo read it
    /// with the indexer, so a slot being revived needs an entry.
    /// </summary>
    public Dictionary<Image,string> lostModles = new Dictionary<Image, string >();

    /// <summary>
    /// Looked up by effect name with the indexer, so every name passed to showDianEffects or
    /// showActtick must already be a key.
    /// </summary>
    public Dictionary<string ,PkEffect> tempEffectRes = new Dictionary<string, PkEffect>();
    /// <summary>
    /// Keyed by the buffEff value from the battle data, not by the buff name, so several buff names
    /// can share one prefab.
    /// </summary>
    public Dictionary<string, GameObject> tempBuffRes = new Dictionary<string, GameObject>();


    /// <summary>
    /// Caches the slots on the first call; on every call it resets each slot to a bottom-center
    /// pivot and its cached position, then hides all eighteen.
    /// </summary>
    public void init()
    {
        if (isFirst)
        {
            isFirst = false;
            // Nine is fixed: each parent needs nine children, each with an Image that has children
            // named "shengming" and "mofa" holding Sliders.
            for (int i = 0; i < 9; i++)
            {
                Image tempImg = leftParent.GetChild(i).GetComponentInChildren<Image>();
                lefts.Add(tempImg);
                pkPostion.Add(tempImg, tempImg.rectTransform.position);

                tempImg = rightParent.GetChild(i).GetComponentInChildren<Image>();
                rights.Add(tempImg);
                pkPostion.Add(tempImg, tempImg.rectTransform.position);

                // Called in slot order, so leftAdleList[i] and rightAdleList[i] line up with
                // lefts[i] and rights[i].
                animAdle(lefts[i].rectTransform, true);
                animAdle(rights[i].rectTransform, false);

                leftXueTiaos.Add(lefts[i].rectTransform.Find("shengming").GetComponent<Slider>());
                leftMoTiaos.Add(lefts[i].rectTransform.Find("mofa").GetComponent<Slider>());

                rightXueTiaos.Add(rights[i].rectTransform.Find("shengming").GetComponent<Slider>());
                rightMoTiaos.Add(rights[i].rectTransform.Find("mofa").GetComponent<Slider>());

            }

            // Index 4 is the fifth slot; its parent serves as the side's center point.
            leftCenterImg = lefts[4].rectTransform.parent as RectTransform;
            rightCentImg =  rights[4].rectTransform.parent as RectTransform;
        }

        // Runs on every call and undoes pivot and position changes left by earlier attack tweens.
        foreach (Image tempImg in pkPostion.Keys)
        {
            // Bottom-center pivot is the resting layout; showSkAnim and nomalActtick switch to
            // center and shift by half the height, and the attack code switches back.
            tempImg.rectTransform.pivot = new Vector2(0.5f, 0);
            tempImg.rectTransform.position = pkPostion[tempImg];

        }
        for (int i = 0; i < 9; i++)
        {
            // All slots start hidden; activating them is up to the caller.
            lefts[i].gameObject.SetActive(false);
            rights[i].gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Clears one battle's leftovers while keeping the cached slots, lists and idle sequences that
    /// init builds only once.
    /// </summary>
    public void pkDispose() {
       
        // Sequences are paused rather than killed, so they stay valid for the next battle.
        for (int i = 0; i < 9; i++)
        {
            leftAdleList[i].Pause();
            rightAdleList[i].Pause();
        }

        // Destroy takes effect at the end of the frame, so childCount and the indices stay stable
        // while this loop removes every child.
        for (int i = 0; i < skillsView.transform.childCount; i++)
        {
            Destroy(skillsView.transform.GetChild(i).gameObject);
        }

        for (int i = 0; i < 9; i++)
        {
            // Both steps are needed: the dictionary holds BuffData components that live on the
            // objects under "buffs", and those objects are destroyed separately.
            lefts[i].GetComponent<BuffModel>().buffs.Clear();
            rights[i].GetComponent<BuffModel>().buffs.Clear();
            Transform tr = lefts[i].transform.FindChild("buffs").transform;
            for (int j = 0; j < tr.childCount; j++)
            {
                Destroy(tr.GetChild(j).gameObject);
            }
            tr = rights[i].transform.FindChild("buffs").transform;
            for (int j = 0; j < tr.childCount; j++)
            {
                Destroy(tr.GetChild(j).gameObject);
            }
        }

        lostModles.Clear();
        
        tempEffectRes.Clear();
        tempBuffRes.Clear();

        PC.monsterLeftList.Clear();
        PC.monsterRightList.Clear();
        // Runs after the cached prefab references are dropped, so Unity can release assets nothing
        // references any more.
        Resources.UnloadUnusedAssets();
    }

    /// <summary>
    /// Builds an endless Y-scale pulse: scale to 0.98 and back to 1, each leg taking one random
    /// duration between 0.3 and 0.8 seconds. For example, 0.5 gives a one-second cycle. The
    /// sequence is stored in the side's list and left paused.
    /// </summary>
    public void animAdle(RectTransform img, bool isLeft)
    {
        var mySequence = DOTween.Sequence();
        var time = Random.Range(0.3f, 0.8f);
        var tweener = img.DOScaleY(0.98f, time);
        mySequence.Append(tweener);
        tweener = img.DOScaleY(1f, time);
        mySequence.Append(tweener);
        mySequence.SetLoops(-1);
        mySequence.Insert(1, null);
        if (isLeft)
        {
            leftAdleList.Add(mySequence);
        }
        else
        {
            rightAdleList.Add(mySequence);
        }

        mySequence.Pause();
    }

    /// <summary>
    /// p is a 1-based slot. The slot's "mofa" slider drops by needMofa, so a value of 50 with
    /// needMofa 20 becomes 30, and Unity's Slider clamps to its minimum. The skill label then
    /// appears over the slot.
    /// </summary>
    public void showJiangLin(int p, JsonData jd, bool isLeft)
    {
        Image img = null;

        Slider gjLan = null;
        if (isLeft)
        {
            img = lefts[p - 1];
            gjLan = leftMoTiaos[p - 1];
        }
        else
        {
            gjLan = rightMoTiaos[p - 1];
            img = rights[p - 1];
        }
        gjLan.value = gjLan.value - int.Parse(jd["needMofa"].ToString());
        Vector3 mubiao = img.transform.position;
        showSkilName(jd["skname"].ToString(), jd["skId"].ToString(), mubiao);
    }

    public void showSkilName(string name ,string skId,Vector3 mubiao)
    {
        // Parented with worldPositionStays false and then placed 2.5 units above the target's
        // world position.
        GameObject skillNameObj = Instantiate(skillNameGm);
        SKillName skill = skillNameObj.GetComponent<SKillName>();
        skillNameObj.transform.SetParent(skillsView, false);
        skillNameObj.transform.position = new Vector3(mubiao.x, mubiao.y + 2.5f, mubiao.z);
        skill.showSkNmae(name, skId);
    }

    /// <summary>
    /// Delay helper; callers stagger labels by 0.8 seconds times the entry index so that they
    /// appear one after another.
    /// </summary>
    public IEnumerator showSkNameTool(float waitTime  ,Vector3 tagImg,string name ,string id)
    {
        yield return new WaitForSeconds(waitTime);
        showSkilName(name, id, tagImg);
    }

    /// <summary>
    /// 进化
    /// </summary>
    /// <param name="gwP"></param>
    /// <param name="gwId"></param>
    /// <param name="bgjData"></param>
    /// <returns></returns>
    public IEnumerator changeGw(int gwP, int gwId, JsonData bgjData , bool isPlayer2, /*在召唤时这是是 召唤物的数据  */JsonData gjData ,bool isZhaoHuan = false)
    {
        // gwP is 1-based, and isPlayer2 selects the right side. Timeline: the "jh" effect, a label
        // and eight 0.2-second spins start together; the sprite swaps at 0.7 seconds; control
        // passes on at 2.0 seconds.
        Image gw = null;
        if (!isPlayer2)
        {
            gw = lefts[gwP - 1];
           
        }
        else
        {
            gw = rights[gwP - 1];
        }

        showDianEffects(gw.rectTransform,  "jh", isPlayer2);

        showSkilName("进化", "0",gw.rectTransform.position);
        // From() makes each spin start at Y 180 and return to the current rotation; eight loops of
        // 0.2 seconds last 1.6 seconds.
        gw.rectTransform.DORotate(new Vector3(0, 180, 0), 0.2f, RotateMode.Fast).From().SetLoops(8);
        yield return new WaitForSeconds(0.7f);

        // A gwId of zero or less keeps the current sprite, but SetNativeSize still runs; otherwise
        // the id is recorded so a later revive can restore this sprite.
        if (gwId > 0)
        {
            Sprite tempSprite = JhUtils.getMonseterModel(gwId.ToString());
            lostModles[gw] = gwId.ToString();
            gw.overrideSprite = tempSprite;
        }

        gw.SetNativeSize();
        

        yield return new WaitForSeconds(1.3f);

        // With isZhaoHuan set, gjData goes to zhaohuanSkilss and bgjData is not used; otherwise
        // PC.goPking receives all of them.
        if(isZhaoHuan)
        {
            StartCoroutine( zhaohuanSkilss(gwP, isPlayer2, gjData));
        }
        else
        {
            PC.goPking(bgjData, isPlayer2, gjData, gwP);
        }
    }


    /// <summary>
    /// The new monster's 1-based slot comes from gjData.neMonInfo.pkPostion and is on the caster's
    /// side. The caster spins, its label shows and the effect plays on the new slot. After 0.5
    /// seconds the caster's "mofa" slider is set and PC adds the monster; animOver is raised 1
    /// second later.
    /// </summary>
    public IEnumerator zhaohuanSkilss(int gwP,bool isPlayer2, JsonData gjData)
    {
        Image gjGw = null;
        Image tagM = null;

        JsonData neMonInfo = gjData["neMonInfo"];

        // This local shadows the pkPostion field inside this method.
        int pkPostion = int.Parse(neMonInfo["pkPostion"].ToString());

        Slider gjLan = null;

        if (!isPlayer2)
        {
            gjGw = lefts[gwP - 1];
            tagM = lefts[pkPostion - 1];
            gjLan = leftMoTiaos[gwP - 1];
        }
        else
        {
            gjGw = rights[gwP - 1];
            tagM = rights[pkPostion - 1];
            gjLan = rightMoTiaos[gwP - 1];
        }

        gjGw.transform.DORotate(new Vector3(0, 180, 0), 1, RotateMode.Fast).From();


        showSkilName(gjData["skName"].ToString(), gjData["skId"].ToString(), gjGw.rectTransform.position);

        showDianEffects(tagM.rectTransform, gjData["effectField"].ToString(), isPlayer2);
        yield return new WaitForSeconds(0.5f);

        gjLan.value = int.Parse(gjData["mofa"].ToString());

        PC.addMonsToSence(neMonInfo);

        yield return new WaitForSeconds(1f);
        animOver.Invoke();
    }

    /// <summary>
    /// 复活再生
    /// </summary>
    /// <param name="time"></param>
    /// <param name="img"> 要复活的 图像</param>
    /// <param name="skName"></param>
    /// <param name="skId"></param>
    /// <param name="xue"></param>
    /// <param name="bgjXue"></param>
    /// <param name="bgjLan"></param>
    /// <param name="mofa"></param>
    /// <param name="effectName"></param>
    /// <param name="isPlayer2"></param>
    /// <returns></returns>
    IEnumerator fuhuoAtTime(float time,Image img, string skName, string skId, string xue, Slider bgjXue, Slider bgjLan, string mofa ,string effectName,bool isPlayer2)
    {
        // After the delay, re-enables both sliders, plays the effect and label, and sets the
        // "mofa" slider. It then shows a non-damage popup that also sets the "shengming" slider to
        // xue, and restores the sprite recorded in lostModles, so img needs an entry there.
        yield return new WaitForSeconds(time);

        img.transform.FindChild("shengming").gameObject.SetActive(true);
        img.transform.FindChild("mofa").gameObject.SetActive(true);
        showDianEffects(img.rectTransform, effectName, isPlayer2);
        showSkilName(skName, skId, img.rectTransform.position);


        bgjLan.value = int.Parse(mofa);

        Sprite tempSprite = JhUtils.getMonseterModel(lostModles[img]);
        // isShanghai is false here, so IEshowShanghai skips the recoil even though isDong is true.
        showShanghai(isPlayer2, xue, img.rectTransform, bgjXue, int.Parse(xue), false, false, 0, true);
        img.overrideSprite = tempSprite;
    }




    /// <summary>
    /// Centers the pivot and raises anchoredPosition by half the height, so the image stays in
    /// place visually; a height of 200 adds 100. atType 2 spins around Y over 0.5 seconds, and any
    /// other value spins around Z over 0.3 seconds. The returned 1.5-unit rise tween lets the
    /// caller chain on it.
    /// </summary>
    private Tweener showSkAnim(int atType , ref RectTransform img ,  Slider gjXue,Slider gjLan)
    {
         img.pivot = new Vector2(0.5f, 0.5f);
        img.anchoredPosition = new Vector2(img.anchoredPosition.x, img.anchoredPosition.y + img.sizeDelta.y / 2);

        if (atType == 2)
        {
            img.DORotate(new Vector3(0, 180, 0), 0.5f, RotateMode.Fast).From();
            return img.DOMoveY(img.position.y + 1.5f, 0.4f);
            
        }
        else
        {
            img.DORotate(new Vector3(0,  0, -180), 0.3f, RotateMode.Fast).From();
            return img.DOMoveY(img.position.y + 1.5f, 0.3f);
        }
    }



    /// <summary>
    /// 获取伤害坐标
    /// </summary>
    /// <param name="bgjPlayer"></param>
    /// <param name="isShanghai"></param>
    /// <param name="beigongji"></param>
    /// <param name="tagImg"></param>
    /// <param name="bgjXue"></param>
    private void getSanghaiPoint(int bgjPlayer,/*是魔化还是伤害*/ bool isShanghai , int beigongji, ref Image tagImg, ref Slider bgjXue,ref Sequence sq,ref Slider bgjMofa)
    {

        // bgjPlayer 2 selects the right side, and any other value selects the left; beigongji is
        // 1-based. Results come back through the ref parameters, and isShanghai is not read.
        if (bgjPlayer == 2)
        {
            tagImg = rights[beigongji - 1];
            bgjXue = rightXueTiaos[beigongji - 1];
            bgjMofa = rightMoTiaos[beigongji - 1];
            sq = rightAdleList[beigongji - 1];
        }
        else
        {
            tagImg = lefts[beigongji - 1];
            bgjXue = leftXueTiaos[beigongji - 1];
            bgjMofa = leftMoTiaos[beigongji - 1];
            sq = leftAdleList[beigongji - 1];
        }

    }

    /// <summary>
    /// If buffName is already on the target, the existing BuffData is refreshed and init runs
    /// again, with no new object. Otherwise the prefab for buffEff is instantiated under the
    /// target's "buffs" child, given a BuffData and registered under buffName.
    /// </summary>
    private void addBuff(RectTransform tagetImage, string buffName, string buffEff, int bfCount, int pkPostion, Sequence sq,float wait = 0.5f)
    {
        Dictionary<string, BuffData> buffs = tagetImage.GetComponent<BuffModel>().buffs;
        if ( buffs.ContainsKey(buffName))
        {
            buffs[buffName].buffName = buffName;
            buffs[buffName].bfCcount = bfCount;
            buffs[buffName].pkPostion = pkPostion;
            buffs[buffName].sq = sq;
            buffs[buffName].init();
        }

        else
        {
            

            GameObject backObj =  tempBuffRes[buffEff];

            // Unity's overloaded null check also catches a prefab reference that was destroyed.
            if (backObj != null)
            {
                GameObject buffImg = Instantiate(backObj);
                // Kept inactive until showGmforTime; animAk passes 0.5 plus shTime so the icon
                // appears after the damage popup.
                buffImg.SetActive(false);
                buffImg.transform.SetParent(tagetImage.FindChild("buffs").transform, false);
                buffImg.AddComponent<BuffData>();

                BuffData bufDt = buffImg.GetComponent<BuffData>();
                bufDt.buffName = buffName;
                bufDt.bfCcount = bfCount;
                bufDt.pkPostion = pkPostion;
                bufDt.sq = sq;
                bufDt.init();
                buffs.Add(buffName, bufDt);

                StartCoroutine(showGmforTime(buffImg,wait));
            }
        }
    }

    IEnumerator showGmforTime(GameObject gm,float wait) {
        yield return new WaitForSeconds(wait);
        // Unity's null check covers an object destroyed during the wait, for example by pkDispose
        // or by buff removal.
        if (gm != null)
        {
            gm.SetActive(true);
        }
    }

    /// <summary>
    /// 触发技能回合中被动技能的
    /// </summary>
    /// <param name="gjlan"></param>
    /// <param name="bgjArrSks"></param>
    /// <param name="img"></param>
    private void triggerBeiDong(Slider gjlan, JsonData bgjArrSks, RectTransform img, RectTransform tagImg, Slider bgjLan, Slider bgjXue,Slider gjxue,ref bool gjIsDeath ,ref bool isShowShangHai,int iszhaohuan, int bgjxueValue ,bool isPlayer2)
    {
        // For entry k: the target's "mofa" slider is set, the optional effect plays, and the label
        // shows after 0.8k seconds. "fanji" hits the attacker at k+0.3 seconds and kills it at
        // k+0.5 when gjShengMing is zero or less. "shanbi" suppresses the caller's damage popup.
        // "zhiliao" heals the target after 0.5 seconds.
        if (bgjArrSks != null && bgjArrSks.Count > 0)
        {
            for (int k = 0; k < bgjArrSks.Count; k++)
            {
                int mofa = int.Parse(bgjArrSks[k]["mofa"].ToString());
                int shanghai = int.Parse(bgjArrSks[k]["skillsVal"].ToString());
                string effectName = JHJsonUtils.optionString(bgjArrSks[k], "effectField");
                if (effectName != null)
                {
                    showDianEffects(tagImg, effectName, isPlayer2);
                }

                bgjLan.value = mofa;

                // Only the labels are staggered; effects and slider changes for every entry happen
                // at once.
                StartCoroutine(showSkNameTool(0.8f * k, tagImg.position, bgjArrSks[k]["skName"].ToString(), bgjArrSks[k]["skId"].ToString()));

                // With k=1, the label shows at 0.8 seconds, the counter popup at 1.3 seconds and a
                // death at 1.5 seconds.
                if (bgjArrSks[k]["action"].ToString() == "fanji") {//反击

                    string showShanghe = bgjArrSks[k]["skillsVal"].ToString();
                    int gjRestxue = int.Parse(bgjArrSks[k]["gjShengMing"].ToString());

                    bool isB = false;
                    if (bgjArrSks[k]["skBaoJi"].ToString() == "1")
                    {
                        isB = true;
                    }

                    showShanghai(isPlayer2, showShanghe, img, gjxue, gjRestxue, isB,  true, k+ 0.3f, false);

                    
                    if (gjRestxue <= 0) {

                        Image temImg = img.GetComponent<Image>();
                        setDeath(gjxue, gjlan, temImg, iszhaohuan, k*1 + 0.5f);
                        gjIsDeath = true;
                    }


                }

                if (bgjArrSks[k]["action"].ToString() == "shanbi") {//是否闪避
                    isShowShangHai = false;
                }


                if (bgjArrSks[k]["action"].ToString() == "zhiliao") {//治疗
                    showShanghai(isPlayer2, shanghai + "", tagImg, bgjXue, bgjxueValue, false, false, 0.5f, true);
                }
            }
        }
    }

    public IEnumerator waitAnimOver(float time)
    {
        yield return new WaitForSeconds(time);
        // animAk uses 1 second when the attacker dies and 0.2 seconds after it has returned to its
        // slot.
        animOver();
    }

    /// <summary>
    /// 执行返回位置
    /// </summary>
    /// <param name="img"></param>
    /// <param name="parent"></param>
    /// <returns></returns>
    public Tweener gobackPostion(RectTransform img, Vector3 parent)
    {
        // A 0.3-second world-space move; the caller adds SetDelay so it starts after all popups.
        return img.DOMove(parent, 0.3f);
    }


    /// <param name="isPlayer2"></param>
    /// <param name="shNum"></param>
    /// <param name="img"></param>
    /// <param name="xueSlider"></param>
    /// <param name="sliderValue"></param>
    /// <param name="isbaoji"></param>
    /// <param name="isShanghai"></param>
    /// <param name="wait"> 伤害出现的间隔</param>
    /// <param name="isDong">自动掉头 和移动</param>
    public void showShanghai(bool isPlayer2, string shNum, RectTransform img, Slider xueSlider, int sliderValue, bool isbaoji = false, bool isShanghai = true, float wait = 0,bool isDong = true)
    {
        // Wraps the coroutine so callers can schedule several delayed popups without yielding
        // themselves.
        StartCoroutine(IEshowShanghai(isPlayer2, shNum, img, xueSlider, sliderValue, isbaoji, isShanghai, wait,isDong));
    }
    private  IEnumerator IEshowShanghai(bool isPlayer2, string value, RectTransform img, Slider xueSlider, int xueValue, bool isbaoji = false, bool isShanghai = true,float wait = 0,bool isDong = true)
    {
        // The popup point is fixed 2.3 units above img at call time, before any recoil or wait.
        Vector3 shanghPoint = new Vector3(img.position.x, img.position.y + 2.3f, img.position.z);

        // The original position is recorded before the recoil, and the return tween uses it after
        // the wait.
        Vector3 yuanshi = img.position;
        if (isDong)
        {
            // The recoil moves 0.8 units in +x when isPlayer2 is false and in -x when it is true.
            // isPlayer2 is the attacker's side, so the target is pushed away from the attacker.
            float offset = -0.8f;
            float offsetRt = 10;
            if (!isPlayer2)
            {
                offset = 0.8f;
            }
            if (isShanghai)
            {
                img.DOLocalRotate(new Vector3(0, 0, offsetRt), 0.1f);
                img.DOMoveX(img.position.x + offset, 0.2f);
            }
        }
        // With wait 1, the target stays tilted and displaced for about a second before easing
        // back.
        yield return new WaitForSeconds(wait);


        if (isShanghai && isDong)
        {
            img.DORotate(new Vector3(0, 0, 0), 0.1f).SetDelay(0.1f);

            img.DOMove(yuanshi, 0.1f).SetDelay(0.2f);
        }



        // Each popup gets its own copy of SN's sprite and object references before setText runs.
        Shanghai txt = Instantiate(shanghaiTxt).GetComponent<Shanghai>();
        txt.baojiGm = SN.baojiGm;
        txt.baojiGmJiaXue = SN.baojiGmJiaXue;
        txt.bjNumbers = SN.bjNumbers;
        txt.shNumbers = SN.shNumbers;
        txt.numImg = SN.numImg;
        txt.numbers = SN.numbers;

        txt.transform.SetParent(skillsView, false);
        txt.transform.position = shanghPoint;

        // value must parse as an int.
        txt.setText(int.Parse(value), isbaoji, isShanghai);
        // The slider changes only after the wait, so the bar moves when the number appears.
        xueSlider.value = (xueValue);
    }






    /// <summary>
    /// Uses the same pivot shift as showSkAnim and spins in from -180 around Z over 0.3 seconds.
    /// The caller restores the bottom pivot in OnComplete, and tagImg is not read.
    /// </summary>
    public Tweener nomalActtick(RectTransform img,RectTransform tagImg)
    {
        img.pivot = new Vector2(0.5f, 0.5f);
        img.anchoredPosition = new Vector2(img.anchoredPosition.x, img.anchoredPosition.y + img.sizeDelta.y / 2);

        return img.DORotate(new Vector3(0, 0, -180), 0.3f, RotateMode.Fast).From();
    }

    public void showActtick(Vector3 tagImg, float wait , bool isRight )
    {
        // Always uses the "namalAttick" entry, so that key must exist in tempEffectRes.
        PkEffect tempAttick = Instantiate(tempEffectRes["namalAttick"]);

        StartCoroutine(tempAttick.showAudio());

        tempAttick.transform.SetParent(skillsView, false);
        tempAttick.transform.position = tagImg;
        // A 180-degree turn around Y mirrors the effect for the right side.
        if (isRight)
        {
            tempAttick.transform.Rotate(new Vector3(0, 180, 0));
        }

    }


    public void showDianEffects(RectTransform tagetImage, string effectName, bool isRight)
    {

        // Coroutine code runs synchronously up to its first yield, so the effect spawns within
        // this call.
        StartCoroutine(ieEffect(tagetImage, effectName, isRight));

    }

    private IEnumerator ieEffect(RectTransform tagetImage, string effectName, bool isRight){
        // Names that are empty or whitespace only log a message and spawn nothing.
        if (effectName.Trim() == string.Empty)
        {
            Debug.Log(effectName+"特效为空");
            yield return 0;
        }else{
        // The indexer needs effectName as a key; a stored null value is logged instead.
        PkEffect pgm = tempEffectRes[effectName];
        if (pgm == null)
        {
            Debug.LogWarning("effectError2make");
        }
        else
        {
            PkEffect effect = Instantiate(pgm);
            StartCoroutine(effect.showAudio());
            effect.transform.SetParent(skillsView, false);
            effect.transform.position = tagetImage.position;
            if (isRight)
            {
                effect.transform.Rotate(new Vector3(0, 180, 0));
            }
        }
        }
        yield return null;
    }

    /// <summary>
    /// 播放动画
    /// </summary>
    /// <param name="huiheTime"></param>
    /// <param name="defaultParent"></param>
    /// <param name="shanghaiType"></param>
    /// <param name="img"></param>
    /// <param name="skills"></param>
    /// <param name="atType"></param>
    /// <param name="gjLan"></param>
    /// <param name="gjXue"></param>
    /// <param name="shTime"></param>
    /// <param name="gjData"></param>
    /// <param name="bgjdata"></param>
    /// <param name="isPlayer2"></param>
    /// <param name="isShanghai"></param>
    /// <param name="tagImg"></param>
    /// <param name="bgjXue"></param>
    /// <param name="bgjMofa"></param>
    private void goAkAnim(float huiheTime, Transform defaultParent,  /*判断是伤害还是奶妈*/int shanghaiType, RectTransform img,JsonData skills, int atType ,Slider gjLan, Slider gjXue 
         ,float shTime , JsonData gjData ,RectTransform centerImg, JsonData bgjdata,bool isPlayer2,  bool isShanghai ,Image tagImg, Slider bgjXue, Slider  bgjMofa
        )
    {


        // A non-null "ishunluan" field changes the melee stop point, and animAk uses it to turn
        // off recoil.
        string ishunluan = JHJsonUtils.optionString(gjData, "ishunluan");

        if (atType == 3)
        {//近战角色
            // The melee attacker stops 1.5 units from the target, to its right when the attacker
            // is player 2 and to its left otherwise; with ishunluan it lands on the target itself.
            float offsetX = 1.5f;
            if (!isPlayer2)
            {
                offsetX = -1.5f;
            }

            if (ishunluan != null) {
                offsetX = 0;
            }

            Vector3 mubiao = new Vector3(tagImg.rectTransform.position.x + offsetX, tagImg.rectTransform.position.y, tagImg.rectTransform.position.z);

            int showChouTime = 0;
            if (shanghaiType != 0)
            {
                showChouTime = 1;
            }

            // The delay waits for the staggered labels from startAttack. For example, two round
            // skills (1.6), one entry in skills (0.8) and a nonzero shanghaiType (1) give 3.4
            // seconds, which is after the main label shown at 2.4.
            img.DOMove(mubiao, 0.3f).SetDelay(skills.Count * 0.8f + showChouTime + huiheTime).OnComplete(

              () =>
                {
                    if (shanghaiType == 0)
                    {
                        showActtick(tagImg.rectTransform.position, 0, isPlayer2);
                    }


                    nomalActtick(img, tagImg.rectTransform).OnComplete(
                        () =>
                        {
                            // Undoes the half-height shift from nomalActtick before animAk moves
                            // the image again.
                            img.pivot = new Vector2(0.5f, 0);
                            img.anchoredPosition = new Vector2(img.anchoredPosition.x, img.anchoredPosition.y - img.sizeDelta.y / 2);

                            animAk(ishunluan, defaultParent, atType, gjData, centerImg, bgjdata, isPlayer2, isShanghai, tagImg, bgjXue, bgjMofa, gjXue, gjLan, img, shTime);

                        }
                        );
                }
                );

        }
        else
        {
            // Non-melee attackers move to 1.5 units below animView's center, and the delay always
            // includes an extra second.
            Vector3 yidongPoint = new Vector3(animView.position.x, animView.position.y - 1.5f, animView.position.z);
            img.DOMove(yidongPoint, 0.3f).SetDelay(1 + skills.Count * 0.8f + huiheTime).OnComplete(() =>
            {
                if (atType == 1)
                {//奶妈
                    JsonData showEndEffct = JHJsonUtils.optionJson(gjData, "effectField");
                    if (showEndEffct != null)
                    {
                        showDianEffects(centerImg, showEndEffct.ToString(), isPlayer2);
                        // shTime is a captured variable, so this decrement makes animAk's popups
                        // one second earlier for the healer type when it has an effect.
                        shTime--;
                    }
                }


                showSkAnim(atType, ref img, gjLan, gjXue).OnComplete(
                     () =>
                     {
                         img.pivot = new Vector2(0.5f, 0);
                         img.anchoredPosition = new Vector2(img.anchoredPosition.x, img.anchoredPosition.y - img.sizeDelta.y / 2);
                         
                         // Drops back the 1.5 units that showSkAnim rose, and animAk gets 0.3
                         // seconds of extra delay.
                         img.DOMoveY(img.position.y - 1.5f, 0.3f).OnComplete(

                              () => { animAk(ishunluan, defaultParent, atType, gjData, centerImg, bgjdata, isPlayer2, isShanghai, tagImg, bgjXue, bgjMofa, gjXue, gjLan, img, shTime + 0.3f); }
                              );
                     }
                     );
            }
            );
        }
    }

/// <summary>
///  播放动画
/// </summary>
    /// <param name="ishunluan"></param>
    /// <param name="defaultParent"></param>
    /// <param name="atType"></param>
    /// <param name="gjData"></param>
    /// <param name="centerImg"></param>
    /// <param name="bgjdata"></param>
    /// <param name="isPlayer2"></param>
    /// <param name="isShanghai"></param>
    /// <param name="bgjImg"></param>
    /// <param name="bgjXue"></param>
    /// <param name="bgjMofa"></param>
    /// <param name="gjXue"></param>
    /// <param name="gjLan"></param>
    /// <param name="gonggJiImg"></param>
    /// <param name="shTime"></param>
    private void animAk(string ishunluan, Transform defaultParent, int atType, JsonData gjData, RectTransform centerImg, JsonData bgjdata, bool isPlayer2, bool isShanghai, Image bgjImg, Slider bgjXue, Slider bgjMofa, Slider gjXue, Slider gjLan, RectTransform gonggJiImg, float shTime)
    {
        // Processes every target entry in bgjdata: effects, buffs, buff removal, passives,
        // draining, popups, revives and deaths. It then sends the attacker home after coutFloat
        // seconds, or keeps it in place if a counter killed it.
        string gjAction = gjData["action"].ToString();

        // coutFloat starts at shTime and grows with extra time for draining, revives and passives;
        // it becomes the delay before the attacker returns.
        float coutFloat = shTime;
        int showEfAll = JHJsonUtils.optionInt(gjData, "showEfAll");

        // With showEfAll 1 the effect plays once at the side's center; with 0 it plays on each
        // target, and on only the first target for melee. atType 1 skips both because goAkAnim
        // already played it.
        JsonData showEndEffct = JHJsonUtils.optionJson(gjData, "effectField");
        //全体动作加个特效
        if (showEndEffct != null && showEfAll == 1 && atType != 1)
        {
            showDianEffects(centerImg, showEndEffct.ToString(), isPlayer2);
        }

        int xixueVal = JHJsonUtils.optionInt(gjData, "xixueVal");//吸血
        // Slot 0 keeps the largest passive count; slots 1 to 3 mark whether the extra time for
        // draining, revives and revive skills was already added, so each is added once whatever
        // the target count.
        int[] animTime = new int[4];//动作

        bool gjIsDeath = false;

        for (int k = 0; k < bgjdata.Count; k++)
        {


            // Each entry names its own target, and getSanghaiPoint replaces bgjImg, bgjXue,
            // bgjMofa and Sqa on every pass.
            int bgjP = int.Parse(bgjdata[k]["bgjP"].ToString());
            Sequence Sqa = null;
            int bgjPlayer = int.Parse(bgjdata[k]["bgjPlayer"].ToString());


            getSanghaiPoint(bgjPlayer, isShanghai, bgjP, ref bgjImg, ref bgjXue,ref Sqa,ref bgjMofa);

            if (showEndEffct != null && showEfAll == 0 && atType != 1)
            {
                if (atType == 3)
                {
                    if (k == 0)
                    {
                        showDianEffects(bgjImg.rectTransform, showEndEffct.ToString(), isPlayer2);
                    }
                }
                else
                {
                    showDianEffects(bgjImg.rectTransform, showEndEffct.ToString(), isPlayer2);
                }
            }

            JsonData buffBack = bgjdata[k]["buff"];
            // An empty "buff" object has Count 0 and adds nothing.
            if (buffBack.Count > 0)
            {
                int bfCount = int.Parse(buffBack["buffCount"].ToString());


               
                addBuff(bgjImg.rectTransform, buffBack["bfName"].ToString(), buffBack["buffEff"].ToString(), bfCount, bgjP, Sqa, 0.5f + shTime);
            }

            //被攻击者
            JsonData bgjBBuff = JHJsonUtils.optionJson(bgjdata[k] , "beiGongJiBuff");
            if (bgjBBuff != null)
            {
                for (int i = 0; i < bgjBBuff.Count; i++) {

                    int buffCount = int.Parse(bgjBBuff[i]["buffCount"].ToString());
                    // "ziji" puts the buff on the target; any other value puts it on the attacker.
                    if (bgjBBuff[i]["mubiao"].ToString() == "ziji")
                    {
                        addBuff(bgjImg.rectTransform, bgjBBuff[i]["bfName"].ToString(), bgjBBuff[i]["buffEff"].ToString(), buffCount, bgjP, Sqa, 0.5f + shTime);
                    }
                    else
                    {
                        addBuff(gonggJiImg, bgjBBuff[i]["bfName"].ToString(), bgjBBuff[i]["buffEff"].ToString(), buffCount, bgjP, Sqa, 0.5f + shTime);
                    }
                }
            }

            //------------------------

            if (gjAction == "jinghua")
            {
                // Every listed name must be a key in the target's buffs, because the indexer is
                // used.
                JsonData clrearBuffName = bgjdata[k]["jianBuffyArr"];

                BuffModel bm = bgjImg.GetComponent<BuffModel>();
                for (int i = 0; i < clrearBuffName.Count; i++)
                {
                    BuffData removeBuff = bm.buffs[clrearBuffName[i].ToString()];
              
                    bm.buffs.Remove(clrearBuffName[i].ToString());
                    Destroy(removeBuff.gameObject);
                }
            }
            JsonData bgjArrSks = JHJsonUtils.optionJson(bgjdata[k], "bgjArrSks");//被攻击触发的被动技能
            if (bgjArrSks != null)
            {
                // Only the largest passive count matters; it buys 0.8 seconds per entry after the
                // loop.
                if (bgjArrSks.Count > animTime[0])
                    animTime[0] = bgjArrSks.Count;
            }
            bool isShowShangHai = true;

            int iszhaohuan = JHJsonUtils.optionInt(bgjdata[k], "isZhaoHuan");

            // This value sets the target's "shengming" slider in the popup and also drives the
            // death check below.
            int bgjxueValue = int.Parse(bgjdata[k]["isDeth"].ToString());

            // a counter that kills the attacker hides it only when the attacker is a summon
            triggerBeiDong(gjLan, bgjArrSks, gonggJiImg, bgjImg.rectTransform, bgjMofa, bgjXue, gjXue, ref gjIsDeath,  ref isShowShangHai,JHJsonUtils.optionInt(gjData, "isZhaoHuan"),bgjxueValue, isPlayer2);

            // Assigned to the attacker's slider on each pass, so the last target's gjHp is what
            // remains.
            int gjHp = int.Parse(bgjdata[k]["gjHp"].ToString());

            if (xixueVal > 0)
            {
                // A popup appears on the attacker for each target, 0.4 seconds in and in
                // non-damage style.
                showShanghai(isPlayer2, (xixueVal + ""), gonggJiImg, gjXue, gjHp, false, false, 0.4f);
                if (animTime[1] == 0)
                {
                    animTime[1] = 1;
                    coutFloat += 0.5f;
                }
            }

            bgjMofa.value = int.Parse(bgjdata[k]["bgjMp"].ToString());
            // Reset to the same value on each pass, which overrides anything triggerBeiDong did to
            // the attacker's slider.
            gjLan.value = int.Parse(gjData["mofa"].ToString());

            gjXue.value = gjHp;
            if (gjData["action"].ToString() == "zengyi")
            {
                isShowShangHai = false;
            }
            bool isb = false;

            isb = bgjdata[k]["isbaoji"].ToString() == "1";
            bool ishasShanghai = true;

            // isDong becomes false, so the target shows the number without recoil.
            if (ishunluan != null) {
                ishasShanghai = false;
            }

            if (isShowShangHai)
            {
                showShanghai(isPlayer2, bgjdata[k]["shanghai"].ToString(), bgjImg.rectTransform, bgjXue, bgjxueValue, isb, isShanghai, shTime,ishasShanghai);
            }

            int isfFuhuo = JHJsonUtils.optionInt(bgjdata[k], "isFuhuo");
            if (isfFuhuo == 1)
            {
                // goFuHuo brings the slot back to its cached position after shTime seconds.
                StartCoroutine(goFuHuo(bgjImg, shTime));
                if (animTime[2] == 0)
                {
                    animTime[2] = 1;
                    coutFloat += 0.5f;
                }
            }
            if (bgjxueValue <= 0)
            {
                Image temImg = bgjImg.GetComponent<Image>();
                // The summon flag here comes from the target entry, so a dying summoned target
                // also loses its buffs and is hidden.
                setDeath(bgjXue, bgjMofa, temImg , iszhaohuan , shTime );

               JsonData fuhuoArrSk = JHJsonUtils.optionJson(bgjdata[k] , "fuHuoArrSk");
               if (fuhuoArrSk != null)
               {
                   string fuxue = fuhuoArrSk["shengming"].ToString();
                   string fuMofa = fuhuoArrSk["mofa"].ToString();
                   if (animTime[3] == 0)
                   {
                       animTime[3] = 1;
                       coutFloat += 0.7f;
                   }
                // Uses coutFloat as it stands now, which includes the 0.7 seconds but not the
                // passive time added after the loop. For example, shTime 1, draining (+0.5) and a
                // revive skill (+0.7) schedule it at 2.2 seconds.
                StartCoroutine(fuhuoAtTime(coutFloat, temImg, fuhuoArrSk["skName"].ToString(),fuhuoArrSk["skId"].ToString(),fuxue, bgjXue, bgjMofa, fuMofa , fuhuoArrSk["effectField"].ToString(),  isPlayer2));
                   
               }
             }
        }

        // With a largest passive count of 3, this adds 2.4 seconds.
        coutFloat += animTime[0] * 0.8f;

        if (gjIsDeath)
        {//攻击者被反击致死

            // A dead attacker is reparented without tweening back, and its sliders stay hidden.
            gonggJiImg.SetParent(defaultParent);
            gjLan.transform.parent.FindChild("info").gameObject.SetActive(true);


            StartCoroutine(waitAnimOver(1));

        }
        else
        {
            // Re-shows the sliders hidden in startAttack, now that the attacker survives.
            gjXue.gameObject.SetActive(true);
            gjLan.gameObject.SetActive(true);
             gjLan.transform.parent.FindChild("info").gameObject.SetActive(true);
            //返回位置
            gobackPostion(gonggJiImg, defaultParent.position).SetDelay(coutFloat).OnComplete(
                       () =>
                       {

                          

                           // Reparenting waits until the return tween finishes, so animView's
                           // scale applies throughout the move.
                           gonggJiImg.SetParent(defaultParent);

                           //返回位置后动作 done
                           StartCoroutine(waitAnimOver(0.2f));

                           // The label text is built from gjData's "jh" field and appears above
                           // the slot's home position.
                           setjhTxtAnim("进化值:" + gjData["jh"], defaultParent.position);

                       }
                       );

        }
    }

    /// <summary>
    /// Waits, re-enables both sliders, restores the sprite recorded in lostModles and tweens the
    /// image back to its cached position over 0.2 seconds.
    /// </summary>
    IEnumerator goFuHuo(Image tagImg, float time)
    {

        yield return new WaitForSeconds(time);
        tagImg.transform.FindChild("shengming").gameObject.SetActive(true);
       tagImg.transform.FindChild("mofa").gameObject.SetActive(true);
        tagImg.overrideSprite = JhUtils.getMonseterModel(lostModles[tagImg]);
        tagImg.rectTransform.DOMove(pkPostion[tagImg], 0.2f);
    }


    /// <summary>
    /// Defers the death display by wait seconds so it lands after the related popup.
    /// </summary>
    public void setDeath(Slider gjxue, Slider gjlan, Image temImg, int iszhaohuan, float wait)
    {
        StartCoroutine(setDeathIE(gjxue, gjlan, temImg, iszhaohuan, wait));
    }

    /// <summary>
    /// Swaps in deathIcon and hides both sliders. For summons (iszhaohuan 1) it also destroys every
    /// buff object, clears the dictionary and deactivates the slot.
    /// </summary>
    private IEnumerator setDeathIE( Slider gjxue, Slider gjlan, Image temImg, int iszhaohuan, float wait)
    {
        yield return new WaitForSeconds(wait);
        temImg.overrideSprite = deathIcon;
        
        gjxue.gameObject.SetActive(false);
        gjlan.gameObject.SetActive(false);

        //消失
        if (iszhaohuan == 1)
        {
            BuffModel bm = temImg.GetComponent<BuffModel>();
            foreach (BuffData bd in bm.buffs.Values)
            {

                // Destroy is deferred, so enumerating Values while destroying is fine; the entries
                // are cleared after the loop.
                Destroy(bd.gameObject);
            }
            bm.buffs.Clear();
            temImg.gameObject.SetActive(false);
        }
    }


    /// <summary>
    /// 攻击 开始动作反映到实体上看了
    /// </summary>
    /// <param name="gongji"></param>
    /// <param name="gjData"></param>
    /// <param name="bgjdata"></param>
    /// <param name="gjIsPlayer2"></param>
    public void startAttack(int gongji, JsonData gjData, JsonData bgjdata, bool gjIsPlayer2 = true)
    {

        // gongji is the attacker's 1-based slot, and gjIsPlayer2 picks its side. bgjdata needs at
        // least one entry: its first entry chooses the initial target and centerImg, with
        // bgjPlayer 1 meaning left and any other value right.
        RectTransform gjBackImg = null;
        Image bgjImg = null;

        Slider bgjXue = null;
        Slider bgjLan = null;
        Slider gjLan;
        Slider gjXue;

        RectTransform centerImg = null;

        int bgjP = int.Parse(bgjdata[0]["bgjP"].ToString());

        int bgjPlayer = int.Parse(bgjdata[0]["bgjPlayer"].ToString());


        if (bgjPlayer == 1)
        {

            bgjImg = lefts[bgjP - 1];
            centerImg = leftCenterImg;
            bgjXue = leftXueTiaos[bgjP - 1];
            bgjLan = leftMoTiaos[bgjP - 1];
        }
        else
        {
            bgjImg = rights[bgjP - 1];
            centerImg = rightCentImg;
            bgjXue = rightXueTiaos[bgjP - 1];
            bgjLan = rightMoTiaos[bgjP - 1];
        }

        if (!gjIsPlayer2)
        {
            gjBackImg = lefts[gongji - 1].rectTransform;
            gjLan = leftMoTiaos[gongji - 1];
            gjXue = leftXueTiaos[gongji - 1];

        }
        else
        {
            gjLan = rightMoTiaos[gongji - 1];
            gjBackImg = rights[gongji - 1].rectTransform;
            gjXue = rightXueTiaos[gongji - 1];
        }

        // Hidden for the duration of the attack; animAk shows them again unless the attacker dies.
        gjLan.gameObject.SetActive(false);
        gjXue.gameObject.SetActive(false);


        // Recorded before the reparenting below; it is both the return position and the final
        // parent.
        Transform defaultParent = gjBackImg.parent;

        if (gjIsPlayer2)
        {
            // The x scale of -1 mirrors the animation area when the attacker is player 2.
            animView.transform.localScale = new Vector3(-1, 1, 1);
        }
        else
        {
            animView.transform.localScale = new Vector3(1, 1, 1);
        }


        gjBackImg.SetParent(animView);
        gjLan.transform.parent.FindChild("info").gameObject.SetActive(false);


        // Any "mubiao" other than "diren" marks a friendly action, so target popups use non-damage
        // style and skip recoil.
        bool isShanghai = true; //判断是否攻击敌人
        if (gjData["mubiao"].ToString() != "diren")
        {
            isShanghai = false;
        }


        float showTime = 0;
        float tagtimeLong = 0;


        int shanghaiType = JHJsonUtils.optionInt(gjData, "shanghaiType");
        JsonData huiHeSkills = gjData["huiHeSills"];

        // Round skills run first: labels come every 0.8 seconds, and "jinghua" removes the listed
        // buffs from the attacker right away. "zengyi" changes the "mofa" slider at once, or
        // schedules a "shengming" popup after s seconds.
        for (int s = 0; s < huiHeSkills.Count; s++)
        {
            StartCoroutine(showSkNameTool(0.8f * s, gjBackImg.position, huiHeSkills[s]["name"].ToString(), huiHeSkills[s]["id"].ToString()));
            if (huiHeSkills[s]["action"].ToString() == "jinghua")
            {
                JsonData clrearBuffName = JHJsonUtils.optionJson(huiHeSkills[s], "clrearBuffName");
                // A missing list ends this iteration, which is fine because the action is already
                // known to be "jinghua".
                if (clrearBuffName == null)
                    continue;
                BuffModel bm = gjBackImg.GetComponent<BuffModel>();
                for (int i = 0; i < clrearBuffName.Count; i++)
                {
                    BuffData removeBuff = bm.buffs[clrearBuffName[i].ToString()];

                    bm.buffs.Remove(clrearBuffName[i].ToString());
                    Destroy(removeBuff.gameObject);
                }
            }
            if (huiHeSkills[s]["action"].ToString() == "zengyi")
            {

                if (huiHeSkills[s]["shziduan"].ToString() == "mofa")
                {
                    int changeValue = JHJsonUtils.optionInt(huiHeSkills[s], "zengyiVal");
                    gjLan.value += changeValue;
                }

                if (huiHeSkills[s]["shziduan"].ToString() == "shengming")
                {
                    int changeValue = JHJsonUtils.optionInt(huiHeSkills[s], "zengyiVal");
                    // The new value is computed from the slider now, not when the popup shows; for
                    // example, 80 plus 20 becomes 100 after s seconds.
                    showShanghai(gjIsPlayer2, (changeValue + ""), gjBackImg, gjXue, (int)gjXue.value + changeValue, false, false, s);
                }
            }


        }

        // The time the round-skill labels take; three skills give 2.4 seconds, and later labels
        // and moves start after it.
        tagtimeLong = huiHeSkills.Count * 0.8f;

        JsonData skillsMakeBuffs = gjData["beiGjTji"];
        for (int s = 0; s < skillsMakeBuffs.Count; s++)
        {
            StartCoroutine(showSkNameTool(0.8f * s + tagtimeLong, gjBackImg.position, skillsMakeBuffs[s]["name"].ToString(), skillsMakeBuffs[s]["skId"].ToString()));
        }

        // Only a nonzero shanghaiType gets the data's shTime and a main skill label after both
        // lists; otherwise showTime stays 0.
        if (shanghaiType != 0)
        {
            showTime = float.Parse(gjData["shTime"].ToString());
            StartCoroutine(showSkNameTool(skillsMakeBuffs.Count * 0.8f + tagtimeLong, gjBackImg.position, gjData["skName"].ToString(), gjData["skId"].ToString()));
        }

        int atType = int.Parse(gjData["atType"].ToString());//atType == 3近战 ==1 奶

        // Set before the animation; animAk sets the same value again for each target.
        gjLan.value = int.Parse(gjData["mofa"].ToString());

        goAkAnim(tagtimeLong, defaultParent, shanghaiType, gjBackImg, skillsMakeBuffs, atType, gjLan, gjXue, showTime, gjData, centerImg, bgjdata, gjIsPlayer2, isShanghai, bgjImg, bgjXue, bgjLan);

    }

    /// <summary>
    /// 进化值的动画
    /// </summary>
    /// <param name="str"></param>
    /// <param name="mubiao"></param>
    private void setjhTxtAnim(string str, Vector3 mubiao)
    {
        // Spawns a Text copy 2.5 units above the point. It rises 1.5 units over 1 second after a
        // 0.6-second delay, while two 0.4-second fades to zero alpha start at 0.8 and 1.2 seconds.
        // The copy is destroyed when the second fade ends, at 1.6 seconds.
        Text txt = Instantiate(jhTxtGm);


        txt.transform.SetParent(skillsView, false);
        txt.transform.position = new Vector3(mubiao.x, mubiao.y + 2.5f, mubiao.z);
        txt.text = str;

        txt.transform.DOMove(new Vector3(txt.transform.position.x, txt.transform.position.y + 1.5f, txt.transform.position.z), 1).SetDelay(0.6f);//上升

        txt.DOColor(new Color(0.94f, 0, 1, 0), 0.4f).SetDelay(0.8f);
        txt.DOColor(new Color(0.94f, 0, 1, 0), 0.4f).SetDelay(1.2f).OnComplete(
                () =>
                {
                    Destroy(txt.gameObject);
                }
                );


    }


}
