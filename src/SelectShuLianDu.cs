/*
 * openSelect sets the title and stores the item id. click then posts the encrypted id and the
 * chosen value to useWuPin, and BK.hu_resultHandler handles the reply.
 */
using UnityEngine.UI;
using UnityEngine;
using LitJson;

public class SelectShuLianDu : MonoBehaviour
{
	public Backpacks BK;
	string currentUsWpId;
	public UIUtilManager UM;
	public Text titleTxt;

	public void openSelect (string userWpId, int type = 0)
	{
		// Type 0 gets the first title, and any other type gets the second.
		if (type == 0) {
			titleTxt.text = "选择你需要增加熟练度的种族";
		} else {
			titleTxt.text = "请选择您部落的新的种族";
		}
		
		currentUsWpId = userWpId;
		UM.setActiveForAnim (this.gameObject, true, 0f, true);

	}

	/// <summary>
	/// openSelect must have run first, or currentUsWpId is unset.
	/// </summary>
	public void click (int zhongzu)
	{
		UM.loding.showLoding ();
		HtppUtil hu = new HtppUtil ();
		WWWForm frm = new WWWForm ();
		frm.AddField ("uwpId", JHCodeUtil.Encrypt (currentUsWpId, AppGlobal.MMKey));
		frm.AddField ("pm1", zhongzu);
		hu.resultHandler += BK.hu_resultHandler;
		hu.post (AppGlobal.SERVER_IP + ServerAction.useWuPin, frm);
	}
}
