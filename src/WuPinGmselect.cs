/*
 * Holds an item slot's button, count text, number and hidden item id.
 */
using UnityEngine;
using UnityEngine.UI;

public class WuPinGmselect : MonoBehaviour
{
	public Button wpBt;
	public Text wpNum;
	public int inNum;
	[HideInInspector]
	public string usWpId;
}
