using UnityEngine;

/// <summary>
/// Forum link panel.
/// </summary>
public class LunTan : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    public void openUrl()
    {
        // Opens the forum in the system browser.
        Application.OpenURL("http://www.forum.example");
    }
}
