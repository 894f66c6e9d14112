/*
 * Shows a floating skill name and icon. They fade in over 0.3 s, rise 1.5 units from 0.6 s, and
 * fade out over 0.4 s from 0.8 s. When the name fade completes, about 1.2 s after the call, the
 * object destroys itself.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
public class SKillName : MonoBehaviour
{
    public Text skName;
    private Image img;
    public Image skIcon;
    public delegate void overHandler();
    public void showSkNmae(string name,string skId)
    {
        skName.text = name;
        skIcon.overrideSprite = JhUtils.getSkillIcon(skId);
        img = GetComponent<Image>();
        img.DOColor(new Color(1, 1, 1, 1), 0.3f);
        skName.DOColor(new Color(1, 0.9f, 0, 1), 0.3f);
        skIcon.DOColor(new Color(1, 1, 1, 1), 0.3f);
        transform.DOMove(new Vector3(transform.position.x, transform.position.y + 1.5f, transform.position.z), 1f, false).SetDelay(0.6f);
        img.DOColor(new Color(1, 1, 1, 0), 0.4f).SetDelay(0.8f);
        skIcon.DOColor(new Color(1, 1, 1, 0), 0.4f).SetDelay(0.8f);
        skName.DOColor(new Color(1, 0.9f, 0, 0), 0.4f).SetDelay(0.8f).OnComplete(()=> {
            Destroy(gameObject);
        });
    }
}
