/*
 * Rename dialog. showGaiMing stores the target id and MonsterSelect and shows the current name.
 * submit trims the input, checks its length and content, then posts it encrypted. State "1"
 * updates the label and the cache, removes one item and reselects the monster. State "3" closes
 * this dialog and its parent and opens the shop.
 */
using UnityEngine;
using UnityEngine.UI;
using LitJson;

public class MonGaiMing : MonoBehaviour {

    public InputField newNickName;
    public UIUtilManager UM;
    private string cUserMid;
    public Text title;
    private MonsterSelect MS;
    public ShopManager SM;
    public void showGaiMing(string cUsMid,MonsterSelect ms)
    {
        cUserMid = cUsMid;
        MS = ms;
        title.text = UserInfoJH.userMonsters[cUserMid].name;
        UM.setActiveForAnim(gameObject, true, 0);
    }

    public void submit()
    {
        newNickName.text = newNickName.text.Trim();
        // The trimmed length must be 2–6. For example, "a" is rejected and a 6-character name is
        // accepted.
        if (newNickName.text.Length<2||newNickName.text.Length>6)
        {
            UM.messageRect.showMessage("名字应该大于2个字符小于6位");
            return;
        }


        // A non-null result is the message to show, and submission stops.
        string tishi = JhUtils.checkZString(newNickName.text);
        if (tishi != null)
        {
            UM.messageRect.showMessage(tishi);
            return;
        }

        UM.loding.showLoding();
        //修改昵称
        HtppUtil ht = new HtppUtil();
        WWWForm form = new WWWForm();
        form.AddField("nickName", JHCodeUtil.Encrypt(newNickName.text,AppGlobal.MMKey));
        form.AddField("userMid",  JHCodeUtil.Encrypt(cUserMid,AppGlobal.MMKey));
        ht.resultHandler += hu_resultHandler;
        ht.post(AppGlobal.SERVER_IP + ServerAction.changeMonName, form);
    }

    void hu_resultHandler(WWW www, JsonData jd)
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
       
        UM.messageRect.showMessage(jd["msg"].ToString());
        string state = jd["state"].ToString();
        // State "3" sends the user to the shop instead of renaming.
        if (state == "3")
        {
            transform.parent.gameObject.SetActive(false);
            gameObject.SetActive(false);
            SM.showShop(true);
        }
        if(state=="1")
        {


            UM.setActiveForAnim(gameObject, false, 0);
            // Trims again so the label and the cache match the name that was sent.
            MS.currentNameTxt.text = newNickName.text.Trim();
            UserInfoJH.userMonsters[cUserMid].name = newNickName.text.Trim();
            JHDataTools.removeUserWuPin(jd["removeWpId"].ToString(), 1);
            MS.moSelect(cUserMid);
        }
        
    }
}
