/*
 * Keeps the player's health, special ammo counts and stone and leaf prop counts, and mirrors each
 * change into the UI or into TankGameCtrl through property setters. Awake publishes the static
 * instance and looks up the slider and the attack buttons under TankGameCtrl's UILayer, so
 * TankGameCtrl.instance must exist before this Awake runs. hurt lowers Hp, shows the hit effect,
 * and on reaching zero marks the player dead and notifies the controller. RefreshPlayer resets
 * every count through its setter, then hides and parks the player and restores PlayerMove's speed.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using DG.Tweening;

public class PlayerInfo : MonoBehaviour
{

    public static PlayerInfo instance;

    public bool isAlive = false;
    /// <summary>
    /// 玩家血量
    /// </summary>
    public float initialHp = 10;
    /// <summary>
    /// 血量的过渡动画
    /// </summary>
    private Image img;
    private Color original;
    /// <summary>
    /// Only the upper bound is clamped here. The slider shows the fraction left: hp 7.5 with
    /// initialHp 10 gives 0.75.
    /// </summary>
    public float Hp
    {
        get
        {
            return hp;
        }
        set
        {
            hp = value;

            if (hp >= initialHp)
            {
                hp = initialHp;
            }

            hpSlider.value = hp / initialHp;
        }
    }
    private float hp = 10;

    private Slider hpSlider;

    public float FireLevel = 1;

    /// <summary>
    /// 玩家当前所装类型炮弹
    /// </summary>
    public BulletType bType;
    /// <summary>
    /// 穿透弹数量
    /// </summary>
    public int PenetrateNum
    {
        get
        {
            return penetrateNum;
        }
        set
        {
            penetrateNum = value;
            if (penetrateNum >= 10)
            {
                penetrateNum = 10;
            }
            if (penetrateNum > 0)
            {
                penetrateBt.SetActive(true);
                penetrateNumText.text = penetrateNum.ToString();
            }else
            {
                penetrateBt.SetActive(false);
            }
        }
    }
    /// <summary>
    /// 霰弹射击数量
    /// </summary>
    public int ShotNum
    {
        get
        {
            return shotNum;
        }
        set
        {
            shotNum = value;
            if (shotNum >= 10)
            {
                shotNum = 10;
            }
            if (shotNum > 0)
            {
                shotBt.SetActive(true);
                ShotNumText.text = shotNum.ToString();
            }else
            {
                shotBt.SetActive(false);
            }
        }
    }

    private int penetrateNum;
    private Transform attackPanel;
    private GameObject penetrateBt;
    private Text penetrateNumText;

    public int shotNum;
    private GameObject shotBt;
    private Text ShotNumText;

    private void Awake()
    {
        instance = this;
        Initialize();
    }

    private void Initialize()
    {
        img = GetComponent<Image>();
        original = img.color;
        hpSlider = GetComponentInChildren<Slider>();
        // This writes the field directly rather than Hp, so the slider is not touched during
        // initialization.
        hp = initialHp;

        // These go through the setters, which report the starting counts of 4 to TankGameCtrl.
        LeafNum = 4;
        StoneNum = 4;

        attackPanel = TankGameCtrl.instance.UILayer.transform.FindChild("AttackButton");
        //穿透弹相关
        penetrateBt = attackPanel.transform.FindChild("PenetrateShoot").gameObject;
        penetrateNumText = penetrateBt.transform.FindChild("Text").GetComponent<Text>();
        //霰弹相关
        shotBt = attackPanel.transform.FindChild("ShotShoot").gameObject;
        ShotNumText = shotBt.transform.FindChild("Text").GetComponent<Text>();
    }

    void Start()
    {
        //设置怪物为玩家的图片
        GetComponent<Image>().overrideSprite = JhUtils.getMonseterModel(AppGlobal.UM.HeadId);
        //控制玩家图片大小
        TankGameCtrl.instance.SetImageSize(this.gameObject, 0.5f);
    }

    public void hurt(float attack)
    {
        Hp -= attack;
        StopCoroutine("goRed");
        if (Hp <= 0)
        {
            Hp = 0;
            isAlive = false;
            TankGameCtrl.instance.PlayerDeath();
            TankGameCtrl.instance.playAudio(TankGameCtrl.instance.audioPlayerDeath, true);
        }
        // The hit effect stays on for 1.2 s after the last hit.
        transform.FindChild("Hit").gameObject.SetActive(true);
        // Cancelling first means an earlier scheduled close cannot hide the effect while a newer
        // hit is still showing.
        CancelInvoke("CloseHitEffect");
        Invoke("CloseHitEffect", 1.2f);
    }

    /// <summary>
    /// 关闭受击特效
    /// </summary>
    void CloseHitEffect()
    {
        transform.FindChild("Hit").gameObject.SetActive(false);
    }

    /// <summary>
    /// Tweens the image toward red over 0.25 s with DOTween, then after 0.5 s snaps it back to the
    /// colour captured in Initialize.
    /// </summary>
    IEnumerator goRed()
    {
        img.DOColor(Color.red, 0.25f);
        yield return new WaitForSeconds(0.5f);
        img.color = original;
    }

    /// <summary>
    /// 石头数量
    /// </summary>
    public int StoneNum
    {
        get
        {
            return stoneNum;
        }
        set
        {
            stoneNum = value;
            TankGameCtrl.instance.GetStonePropNum(stoneNum);
        }
    }
    public int stoneNum;
    /// <summary>
    /// 树叶数量
    /// </summary>
    public int LeafNum
    {
        get
        {
            return leafNum;
        }
        set
        {
            leafNum = value;
            TankGameCtrl.instance.GetLeafPropNum(leafNum);
        }
    }
    public int leafNum;

    /// <summary>
    /// 获取穿透子弹
    /// </summary>
    public void GetPenetrateBullet()
    {
        PenetrateNum ++;
    }

    /// <summary>
    /// 获取霰弹子弹
    /// </summary>
    public void GetShotBullet()
    {
        ShotNum ++;
    }

    /// <summary>
    /// 玩家死亡后重置状态
    /// </summary>
    public void RefreshPlayer()
    {
        // Each reset runs through its setter, so the slider returns to full, both buttons hide,
        // and the controller receives zero stone and leaf counts.
        Hp = initialHp;
        PenetrateNum = 0;
        ShotNum = 0;
        StoneNum = 0;
        LeafNum = 0;
        this.gameObject.SetActive(false);
        PlayerMove.instance.ReductionSpeed();
        transform.localPosition = new Vector3(100, 100, 0);
        // isAlive stays false here, so joystick input is ignored until it is set true again.
        isAlive = false;
    }
}
