using UnityEngine;

public class DestroyForTime : MonoBehaviour {
	public float time = 2;
	// Use this for initialization
	void Start () {
		// Lifetime in seconds, read once at Start; changing time later has no effect.
		Destroy(gameObject,time);
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
