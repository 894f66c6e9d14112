/*
 * Moves the player from joystick input on a Rigidbody2D, scrolls the map layer to follow, and
 * keeps the shoot point in front of the facing direction. Start subscribes to Eat_JoyStick's move
 * event and reads layers from TankGameCtrl.instance. A speed prop raises speed for a timed period,
 * counted down in Update, after which ReductionSpeed restores it; PlayerInfo.RefreshPlayer also
 * calls ReductionSpeed. Trigger contacts reorder the player among its siblings so that draw order
 * follows vertical position.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayerMove : MonoBehaviour
{
    public static PlayerMove instance;

    /// <summary>
    /// 道具加速增加的速度
    /// </summary>
    public float addSpeed = 3;
    /// <summary>
    /// 速度
    /// </summary>
    private float speed = 10;
    /// <summary>
    /// 初始速度
    /// </summary>
    public float initialSpeed = 6;
    /// <summary>
    /// 速度维持时间
    /// </summary>
    public float propSpeedKeepTiems = 5;
    private float propSpeedKeepTimer = 5;

    /// <summary>
    /// 坦克方向
    /// </summary>
    private Vector3 tankeDir;
    public Vector3 TankeDir
    {
        get
        {
            return tankeDir;
        }
    }

    private Transform speedTips;
    private Text speedTipsText;
    private bool SpeedAdding = false;
    /// <summary>
    /// 发射点
    /// </summary>
    public Transform shootPos;
    /// <summary>
    /// 是否处于跳跃的状态
    /// </summary>
    private bool isInJump;
    /// <summary>
    /// 是否处于跳跃的状态
    /// </summary>
    public bool moveInJump
    {
        get
        {
            return isInJump;
        }
    }

    public float gap = 10;

    Eat_JoyStick js;
    Transform mapLayer;
    Rigidbody2D playerRigidbody;

    void Awake()
    {
        instance = this;
    }

    void Start()
    {
        js = FindObjectOfType<Eat_JoyStick>();
        js.OnJoyStickTouchMove += OnJoyStickMove;
        
        mapLayer = TankGameCtrl.instance.mapLayer;

        playerRigidbody = GetComponent<Rigidbody2D>();

        shootPos = transform.FindChild("shootPos");
        speedTips = TankGameCtrl.instance.UILayer.transform.FindChild("PropSpeedTips");
        speedTipsText = speedTips.transform.FindChild("Text").GetComponent<Text>();
        speed = initialSpeed;
    }

    void Update()
    {
        // While either the map or the player is within ±400 on x, the map is shifted opposite to
        // the player's world x. For example, a map at 0 with the player at world x 2 moves the map
        // to −2.
        if ((mapLayer.localPosition.x <= 400 && mapLayer.localPosition.x >= -400) ||
            (transform.localPosition.x <= 400 && transform.localPosition.x >= -400))
        {
            mapLayer.localPosition = new Vector3(mapLayer.localPosition.x - transform.position.x,
                                                 mapLayer.localPosition.y, 0);
        }

        // The vertical pass works the same way, but with a ±420 window and a 1.2 factor on the
        // player's world y.
        if ((mapLayer.localPosition.y <= 420 && mapLayer.localPosition.y >= -420) ||
            (transform.localPosition.y <= 420 && transform.localPosition.y >= -420))
        {
            mapLayer.localPosition = new Vector3(mapLayer.localPosition.x, 
                                            mapLayer.localPosition.y - transform.position.y * 1.2f, 0);
        }
        // Before any input the direction is zero; defaulting it to (1, 0) puts the shoot point on
        // the right.
        if (tankeDir.x == 0 && tankeDir.y == 0)
        {
            tankeDir.x = 1;
        }
        //控制发射点
        shootPos.localPosition = new Vector3(tankeDir.x * 50 * GetComponent<RectTransform>().localScale.x, tankeDir.y * 50, 0);

        if (SpeedAdding)
        {
            SpeedControl();
        }
    }

    /// <summary>
    /// 控制速度逻辑
    /// </summary>
    void SpeedControl()
    {
        propSpeedKeepTimer -= Time.deltaTime;
        // Rounds the remaining time up for display: 4.3 shows "5" and 0.2 shows "1".
        speedTipsText.text = ((int)propSpeedKeepTimer + 1).ToString();
        //速度维持一段时间后恢复原来的速度
        if (propSpeedKeepTimer <= 0)
        {
            SpeedAdding = false;
            propSpeedKeepTimer = propSpeedKeepTiems;
            ReductionSpeed();
        }
    }

    void OnTriggerStay2D(Collider2D collider)
    {
        //为体现视觉差,当遇到道具是跳过不改变自己的层级
        if (collider.tag == "ObstacleStone" || collider.tag == "ObstacleLeaf")
        {
            return;
        }
        // In Unity UI, later siblings draw on top. A collider more than 5 units higher puts the
        // player after it, and one more than 5 lower puts the player before it; within 5 units the
        // order is left alone.
        if (collider.transform.localPosition.y - transform.localPosition.y > 5) 
        {
            transform.SetSiblingIndex(collider.transform.GetSiblingIndex() + 1);
        }else if (collider.transform.localPosition.y - transform.localPosition.y < -5)
        {
            transform.SetSiblingIndex(collider.transform.GetSiblingIndex() - 1);
        }
    }

    void OnJoyStickMove(Vector2 vec)
    {
        if (!PlayerInfo.instance.isAlive)
        {
            return;
        }

        tankeDir = Vector3.Normalize(vec);

        // An x of exactly zero counts as facing right.
        if (vec.x < 0)
        {
            GetComponent<RectTransform>().localScale = new Vector3(-1, 1, 1);
        }else
        {
            GetComponent<RectTransform>().localScale = new Vector3(1, 1, 1);
        }

        // Velocity is added to on each callback, never replaced, so speed works as an
        // acceleration: with speed 6 and deltaTime 0.02, each call adds 0.12 along the direction.
        playerRigidbody.velocity += new Vector2(tankeDir.x, tankeDir.y) * Time.deltaTime * speed;
    }

    /// <summary>
    /// 道具加速
    /// </summary>
    public void PropAddSpeed()
    {
        TankGameCtrl.instance.playAudio(TankGameCtrl.instance.audioSpeed, false);
        // A second prop during a boost only refills the timer, so addSpeed is never stacked.
        if (SpeedAdding)
        {
            propSpeedKeepTimer = propSpeedKeepTiems;
            return;
        }
        // With the defaults this takes speed from 6 to 9. The countdown starts from the timer's
        // current value, which SpeedControl resets to propSpeedKeepTiems when a boost ends.
        speed += addSpeed;
        speedTips.gameObject.SetActive(true);
        //前5s加速
        SpeedAdding = true;
    }

    /// <summary>
    /// 恢复速度
    /// </summary>
    public void ReductionSpeed()
    {
        speed = initialSpeed;
        speedTips.gameObject.SetActive(false);
    }
}
