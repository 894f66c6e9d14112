/*
 * Opens the activity panel under dialog as its first child and passes this object to its
 * HuoDongCtrl. If the prefab fails to load, the loading indicator is closed at once.
 */
using UnityEngine;

public class ShowFuli : MonoBehaviour
{
    public Sprite goldSp;
    public GameObject CZJM;
    public Transform dialog;
    public void showFuliPanel ()
	{
		//加载loading动画
		AppGlobal.UM.loding.showLoding ();
		GameObject panelPrefab = AssetManager.instance.LoadAsset ("huodong","huodongPanel");
		if (panelPrefab != null) {
			GameObject go = GameObject.Instantiate (panelPrefab);
			HuoDongCtrl hdCtrl = go.GetComponent<HuoDongCtrl> ();
			// HuoDongCtrl later reads goldSp and CZJM through this reference.
			hdCtrl.showFuli = this;
            go.transform.SetParent(dialog, false);
            go.transform.SetAsFirstSibling();
        } else {
            AppGlobal.UM.loding.closeLoding ();
        }
	}
}
