/*
 * Moves and resolves one projectile fired by the player or an enemy. After setFromWhich, a
 * straight shot gets setSpeed, a slash gets BulletCut and a homing blast gets BulletBomb, the last
 * two with shorter lifetimes than the six seconds set in Awake. OnTriggerEnter2D branches on the
 * shooter and bulletType to damage enemies, the player, obstacles or the base, and decides whether
 * the bullet survives the contact.
 */
using UnityEngine;

public class Bullet : MonoBehaviour {
	public float level;
	private Rigidbody2D rigidBody;
	private float speed;
	private bool fromPlayer;
	public BulletType bulletType;

	private bool isTrack;
	private Transform target;
	public GameObject bulletEffect;
	// Use this for initialization
	void Awake () {
		rigidBody = GetComponent<Rigidbody2D>();
		// Unity acts on the earliest pending Destroy, so the 1.4 or 0.8 second calls below take
		// effect before this one.
		Destroy(gameObject, 6);
	}
	
	// Update is called once per frame
	void Update () {
		
	}
	void FixedUpdate(){
		if(isTrack){
			BombMove();
		}
	}

	public void setFromWhich(bool fromPlayer){
		this.fromPlayer = fromPlayer;
	}

	public void setSpeed(Vector2 sV){
		rigidBody.velocity = sV;
	}

	#region bomb
	public void BulletBomb(Transform targetGo,float bulletSpeed){
		this.target = targetGo;
		this.speed = bulletSpeed;
		isTrack =true;
		Destroy(gameObject,1.4f);
	}
	private void BombMove(){
		// Steps toward the target's local position by speed*3 per physics step, not scaled by
		// time. The trigger radius grows by 0.8 per step until it passes 50, so the blast widens
		// as it closes in.
		transform.localPosition = Vector3.MoveTowards(transform.localPosition,target.localPosition,speed * 3);
		CircleCollider2D collider = GetComponent<CircleCollider2D>();
		if(collider.radius <= 50)
			collider.radius += 0.8f;
	}
	#endregion
	#region cut
	public void BulletCut(float angle,float enemyface){
		// enemyface is the shooter's x scale, so the rotation mirrors with facing: angle 30 gives
		// z -30 when facing right and z 30 when facing left.
		Vector3 direction = new Vector3(0,0,angle * -enemyface);
		RectTransform rect = GetComponent<RectTransform>();
		rect.eulerAngles = direction;
		Destroy(gameObject,0.8f);
	}
	#endregion
	private void ShowEffect(Collider2D collider){
		GameObject effect = Instantiate(bulletEffect);
		effect.transform.SetParent(transform.parent,false);
		effect.transform.localPosition = collider.transform.localPosition;

		TankGameCtrl.instance.playAudio(TankGameCtrl.instance.audioBaseHit);

		Destroy(gameObject);
	}
	void OnTriggerEnter2D(Collider2D collider){
		if(fromPlayer){
			switch(bulletType){
			case BulletType.Normal:
			case BulletType.Shot:
			case BulletType.Penetrate:
				if(collider.tag == TankConstDefine.StoneTag){
					Destroy(gameObject);
				}
				if(collider.tag == TankConstDefine.enemyTag){
					// Normal and Shot bullets burst and vanish on the first enemy. Penetrate skips
					// the effect and keeps going. All three still deal damage below.
					if(bulletType != BulletType.Penetrate){
						ShowEffect(collider);
					}
					EnemyTank enemy = collider.gameObject.GetComponent<EnemyTank>();
					enemy.hurt(level,transform.localPosition);
				}
				// Player shots cancel enemy normal bullets, which are matched by instance name. A
				// Penetrate shot passes through them instead.
				if(collider.name == "Bullet_Nomall(Clone)"){
					if(bulletType != BulletType.Penetrate){
						ShowEffect(collider);
						Destroy(collider.gameObject);
					}
				}
				if(collider.tag == TankConstDefine.rectTag){
					Destroy(gameObject);
				}
				break;
			}
		}else{
			switch(bulletType){
			case BulletType.Normal:
				if(collider.tag == TankConstDefine.StoneTag || collider.tag == TankConstDefine.LeafTag){
					// Guarded as in Cut and Bomb: the drag preview icon is tagged as stone too.
					if((collider.GetComponent<ObstacleControl>()) != null)
						collider.GetComponent<ObstacleControl>().HitObstacle(level);
					Destroy(gameObject);
				}
				if(collider.tag == TankConstDefine.playerTag){
					Destroy(gameObject);
					// Destroy is deferred to the end of the frame, so the bullet's position is
					// still valid for the knockback here.
					PlayerAttack.instance.BeatBack(gameObject.transform.localPosition,1);
					PlayerInfo.instance.hurt(level);
					TankGameCtrl.instance.playAudio(TankGameCtrl.instance.audioBaseHit);
				}
				if(collider.tag == TankConstDefine.rectTag){
					Destroy(gameObject);
				}
				if(collider.tag == TankConstDefine.baseTag){
					Destroy(gameObject);
					TankGameCtrl.instance.BaseHp = TankGameCtrl.instance.getfloat(TankGameCtrl.instance.BaseHp) - level+ "|";
					TankGameCtrl.instance.playAudio(TankGameCtrl.instance.audioBaseHit);
				}
				break;
			case BulletType.Cut:
			// Cut and Bomb are not destroyed on contact, so within their short lifetime they can
			// hit several targets. They also knock the player back harder, 3.5 against 1.
			case BulletType.Bomb:
				if(collider.tag == TankConstDefine.StoneTag || collider.tag == TankConstDefine.LeafTag){
					if((collider.GetComponent<ObstacleControl>()) != null)
							collider.GetComponent<ObstacleControl>().HitObstacle(level);
				}else if(collider.tag == TankConstDefine.playerTag){
					PlayerAttack.instance.BeatBack(gameObject.transform.localPosition,3.5f);
					PlayerInfo.instance.hurt(level);
				}
				if(collider.tag == TankConstDefine.baseTag){
					TankGameCtrl.instance.BaseHp = TankGameCtrl.instance.getfloat(TankGameCtrl.instance.BaseHp) - level+ "|";
				}
				break;
			}
		}
	
	}
}
