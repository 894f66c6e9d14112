/*
 * Holds the damage-number image and three ten-sprite digit sets. `Awake` creates and immediately
 * destroys one instance of each crit prefab.
 */
using UnityEngine;
using UnityEngine.UI;
public class ShangNumber : MonoBehaviour
{
    //暴击Gm
    public GameObject baojiGm;
    public GameObject baojiGmJiaXue;

    //数字
    public Image numImg;
    //暴击数字颜色
    public Sprite[] numbers = new Sprite[10];
    public Sprite[] shNumbers = new Sprite[10];
    public Sprite[] bjNumbers = new Sprite[10];
    void Awake()
    {
        GameObject gm = Instantiate(baojiGm);
        Destroy(gm);
        gm = Instantiate(baojiGmJiaXue);
        Destroy(gm);
    }
}
