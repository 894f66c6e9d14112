/*
 * Drag source for a line-up cell. When a drag begins it captures the icon of the cell's creature
 * for the drop target to read; an empty cell yields a null sprite.
 */
using UnityEngine;
using UnityEngine.EventSystems;

//布阵:可拖动的生物格子(名字是它在本页的序号),拖到站位上由 BuZhenDropMe 处理
public class BuZhenDragMe : MonoBehaviour, IBeginDragHandler, IDragHandler
{
    //格子里的生物id,null表示空格子(BuZhenSelectMonster 填)
    public string currentGwId;
    //是否变异,变异颜色
    public string isBy;
    public string byColor;
    //拖动中的生物头像(BuZhenDropMe 读)
    public Sprite currentSprite;

    public void OnBeginDrag(PointerEventData eventData)
    {
        currentSprite = currentGwId == null ? null : JhUtils.getMonseterIcon(currentGwId);
    }

    //有拖动处理才能被拖动
    public void OnDrag(PointerEventData eventData)
    {
    }
}
