/*
 * Invisible fades an enemy's image, its Shadow child and its HP bar to alpha zero over 0.5 s. Show
 * fades them back to their visible colours.
 */
using UnityEngine;
using DG.Tweening;

public class TK_InvisibleEnemy : MonoBehaviour {


	private UnityEngine.UI.Image ownImage;
	private UnityEngine.UI.Image ownImageShadow;
	//血条图片
	public UnityEngine.UI.Image HpSliderImage;

	void Awake()
	{
		ownImage = GetComponent<UnityEngine.UI.Image> ();

		//记录影子图片
		ownImageShadow = transform.FindChild ("Shadow").GetComponent<UnityEngine.UI.Image> () ;

    }

	public void Invisible()
	{

		//变色
		ownImage.DOColor (new Color(1.0f, 1.0f, 1.0f, 0.0f), 0.5f);
		//将阴影也设置为透明的
		ownImageShadow.DOColor (new Color(0.0f, 0.0f, 0.0f, 0.0f), 0.5f);

		//关闭血条
		HpSliderImage.DOColor (new Color(0.0f, 0.0f, 0.0f, 0.0f), 0.5f);

	}

	public void Show()
	{
		//变色
		ownImage.DOColor (new Color(1.0f, 1.0f, 1.0f, 1.0f), 0.5f);
		//将阴影也设置为黑色
		ownImageShadow.DOColor (new Color(0.0f, 0.0f, 0.0f, 100.0f/255.0f), 0.5f);
		//开启血条
		HpSliderImage.DOColor (new Color(0.0f, 1.0f, 139.0f/255.0f, 190.0f/255.0f), 0.5f);
	}

	void Update () {
	
	}
}
