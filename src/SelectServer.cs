/*
 * Builds one button per server under selectRect. A click saves the id under "oldServer", plays the
 * clip, copies ip, id and name into AppGlobal, then shows loginGm and hides this panel.
 */
using UnityEngine.EventSystems;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using LitJson;

public class SelectServer : MonoBehaviour
{
	public GameObject bt;
	public UIUtilManager UM;
	public Transform selectRect;
	public GameObject loginGm;
	public Text serverTxt;
	public Transform needFirstGm;

	void Start ()
	{


	}

	public void addServer (string id, string name, string ip, AudioClip loadingAudio)
	{
	
		GameObject gm = Instantiate (bt);
		gm.transform.SetParent (selectRect, false);
		Text serverName = gm.transform.FindChild ("Text").GetComponent<Text> ();
		serverName.text = id + "-" + name;
		// Each listener captures its own id, name and ip, so every button reports its own server.
		gm.GetComponent<Button> ().onClick.AddListener (() => {
			PlayerPrefs.SetString ("oldServer", id);
			UM.playAudio (loadingAudio, false);
			clickListen (id, name, ip);
		});

		// "-1" is the default when nothing is saved. A match records this button in needFirstGm,
		// which LoginInit moves to the top.
		string oldServerId = PlayerPrefs.GetString ("oldServer", "-1");
		if (oldServerId == id) {
			needFirstGm = gm.transform;
		}
	}

	void clickListen (string id, string name, string ip)
	{
		serverTxt.text = name;
		AppGlobal.SERVER_IP = ip;
		UM.setActiveForAnim (loginGm, true, 0f, true);
		UM.setActiveForAnim (gameObject, false, 0f, true);
		AppGlobal.serverId = id;
		AppGlobal.serverName = name;
	}
}
