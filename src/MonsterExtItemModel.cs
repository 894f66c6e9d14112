/*
 * Holds the UI references for one monster's head, experience bar, level and name.
 */
using UnityEngine;
using UnityEngine.UI;

public class MonsterExtItemModel : MonoBehaviour {
    public Image head;
    public Slider expSlider;
    public GameObject upLevelGm;
    public Text lv;
    public Text mName;
}
