/*
 * Runs one enemy tank's targeting, movement, shooting and death. Each physics step, SetHatred
 * picks the target. FixedUpdate then closes to stayDis, switches isAttack on inside hideDis, backs
 * off inside runDis and adds a random drift that RandomMove renews every three seconds. Update
 * fires a bullet of attackType whenever the attack timer reaches shootInteval. Bullets and
 * obstacles call hurt, Force and AttackStone; the killing hit removes the tank from
 * TankGameCtrl.enemys, adds its score and may drop a prop.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using DG.Tweening;

public class EnemyTank : MonoBehaviour {

	public int monsterId;
	private Slider hpSlider; //敌人血条显示
	public BulletType attackType;
	public float initialHp = 5;
	private float hp = 5;
	private Rigidbody2D rigidBody2D;//刚体系统
	public int fireLevel = 1;
	public float speed = 1; //移动速度
	public float bulletSpeed = 5;	//子弹速度
	public GameObject desEff;
	public float shootInteval = 2; //射击间隔
	private float timeCounter; //射击计时器
	public GameObject bullet;
	public Transform shootPos;//射击发射点
	public float shootPosDis; //发射孔与坦克距离
	public float attackPrower; //攻击力
	public string score = "0|";
	public float hideDis =250;//警戒范围
	public float stayDis = 150;// 保持距离
	private float runDis = 80;// 至少距离
	public float knockback= 2;
	private Image img;
	private Color original;
	public GameObject[] propPres;
	private GameObject basePre;
	public GameObject currentTarget;
	private GameObject playerPre;

	private Vector3 randomDir;
	public bool isAttack;
	public bool isChaos;
	private bool isAttackStone;
	private GameObject touchStone;

	public bool isInvisibleEnemy;

	public float Hp {
		get{return hp;}
		set{
			hp = value;
			// Shows remaining health as a fraction of initialHp.
			hpSlider.value = hp/initialHp;
		}
	}
	//生成初始化的时候
	void Awake(){
		// The base and the player must already be under mapLayer when an enemy is created.
		basePre = TankGameCtrl.instance.mapLayer.FindChild("Base(Clone)").gameObject;
		playerPre = TankGameCtrl.instance.mapLayer.FindChild("Player(Clone)").gameObject;
		hpSlider = transform.FindChild("Hp").GetComponent<Slider>();
		rigidBody2D = GetComponent<Rigidbody2D>();
		img = GetComponent<Image>();
		original = img.color;
		hp = initialHp;
	}

	void OnAwake(){
	}

	// Use this for initialization
	void Start () {

		GetComponent<Image>().overrideSprite = JhUtils.getMonseterModel(monsterId.ToString());
		currentTarget = basePre;
		StartCoroutine("RandomMove");
		hpSlider.value = 1;
		if(isInvisibleEnemy){
			GetComponent<TK_InvisibleEnemy>().Invisible();
		}
	}
	private IEnumerator RandomMove(){
		while(true){
			yield return new WaitForSeconds(3);
			// Drift is zero for the first three seconds; after that, each axis is redrawn in the
			// range -2.2 to 2.2.
			randomDir = new Vector3(Random.Range(-2.2f,2.2f),Random.Range(-2.2f,2.2f),0);
		}
	}

	void OnTriggerStay2D(Collider2D collider){
		// Keeps draw order matching height. The tank moves to just after any overlapping
		// non-obstacle that sits more than 5 units higher, so it draws in front, and to just
		// before one more than 5 units lower. Obstacles are compared through the collider's
		// grandparent.
		if(collider.tag != TankConstDefine.StoneTag && collider.tag != TankConstDefine.LeafTag && collider.name != "icon"){
			if(collider.transform.localPosition.y - transform.localPosition.y >5){
				transform.SetSiblingIndex(collider.transform.GetSiblingIndex() + 1);
			}else if(collider.transform.localPosition.y - transform.localPosition.y <-5){
				transform.SetSiblingIndex(collider.transform.GetSiblingIndex() - 1);
			}
		}
		if(collider.tag == TankConstDefine.StoneTag || collider.tag == TankConstDefine.LeafTag){
			if(collider.transform.parent.parent.GetSiblingIndex() > transform.GetSiblingIndex()){
				transform.SetSiblingIndex(collider.transform.parent.parent.GetSiblingIndex() + 2);
			}
		}

	}


	// Update is called once per frame
	void Update () {
		if(isAttack){
			timeCounter += Time.deltaTime;
			// The timer keeps its value while isAttack is off and resets only after a shot.
			if(timeCounter >=shootInteval){
				shoot();
				timeCounter = 0;
			}
		}

	}
	void FixedUpdate(){
		SetHatred();
		if(!isChaos){
			if(Vector3.Distance(transform.localPosition,currentTarget.transform.localPosition) > stayDis){
				// MoveTowards moves at most speed units per physics step, independent of frame
				// time.
				transform.localPosition = Vector3.MoveTowards(transform.localPosition,currentTarget.transform.localPosition,speed);
			}
			if(Vector3.Distance(transform.localPosition,currentTarget.transform.localPosition) < hideDis){
				isAttack = true;
				if(isInvisibleEnemy){
					GetComponent<TK_InvisibleEnemy>().Show();
				}
					
			}else{
				isAttack = false;
				if(isInvisibleEnemy){
					GetComponent<TK_InvisibleEnemy>().Invisible();
				}

			}
			if(Vector3.Distance(transform.localPosition,currentTarget.transform.localPosition) < runDis){
				transform.Translate(Vector3.Normalize(transform.localPosition - currentTarget.transform.localPosition) * 0.7f * Time.deltaTime);
			}
		}else{
			// Chaos stops the approach and the shooting, but the random drift below still applies.
			isAttack = false;
		}
		transform.Translate(randomDir * (speed / 5)* Time.deltaTime);
		// Turning left needs the target more than 50 units to the left, while turning right needs
		// it anywhere to the right, so between the two the facing holds. For example, target x 100
		// and own x 130 keeps the current scale.
		if(currentTarget.transform.localPosition.x + 50 < transform.localPosition.x){
			GetComponent<RectTransform>().localScale = new Vector3(-1,1,1);
		}else if(currentTarget.transform.localPosition.x  > transform.localPosition.x){
			GetComponent<RectTransform>().localScale = new Vector3(1,1,1);
		}
		//枪口朝向
		Vector3 normalAng = Vector3.Normalize(currentTarget.transform.localPosition - transform.localPosition);
		// Places the muzzle shootPosDis along the direction to the target and 10 units lower. The
		// x offset is mirrored by the scale, so the muzzle still points at the target when the
		// tank is flipped.
		shootPos.localPosition = new Vector3(normalAng.x * shootPosDis*GetComponent<RectTransform>().localScale.x,normalAng.y*shootPosDis - 10,0);


	}
	/// <summary>
	/// Later checks override earlier ones, so a touched stone wins over the player. Whenever
	/// nothing is left, including a stone that has been destroyed and so compares equal to null,
	/// the base is chosen.
	/// </summary>
	private void SetHatred(){
		if(Vector3.Distance(transform.localPosition,playerPre.transform.localPosition) < (hideDis) && PlayerInfo.instance.isAlive){
			currentTarget = playerPre;
			isAttackStone = false;
		}
			
		if(!PlayerInfo.instance.isAlive){
			currentTarget = null;
		}
			
		if(Vector3.Distance(transform.localPosition,playerPre.transform.localPosition) >(hideDis)&& currentTarget == playerPre){
			currentTarget = null;
		}
			
		if(isAttackStone)
			currentTarget = touchStone;
		if(currentTarget == null){
			isAttackStone = false;
			currentTarget = basePre;
		}
			
	}

	public void AttackStone(bool isAttackStone,GameObject Object = null){
		touchStone = Object;
		this.isAttackStone = isAttackStone;
	}
	private void shoot(){
		GameObject shootBullet = Instantiate(bullet);
		shootBullet.transform.SetParent(TankGameCtrl.instance.mapLayer,false);
		shootBullet.transform.position = shootPos.position;
		Bullet bullets =shootBullet.GetComponent<Bullet>();
		bullets.setFromWhich(false);//发射
		if(attackType == BulletType.Normal){
			bullets.setSpeed(getBulletSpeed());
			bullets.level = attackPrower;
			TankGameCtrl.instance.playAudio(TankGameCtrl.instance.audioBlackFire);
		}else if(attackType == BulletType.Cut){
			Vector3 dir = currentTarget.transform.localPosition -transform.localPosition;
			Vector2 upDir = Vector2.up;
			// Vector2.Angle is unsigned, from 0 to 180, so BulletCut uses the facing to choose the
			// side.
			float angle = Vector2.Angle(dir,upDir);
			if(isInvisibleEnemy)
				angle =0;
			bullets.BulletCut(angle,GetComponent<RectTransform>().localScale.x);
			TankGameCtrl.instance.playAudio(TankGameCtrl.instance.audioCut);
			bullets.level = attackPrower;
		}else if(attackType == BulletType.Bomb){
			// The bomb homes using this tank's movement speed, not bulletSpeed.
			bullets.BulletBomb(currentTarget.transform,speed);
			bullets.level = attackPrower;
			TankGameCtrl.instance.playAudio(TankGameCtrl.instance.audioBlomb);
		}
	}
	private Vector2 getBulletSpeed(){
		Vector2 initialSpeeds =Vector2.zero;
		// Unit direction to the target times bulletSpeed: direction (3,4) with bulletSpeed 5 gives
		// (3,4).
		initialSpeeds= Vector3.Normalize(currentTarget.transform.localPosition - transform.localPosition);
		return initialSpeeds * bulletSpeed;
	}


	public void hurt(float attack,Vector3 bulletDir){
		Force(bulletDir,knockback);
		Hp -= attack;
		TankGameCtrl.instance.playAudio(TankGameCtrl.instance.audioEnemyHit);
		// Stopping the running flash by name before restarting it means a new hit restarts the
		// half-second timer.
		StopCoroutine("goRed");
		StartCoroutine("goRed");
		// Only the hit that takes the tank to zero kills it; later hits before Destroy don't.
		if(Hp <= 0 && Hp + attack > 0){
			TankGameCtrl.instance.enemys.Remove(this);
			TankGameCtrl.instance.addScore(score);
			//battle effect
			GameObject e = Instantiate(desEff);
			e.transform.SetParent(TankGameCtrl.instance.mapLayer,false);
			e.transform.localPosition = transform.localPosition;
			// Draws from 0 to 2n+1 for n prop prefabs and drops prefab number random when the draw
			// is below n. With three prefabs, the chance of a drop is 3/8.
			int random = UnityEngine.Random.Range(0,propPres.Length*2 + 2);
			if(random < propPres.Length){
				e = Instantiate(propPres[random]);
				e.transform.SetParent(TankGameCtrl.instance.mapLayer,false);
				GameObject prop = e.transform.GetChild(0).gameObject;
				Prop p = prop.GetComponent<Prop>();
				Image img = prop.GetComponent<Image>();
				switch(p.imageType){
				case ImageType.Prop:
					print(p.imageId);
					img.overrideSprite = JhUtils.getWuPiIcon(p.imageId.ToString());
					break;
				case ImageType.Skill:
					img.overrideSprite = JhUtils.getSkillIcon(p.imageId.ToString());
					break;
				}

				e.transform.localPosition = transform.localPosition;
			}
			TankGameCtrl.instance.playAudio(TankGameCtrl.instance.audioEnemyDeath);
			Destroy(gameObject);
		}
	}

	/// <summary>
	/// Tweens to red over 0.25 seconds and restores the original colour after 0.5.
	/// </summary>
	private IEnumerator goRed() {
		img.DOColor(Color.red,0.25f);
		yield return new WaitForSeconds(0.5f);
		img.color = original;
	}
	public Rect getRect(){
		// Returns a 48 by 48 square centred on the tank's local position.
		return new Rect(transform.localPosition.x - 24,transform.localPosition.y - 24,48,48);
	}
	public void Force(Vector3 currentDir,float degree){
		// Sets velocity away from currentDir with magnitude degree. A tank at (10,0) pushed from
		// the origin with degree 2 gets velocity (2,0).
		rigidBody2D.velocity = Vector3.Normalize(transform.localPosition - currentDir) * degree;
	}
}
