/*
 * Loads the tank game prefab from Resources, places it at the window's local origin and then shows
 * the loading screen.
 */
using UnityEngine;

public class ShowTankeGame : MonoBehaviour {

	public Transform window;

	public void ShowGame()
	{
		TankGameCtrl tankGamePrefab = Resources.Load<TankGameCtrl> ("Game/TankGame");
		GameObject tankGame = GameObject.Instantiate (tankGamePrefab.gameObject);
		tankGame.transform.SetParent (window, false);
		tankGame.transform.localPosition = Vector3.zero;
		//loding界面
		AppGlobal.UM.loding.showLoding ();
	}
}
