/*
 * Spawns one floating combat number under this object: it chooses a sprite set (heal, damage, or
 * critical), may add a critical effect, then clones the numImg template once per digit as a child.
 * The whole object then drifts up and destroys itself.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

//战斗中飘的伤害/加血数字
public class Shanghai : MonoBehaviour
{
    //暴击特效(伤害/加血)
    public GameObject baojiGm;
    public GameObject baojiGmJiaXue;
    //数字图片 0-9: 加血, 伤害, 暴击
    public Sprite[] numbers;
    public Sprite[] shNumbers;
    public Sprite[] bjNumbers;
    //单个数字的模板
    public Image numImg;
    //显示时间
    public float showTime = 1f;

    /// <summary>
    /// 显示数字: isBaoji 暴击(暴击数字+暴击特效), isShanghai 伤害(否则是加血)
    /// </summary>
    public void setText(int value, bool isBaoji, bool isShanghai)
    {
        // Damage uses shNumbers and healing uses numbers; a critical hit replaces either set with
        // bjNumbers just below.
        Sprite[] sps = isShanghai ? shNumbers : numbers;
        if (isBaoji)
        {
            sps = bjNumbers;
            GameObject eff = isShanghai ? baojiGm : baojiGmJiaXue;
            if (eff != null)
            {
                GameObject go = Instantiate(eff);
                go.transform.SetParent(transform, false);
                go.SetActive(true);
            }
        }
        // The sign is dropped, so -125 and 125 both become "125" and produce three digit images;
        // only isShanghai marks damage.
        string str = Mathf.Abs(value).ToString();
        for (int i = 0; i < str.Length; i++)
        {
            // Subtracting '0' turns the character '7' into index 7 of the sprite array.
            int n = str[i] - '0';
            Image img = Instantiate(numImg);
            img.transform.SetParent(transform, false);
            img.gameObject.SetActive(true);
            // If the array is null or too short, the digit image keeps the template's sprite.
            if (sps != null && n < sps.Length)
            {
                img.sprite = sps[n];
            }
        }
        //往上飘,然后销毁
        transform.DOLocalMove(transform.localPosition + new Vector3(0, 60, 0), showTime);
        // The object is destroyed 0.2 s after the one-second rise ends, with the effect and digits
        // as its children.
        Destroy(gameObject, showTime + 0.2f);
    }
}
