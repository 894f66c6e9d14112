/*
 * Plays the attached ParticleSystem each time this object is enabled.
 */
using UnityEngine;

public class mofazhenController : MonoBehaviour {
	//------------------------魔法阵用的-------------------------
	
	void OnEnable()
	{
		GetComponent<ParticleSystem>().Play();
	}
	//------------------------------------------------------------
}
