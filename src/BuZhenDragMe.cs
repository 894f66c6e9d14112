using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

//布阵:可拖动的生物格子,拖到站位上由 BuZhenDropMe 处理
public class BuZhenDragMe : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    //格子里的生物id,null表示空格子
    public string currentGwId;
    //是否变异,变异颜色
    public string isBy;
    public string byColor;
    //拖动中的生物头像
    public Sprite currentSprite;
    //拖动的辅助图标
    private GameObject drag_icon;

    public void OnBeginDrag(PointerEventData eventData)
    {
        if (currentGwId == null)
        {
            currentSprite = null;
            return;
        }
        currentSprite = JhUtils.getMonseterIcon(currentGwId);
        //生成跟着手指走的头像
        drag_icon = new GameObject("icon");
        drag_icon.transform.SetParent(transform.root, false);
        drag_icon.transform.SetAsLastSibling();
        Image img = drag_icon.AddComponent<Image>();
        img.sprite = currentSprite;
        img.color = new Color(1, 1, 1, 0.8f);
        if (isBy == "1")
        {
            JhDataInfo.setByColor(byColor, img);
        }
        setDragPosition(eventData);
    }

    public void OnDrag(PointerEventData eventData)
    {
        setDragPosition(eventData);
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        if (drag_icon)
        {
            Destroy(drag_icon);
        }
        drag_icon = null;
    }

    private void setDragPosition(PointerEventData eventData)
    {
        if (!drag_icon)
        {
            return;
        }
        Vector3 pos;
        if (RectTransformUtility.ScreenPointToWorldPointInRectangle(drag_icon.GetComponent<RectTransform>(), eventData.position, Camera.main, out pos))
        {
            drag_icon.transform.position = pos;
        }
    }
}
