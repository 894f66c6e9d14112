/*
 * Starts CM.getMsg(true, false) as a coroutine on enable and clears CM.isGetMsg on disable.
 */
using UnityEngine;

public class ChatWindowControl : MonoBehaviour {

	public Transform content;
	public ChatGetMessage CM;

	void OnEnable()
	{
		StartCoroutine(CM.getMsg(true, false));
	}
	void OnDisable()
	{
		CM.isGetMsg = false;
	}
}
