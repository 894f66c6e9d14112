/*
 * Runs a shop panel with two listings that share the itemContent container. The item shop is
 * loaded by select and drawn by hu_resultHandler; the paged creature listing is loaded by
 * monsterClick and drawn by huMo_resultHandler. Each request posts a WWWForm with
 * JHCodeUtil-encrypted fields through a new HtppUtil, and its callback closes the loading overlay
 * first. Clicking a row saves its id and Text references in fields, which goumai and
 * goGouMaiMonster later send and their reply handlers refresh. isZuanshi, set by select, decides
 * which price field is shown and which purchase action goumai posts.
 */
using UnityEngine;
using LitJson;
using UnityEngine.UI;

public class ShopManager : MonoBehaviour
{

    public UIUtilManager UM;
    private bool isZuanshi = false;//true是钻石 false是金币钱
    private int currentPage = 0;
    /// <summary>
    /// Row count of the last creature page; nextPage wraps back to page 0 when this is below 20.
    /// </summary>
    private int lastMoItemCount = 0;
    public Text moInfoZuanshiTxt;
    public SelectMonsterInfo SMI;
    /// <summary>
    /// Set only by clicking a creature row; goGouMaiMonster refuses to post while it is still null.
    /// </summary>
    public string currentUserMid;
    public GameObject title1;
    public GameObject title2;
    public ShopItemData shopItem;
    public ShopItemData shopItem2;
    public Transform itemContent;
    /// <summary>
    /// Shop type that select loads whenever the panel is enabled; showShop overwrites it.
    /// </summary>
    private string action = "daoju";//金币商店
    public GameObject infoPage;
    public Image itImg;
    public Text itName;
    public Text itPice;
    public Text itDesc;
    /// <summary>
    /// Item id set by an item row click and posted as "id" by goumai.
    /// </summary>
    public string currentId;
    public GameObject isJinBiIcon;
    public GameObject isZuanShiIcon;
    public InputField wpCountTxt;
    /// <summary>
    /// Text fields of the last clicked item row, kept so goumai_resultHandler can write the
    /// server's new prices back into that row.
    /// </summary>
    private Text currentZhangfuTxt;
    private Text currentChushouTxt;
    private Text currentGouMaiTxt;
    public GameObject chongZhiGm;

    // Use this for initialization
    void OnEnable()
    {
        // Reloads the listing every time the panel is enabled, using the stored action.
        init();
    }

    private void OnDisable()
    {
    }

    public void init()
    {
        // select sets isZuanshi again from the type string, so this reset only matters if select's
        // request never returns.
        isZuanshi = false;
        select(action);
    }

    /// <summary>
    /// 打开商店
    /// </summary>
    /// <param name="isZuanshi">是不是钻石</param>
    public void showShop(bool isZuanshi)
    {
        // Only records which shop to load; the request is made by select when OnEnable runs init.
        if (isZuanshi)
        {
            action = "zuanshi";
        }
        else
        {
            action = "daoju";
        }

        UM.setActiveForAnim(gameObject);
    }

    /// <summary>
    /// 下一页(单曲购买生物后请求)
    /// </summary>
    public void nextPage()
    {
        // Advances one page when the last page was full, e.g. 20 rows on page 2 gives page 3, but
        // 15 rows wraps to page 0.
        currentPage++;
        if (lastMoItemCount < 20)
        {
            currentPage = 0;
        }
        monsterClick(currentPage);

    }
    /// <summary>
    /// 卖生物界面
    /// </summary>
    /// <param name="page">page是第几页</param>
    public void monsterClick(int page)
    {
        UM.playBtClickAudio("click");

        // Stored so nextPage can step on from the page last requested.
        currentPage = page;

        title1.SetActive(false);
        title2.SetActive(true);

        UM.loding.showLoding();
        HtppUtil hu = new HtppUtil();

        WWWForm form = new WWWForm();
        form.AddField("page", JHCodeUtil.Encrypt(currentPage+"",AppGlobal.MMKey));
        hu.resultHandler += huMo_resultHandler;
        hu.post(AppGlobal.SERVER_IP + ServerAction.getShopMonList, form);
    }

    private void huMo_resultHandler(WWW www, JsonData jd)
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

        // Destroy is deferred to the end of the frame, so childCount stays fixed and GetChild(i)
        // reaches every old row in this loop.
        for (int i = 0; i < itemContent.childCount; i++)
        {
            Destroy(itemContent.GetChild(i).gameObject);
        }

        JsonData datas = jd["data"];
        ShopItemData itemPrefab = null;
        // Hidden while rows are rebuilt; setActiveForAnim shows it again at the end.
        itemContent.gameObject.SetActive(false);
        lastMoItemCount = datas.Count;
        for (int i = 0; i < datas.Count; i++)
        {
            JsonData da = datas[i];
            // itemPrefab starts null, so rows alternate shopItem2, shopItem, shopItem2 and so on.
            if (itemPrefab == shopItem2)
            {
                itemPrefab = shopItem;
            }
            else
            {
                itemPrefab = shopItem2;
            }
            ShopItemData item = GameObject.Instantiate(itemPrefab);
            item.transform.SetParent(itemContent, false);

            Text name = item.nameTxt;
            Text goumai = item.goumai;
            Text chushou = item.maichu;
            // The zhangfu slot shows a rating derived from the float "pingJia" value instead of a
            // percentage.
            item.zhangfu.text = JhDataInfo.getPingJia(float.Parse(da["pingJia"].ToString()));
            Image wpImg = item.wupinIcon;
            string userMid = da["userMid"].ToString();
            Sprite spWuPin = JhUtils.getMonseterIcon(da["mid"].ToString());

            wpImg.overrideSprite = spWuPin;
            string pr = da["price"].ToString();
            goumai.text = pr;
            name.text = da["name"].ToString() + "(" + da["level"] + ")";
            chushou.text = da["nickName"].ToString();


            // pr and userMid are declared inside the loop body, so each listener captures its own
            // row's price and creature id.
            item.bt.onClick.AddListener(delegate
            {
                moInfoZuanshiTxt.text = pr;
                currentUserMid = userMid;
                SMI.getMonsterInfo(userMid);
            });
        }
        UM.setActiveForAnim(itemContent.gameObject);
    }
    /// <summary>
    /// 选择商店
    /// </summary>
    /// <param name="type"></param>
    public void select(string type)
    {
        UM.playBtClickAudio("click");
        title2.SetActive(false);
        title1.SetActive(true);
        isJinBiIcon.SetActive(false);
        isZuanShiIcon.SetActive(false);

        if (type == "zuanshi")
        {
            isZuanshi = true;
            isZuanShiIcon.SetActive(true);
        }
        else
        {
            isJinBiIcon.SetActive(true);
            isZuanshi = false;
        }

        UM.loding.showLoding();
        HtppUtil hu = new HtppUtil();

        WWWForm form = new WWWForm();
        form.AddField("type", JHCodeUtil.Encrypt(type, AppGlobal.MMKey));
        hu.resultHandler += hu_resultHandler;
        hu.post(AppGlobal.SERVER_IP + ServerAction.getShopList, form);
    }


    private void hu_resultHandler(WWW www, JsonData jd)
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

        for (int i = 0; i < itemContent.childCount; i++)
        {
            Destroy(itemContent.GetChild(i).gameObject);
        }

        JsonData datas = jd["data"];
        ShopItemData itemPrefab = null;
        itemContent.gameObject.SetActive(false);
        for (int i = 0; i < datas.Count; i++)
        {
            JsonData da = datas[i];
            if (itemPrefab == shopItem2)
            {
                itemPrefab = shopItem;
            }
            else
            {
                itemPrefab = shopItem2;
            }
            ShopItemData item = GameObject.Instantiate(itemPrefab);
            item.transform.SetParent(itemContent, false);

            Text name = item.nameTxt;
            Text goumai = item.goumai;
            Text chushou = item.maichu;
            Text zhangfu = item.zhangfu;
            Image wpImg = item.wupinIcon;
            string wpId = da["wpid"].ToString();
            Sprite spWuPin = JhUtils.getWuPiIcon(wpId);

            wpImg.overrideSprite = spWuPin;
            string des = da["description"].ToString();
            name.text = da["name"].ToString();
            string wddType = da["typeId"].ToString();
            string skils = da["skils"].ToString();
            int price = 0;
            // isZuanshi was set by select before the request, so it matches the listing that came
            // back.
            if (!isZuanshi)
            {
                price = int.Parse(da["price"].ToString());
                // Sell price is 90% of the buy price, truncated, e.g. 125 gives 112; in isZuanshi
                // mode the sell and zhangfu texts keep the prefab's values.
                chushou.text = ((int)(price * 0.9f)).ToString();
                zhangfu.text = da["zhangfu"].ToString() + "%";
            }
            else
            {
                price = int.Parse(da["zuanShi"].ToString());
            }
            goumai.text = price + "";
            //点击item
            item.bt.onClick.AddListener(delegate
            {
                wpCountTxt.text = "1";
                currentGouMaiTxt = goumai;
                currentChushouTxt = chushou;
                currentZhangfuTxt = zhangfu;

                itName.text = name.text;
                itPice.text = goumai.text;
                itDesc.text = des;
                if (wddType == "gushu")
                {
                    // Takes the second '|'-separated part of skils as the key into
                    // UserInfoJH.Skills, so skils needs at least two parts here.
                    string skillId = skils.Split(new char[] { '|' })[1];
                    itDesc.text += "\n【" + UserInfoJH.Skills[skillId].race + "】<color=#00AAFFFF>" + UserInfoJH.Skills[skillId].description + "</color>";
                }
                if (wddType == "jiyin")
                {
                    string[] jyskils = skils.Split(new char[] { '|' });
                    // Part 0 is skipped; every later part is shown as a skill name, e.g. "x|a|b"
                    // appends 【a's name】【b's name】.
                    if (jyskils.Length > 1)
                    {
                        string[] jqs = skils.Split(new char[] { '|' });
                        itDesc.text += "\n<color=#B2B2B2FF>附带技能:</color><color=#00AAFFFF>\n";
                        for (int i = 1; i < jyskils.Length; i++)
                        {
                            itDesc.text += "【" + UserInfoJH.Skills[jqs[i]].name + "】";
                        }
                        itDesc.text += "</color>";
                    }
                }



                currentId = wpId;
                itImg.overrideSprite = spWuPin;
                infoPage.SetActive(true);
            });
        }

        UM.setActiveForAnim(itemContent.gameObject);
    }
    /// <summary>
    /// 购买道具
    /// </summary>
    public void goumai()
    {
        int cou = 1;

        try
        {
            // Text that int.Parse rejects goes to the catch, which shows the range message and
            // resets the count to 1.
            cou = int.Parse(wpCountTxt.text);
        }
        catch
        {
            UM.messageRect.showMessage("数量错误，应该在1-100");
            wpCountTxt.text = "1";
            return;
        }
        // Only counts from 1 to 100 inclusive are posted.
        if (cou > 100 || cou < 1)
        {
            UM.messageRect.showMessage("数量错误，应该在1-100");
            wpCountTxt.text = "1";
            return;
        }
        infoPage.SetActive(false);
        // The mode chosen by the last select decides which purchase action is posted.
        string method = ServerAction.gouMaiForJinBi;
        if (isZuanshi)
        {
            method = ServerAction.gouMaiForZuanShi;
        }
        UM.loding.showLoding();
        HtppUtil hu = new HtppUtil();
        WWWForm form = new WWWForm();
        form.AddField("id", JHCodeUtil.Encrypt(currentId, AppGlobal.MMKey));
        form.AddField("gmCount", JHCodeUtil.Encrypt(cou.ToString(), AppGlobal.MMKey));
        hu.resultHandler += goumai_resultHandler;
        hu.post(AppGlobal.SERVER_IP + method, form);
    }

    private void goumai_resultHandler(WWW www, JsonData jd)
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
        // The server message is shown for both outcomes. On failure the shop closes and chongZhiGm
        // opens.
        string state = jd["state"].ToString();
        UM.messageRect.showMessage(jd["msg"].ToString());
        if (state != "1")
        {
            gameObject.SetActive(false);
            UM.setActiveForAnim(chongZhiGm, true, 0f, true);
            return;
        }
        JHDataTools.addUserWuPin(jd["wpInfo"]);
        UM.playAudio(UM.audioManager.b_god);
        if (isZuanshi)
        {
            UM.zuanShi.text = jd["zuanshi"].ToString();
        }
        else
        {
            UM.jinBi.text = jd["jinbi"].ToString();
            string zhangFu = jd["zhangfu"].ToString();
            int pc = int.Parse(jd["price"].ToString());
            // Rewrites the clicked row with the price returned by the server, using the same
            // truncated 90% sell rule as hu_resultHandler.
            currentGouMaiTxt.text = pc.ToString();
            currentChushouTxt.text = ((int)(pc * 0.9f)).ToString(); ;
            currentZhangfuTxt.text = zhangFu + "%";
        }
    }
    /// <summary>
    /// 购买生物
    /// </summary>
    public void goumaiMon()
    {
        // goGouMaiMonster runs only after the player confirms the dialog.
        UM.dialogisOK.openDialog("确定购买该生物?", "购买", "取消", goGouMaiMonster);
    }

    private void goGouMaiMonster()
    {
        if (currentUserMid == null)
        {
            UM.messageRect.showMessage("操作错误");
            return;
        }

        UM.loding.showLoding();
        HtppUtil hu = new HtppUtil();
        WWWForm form = new WWWForm();
        form.AddField("userMid", JHCodeUtil.Encrypt(currentUserMid, AppGlobal.MMKey));
        hu.resultHandler += goumaiMonster_resultHandler;
        hu.post(AppGlobal.SERVER_IP + ServerAction.gouMaiMons, form);
    }

    private void goumaiMonster_resultHandler(WWW www, JsonData jd)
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
        string state = jd["state"].ToString();
        UM.messageRect.showMessage(jd["msg"].ToString());
        // On success the creature is added under its userMoId, both balances are refreshed, the
        // info view is hidden and page 0 is reloaded. On failure the shop and SMI close and
        // chongZhiGm opens.
        if (state == "1")
        {
            Monsters mo = JHDataTools.getMonster(jd["mos"]);
            UserInfoJH.userMonsters.Add(mo.userMoId, mo);
            UM.jinBi.text = jd["jinbi"].ToString();
            UM.zuanShi.text = jd["zuanshi"].ToString();
            SMI.mInfo.SetActive(false);
            monsterClick(0);
        }
        else
        {
            SMI.gameObject.SetActive(false);
            gameObject.SetActive(false);
            UM.setActiveForAnim(chongZhiGm, true, 0f, true);
        }
    }
}
