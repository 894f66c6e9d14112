/*
 * Holds references to one shop row's text fields, item icon and button.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShopItemData : MonoBehaviour {
    public Text nameTxt;
    public Text goumai;
    public Text maichu;
    public Text zhangfu;
    public Image wupinIcon;
    public Button bt;
}
