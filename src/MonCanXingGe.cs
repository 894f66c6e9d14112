/*
 * Press-and-hold tooltip for a cell. On pointer down with an id set, it fills the text from
 * UserInfoJH.XingGes and shows the parent. On pointer up it hides it.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using UnityEngine.EventSystems;

public class MonCanXingGe : MonoBehaviour,IPointerDownHandler, IPointerUpHandler
{
    public string xinggeId;//芯格id
    public Text descriptionGm;

    public void OnPointerDown(PointerEventData eventData)
    {
        // A null id marks an empty cell, so no tooltip is shown.
        if (xinggeId != null)
        {
            skillClick();
            descriptionGm.transform.parent.gameObject.SetActive(true);
        }
    }
    public void OnPointerUp(PointerEventData eventData)
    {
        descriptionGm.transform.parent.gameObject.SetActive(false);
    }

    public void skillClick()
    {
        Dictionary<string, string> xinggeData = UserInfoJH.XingGes[xinggeId];
        descriptionGm.text = "【" + xinggeData["xname"] + "】\n"+xinggeData["des"];
    }

}
