/*
 * Manages a monster's equipment. A paged grid lists unattached items of the three equipable types,
 * three slots show what the selected monster has on, and one dialog confirms equipping, removing
 * or learning from an item. Grid clicks and slot clicks both store the item id and dialog mode,
 * then zhuangbeiZb posts the matching server action. Each success handler replaces the monster in
 * UserInfoJH, updates the item's owner in the item cache, and rebuilds the grid and slots from
 * those caches.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using UnityEngine.UI;
using LitJson;

public class WupinSelect : MonoBehaviour
{
    public Text pageTxt;
    public Image zb1;
    public Image zb2;
    public Image zbjy;
    public Sprite defaultWupinSp;
    public MonsterSelect monsterSelect;
    public UIUtilManager UM;
    public Transform wupinParent;
    public GameObject zhuangBeiDialog;
    public Text zbname;
    public Text zbType;
    public Text zbDes;
    public Text zbShuxing;
    public Text zbPinZhiTxt;
    public Text dialogSuTxt;
    public Image Zbicon;
     
    /// <summary>
    /// Index in zhuangbeiList of the grid item last clicked; used to remove it after equipping.
    /// </summary>
    private int currentListId;
    private int allPage = 1;
    private int currentPage = 1;
    private List<Button> wupinButtons = new List<Button>();
    /// <summary>
    /// uWpId for each of the eight grid buttons on the current page; empty for blank buttons.
    /// </summary>
    private string[] wupinIds = new string[8];

    void Awake()
    {
        // One entry per child of wupinParent; paging assumes at least eight children, or
        // wupinButtons[i] fails.
        for (int i = 0; i < wupinParent.childCount; i++)
        {
            wupinButtons.Add(wupinParent.GetChild(i).GetComponent<Button>());
        }
    }

    /// <summary>
    /// Unattached items of the equipable types, in cache enumeration order; pages cut it into
    /// groups of eight.
    /// </summary>
    List<WupinData> zhuangbeiList = new List<WupinData>();

	/// <summary>
	/// 初始化未装备的物品列表
	/// </summary>
    void initZhuangbeiWupin()
    {
        zhuangbeiList.Clear();
        foreach (WupinData wupin in UserInfoJH.userWupinList.Values)
        {
            // guaiWuId "0" marks an item not attached to any monster.
            if (wupin.guaiWuId == "0")
            {
                if (wupin.type == "装备"|| wupin.type == "基因"||wupin.type =="盘古石")
                {
                    zhuangbeiList.Add(wupin);
                }
            }
        }
        MakeUIUpdate();
    }


    void OnEnable()
    {
        initZhuangbeiWupin();
    }

    void OnDisable()
    {
        zhuangbeiList.Clear();
    }

    /// <summary>
    /// Item id the dialog acts on. DialogZbType is the dialog mode: 1 equip, 2 remove, 3 learn.
    /// </summary>
    string currentWuPinId = "0";
    int DialogZbType = 1;
	
    /// <summary>
    /// Item ids in the monster's slots: 0 and 1 hold equipment, 2 holds the gene item. A slot's
    /// entry is null when it is empty.
    /// </summary>
    string[] zbOverIds = new string[3];

    /// <summary>
    /// 选择一个生物请求改变装备显示
    /// </summary>
    /// <param name="guaiwuId"></param>
    public void selectMonsterToZBChange(string guaiwuId)
    {
        zb1.overrideSprite = null;
        zb2.overrideSprite = null;
        zbjy.overrideSprite = null;
        int index = 1;
        zbOverIds[0] = null;
        zbOverIds[1] = null;
        zbOverIds[2] = null;
        // Fills slots from the monster's items; an id of "0" matches nothing and leaves every slot
        // empty. The first two equipment items found fill zb1 then zb2, and any more are skipped.
        // A later gene item replaces an earlier one.
        foreach (WupinData wupin in UserInfoJH.userWupinList.Values)
        {
            if (wupin.guaiWuId == guaiwuId && guaiwuId != "0")
            {
                Sprite sp = JhUtils.getWuPiIcon(wupin.wpId);
                if (wupin.type == "基因")
                {
                    zbjy.overrideSprite = sp;
                    zbOverIds[2] = wupin.uWpId;
                }
                if (index == 1 && wupin.type == "装备")
                {
                    zb1.overrideSprite = sp;
                    index++;
                    zbOverIds[0] = wupin.uWpId;
                }
                else if (index == 2 && wupin.type == "装备")
                {
                    index++;
                    zbOverIds[1] = wupin.uWpId;
                    zb2.overrideSprite = sp;
                }
            }
        }
    }

    /// <summary>
    /// 生成ui按钮图标
    /// </summary>
    void MakeUIUpdate()
    {
        // The page count rounds up: 17 items give 17/8 = 2 with remainder 1, so 3 pages, and page
        // 3 starts at index 16 and shows one icon. With no items allPage is 0, the text shows the
        // current page over 0, and every button shows the default icon.
        allPage = zhuangbeiList.Count / 8;
        if (zhuangbeiList.Count % 8 != 0)
        {
            allPage++;
        }
        // A page that the list no longer reaches goes back to the last one.
        if (currentPage > allPage && allPage > 0)
        {
            currentPage = allPage;
        }
        pageTxt.text = currentPage + "/" + allPage;
        int startId = (currentPage - 1) * 8;
        int i = 0;
        // i walks the eight buttons while j walks the list from the page start. Each button is
        // reset first so leftovers from a fuller page are cleared.
        for (int j = startId; j < startId + 8; i++, j++)
        {
            wupinButtons[i].image.sprite = defaultWupinSp;
            wupinIds[i] = string.Empty;
            if (j < zhuangbeiList.Count)
            {
                wupinIds[i] = zhuangbeiList[j].uWpId;
                Sprite sp = JhUtils.getWuPiIcon(zhuangbeiList[j].wpId);
                wupinButtons[i].image.sprite = sp;
            }
        }
    }

	/// <summary>
	/// 下一页
	/// </summary>
    public void nextPage()
    {
        // Paging does nothing when the list is empty; otherwise the page is clamped to 1..allPage
        // before redrawing.
        if (allPage == 0)
            return;
        currentPage++;
        if (currentPage > allPage)
        {
            currentPage = allPage;
        }
        pageTxt.text = currentPage + "/" + allPage;
        MakeUIUpdate();
    }

	/// <summary>
	/// 上一页
	/// </summary>
    public void upPage()
    {
        if (allPage == 0)
            return;
        currentPage--;
        if (currentPage == 0)
        {
            currentPage = 1;
        }
        pageTxt.text = currentPage + "/" + allPage;
        MakeUIUpdate();
    }

	/// <summary>
	/// 装备点击装备
	/// </summary>
    public void zhuangBeiClickItem(int index)
    {
        Debug.Log(index);
        // Blank buttons have an empty id and open nothing.
        if (wupinIds[index] == null || wupinIds[index] == string.Empty)
        {
            Debug.Log("空");
            return;
        }

        int startId = (currentPage - 1) * 8;
        // The button index maps back to the list: page 2, button 3 gives 8 + 3 = 11.
        currentListId = startId + index;
        WupinData wp = zhuangbeiList[currentListId];
        currentWuPinId = wp.uWpId;
        Sprite icon = wupinButtons[index].image.sprite;
        // Stones open in learn mode; every other type opens in equip mode.
        if (wp.type == "盘古石")
        {
            showWuPinDialog(wp, icon, 3);
        }
        else
        {
            showWuPinDialog(wp, icon, 1);
        }
    }

    void showWuPinDialog(WupinData wdd, Sprite sp, int type)
    {
        DialogZbType = type;
        zbShuxing.gameObject.SetActive(true);
        if (type == 1)
        {
            dialogSuTxt.text = "装备";
        }
        if (type == 2)
        {
            dialogSuTxt.text = "卸下";
        }
        if (type == 3)
        {
            dialogSuTxt.text = "学习";
        }
        zbname.text = wdd.name;
        zbType.text = "类型:" + wdd.type;
        zbPinZhiTxt.text = JhDataInfo.getZhuangBeiPinJi(wdd.wpLevel);
        zbDes.text = wdd.description;
        Zbicon.sprite = sp;
        zbShuxing.text = JHDataTools.getZhuangBeiShuXing(wdd);
        if(wdd.type == "盘古石")
        {
            // The skill id is the second '|' field of skils, so "a|b" gives b. It keys
            // UserInfoJH.Skills for the zhongzu and description appended to the stats.
            string skid = wdd.skils.Split('|')[1];
            zbShuxing.text += "<color=#CCF6FFFF>(" + UserInfoJH.Skills[skid].zhongzu + ")</color>\n" + UserInfoJH.Skills[skid].description;
        }
        zhuangBeiDialog.SetActive(true);
    }

    /// <summary>
    /// index is the slot (0, 1 or 2) matching zbOverIds. The slot's own sprite is reused as the
    /// dialog icon, and the dialog opens in remove mode.
    /// </summary>
    public void zhuangbeiUP(int index)
    {
        if (zbOverIds[index] == null)
        {
            Debug.Log("没有装备");
            return;
        }
        string wuId = zbOverIds[index];
        currentWuPinId = wuId;
        WupinData wdd = UserInfoJH.userWupinList[wuId];
        Sprite sp  = null;
        switch(index)
        {
            case 0:
                sp = zb1.overrideSprite;
                break;
            case 1:
                sp = zb2.overrideSprite;
                break;
            case 2:
                sp = zbjy.overrideSprite;
                break;
        }
        showWuPinDialog(wdd, sp, 2);
    }

    public void zhuangbeiZb()
    {
        zhuangBeiDialog.SetActive(false);
        // Every mode needs a monster chosen in MonsterSelect; the dialog closes either way.
        if (MonsterSelect.currentUserMosId == string.Empty)
        {
            UM.messageRect.showMessage("你还没有选择左边的生物噢");
            return;
        }
        UM.loding.showLoding();
        HtppUtil hu = new HtppUtil();
        WWWForm form = new WWWForm();
        // Equip and learn send both the monster and item ids; remove sends only the item id.
        if (DialogZbType == 1)
        {
            form.AddField("guaiId", JHCodeUtil.Encrypt(MonsterSelect.currentUserMosId, AppGlobal.MMKey));
            form.AddField("zbId", JHCodeUtil.Encrypt(currentWuPinId, AppGlobal.MMKey));
            hu.resultHandler += new HtppUtil.ResultEvent(hu_resultHandler);
            hu.post(AppGlobal.SERVER_IP + ServerAction.zhuangbei, form);
        }
        if (DialogZbType == 2)
        {
            form.AddField("zbId", JHCodeUtil.Encrypt(currentWuPinId, AppGlobal.MMKey));
            hu.resultHandler += new HtppUtil.ResultEvent(hu_resultHandlerOut);
            hu.post(AppGlobal.SERVER_IP + ServerAction.zhuangBeiUp, form);
        }
        if (DialogZbType == 3)
        {
            form.AddField("uwpId", JHCodeUtil.Encrypt(currentWuPinId, AppGlobal.MMKey));
            form.AddField("gwId", JHCodeUtil.Encrypt(MonsterSelect.currentUserMosId, AppGlobal.MMKey));
            hu.resultHandler += new HtppUtil.ResultEvent(studySk_result);
            hu.post(AppGlobal.SERVER_IP + ServerAction.studySk, form);
        }
    }

    private void studySk_result(WWW www, JsonData jd)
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
        // State "2" carries a server message, and state "1" is success. stId is the learned skill
        // and ywId the forgotten one, or "0" when none was forgotten.
        if (jd["state"].ToString() == "2")
        {
            UM.messageRect.showMessage(jd["msg"].ToString());
            return;
        }
        
        string stId = jd["stId"].ToString();
        string ywId = jd["ywId"].ToString();
        if (jd["state"].ToString() == "1")
        {
            string mosName = UserInfoJH.userMonsters[MonsterSelect.currentUserMosId].name;
            if (ywId == "0")
            {
                UM.messageRect.showMessage("恭喜你,你的" + mosName + "聪慧的学会了" + UserInfoJH.Skills[stId].name);
            }
            else
            {
                UM.messageRect.showMessage("恭喜你,你的" + mosName + "学会了" + UserInfoJH.Skills[stId].name + ",但却遗忘了" + UserInfoJH.Skills[ywId].name);
            }
            // The reply's monster replaces the cached one. One stone is then removed from the item
            // cache, and the grid is rebuilt without it.
            Monsters mtemp = JHDataTools.getMonster(jd["newMos"][0]);
            UserInfoJH.userMonsters[MonsterSelect.currentUserMosId] = mtemp;
            monsterSelect.moSelect(MonsterSelect.currentUserMosId);
            JHDataTools.removeUserWuPin(currentWuPinId, 1);
            initZhuangbeiWupin();
        }
    }


    private void hu_resultHandlerOut(WWW www, JsonData jd)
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
        
        if (jd["state"].ToString() == "1")
        {
            UM.messageRect.showMessage("操作成功");
            Monsters m = JHDataTools.getMonster(jd["mos"][0]);
            UserInfoJH.userMonsters[m.userMoId] = m;
            monsterSelect.moSelect(MonsterSelect.currentUserMosId);
            // The removed item is marked unattached and appended to the end of the grid list.
            WupinData wupin = UserInfoJH.userWupinList[currentWuPinId];
            wupin.guaiWuId = "0";
            zhuangbeiList.Add(wupin);
            MakeUIUpdate();
            selectMonsterToZBChange(MonsterSelect.currentUserMosId);
        }
        else
        {
            UM.messageRect.showMessage("卸下失败");
        }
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
        // The server message is shown for success and failure alike.
        UM.messageRect.showMessage(jd["msg"].ToString());
        if (jd["state"].ToString() == "1")
        {
            Monsters m = JHDataTools.getMonster(jd["mos"][0]);
            UserInfoJH.userMonsters[m.userMoId] = m;
            monsterSelect.moSelect(MonsterSelect.currentUserMosId);
            // The owner must be set before initZhuangbeiWupin, which refilters the cache. With the
            // new owner set, the item stays out of the rebuilt list.
            UserInfoJH.userWupinList[currentWuPinId].guaiWuId = MonsterSelect.currentUserMosId;
            zhuangbeiList.RemoveAt(currentListId);
            initZhuangbeiWupin();
            MakeUIUpdate();
            selectMonsterToZBChange(MonsterSelect.currentUserMosId);
        }
    }

	/// <summary>
	/// 关闭装备对话框
	/// </summary>
    public void CloseZBDialog()
    {
        zhuangBeiDialog.SetActive(false);
    }
}
