/*
 * Holds the race icon and name text that `addMonsToSence` fills for each fighter.
 */
using UnityEngine;
using UnityEngine.UI;

public class PKNameIcon : MonoBehaviour
{
    public Image icon;
    public Text nameTxt;
}
