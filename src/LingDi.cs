/*
 * Territory screen that fetches the slot list on enable. It resets every slot to "【点击占领】" with its
 * head icon hidden, then fills occupied slots from the server's 1-based "index". occupyLingDi
 * posts a slot index, and on success it prepares the result panel with gold and an optional item.
 * It then starts a battle through PC.startPK, whose callback updates gold and refreshes the list.
 * getRewardClick asks for confirmation, then getReward claims the reward and ends the occupation.
 */
using UnityEngine;
using UnityEngine.UI;
using LitJson;


public class LingDi : MonoBehaviour
{
    
    public Transform parentTf;
    public Text infoTxt;

    /// <summary>
    /// The slot index is encrypted as a string. hu_resultHandler handles the reply.
    /// </summary>
    public void occupyLingDi(int index)
    {
        AppGlobal.UM.loding.showLoding();
        HtppUtil ht = new HtppUtil();
        WWWForm form = new WWWForm();
       

        form.AddField("index", JHCodeUtil.Encrypt(index.ToString(), AppGlobal.MMKey));
        ht.resultHandler += hu_resultHandler;
        ht.post(AppGlobal.SERVER_IP + ServerAction.occupyLingDi, form);
    }
    void hu_resultHandler(WWW www, JsonData jd)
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
            // On failure it reloads the list before showing the server message.
            init();
            AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
            return;
        }
        AppGlobal.UM.PC.currentMaoXianLv = -1; //不是冒险;
        // The player's own name comes first and the opponent's second.
        string[] nickNames = new string[] { AppGlobal.UM.nickName.text, jd["ppnickName"].ToString() };
        AppGlobal.UM.PC.JL.gameObject.SetActive(true);
        AppGlobal.UM.PC.JL.expTxt.text = "经验+0";
        AppGlobal.UM.PC.JL.jinbiTxt.text = "元宝+" + jd["jinbi"];
        string usJinBi = jd["usJinBi"].ToString();
        JsonData wpData = jd["wpData"];
        // When there is no item reward, the item area of the result panel is hidden.
        if (wpData == null)
        {
            AppGlobal.UM.PC.JL.wpImg.transform.parent.gameObject.SetActive(false);
        }
        else if (wpData != null)
        {
            JHDataTools.addUserWuPin(wpData);
            AppGlobal.UM.PC.JL.setWp(wpData["wupinId"].ToString(), wpData["name"].ToString(), wpData["wpCount"].ToString());
        }
        // The gold text and list refresh wait for the battle callback, so they appear after the
        // fight ends.
        AppGlobal.UM.PC.startPK(jd, nickNames, () => { AppGlobal.UM.jinBi.text = usJinBi; init(); });

    }

    void Awake()
    {
        
    }
    void OnEnable()
    {
        init();
    }
    private void init()
    {
        AppGlobal.UM.loding.showLoding();
        HtppUtil ht = new HtppUtil();
        WWWForm form = new WWWForm();
       
        ht.resultHandler += getLingDiList_resultHandler;
        ht.post(AppGlobal.SERVER_IP + ServerAction.getLingDiList, form);
    }

    void getLingDiList_resultHandler(WWW www, JsonData jd)
    {
        AppGlobal.UM.loding.closeLoding();
        if (www.error != null)
        {
            AppGlobal.UM.messageRect.showMessage("服务器连接失败,请检查网络");
            gameObject.SetActive(false);
            return;
        }
        if (jd == null)
        {
            Debug.Log("json空的");
            gameObject.SetActive(false);
            return;
        }

        if (jd["state"].ToString() != "1")
        {
            gameObject.SetActive(false);
            AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
            return;
        }
        // Resets every slot first, so a slot missing from the reply shows as free.
        for (int i = 0; i < parentTf.childCount; i++)
        {
            parentTf.GetChild(i).GetComponentInChildren<Text>().text = "【点击占领】";
            parentTf.GetChild(i).GetChild(1).GetComponent<Image>().gameObject.SetActive(false);
        }
        JsonData data = jd["data"];
        for (int i = 0; i < data.Count; i++)
        {
            JsonData itemJd = data[i];
            // The server index counts from 1. For example, index 3 fills child 2.
            int index = int.Parse(itemJd["index"].ToString()) - 1;
            parentTf.GetChild(index).GetComponentInChildren<Text>().text ="<"+itemJd["level"]+">" + itemJd["nickName"];

            Image headImg = parentTf.GetChild(index).GetChild(1).GetComponent<Image>();
            headImg.gameObject.SetActive(true);
            headImg.overrideSprite = JhUtils.getMonseterIcon(itemJd["headGid"].ToString());
        }
        string occupyInfo="";
        // "t" is "-1" when the player has no territory; otherwise it is the minutes occupied so
        // far.
        if (jd["t"].ToString() != "-1")
        {
            occupyInfo = "\n已经占领:" + jd["t"]+"分钟";
        }
        else
        {
            occupyInfo = "\n你还未占领领地";
        }
        infoTxt.text = "区域:" + jd["zcLv"] + "区\n今日剩余占领次数：" + jd["lindiCount"] +occupyInfo;
    }
   
    public void getRewardClick()
    {
        AppGlobal.UM.dialogisOK.openDialog("确定领取奖励，结束本次占领？", "确定", "取消", getReward);

    }
    private void getReward()
    {
        AppGlobal.UM.loding.showLoding();
        HtppUtil ht = new HtppUtil();
        WWWForm form = new WWWForm();
        ht.resultHandler += getLingDiReword_resultHandler;
        ht.post(AppGlobal.SERVER_IP + ServerAction.getLingDiReword, form);
    }

    void getLingDiReword_resultHandler(WWW www, JsonData jd)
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

        // Reloads the list whenever a JSON reply arrives, before the state is checked.
        init();
        AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
        if (jd["state"].ToString()!="1")
        {
            return;
        }
        //播放音效
        AppGlobal.UM.playAudio(AppGlobal.UM.audioManager.b_god, false);
        // Adds an item only when the reply contains wpData.
        if (jd["wpData"] != null)
        {
            JHDataTools.addUserWuPin(jd["wpData"]);
        }
        AppGlobal.UM.jinBi.text = jd["jinBi"].ToString();
        
    }
}
