/*
 * Shows a description popup for a cell material once it is held down for 0.6 s, and hides it on
 * release.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class CreateItemDown : MonoBehaviour , IPointerDownHandler , IPointerUpHandler {

	//创建材料描述面板
	public Image dialog;
	public Image titleImg;
	public Text txt;
	public CreateMoester cm;
	public int index;
	private int clickCount;
	private bool isOpen;

	private string[] infos;
	private string[] infosDes;
	

	/// <summary>
	/// Both tables are read at material index + 1, so slot 0 stays empty.
	/// </summary>
	public CreateItemDown(){
	
	
		infos=new string[8];
		infosDes=new string[8];
		
		infos [1] = "普通细胞";
		infos [2] = "兽族细胞";
		infos [3] = "亡灵细胞";
		infos [4] = "精灵细胞";
		infos [5] = "巨岩细胞";
		infos [6] = "娜加细胞";
		infos [7] = "龙族细胞";
	
		infosDes [1]="普通的细胞";
		infosDes [2] = "兽族的细胞";
		infosDes [3] = "亡灵的细胞";
		infosDes [4] = "精灵的细胞";
		infosDes [5] = "巨岩的细胞";
		infosDes [6] = "娜加的细胞";
		infosDes [7] = "龙族的细胞";
	
	}
	

	
	public void OnPointerUp (PointerEventData eventData) {
		
		isOpen = false;
		dialog.gameObject.SetActive (false);
		
	}
	
	public void OnPointerDown (UnityEngine.EventSystems.PointerEventData eventData) {
		
		isOpen = true;
		// Each press bumps clickCount, and the coroutine keeps its own value as a token. Only the
		// latest press, still held after 0.6 s, opens the popup.
		clickCount ++;
		StartCoroutine (opend (clickCount));
		
	}
	
	private IEnumerator opend(int token){
		
		yield return new WaitForSeconds (0.6f);
		if (clickCount == token&&isOpen) {
			
			// Placed 230 units above the matching source image in CreateMoester.
			dialog.rectTransform.localPosition=new Vector2(cm.sourceImgs[index].rectTransform.localPosition.x,cm.sourceImgs[index].rectTransform.localPosition.y+230);
			
			titleImg.sprite=cm.sourceImgs[index].sprite;
			txt.text=infos[index+1]+"\n<color=green>"+infosDes [index+1]+"</color>";
			dialog.gameObject.SetActive (true);
			
			clickCount = 0;
		}
	}
	
	

}
