/*
 * Plays the creation sound while the result panel is shown and stops the shared audio source when
 * it hides.
 */
using UnityEngine;
using UnityEngine.UI;

public class CreateMoResult : MonoBehaviour {

	public UIUtilManager UM;

	public AudioClip createAudio;
		
	void OnEnable(){
		
		UM.playAudio (createAudio,false);
		
	}
	void OnDisable(){

		UM.audioSource.Stop ();

	}
	
}
