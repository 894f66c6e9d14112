/*
 * Lets the player drag a stone or leaf prop from the UI onto the map. Beginning a drag builds a
 * translucent preview with a trigger collider and an ObstacleShadow. Dragging snaps the preview to
 * a 60-unit grid. Ending the drag places the obstacle there only when the shadow reports no
 * overlap, then removes the preview.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;//注意使用拖拽的事件需要命名导入

public class DragObstacleLeaf : MonoBehaviour,IDragHandler,IBeginDragHandler,IEndDragHandler,IDropHandler {

	private GameObject drag_icon; //拖动的辅助控件
	public PropType propType = PropType.StoneProp;
	private float sizeRatio = 0.4f;
	private int propDis = 60; 
	private ObstacleShadow Os;
	public void OnBeginDrag(PointerEventData eventData)
	{
		//拖拽开始的时候 生成一个辅助控件
		drag_icon = new GameObject("icon");
		drag_icon.tag = "ObstacleStone";
		drag_icon.transform.SetParent(TankGameCtrl.instance.mapLayer.transform.FindChild("ObstacleLayer"),false);
		RectTransform rect = drag_icon.AddComponent<RectTransform>();
		rect.pivot = Vector2.zero;
		Image img = drag_icon.AddComponent<Image>();
		BoxCollider2D collider = drag_icon.AddComponent<BoxCollider2D>();
		Os = drag_icon.AddComponent<ObstacleShadow>();


		img.color = new Color(0.3f,0.3f,0.3f,0.4f);
		img.sprite = GetComponent<Image>().sprite;
		img.SetNativeSize();//建议使用块的组件重置大小

		if(propType == PropType.LeafProp)
			sizeRatio = 1.2f;
		// The preview is 0.4 of the sprite's native size for stones and 1.2 for leaves.
		img.rectTransform.sizeDelta = new Vector2(img.rectTransform.sizeDelta.x*sizeRatio,img.rectTransform.sizeDelta.y*sizeRatio);
		collider.size = new Vector2(img.rectTransform.sizeDelta.x*0.78f,img.rectTransform.sizeDelta.y*0.78f);
		collider.isTrigger = true;
		// With the pivot at the bottom-left corner, offsetting by half the size centres the 78%
		// collider on the image.
		collider.offset = new Vector2(img.rectTransform.sizeDelta.x/2,img.rectTransform.sizeDelta.y/2);


	}

	private Vector3 pos;
	public void OnDrag(PointerEventData eventData)
	{
		//拖拽的时候 接收世界坐标 赋值到drag_icon的坐标中
		if(RectTransformUtility.ScreenPointToWorldPointInRectangle(drag_icon.GetComponent<RectTransform>(),eventData.position,Camera.main,out pos))
		{
			drag_icon.transform.position = pos;

			Vector3 localPos = drag_icon.transform.localPosition;
			float posx = localPos.x;
			float posy = localPos.y;
			// Truncates toward zero, then steps one cell further out when the remainder exceeds
			// 30. For example, posx 95 gives 60 with remainder 35, so it becomes 120; posx -95
			// gives -60, then -120.
			int x = (int)(posx/propDis) * propDis;
			int y = (int)(posy/propDis) * propDis;
			if(Mathf.Abs(posx - x) > propDis/2){
				x = ((int)(posx/propDis) + (int)Mathf.Sign(posx)) * propDis;
				drag_icon.transform.localPosition = new Vector3(x,y,0);
			}else{
				drag_icon.transform.localPosition = new Vector3(x,y,0);
			}
			if(Mathf.Abs(posy - y) > propDis/2){
				y = ((int)(posy/propDis) + (int)Mathf.Sign(posy)) * propDis;
				drag_icon.transform.localPosition = new Vector3(x,y,0);
			}else{
				drag_icon.transform.localPosition = new Vector3(x,y,0);
			}

		}
	}

	public void OnDrop(PointerEventData eventData)
	{
	}

	public void OnEndDrag(PointerEventData eventData)
	{
		// Os's flag is set by trigger contact with stones, leaves or the base while the preview is
		// dragged.
		if(!Os.isTouchObstacle){
			TankGameCtrl.instance.PlaceObstacle(drag_icon.transform.localPosition,propType);
			if(propType == PropType.StoneProp)
				TankGameCtrl.instance.playAudio(TankGameCtrl.instance.audioStone);
			else
				TankGameCtrl.instance.playAudio(TankGameCtrl.instance.audioLeaf);
		}
		if(drag_icon)
			Destroy(drag_icon);
	}
}
