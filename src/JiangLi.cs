/*
 * Fills the lines of a reward popup; each setter writes one text and activates that text's parent,
 * so lines never set stay as the prefab left them.
 */
using UnityEngine;
using UnityEngine.UI;

public class JiangLi : MonoBehaviour {
	public Text expTxt;
	public Text jinbiTxt;
	public Text wpTxt;
	public Text mingWangTxt;
	
	public Text msgTxt;
	
	public Image  wpImg;
	
	/// <summary>
	/// The item icon goes into overrideSprite, leaving the Image's own sprite untouched.
	/// </summary>
	public void setWp(string wpId,string wpName,string wpCount){
		wpImg.overrideSprite = JhUtils.getWuPiIcon(wpId);
		wpTxt.text = wpName  +"×" + wpCount;  
		wpTxt.transform.parent.gameObject.SetActive(true);
	}
	public void setExp(string exp){
		expTxt.text = "生物经验+" + exp;
		expTxt.transform.parent.gameObject.SetActive(true);
	}
	public void setJinBi(string jinbi){
		jinbiTxt.text = "元宝+" + jinbi;
		jinbiTxt.transform.parent.gameObject.SetActive(true);
	}
	public void setMingWang(string mw){
		mingWangTxt.text = "名望+" +mw;
		mingWangTxt.transform.parent.gameObject.SetActive(true);
	}

}
