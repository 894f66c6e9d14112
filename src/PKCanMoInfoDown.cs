/*
 * Shows a skill's description panel only while a skill slot is held down. Pointer down looks up
 * `skid` in `UserInfoJH.Skills`, fills the race icon and the rich-text description, then activates
 * the description text's parent. Pointer up deactivates that parent again.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class PKCanMoInfoDown : MonoBehaviour, IPointerDownHandler,IPointerUpHandler
{
    public Text descriptionGm;
    public Image zhongzuImg;
    public string skid;

    public void OnPointerDown(PointerEventData eventData)
    {
        // Empty slots have `skid` null, because `PKMonsterDescript.setData` resets every slot, so
        // pressing them shows nothing. Releasing still hides the panel.
        if (skid != null)
        {
            skillClick();
            descriptionGm.transform.parent.gameObject.SetActive(true);
        }
        
    }
    public void OnPointerUp(PointerEventData eventData)
    {
        descriptionGm.transform.parent.gameObject.SetActive(false);
    }
    //技能点击
    public void skillClick()
    {

        SkilsData skd = UserInfoJH.Skills[skid];
        zhongzuImg.overrideSprite = Resources.Load<Sprite>("zhongzu/" + skd.zhongzu);
        descriptionGm.text = "<b><color=#FF9900>" + skd.name + "</color></b><color=#0095FFFF>（" + skd.mp + "mp" + "）</color>" + "\n" + "<size=30><color=#33FF33>" + "发动机率:" + "<color=#00FFD4FF>" + skd.jiLv + "%" + "</color>" + "\n" + "发动时机:" + "<color=#00FFD4FF>" + skd.shiji + "</color></color></size>" + "\n"+ "<size=28>"+"\n" + skd.description+ "</size>";
    }
}
