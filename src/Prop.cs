/*
 * A pickup that bobs in place and starts blinking after 4 seconds. When the player touches it, it
 * grants a bonus by its type, removes its parent object and plays the pickup sound.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;

public class Prop : MonoBehaviour {

	public PropType pType;

	private GameObject parent;

	private Tweener floatTween;

	//如果读取图片 并不是 简易类型的时候 用到图片的ID
	public int imageId = 0;
	public ImageType imageType = ImageType.New;

	void Start () {
		//记录他的父类 用于销毁
		parent = gameObject.transform.parent.gameObject;

		//做出闪烁的计时
		StartCoroutine ("goAction");

		//上下浮动
		floatTween = transform.DOLocalMove (new Vector3(transform.localPosition.x, transform.localPosition.y+8, 0), 1.0f)
			.SetAutoKill(false).SetLoops(-1, LoopType.Yoyo);
		// The tween moves up 8 units over 1 s and back, forever. SetAutoKill(false) keeps it alive
		// so that OnDestroy can kill it.
		floatTween.PlayForward();
	
	}
	
	// The endless float isn't killed on its own.
	void OnDestroy()
	{
		floatTween.Kill ();
	}

	IEnumerator goAction()
	{
		yield return new WaitForSeconds (4);
		//变色
		Sequence sq = DOTween.Sequence ();

		UnityEngine.UI.Image image = GetComponent<UnityEngine.UI.Image> ();
		// Each loop takes 0.25 s to grey and 0.25 s back to white, so four loops blink for 2 s.
		Tweener t = image.DOColor (new Color(0.5f, 0.5f, 0.5f, 1.0f), 0.25f);
		sq.Append (t);
		t = image.DOColor (new Color(1.0f, 1.0f, 1.0f, 1.0f), 0.25f);
		sq.Append (t);
		//闪烁4秒消失
		sq.SetLoops (4);
	}
	void OnTriggerEnter2D(Collider2D collider2D)
	{
		//判断是否是自己
		if (collider2D.tag == TankConstDefine.playerTag) {
			switch (pType) {
			case PropType.PenetrateBullet:
				PlayerInfo.instance.GetPenetrateBullet();
				break;
			case PropType.ShotBullet:
				PlayerInfo.instance.GetShotBullet();
				break;
			case PropType.StoneProp:
				PlayerInfo.instance.StoneNum += 1;
				break;
			case PropType.LeafProp:
				PlayerInfo.instance.LeafNum += 1;
				break;
			case PropType.HpProp:
				PlayerInfo.instance.Hp += 5;
				break;
			case PropType.SpeedProp:
				PlayerMove.instance.PropAddSpeed();
				break;
			case PropType.BaseHpProp:
				TankGameCtrl.instance.BaseHpAdd(5.0f);
				break;
			}
			// The parent is destroyed rather than this object, so the whole holder goes. A type
			// with no case grants nothing but is still removed.
			Destroy(parent);

			TankGameCtrl.instance.playAudio(TankGameCtrl.instance.audioProp);
		}
	}
}
