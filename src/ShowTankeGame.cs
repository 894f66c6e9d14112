using UnityEngine;

public class ShowTankeGame : MonoBehaviour {

	public Transform window;

	public void ShowGame()
	{
		// This loads the game prefab from Resources and places it centred under window.
		TankGameCtrl loading = Resources.Load<TankGameCtrl> ("Game/TankGame");
		GameObject obj = GameObject.Instantiate (loading.gameObject);
		obj.transform.SetParent (window, false);
		obj.transform.localPosition = Vector3.zero;
		//loding界面
		AppGlobal.UM.loding.showLoding ();
	}
}
