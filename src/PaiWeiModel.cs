/*
 * Holds the image, name, level text and button of a monster slot.
 */
using UnityEngine;
using UnityEngine.UI;

public class PaiWeiModel : MonoBehaviour
{
    public Image model;
    public Text moName;
    public Text lv;
    public Button modelButtn;
}
