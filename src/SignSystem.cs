/*
 * Shows a daily sign-in panel from server data that is stored in jd before openSign is called.
 * openSign skips the panel when the data marks the reward as already taken; otherwise it fills one
 * slot per list entry, masks the days already signed and moves the selection marker to the first
 * unsigned slot. sign posts an empty form, and on success it shows the rewards and destroys the
 * panel.
 */
using UnityEngine;
using System.Collections.Generic;//导入 添加这一句便得允许使用 List
using LitJson;
using UnityEngine.UI;

public class SignItem : MonoBehaviour
{
    public Image wupin;
    public Image maskImg;
    public Text signedText;
}

/// <summary>
/// 签到系统
/// </summary>
public class SignSystem : MonoBehaviour
{
    public List<SignItem> signItemLists;
    /// <summary>
    /// Needs "userData" and "list" keys. "list" must have at least as many entries as
    /// signItemLists.
    /// </summary>
    public JsonData jd;
    public Transform selectTf;

    public void openSign()
    {
        JsonData usData = jd["userData"];
        // When isLq is "1" the method returns before the panel is activated.
        if (usData["isLq"].ToString() == "1")
        {
            return;
        }
        int day = int.Parse(usData["qDay"].ToString());
        AppGlobal.UM.setActiveForAnim(gameObject);
        JsonData dataList = jd["list"];
        bool select = true;
        for (int i = 0; i < signItemLists.Count; i++)
        {
            signItemLists[i].wupin.overrideSprite = JhUtils.getWuPiIcon(dataList[i]["wpId"].ToString());
            signItemLists[i].signedText.text = "×"+dataList[i]["wpCount"].ToString();
            // With qDay 2, slots 0 and 1 are masked and selectTf moves to slot 2.
            if (i < day)
            {
                signItemLists[i].maskImg.gameObject.SetActive(true);
            }
            else if (select)
            {
                // After the first unsigned slot the flag is false, so later slots get no marker.
                select = !select;
                selectTf.SetParent(signItemLists[i].transform, false);
            }
        }
    }

    public void close()
    {
        Destroy(gameObject);
    }

    public void sign()
    {
        AppGlobal.UM.loding.showLoding();
        HtppUtil hu = new HtppUtil();

        WWWForm form = new WWWForm();
        hu.resultHandler += sign_resultHandler;
        hu.post(AppGlobal.SERVER_IP + ServerAction.getQianDaoJiangLi, form);
    }
    private void sign_resultHandler(WWW www, JsonData jd)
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
        string state = jd["state"].ToString();
        // A failed claim shows the server message and leaves the panel open.
        if (state != "1")
        {
            AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
            return;
        }
        AppGlobal.UM.wuPinJLDig.showWuPin(jd["wps"]);
        Destroy(gameObject);
    }




    private void updateItem(JsonData data)
    {

    }

    public void getBox(int whichBox)
    {
        print("boxId=" + whichBox);
    }
}
