/*
 * Holds the UI references for one monster list entry.
 */
using UnityEngine;
using UnityEngine.UI;

public class MonsterItemScript : MonoBehaviour
{

    public Image headImg;
    public Text nameTxt, levelTxt;
    public GameObject isChuZhan;
}
