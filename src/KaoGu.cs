/*
 * Runs a nine-cell dig grid. Enabling resets the cells and requests the grid state. The reply
 * paints each cell as opened, empty or showing an item icon, then goAnim fires an animator trigger
 * and allows digging. openDaoMu posts the clicked cell, and the reply records it in isOpened,
 * updates the counters and inventory, and showWuPin reveals the result. Once all nine cells are
 * opened, the grid reloads through init. reloadDaomu asks the server for a new layout.
 * currentIndex carries the clicked cell from the request to the reveal.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine.UI;
using LitJson;

public class KaoGu : MonoBehaviour
{


    public Animator anim;

    /// <summary>
    /// Becomes true only after goAnim finishes. openDaoMu ignores clicks while it is false, and
    /// each init resets it.
    /// </summary>
    public bool isDaoMu = false;

    public Text daomuMsgTxt;

    public Sprite defaultImg;
    public Sprite openEdImg;
    public Sprite notNullImg;

    public UIUtilManager UM;

    public Text baoTuTxt;

    public Image[] muImgs;

    public Text xinYunTxt;

    int currentIndex = 0;

    public GameObject waEffect;

    /// <summary>
    /// Per-cell opened flags, indexed like muImgs. muImgs needs at least nine entries, each with a
    /// child at index 0.
    /// </summary>
    bool[] isOpened = new bool[9];


    void OnEnable()
    {
        isDaoMu = false;
        init();
       
    }

    void OnDisable() { }

    public void init()
    {
        StartCoroutine("initCon");
    }

    IEnumerator initCon()
    {  
        // Waits one frame before resetting the cells and sending the request.
        yield return null;
        isDaoMu = false;
        for (int i = 0; i < 9; i++)
        {
            muImgs[i].overrideSprite = defaultImg;
            isOpened[i] = false;
        }
        UM.loding.showLoding();
        HtppUtil hu = new HtppUtil();
        WWWForm wf = new WWWForm();
        hu.resultHandler += new HtppUtil.ResultEvent(hu_resultHandler);
        hu.post(AppGlobal.SERVER_IP + ServerAction.getDaoMuData, wf);
        // Shows zero until the reply supplies BTcount.
        baoTuTxt.text = " × " + 0;
    }

    void hu_resultHandler(WWW www, JsonData jd)
    {
        UM.loding.closeLoding();
        if (www.error != null)
        {
            this.gameObject.SetActive(false);
            UM.messageRect.showMessage("服务器连接失败,请检查网络");
            return;
        }
        if (jd == null)
        {
            Debug.Log("json空的");
            this.gameObject.SetActive(false);
            return;
        }
        baoTuTxt.text = " × " + jd["BTcount"].ToString();
        xinYunTxt.text = "幸运值:" + jd["xinYun"];
        JsonData daomuDatas = jd["dmdata"];


        // Cell codes: -1 marks an opened cell, 0 an empty one, and any other value is an item id
        // whose icon is shown with child 0 enabled.
        for (int i = 0; i < daomuDatas.Count; i++)
        {

            switch (daomuDatas[i].ToString())
            {
                case "-1":
                    muImgs[i].overrideSprite = openEdImg;
                    isOpened[i] = true;
                    muImgs[i].transform.GetChild(0).gameObject.SetActive(false);
                    break;
                case "0":
                    muImgs[i].overrideSprite = notNullImg;
                    muImgs[i].transform.GetChild(0).gameObject.SetActive(false);
                    break;
                default:
                    muImgs[i].overrideSprite = JhUtils.getWuPiIcon(daomuDatas[i].ToString());
                    muImgs[i].transform.GetChild(0).gameObject.SetActive(true);
                    break;
            }
        }

        StartCoroutine(goAnim());

    }

    /// <summary>
    /// Resets only the cells not yet opened to the default image and hides their child 0. Item
    /// icons on unopened cells are covered, while dug cells keep their result.
    /// </summary>
    public void hideWp()
    {
        for (int i = 0; i < 9; i++)
        {
            if (!isOpened[i])
            {
                muImgs[i].overrideSprite = defaultImg;
                muImgs[i].transform.GetChild(0).gameObject.SetActive(false);
            }
        }
    }

    public IEnumerator goAnim()
    {
        // Fires the random trigger after 0.4 s, then enables digging and closes loading 0.5 s
        // later, about 0.9 s in total.
        yield return new WaitForSeconds(0.4f);

        anim.SetTrigger("random");
        yield return new WaitForSeconds(0.5f);
        isDaoMu = true;
        UM.loding.closeLoding();
    }

    public void openDaoMu(int index)
    {
        // Clicks are ignored before goAnim enables digging, and on cells already opened.
        if (!isDaoMu)
        {
            return;
        }
        if (isOpened[index])
        {
            return;
        }
        currentIndex = index;
        // The server index is 1-based: clicking cell 0 sends 1 and cell 8 sends 9, while
        // currentIndex keeps the 0-based value.
        index++;
        GameObject waGM = Instantiate( waEffect);
        waGM.transform.SetParent(muImgs[currentIndex].transform,false);
        // pingBi stays active until showWuPin finishes or the reply fails or returns a non-1
        // state.
        UM.pingBi.SetActive(true);

        HtppUtil hu = new HtppUtil();
        WWWForm wf = new WWWForm();
        wf.AddField("index", JHCodeUtil.Encrypt(index.ToString(), AppGlobal.MMKey));
        hu.resultHandler += new HtppUtil.ResultEvent(openDaoMuResult_resultHandler);
        hu.post(AppGlobal.SERVER_IP + ServerAction.DaoMuing, wf);
    }



    void openDaoMuResult_resultHandler(WWW www, JsonData jd)
    {
        // A network error or empty JSON hides the whole panel and clears pingBi.
        if (www.error != null)
        {
            this.gameObject.SetActive(false);
            UM.pingBi.SetActive(false);
            UM.messageRect.showMessage("服务器连接失败,请检查网络");
            return;
        }
        if (jd == null)
        {
            Debug.Log("json空的");
            this.gameObject.SetActive(false);
            UM.pingBi.SetActive(false);
            return;
        }
        string state = jd["state"].ToString();
        if (state == "1")
        {
            xinYunTxt.text = "幸运值:" + jd["xinYun"];
            daomuMsgTxt.text = jd["msg"].ToString();
            baoTuTxt.text = " × " + jd["ct"].ToString();
            JHDataTools.removeUserWuPin(jd["userWpId"].ToString(),int.Parse(jd["needBaoTu"].ToString()));

            // The cell is marked opened before the reveal, so checkOpenAll counts it.
            isOpened[currentIndex] = true;

            int wid = int.Parse(jd["wpId"].ToString());
            StartCoroutine(showWuPin(wid));
            // A positive wpId adds the returned item; otherwise only the jinbi text is updated.
            if (wid > 0)
            {
                JHDataTools.addUserWuPin(jd["wupin"]);
            }
            else
            {
                UM.jinBi.text = jd["jinbi"].ToString();
            }

        }
        else
        {
            UM.messageRect.showMessage(jd["msg"].ToString());
            UM.pingBi.SetActive(false);
        }
    }

    /// <summary>
    /// Reveals the dug cell after 0.5 s. A positive id shows its icon, 0 shows the empty image and
    /// -1 the opened image; other negative values keep the current sprite. After another 0.5 s it
    /// clears pingBi and checks for a full grid.
    /// </summary>
    IEnumerator showWuPin(int wid)
    {

        yield return new WaitForSeconds(0.5f);
        muImgs[currentIndex].transform.GetChild(0).gameObject.SetActive(false);
        UM.playAudio(UM.audioManager.b_Hint, false);
        if (wid > 0)
        {
            muImgs[currentIndex].overrideSprite = JhUtils.getWuPiIcon(wid + "");
            muImgs[currentIndex].transform.GetChild(0).gameObject.SetActive(true);
        }
        if (wid == 0)
        {
            muImgs[currentIndex].overrideSprite = notNullImg;
        }
        if (wid == -1)
        {
            muImgs[currentIndex].overrideSprite = openEdImg;
        }
        yield return new WaitForSeconds(0.5f);
        UM.pingBi.SetActive(false);
        checkOpenAll();
    }

    /// <summary>
    /// Returns at the first unopened cell. Only when all nine cells are opened does it rerun init
    /// to fetch a fresh grid.
    /// </summary>
    void checkOpenAll()
    {
        for (int i = 0; i < 9; i++)
        {
            if (!isOpened[i])
            {
                return;
            }
        }
        init();
    }

    public void reloadDaomu()
    {
        UM.loding.showLoding();
        HtppUtil hu = new HtppUtil();
        WWWForm wf = new WWWForm();
        hu.resultHandler += new HtppUtil.ResultEvent(reloadMu_resultHandler);
        hu.post(AppGlobal.SERVER_IP + ServerAction.reloadDaoMu, wf);
    }

    void reloadMu_resultHandler(WWW www, JsonData jd)
    {
        if (www.error != null)
        {
            UM.loding.closeLoding();
            this.gameObject.SetActive(false);
            UM.messageRect.showMessage("服务器连接失败,请检查网络");
            return;
        }
        if (jd == null)
        {
            UM.loding.closeLoding();
            Debug.Log("json空的");
            this.gameObject.SetActive(false);
            return;
        }
        // The server message is shown for every reply, including state 2, which stops before
        // repainting.
        UM.messageRect.showMessage(jd["msg"].ToString());
        baoTuTxt.text = " × " + jd["ct"].ToString();
        string state = jd["state"].ToString();
        if (state == "2")
        {
            UM.loding.closeLoding();
            return;
        }

        JsonData daomuDatas = jd["data"];
        JHDataTools.removeUserWuPin(jd["usWpId"].ToString(), 1);
        for (int i = 0; i < daomuDatas.Count; i++)
        {
            switch (daomuDatas[i].ToString())
            {
                case "-1":
                    muImgs[i].overrideSprite = openEdImg;
                    isOpened[i] = true;
                    muImgs[i].transform.GetChild(0).gameObject.SetActive(false);
                    break;
                case "0":
                    muImgs[i].overrideSprite = notNullImg;
                    muImgs[i].transform.GetChild(0).gameObject.SetActive(false);
                    break;
                default:
                    muImgs[i].overrideSprite = JhUtils.getWuPiIcon(daomuDatas[i].ToString());
                    muImgs[i].transform.GetChild(0).gameObject.SetActive(true);
                    break;
            }
            // Every cell is then marked unopened, which overrides the -1 case above, so all nine
            // cells are clickable after a reload.
            isOpened[i] = false;
        }
        // goAnim re-enables digging and closes the loading shown by reloadDaomu; on state 2
        // loading is closed directly above.
        StartCoroutine(goAnim());

    }
}
