/*
 * Manages the spore slots of the currently selected monster. showBaoZi posts the monster id and
 * fills each slot's icon and "Lv" label from the reply. It also keeps each slot's item id in
 * baoIdList. baoziClick stores a 1-based baoIndex: a filled slot opens the detail panel, where
 * upgrade and destroy ask for confirmation, and an empty slot opens the picker, where selectBaoZi
 * stores the chosen item id in currentBaoZiId. Upgrade, destroy and implant send encrypted
 * userMid, baoId and baoIndex, and on success they replace the cached monster, reselect it through
 * MS and call showBaoZi to redraw. These actions read baoIndex and currentBaoZiId, so baoziClick
 * has to run before them.
 */
using UnityEngine;
using UnityEngine.UI;
using LitJson;

public class BaoZi : MonoBehaviour
{
    /// <summary>
    /// Slot icons. Slot i is filled from the server key "p" + (i + 1), and the second child of its
    /// parent holds that slot's level text.
    /// </summary>
    public Image[] baoziImgArr;
    /// <summary>
    /// Item id per slot, or null when the slot is empty. It is indexed from 0, while baoIndex
    /// counts from 1.
    /// </summary>
    private string[] baoIdList;

    public Sprite defaultPaoImg;

    public GameObject selectBaoZiGm;
    public GameObject baoziItem;
    /// <summary>
    /// Counts from 1 and is set by baoziClick. Subtract one before using it to index baoIdList.
    /// </summary>
    private int baoIndex;//孢子索引

    /// <summary>
    /// Item id picked in the selector, with -1 meaning nothing is picked. baoziClick resets it for
    /// an empty slot, and selectBaoZiEnter and BaoZiEnterOK refuse to go on while it is -1.
    /// </summary>
    private int currentBaoZiId=-1;

    public Text baoziTitle;
    public Transform selectBaoZiParent;

    public MonsterSelect MS;
    public void Awake()
    {
        baoIdList = new string[6];
    }


    /// <summary>
    /// Shows the panel before the request so it is visible during loading.
    /// getMonBaoZi_resultHandler handles the reply.
    /// </summary>
    public void showBaoZi()
    {
        gameObject.SetActive(true);
        AppGlobal.UM.loding.showLoding();
        HtppUtil ht = new HtppUtil();
        WWWForm form = new WWWForm();
       
        form.AddField("userMid", JHCodeUtil.Encrypt(MonsterSelect.currentUserMosId,AppGlobal.MMKey));
        ht.resultHandler += getMonBaoZi_resultHandler;
        ht.post(AppGlobal.SERVER_IP + ServerAction.getMonBaoZi, form);
    }

    /// <summary>
    /// On a network error, missing JSON or a state other than "1", it returns early and leaves the
    /// slots as they were last drawn.
    /// </summary>
    void getMonBaoZi_resultHandler(WWW www, JsonData jd)
    {
        AppGlobal.UM.loding.closeLoding();
        if (www.error != null)
        {
            AppGlobal.UM.messageRect.showMessage("服务器连接失败,请检查网络");
            return;
        }
        if (jd == null)
        {
            Debug.Log("json空的");
            return;
        }

        if (jd["state"].ToString() != "1")
        {

            AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
            return;
        }
        // Clearing the ids first means any slot missing from this reply counts as empty in
        // baoziClick.
        for (int i = 0; i < baoIdList.Length; i++)
        {
            baoIdList[i] = null;
        }
        JsonData data = jd["data"];
        for (int i = 0; i < baoziImgArr.Length; i++)
        {
            JsonData slot = data["p" + (i + 1)];
           
            if (slot != null)
            {
                // A slot value has the form "id|level". For example, "3001|4" stores the id "3001"
                // and shows the label "Lv4".
                string[] strs = slot.ToString().Split('|');
                baoIdList[i] = strs[0];
                baoziImgArr[i].overrideSprite = JhUtils.getWuPiIcon(strs[0]);
                Text lvTxt = baoziImgArr[i].transform.parent.GetChild(1).GetComponent<Text>();
                lvTxt.text = "Lv" + strs[1];
                lvTxt.gameObject.SetActive(true);
            }
            else
            {
                
                // An empty slot shows the default sprite and hides its level text.
                baoziImgArr[i].overrideSprite = defaultPaoImg;
                baoziImgArr[i].transform.parent.GetChild(1).gameObject.SetActive(false);
            }
        }


    }


    /// <summary>
    /// Reached only through the confirmation dialog in updateBaoZi. It sends the current
    /// currentBaoZiId and the 1-based baoIndex, each encrypted as a string.
    /// </summary>
    private void upBaoZi()
    {
        AppGlobal.UM.loding.showLoding();
        HtppUtil ht = new HtppUtil();
        WWWForm form = new WWWForm();
       
        form.AddField("userMid", JHCodeUtil.Encrypt(MonsterSelect.currentUserMosId, AppGlobal.MMKey));
        form.AddField("baoId", JHCodeUtil.Encrypt(currentBaoZiId + "", AppGlobal.MMKey));
        form.AddField("baoIndex", JHCodeUtil.Encrypt(baoIndex + "", AppGlobal.MMKey));
        ht.resultHandler += upBaoZi_resultHandler;
        ht.post(AppGlobal.SERVER_IP + ServerAction.upBaoZi, form);
    }

    void upBaoZi_resultHandler(WWW www, JsonData jd)
    {
        AppGlobal.UM.loding.closeLoding();
        if (www.error != null)
        {
            AppGlobal.UM.messageRect.showMessage("服务器连接失败,请检查网络");
            return;
        }
        if (jd == null)
        {
            Debug.Log("json空的");
            return;
        }
        // The message is shown before the state check, so the server text appears for both failure
        // and success.
        AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
        if (jd["state"].ToString() != "1")
        {
            return;
        }
        // Removes from local inventory the item id and count the server reports as used, before
        // the monster is refreshed.
        JHDataTools.removeUserWuPin(jd["rmWpId"].ToString(), JHJsonUtils.optionInt(jd,"rmWpCount"));
        Monsters newmons = JHDataTools.getMonster(jd["newMons"]);
        // Replacing the cached monster under its userMoId lets moSelect redraw from fresh data.
        // showBaoZi then fetches the slots again.
        UserInfoJH.userMonsters[newmons.userMoId] = newmons;
        MS.moSelect(MonsterSelect.currentUserMosId);
        showBaoZi();
    }


    public void updateBaoZi()
    {
        string[] baoTypes = new string[] { "攻击", "防御", "法抗", "生命", "魔法", "特攻", "灵气", "速度" };
        // The type name is the item id minus 3000. For example, id "3003" gives index 3, which is
        // "生命". baoIndex must point at a filled slot.
        AppGlobal.UM.dialogisOK.openDialog("是否升级" + baoTypes[int.Parse(baoIdList[baoIndex - 1]) - 3000] + "孢子？", "升级", "取消", upBaoZi);
    }
    public void removeBaoZi()
    {
        string[] baoTypes = new string[] { "攻击", "防御", "法抗", "生命", "魔法", "特攻", "灵气", "速度" };
        AppGlobal.UM.dialogisOK.openDialog("是否【销毁】！！！" + baoTypes[int.Parse(baoIdList[baoIndex - 1]) - 3000] + "孢子？", "销毁", "取消", deleteBaoZi);
    }
    /// <summary>
    /// Sends the same form as upBaoZi to the destroy endpoint. Its success handler refreshes the
    /// monster but does not change inventory.
    /// </summary>
    void deleteBaoZi()
    {
        AppGlobal.UM.loding.showLoding();
        HtppUtil ht = new HtppUtil();
        WWWForm form = new WWWForm();
       
        form.AddField("userMid", JHCodeUtil.Encrypt(MonsterSelect.currentUserMosId, AppGlobal.MMKey));
        form.AddField("baoId", JHCodeUtil.Encrypt(currentBaoZiId + "", AppGlobal.MMKey));
        form.AddField("baoIndex", JHCodeUtil.Encrypt(baoIndex + "", AppGlobal.MMKey));
        ht.resultHandler += deleteBaoZi_resultHandler;
        ht.post(AppGlobal.SERVER_IP + ServerAction.deleteBaoZi, form);
    }
    void deleteBaoZi_resultHandler(WWW www, JsonData jd)
    {
        AppGlobal.UM.loding.closeLoding();
        if (www.error != null)
        {
            AppGlobal.UM.messageRect.showMessage("服务器连接失败,请检查网络");
            return;
        }
        if (jd == null)
        {
            Debug.Log("json空的");
            return;
        }
        AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
        if (jd["state"].ToString() != "1")
        {
            return;
        }
        Monsters newmons = JHDataTools.getMonster(jd["newMons"]);
        UserInfoJH.userMonsters[newmons.userMoId] = newmons;
        MS.moSelect(MonsterSelect.currentUserMosId);
        showBaoZi();
    }
    public void baoziClick(int index)
    {
        // The UI passes a 0-based index. It is stored counting from 1 for the server and for later
        // lookups.
        baoIndex = index + 1;
        if (baoIdList[index] != null)
        {
            AppGlobal.UM.setActiveForAnim(baoziItem, true, 0);
            string[] baoTypes = new string[] { "攻击", "防御", "法抗", "生命", "魔法", "特攻", "灵气", "速度" };
            // Uses the same id-minus-3000 mapping as updateBaoZi. For example, "3007" gives
            // "速度孢子".
            baoziTitle.text = baoTypes[int.Parse(baoIdList[baoIndex-1])-3000] + "孢子";
        }
        else
        {
            currentBaoZiId = -1;
            initSelectBaoZi();
            AppGlobal.UM.setActiveForAnim(selectBaoZiGm, true,0);
        }
    }
    /// <summary>
    /// Sets every picker label to "type×0", then overwrites the label of each owned item whose id
    /// is 3000–3007, using child wpId - 3000. The picker's children must therefore be in baoTypes
    /// order.
    /// </summary>
    void initSelectBaoZi()
    {

        string[] baoTypes = new string[] { "攻击", "防御", "法抗", "生命", "魔法", "特攻", "灵气", "速度" };
        for (int i = 0; i < selectBaoZiParent.childCount; i++)
        {
            selectBaoZiParent.GetChild(i).GetChild(0).GetComponent<Text>().text = baoTypes[i] + "×0";
        }
        foreach (WupinData tempWp in UserInfoJH.userWupinList.Values)
        {
            int wpId = int.Parse(tempWp.wpId);
            if (wpId >= 3000 && wpId < 3008)
            {
               
                // The label is the first two characters of the item name plus the count. A count
                // of 5 gives a label ending in "×5".
                selectBaoZiParent.GetChild(wpId - 3000).GetChild(0).GetComponent<Text>().text = tempWp.name.Substring(0, 2) + "×" + tempWp.count;
            }
        }
      
    }


    /// <summary>
    /// index is the item id, which starts at 3000, not a child position. The highlight therefore
    /// moves to child index - 3000.
    /// </summary>
    public void selectBaoZi(int index)
    {
        currentBaoZiId = index;
        AppGlobal.UM.selectTf.gameObject.SetActive(true);
        AppGlobal.UM.selectTf.position = selectBaoZiParent.GetChild(index - 3000).transform.position;
    }
    public void BaoZiEnterOK()
    {
        if (currentBaoZiId == -1)
        {
            AppGlobal.UM.messageRect.showMessage("请选择需要移植的孢子！");
            return;
        }
        AppGlobal.UM.loding.showLoding();
        HtppUtil ht = new HtppUtil();
        WWWForm form = new WWWForm();
       
        form.AddField("userMid", JHCodeUtil.Encrypt(MonsterSelect.currentUserMosId,AppGlobal.MMKey));
        form.AddField("baoId", JHCodeUtil.Encrypt(currentBaoZiId.ToString(), AppGlobal.MMKey));
        form.AddField("baoIndex", JHCodeUtil.Encrypt(baoIndex.ToString(), AppGlobal.MMKey));
        ht.resultHandler += addBaoZi_resultHandler;
        ht.post(AppGlobal.SERVER_IP + ServerAction.addBaoZi, form);
        // The picker closes right after the request is sent, without waiting for the reply.
        closeSelectBaoZi();
    }
    /// <summary>
    /// Also checks for -1 before the dialog opens, so the dialog appears only once an item is
    /// picked.
    /// </summary>
    public void selectBaoZiEnter()
    {

        if(currentBaoZiId==-1)
        {
            AppGlobal.UM.messageRect.showMessage("请选择需要移植的孢子！");
            return;
        }
        AppGlobal.UM.dialogisOK.openDialog("孢子植入后无法取下，是否植入？", "植入", "取消", BaoZiEnterOK);

    }

    void addBaoZi_resultHandler(WWW www, JsonData jd)
    {
        AppGlobal.UM.loding.closeLoding();
        if (www.error != null)
        {
            AppGlobal.UM.messageRect.showMessage("服务器连接失败,请检查网络");
            return;
        }
        if (jd == null)
        {
            Debug.Log("json空的");
            return;
        }
        AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
        if (jd["state"].ToString() != "1")
        {
            return;
        }
        // An implant always removes exactly one of the reported item from local inventory.
        JHDataTools.removeUserWuPin(jd["rmWpId"].ToString(), 1);
        Monsters newmons = JHDataTools.getMonster(jd["newMons"]);
        UserInfoJH.userMonsters[newmons.userMoId] = newmons;
        MS.moSelect(MonsterSelect.currentUserMosId);
       
        
        showBaoZi();
    }
    public void closeSelectBaoZi()
    {
        AppGlobal.UM.setActiveForAnim(selectBaoZiGm, false, 0);
        AppGlobal.UM.selectTf.gameObject.SetActive(false);
    }

}
