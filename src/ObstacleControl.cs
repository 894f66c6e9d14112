/*
 * Gives a stone or leaf obstacle its effect on enemy tanks and its lifetime. A stone makes
 * touching enemies target its parent object and pushes them away. A leaf stops them attacking,
 * except enemies named enemy3(Clone). Hits lower Hp until the parent is destroyed, and a leaf also
 * destroys itself after a countdown.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class ObstacleControl : MonoBehaviour {
	public PropType propType = PropType.StoneProp;
	public float hp = 2f;
	public float Hp {
		get{return hp;}
		set{
			hp = value;
			if(propType == PropType.StoneProp)
				transform.FindChild("Slider").GetComponent<Slider>().value = hp/6;
		}
	}
	void OnTriggerEnter2D(Collider2D co){
		if(co.tag == TankConstDefine.enemyTag){
			EnemyTank enemy = co.gameObject.GetComponent<EnemyTank>();
			switch(propType){
				case PropType.StoneProp:
				enemy.AttackStone(true,gameObject.transform.parent.gameObject);
					enemy.Force(transform.localPosition,1.5f);
					break;
				case PropType.LeafProp:
					if(co.name == "enemy3(Clone)")
						return;
					enemy.isAttack = false;
					break;
			}
		}
	}
	void OnTriggerStay2D(Collider2D co){
		if(co.tag == TankConstDefine.enemyTag){
			EnemyTank enemy = co.gameObject.GetComponent<EnemyTank>();
			switch(propType){
			case PropType.StoneProp:
				enemy.AttackStone(true,gameObject.transform.parent.gameObject);
				enemy.Force(transform.localPosition,1.3f);
				break;
			case PropType.LeafProp:
				if(co.name == "enemy3(Clone)")
					return;
				enemy.isAttack = false;
				break;
			}
		}
	}
	private bool isRunningTime = false;
	// Use this for initialization
	void Start () {
		if(propType == PropType.LeafProp){
			LeafTime();
		}
	}
	private Text timeText;
	private void LeafTime(){
		
		timeText = transform.FindChild("Text").GetComponent<Text>();
		timeText.gameObject.SetActive(true);
		timeText.text = 10.ToString();
		isRunningTime = true;
		StartCoroutine(RunLeafTime());
	}
	IEnumerator RunLeafTime(){
		// The text shows 10 at once, then 9 down to 1 one second apart. The obstacle goes right
		// after 1 is shown, about nine seconds in.
		int i = 9;
		while(i > 0){
			yield return new WaitForSeconds(1);
			timeText.text = i.ToString();
			i--;
		}
		DestroyObstacle();
	}
	public void HitObstacle(float hitLevel = 1){
		Hp -= hitLevel;
		if(Hp <= 0)
			DestroyObstacle();
	}
	private void DestroyObstacle(){
		Destroy(gameObject.transform.parent.gameObject);
	}
}
