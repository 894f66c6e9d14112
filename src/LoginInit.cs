/*
 * On start, plays the login background music, adds one server button per entry of the static
 * serversJd, and passes the static notices to GG. Both statics must be filled before Start runs.
 */
using UnityEngine;
using LitJson;
using UnityEngine.UI;

public class LoginInit : MonoBehaviour
{
	public Text cuVersion;
	public static JsonData serversJd, notices;
	public GongGao GG;
	public AudioClip loadingAudioDown, loadingAudioUp;
	public SelectServer serverRect;
	public UIUtilManager UM;

	void Start ()
	{
		UM.playBackMusic (UM.audioManager.bg_login);
		init ();
	
	}


	public void init ()
	{
		// Walks from the last entry to the first, so buttons are added in reverse JSON order: with
		// three servers, indexes 2, 1, 0.
		for (int i = serversJd.Count - 1; i >= 0; i--) {
			JsonData jd = serversJd [i];
			serverRect.addServer (jd ["id"].ToString (), jd ["name"].ToString (), jd ["ip"].ToString (), loadingAudioUp);
		}

		// Stays null when no listed id matches the saved server.
		if (serverRect.needFirstGm != null) {
			serverRect.needFirstGm.SetAsFirstSibling ();
		}
		GG.initNotice (notices, this);
	}

	public void playLodingAudio (bool isUp)
	{
		AudioClip audioClip = loadingAudioDown;
		if (isUp) {
			audioClip = loadingAudioUp;
		}
		UM.playAudio (audioClip, false);
	}

}
