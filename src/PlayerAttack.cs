/*
 * Fires the player tank's shells. Update auto-fires normal shells while isShoot is on, and two UI
 * buttons fire a five-way spread or a penetrating shell. Every shot spawns a Bullet under the
 * game's map layer at shootPos, aims it along PlayerMove's turret direction and pushes the tank
 * back with recoil. Auto-fire and both button shots share one cooldown through canShoot and
 * coldTimer.
 */
using UnityEngine;

public class PlayerAttack : MonoBehaviour {

	public static PlayerAttack instance;
	//输出的位置
	public Transform shootPos;
	//炮弹
	public GameObject bullet;
	//穿甲弹
	public GameObject penetrateBullet;
	//子弹
	public int bulletSpeed = 5;
	private Rigidbody2D rB2D;
	/// <summary>
	/// Base recoil speed. Each shot scales it by its own ratio: 0.6 for a normal shell, 1.5 for a
	/// spread or penetrating shot.
	/// </summary>
	public float RecoilTemp = 3.0f;
	//子弹的间隔时间
	public float attackInterval = 2.0f;
	//子弹的冷却时间
	private float timerCounter;
	//主武器的冷却时间
	private float coldTimer;
	public float attackRate = 1.0f;
	//是否能攻击
	private bool canShoot = true;
	//是否正在攻击
	private bool isShooting;
	/// <summary>
	/// Setting this outside cooldown primes timerCounter to attackInterval. With attackRate 1 the
	/// fire threshold is then already met, so the next Update fires at once.
	/// </summary>
	public bool isShoot
	{
		get { return isShooting;}
		set 
		{
			isShooting = value;
			//如果能发射 并且开始射击了
			if(canShoot == true)
			{
				timerCounter = attackInterval;
			}
		}
	}

	//攻击面板
	private GameObject AttackPanel;
	//射击面板 射击
	private UnityEngine.UI.Button shotBulletBt;
	//射击面板 穿甲射击
	private UnityEngine.UI.Button penetrateBulletBt;

	//音乐控制
	//射击的声音
	public AudioClip audioShoot;
	//发射穿甲弹的声音
	public AudioClip audioPenetrateBullet;

	void Awake()
	{
		instance = this;
		timerCounter = attackInterval;
		rB2D = GetComponent<Rigidbody2D> ();

		//获取子弹按钮和子弹墙按钮
		AttackPanel = TankGameCtrl.instance.UILayer.FindChild ("AttackButton").gameObject;
		shotBulletBt = AttackPanel.transform.FindChild ("ShotShoot").GetComponent<UnityEngine.UI.Button> ();
		penetrateBulletBt = AttackPanel.transform.FindChild ("PenetrateShoot").GetComponent<UnityEngine.UI.Button> ();
	}

	void Start () 
	{
		shotBulletBt.onClick.AddListener (FireShotButtet);	
		penetrateBulletBt.onClick.AddListener (FirePenetrateBullet);
	}

	void Update () 
	{
		if (isShooting == true) {

			// The fire period is attackInterval / attackRate. With 2.0 and 1.0 that is one shell
			// every 2 s; raising attackRate to 2 halves it to 1 s.
			if (timerCounter >= attackInterval / attackRate) {
				shoot ();
				//冷却
				canShoot = false;
				timerCounter = 0;
			}

			timerCounter += Time.deltaTime;

		}
		//冷却吧检测
		if (canShoot == false) {
			// The cooldown runs for the same period as the fire timer, then sets canShoot back to
			// true so the buttons work again.
			coldTimer += Time.deltaTime;
			
			if (coldTimer >= attackInterval / attackRate) {
				canShoot = true;
				coldTimer = 0;
			}
		}
		
	}

	void FixedUpdate()
	{
	}
	//开火
	public void shoot()
	{
		GameObject shootBullet = Instantiate (bullet); 
		shootBullet.transform.SetParent (TankGameCtrl.instance.mapLayer, false);
		//子弹的位置设置为射击出口的位置
		shootBullet.transform.position = shootPos.position;
		//设置子弹的方向
		Bullet theBullet = shootBullet.GetComponent<Bullet> ();
		theBullet.bulletType = PlayerInfo.instance.bType;
		theBullet.setFromWhich (true);
		//设置方向
		//子弹的速度是子弹的方向 和 推力相乘
		theBullet.setSpeed (getBulletSpeed());
		//设置火力
		theBullet.level = PlayerInfo.instance.FireLevel;
		//播放射击声音
		TankGameCtrl.instance.playAudio (audioShoot);
		//后坐力
		Recoil (0.6f);
	}
	//发射穿甲弹
	public void FirePenetrateBullet()
	{
		// Both button shots return early during cooldown and start the cooldown themselves. The
		// auto-fire path in Update does not check it.
		if (canShoot == false) {
						return;
				}
		GameObject penetrate = Instantiate (penetrateBullet);
		penetrate.transform.SetParent (TankGameCtrl.instance.mapLayer, false);
		//子弹的位置设置为射击出口的位置
		penetrate.transform.position = shootPos.position;
		//设置子弹类型
		Bullet theBullet = penetrate.GetComponent<Bullet> ();
		theBullet.bulletType = BulletType.Penetrate;
		theBullet.setFromWhich (true);
		theBullet.setSpeed (getBulletSpeed());
		//设置火力
		theBullet.level = PlayerInfo.instance.FireLevel * 2;
		//减少子弹数量
		PlayerInfo.instance.PenetrateNum -= 1;
		//播放射击声音
		TankGameCtrl.instance.playAudio (audioPenetrateBullet);
		//后坐力
		Recoil (1.5f);
		//冷却
		canShoot = false;
	}
	//霰弹子弹
	public void FireShotButtet()
	{
		if (canShoot == false) {
			return;
		}
		// i runs from -2 to 2, giving five pellets rotated -60, -30, 0, 30 and 60 degrees about z
		// from the turret direction.
		for (int i = -2; i < 3; i++) {
			GameObject shotBullet = Instantiate (bullet); 
			shotBullet.transform.SetParent (TankGameCtrl.instance.mapLayer, false);
			//子弹的位置设置为射击出口的位置
			shotBullet.transform.position = shootPos.position;
			Bullet theBullet = shotBullet.GetComponent<Bullet>();
			//设置子弹类型
			theBullet.bulletType = BulletType.Shot;
			theBullet.setFromWhich (true);
			//获取速度
			Vector2 speed = getBulletSpeed();
			//按照接近两个是一个间距设置角度
			Vector3 speed_v3 = new Vector3(speed.x, speed.y, 0);
			Quaternion angle = Quaternion.Euler(new Vector3(0, 0, (i)*30));
			speed_v3 = angle * speed_v3;

			theBullet.setSpeed(new Vector2(speed_v3.x, speed_v3.y));
			//设置火力
			theBullet.level =  PlayerInfo.instance.FireLevel * 0.9f;
		}
		//播放射击声音
		TankGameCtrl.instance.playAudio (audioShoot);
		//减少子弹数量
		PlayerInfo.instance.ShotNum -= 1;
		//后坐力
		Recoil (1.5f);
		//冷却
		canShoot = false;
	}

	//参数是速度方向
	private Vector2 bulletDir;
	//根据炮塔的方向获取速度
	private Vector2 getBulletSpeed()
	{
		// The direction is kept in bulletDir so the Recoil call after each shot pushes the
		// opposite way. Recoil must therefore come after this call.
		bulletDir = (Vector2)PlayerMove.instance.TankeDir;
		return bulletDir * bulletSpeed;

	}

	private Vector3 oldTransform;
	private Vector3 nowTransform;
	//根据战区转的方向后坐力
	private void Recoil(float tempRatio)
	{
		//获得射击的反方向
		rB2D.velocity += bulletDir * RecoilTemp * -1 * tempRatio;
	}

	//被击退
	private Vector3 playerOffset;
	/// <summary>
	/// The tank is pushed away from vec with a speed change of power. The direction uses
	/// localPosition, so vec must be in the same parent space.
	/// </summary>
	public void BeatBack(Vector3 vec, float power)
	{
		// Unit vector from the tank toward vec; adding its negative pushes the tank away. Example:
		// vec at (10,0), tank at (0,0), power 4 adds (-4,0) to velocity.
		playerOffset = Vector3.Normalize (vec - transform.localPosition); 
		Vector2 powerV2 = (Vector2)playerOffset * power;
		rB2D.velocity += powerV2 * -1;
	}
}
