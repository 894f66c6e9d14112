/*
 * Runs a defend-the-base minigame, using the static instance as the entry point for other scripts.
 * Awake finds the UI parts, sets base HP and hooks the panel button to GameAgain. Start creates
 * the player and the base. GameAgain starts a round by resetting the score, HP and spawn timers.
 * Update then counts down player respawns and spawns four enemy types on shrinking timers. When
 * base HP, kept as a "number|" string, reaches zero, GameOver stops spawning, clears the map and
 * rewires the same button to upload the score, and a successful server reply destroys the whole
 * game through GameExit.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using LitJson;
using DG.Tweening;

//跟踪状态
public enum TargetMoveState
{
    Start,//开始
    Up,
    Right,
    Down,
    Left,
    None
}

public class TankGameCtrl : MonoBehaviour {

    /// <summary>
    /// Assigned in Awake, so the most recently awakened instance is the one other scripts reach.
    /// </summary>
    public static TankGameCtrl instance;

    /// <summary>
    /// 预设资源数组
    /// </summary>
    public GameObject[] prefabs;

    public Transform mapLayer;

    public GameObject PlayerPrefabs;//玩家预设
    public GameObject[] EnemyPrefabs;//敌人预设
    /// <summary>
    /// 游戏状态
    /// </summary>
    /// 
    [HideInInspector]
    public GameStates gameStates = GameStates.Stop;

    [HideInInspector]
    public GameObject player;
    private GameObject base1;

    public GameObject basePre;

    /// <summary>
    /// 游戏结束，防止切场景之后还能在进游戏中获得分数
    /// </summary>
    public bool isGameOver;

    public Image baseHeadImage;
    public Text btnGm;
    public int playerID = 2;
    /// <summary>
    /// Default base sprite id; Open replaces it, and initBase reads it to load the base model and
    /// head icon.
    /// </summary>
    private int baseID = 114;

    /// <summary>
    /// Base spawn intervals in seconds, indexed 0 to 3 to match EnemyPrefabs.
    /// </summary>
    public float[] enemyBornTime;

    /// <summary>
    /// 最总分数
    /// </summary>
    public Text showScoreTxt;

    /// <summary>
    /// 大本营血量滚动条
    /// </summary>
    private Slider baseHpSlider;
    private Text baseHpText;

    /// <summary>
    /// Only the text before the first '|' is read by getfloat; initialBaseHp is both the starting
    /// value and the cap.
    /// </summary>
    private string initialBaseHp = "30|";
    private string baseHp = "30|";

    /// <summary>
    /// 大本营HP属性
    /// </summary>
    public string BaseHp
    {

        get
        {
            return baseHp;
        }
        set
        {
            // The setter clamps to the range 0 to initial, e.g. "35|" is cut back to "30|". It
            // then redraws the slider and text and calls GameOver at zero, so baseHpSlider and
            // baseHpText must already be assigned.
            baseHp = value;
            //判断血量是否超上线
            if (getfloat(baseHp) >= getfloat(initialBaseHp))
            {
                baseHp = initialBaseHp;
            }
            //判断是否死亡
            if (getfloat(baseHp) <= 0)
            {
                baseHp = "0|";
            }
            //更新血量UI
            baseHpSlider.value = getfloat(baseHp) / getfloat(initialBaseHp);
            baseHpText.text = getfloat(baseHp) + "/" + getfloat(initialBaseHp);
            //判断是否结算
            if (getfloat(baseHp) <= 0)
            {
                // Every assignment of zero or less calls GameOver, not just the first one.
                GameOver();
            }
        }
    }

    public float getfloat(string hp)
    {

        // float.Parse throws if the text before '|' is not a number.
        return float.Parse(hp.Split('|')[0]);
    }

    /// <summary>
    /// 玩家死亡界面
    /// </summary>
    /// 
    public Transform UILayer;
    private bool playerIsDeath = false;//玩家死亡状态

    public float deathTimes;
    /// <summary>
    /// The first countdown uses 10; after each respawn or game over it is reset to deathTimes.
    /// </summary>
    private float deathTimer = 10;//玩家死亡倒计时
    private Text deathTimerText;

    //障碍物预设
    public GameObject Stone;
    public GameObject Leaf;

    public void BaseHpAdd(float hp)
    {

        float ohp = getfloat(baseHp);
        // Negative hp is damage; the new value still passes through the BaseHp setter's clamp,
        // e.g. 30 + (-4) gives "26|".
        ohp += hp;

        BaseHp = ohp + "|";
    }



    /// <summary>
    /// 是否开始怪物生成
    /// </summary>
    private bool isBornEnemy = false;
    //开始界面
    public GameObject startPanel;
    private Text startTipsText;
    //道具提示界面
    public Image shootImage;
    public Image shotShootImage;
    public Image penetrateShootImage;
    public Image speedTipsImage;
    public Image baseHpTipsImage;
    public Image hpTipsImage;
    public Image speedPropTipsImage;

    //易游戏对战摇杆
    public Eat_JoyStick joyStick;

    public Transform[] enemyBornPos;

    /// <summary>
    /// 得分
    /// </summary>
    private ScoreManager scoreManager;

    public ArrayList enemys = new ArrayList();//使用本次新添加的敌人，临时存储

    //发射子弹控制脚本引用
    public Image bulletBtImage;

    public int needAddEnemyNum = 20;
    private float enemy1BornTimer = 0;//第1种怪物计时器（小坦克出生间隔）
    private float enemy2BornTimer = 0;

    private float enemy3BornTimer = 0;
    private float enemy4BornTimer = 0;

    private float Timer;//计时器
    public float enemy2FirstBorn;
    public float enemy3FirstBorn;


    /// <summary>
    /// Each spawn of a type increments its counter, so the next interval for that type is a little
    /// shorter.
    /// </summary>
    private float enemy1BornLessTime = 1f;
    private float enemy2BornLessTime = 1f;
    private float enemy3BornLessTime = 1f;
    private float enemy4BornLessTime = 1f;
    // 声音播放组件
    private AudioSource audioSource;

    // 道具获得
    public AudioClip audioProp;
    // 敌人死亡
    public AudioClip audioEnemyDeath;
    // 敌人受击
    public AudioClip audioEnemyHit;
    // 黑火光环
    public AudioClip audioBlackFire;
    // 割裂术
    public AudioClip audioCut;
    // 脉冲流血
    public AudioClip audioBleed;
    // 爆炸核弹
    public AudioClip audioBlomb;
    //主基地中弹
    public AudioClip audioBaseHit;
    //角色死亡
    public AudioClip audioPlayerDeath;
    //游戏结束
    public AudioClip audioGameOver;
    //开始按钮
    public AudioClip audioBeginBt;
    //石头
    public AudioClip audioStone;
    //树
    public AudioClip audioLeaf;
    //加速
    public AudioClip audioSpeed;


    void Awake()
    {
        instance = this;
        //初始化界面元素
        Initialize();
        // The same button later gets its listener swapped by GameOver.
        btnGm.transform.parent.GetComponent<Button>().onClick.AddListener(GameAgain);
    }

    // Use this for initialization
    void Start()
    {
        //如果没有玩家和大本营就创建
        if (player == null)
        {
            // The player and base are created only once for the life of this component.
            initPlayer();
        }
        if (base1 == null)
        {
            initBase();
        }
        shootImage.overrideSprite = JhUtils.getSkillIcon("151");
        shotShootImage.overrideSprite = JhUtils.getSkillIcon("104");
        penetrateShootImage.overrideSprite = JhUtils.getSkillIcon("77");
        speedTipsImage.overrideSprite = JhUtils.getSkillIcon("13");
        baseHpTipsImage.overrideSprite = JhUtils.getWuPiIcon("4009");
        hpTipsImage.overrideSprite = JhUtils.getWuPiIcon("14");
        speedPropTipsImage.overrideSprite = JhUtils.getSkillIcon("13");
        AppGlobal.UM.loding.closeLoding();
    }

    //游戏初始化
    private void Initialize()
    {
        baseHpSlider = UILayer.FindChild("BaseHpSlider").GetComponent<Slider>();
        deathTimerText = UILayer.FindChild("PlayerDeathTimer").GetComponent<Text>();
        baseHpText = baseHpSlider.transform.FindChild("BaseHpText").GetComponent<Text>();
        startTipsText = startPanel.transform.FindChild("TipsText").GetComponent<Text>();
        audioSource = this.GetComponent<AudioSource>();

        // Must come after the slider and text lookups above, because the setter writes to them.
        BaseHp = initialBaseHp;
        baseHpSlider.value = 1f;
        startPanel.SetActive(true);

        startTipsText.text = "你们被困在诺德森平原，你的战友受伤了。你必须在此守护战友并等待救援，但是接下来要面对的会是什么呢？";
    }


    void OnEnable()
    {

    }

    /// <summary>
    /// 生成敌人
    /// </summary>
    /// <param name="Pr"></param>
    private void BornEnemy(GameObject Pr, float size)
    {
        GameObject go = GameObject.Instantiate(Pr);
        go.transform.SetParent(mapLayer, false);
        // Spawns at the local position of a randomly chosen enemyBornPos entry.
        go.transform.localPosition = enemyBornPos[Random.Range(0, enemyBornPos.Length)].localPosition;

        EnemyTank ET = go.GetComponent<EnemyTank>();
        // The sprite comes from the prefab's own EnemyTank.monsterId.
        go.GetComponent<Image>().overrideSprite = JhUtils.getMonseterModel(ET.monsterId.ToString());
        SetImageSize(go, size);
    }

    //实例化各个界面元素
    private void initPlayer()
    {
        player = GameObject.Instantiate(PlayerPrefabs);

        player.transform.SetParent(mapLayer, false);
        // The player starts at (50,50) in mapLayer space, and the base sits at the origin.
        player.transform.localPosition = new Vector3(50, 50, 0);
    }

    private void initBase()
    {
        base1 = GameObject.Instantiate(basePre);
        base1.transform.SetParent(mapLayer, false);
        base1.transform.localPosition = new Vector3(0, 0, 0);

        base1.GetComponent<Image>().overrideSprite = JhUtils.getMonseterModel(baseID.ToString());
        baseHeadImage.overrideSprite = JhUtils.getMonseterIcon(baseID.ToString());
        SetImageSize(base1, 0.5f);
    }

    /// <summary>
    /// 游戏结束方法
    /// </summary>

    public void GameOver()
    {
        startPanel.SetActive(true);
        // scoreManager is only created in GameAgain, so GameOver depends on a round having
        // started.
        startTipsText.text = "很遗憾你并没有等到救援，本轮游戏你获得了" + scoreManager.getScore() + "分";
        PlayerInfo.instance.RefreshPlayer();
        PlayerMove.instance.shootPos.gameObject.SetActive(false);
        joyStick.joyEnable = false;
        // Stopping coroutines and clearing isBornEnemy halts all further spawning from this
        // component.
        StopAllCoroutines();
        isBornEnemy = false;
        // A running respawn countdown ends with the game.
        playerIsDeath = false;
        deathTimer = deathTimes;
        deathTimerText.gameObject.SetActive(false);

        CleanScene();



        btnGm.text = "退出游戏";
        Button but = btnGm.transform.parent.GetComponent<Button>();
        // Dropping the GameAgain listener means the button now uploads the score and then exits,
        // instead of starting another round.
        but.onClick.RemoveAllListeners();
        but.onClick.AddListener(upLoadScore);
        showScoreTxt.text = scoreManager.getScore();
        gameStates = GameStates.Stop;
        // Passing true stops the current sound before the game-over clip plays.
        playAudio(audioGameOver, true);
    }

    private void upLoadScore()
    {
        AppGlobal.UM.loding.showLoding();
        HtppUtil hu = new HtppUtil();
        WWWForm form = new WWWForm();
        // The score and the game type are both encrypted with AppGlobal.MMKey before posting.
        form.AddField("gameScore", JHCodeUtil.Encrypt(scoreManager.getScore(), AppGlobal.MMKey));
        form.AddField("type", JHCodeUtil.Encrypt("shouHu", AppGlobal.MMKey));
        // A new HtppUtil and handler are created for each upload attempt.
        hu.resultHandler += hu_resultHandler;
        hu.post(AppGlobal.SERVER_IP + ServerAction.updateLoadScore, form);
    }

    void hu_resultHandler(WWW www, JsonData jd)
    {
        AppGlobal.UM.loding.closeLoding();
        // On a network error only the loading indicator closes; the button still uploads, so the
        // player can press it again.
        if (www.error != null)
        {
            return;
        }

        if (jd == null)
        {
            Debug.Log("json空的");
            return;
        }

        // State "1" means the server accepted the score; any other state shows the server's msg
        // and keeps the result panel open.
        if (jd["state"].ToString() == "1")
        {
            GameExit();
        }
        else
        {
            AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
        }
    }

    public void GameAgain()
    {
        // A fresh ScoreManager is created each round, which resets the score.
        scoreManager = new ScoreManager();
        BaseHp = initialBaseHp;
        startPanel.SetActive(false);
        PlayerInfo.instance.isAlive = true;
        PlayerMove.instance.shootPos.gameObject.SetActive(true);
        joyStick.joyEnable = true;

        PlayerReborn();
        isBornEnemy = true;
        // Zeroed timers make enemy types 1 and 4 spawn on the first frame of the round.
        CleanEnemyBornTime();
        gameStates = GameStates.Run;

        playAudio(audioBeginBt);
    }

    public void GameExit()
    {
        playAudio(audioBeginBt);
        Destroy(player);
        Destroy(base1);
        startPanel.SetActive(false);

        // Destroy takes effect at the end of the frame, after the player, base and panel are
        // handled.
        Destroy(gameObject);
    }


    //分数增加逻辑
    public void addScore(string score)
    {
        // ScoreManager.addScore returns the running total, which is written straight to the label.
        showScoreTxt.text = (scoreManager.addScore(score)).ToString();
    }

    /// <summary>
    /// 缩放图片
    /// </summary>
    /// <param name="sizeRatio"></param>
    public void SetImageSize(GameObject go, float sizeRatio)
    {
        Image img = go.GetComponent<Image>();
        img.SetNativeSize();
        // The image is scaled from its native size, with a collider of 80% by 90%, e.g. native
        // 200x100 at 0.5 gives 100x50 and a collider of 80x45.
        img.rectTransform.sizeDelta = new Vector2(img.rectTransform.sizeDelta.x * sizeRatio, img.rectTransform.sizeDelta.y * sizeRatio);
        img.GetComponent<BoxCollider2D>().size = new Vector2(img.rectTransform.sizeDelta.x * 0.8f, img.rectTransform.sizeDelta.y * 0.9f);

    }


    public void shootPointDown()
    {
        PlayerAttack.instance.isShoot = true;
        // DOTween greys the button over 0.1 s while it is held; shootPointUp restores white.
        bulletBtImage.DOColor(new Color(0.8f, 0.8f, 0.8f, 1), 0.1f);
    }

    public void shootPointUp()
    {
        PlayerAttack.instance.isShoot = false;
        bulletBtImage.DOColor(new Color(1f, 1f, 1f, 1), 0.1f);
    }

    public void GetStonePropNum(int num)
    {
        Transform StoneButton = UILayer.FindChild("StoneButton");

        // Counts of zero or less hide the button entirely.
        if (num > 0)
        {
            StoneButton.gameObject.SetActive(true);
            Text temp = StoneButton.transform.FindChild("temp").GetComponent<Text>();
            temp.text = "X" + num;
        }
        else
        {
            StoneButton.gameObject.SetActive(false);
        }
    }

    public void Open(string headId)
    {

        // int.Parse throws on a non-numeric headId. baseID is read only by initBase in Start, so a
        // call after the base exists does not change it.
        baseID = int.Parse(headId);
        gameObject.SetActive(true);
    }

    // Update is called once per frame
    void Update()
    {




        //玩家死亡计时函数
        if (playerIsDeath)
        {
            deathTimer -= Time.deltaTime;
            // Whole seconds are rounded up for display, e.g. 3.4 shows 4 and 0.2 shows 1.
            deathTimerText.text = "角色死亡，距离复活还有" + ((int)deathTimer + 1) + "秒";



            if (deathTimer <= 0)
            {
                // The flag and timer are reset before PlayerReborn, so the countdown runs once per
                // death.
                playerIsDeath = false;
                deathTimer = deathTimes;
                PlayerReborn();
            }
        }


        //怪物生成控制器
        if (isBornEnemy)
        {
            BornEnemyController();
        }
    }

    /// <summary>
    /// 多种类型怪物生成控制器
    /// </summary>
    private void BornEnemyController()
    {
        // Timer measures time since the round started. Types 1 and 4 tick from the start, while
        // types 2 and 3 only tick once Timer reaches enemy2FirstBorn or enemy3FirstBorn.
        Timer += Time.deltaTime;
        enemy1BornTimer -= Time.deltaTime;
        enemy4BornTimer -= Time.deltaTime;

        //出生敌人1
        if (enemy1BornTimer <= 0)
        {
            enemy1BornTimer = enemyBornTime[0];
            BornEnemy(EnemyPrefabs[0], 0.5f);
            //敌人1出生加速
            enemy1BornTimer -= 0.015f * (enemy1BornLessTime++);

            if (enemy1BornTimer <= 1)
            {
                enemy1BornTimer = 1;
            }
        }

        //出生敌人4
        if (enemy4BornTimer <= 0)
        {
            enemy4BornTimer = enemyBornTime[3];
            BornEnemy(EnemyPrefabs[3], 0.5f);

            // Type 4 shrinks by 0.02 per spawn and never goes below 5 s, even when
            // enemyBornTime[3] is smaller.
            enemy4BornTimer -= 0.02f * (enemy4BornLessTime++);
            if (enemy4BornTimer <= 5)
            {
                enemy4BornTimer = 5;
            }
        }


        if (Timer >= enemy2FirstBorn)
        {
            enemy2BornTimer -= Time.deltaTime;
            //出生敌人2
            if (enemy2BornTimer <= 0)
            {
                enemy2BornTimer = enemyBornTime[1];
                BornEnemy(EnemyPrefabs[1], 0.55f);
                // Type 2 shrinks by 0.03 per spawn and is floored at 4 s.
                enemy2BornTimer -= 0.03f * (enemy2BornLessTime++);
                if (enemy2BornTimer <= 4)
                {
                    enemy2BornTimer = 4;
                }
            }
        }

        if (Timer >= enemy3FirstBorn)
        {
            enemy3BornTimer -= Time.deltaTime;
            //出生敌人3
            if (enemy3BornTimer <= 0)
            {
                enemy3BornTimer = enemyBornTime[2];
                BornEnemy(EnemyPrefabs[2], 0.8f);
                // Type 3 shrinks by 15 s per spawn and is floored at 50 s, e.g. a base of 100
                // gives 85, 70, 55, then 50.
                enemy3BornTimer -= 15 * (enemy3BornLessTime++);
                if (enemy3BornTimer <= 50)
                {
                    enemy3BornTimer = 50;
                }
            }

        }


    }

    /// <summary>
    /// 计时器归0
    /// </summary>
    private void CleanEnemyBornTime()
    {
        enemy1BornLessTime = 1f;
        enemy2BornLessTime = 1f;
        enemy3BornLessTime = 1f;
        enemy4BornLessTime = 1f;
        enemy1BornTimer = 0;
        enemy2BornTimer = 0;
        enemy3BornTimer = 0;
        enemy4BornTimer = 0;

        // Resetting Timer also delays types 2 and 3 again until their first-born thresholds.
        Timer = 0;
    }

    public void GetLeafPropNum(int num)
    {
        Transform LeafButton = UILayer.FindChild("LeafButton");

        if (num > 0)
        {
            LeafButton.gameObject.SetActive(true);
            Text temp = LeafButton.transform.FindChild("temp").GetComponent<Text>();
            temp.text = "X" + num;
        }
        else
        {
            LeafButton.gameObject.SetActive(false);
        }

    }

    public void PlaceObstacle(Vector3 V3, PropType propType)
    {
        GameObject go = null;
        // Only StoneProp and LeafProp place anything, and each uses up one item from the
        // PlayerInfo count.
        Transform obstacleLayer = mapLayer.transform.FindChild("ObstacleLayer");
        if (propType == PropType.StoneProp)
        {
            go = GameObject.Instantiate(Stone);
            PlayerInfo.instance.StoneNum--;
            go.transform.SetParent(obstacleLayer, false);
            // z is forced to 0 so the obstacle lies flat in the obstacle layer.
            go.transform.localPosition = new Vector3(
            V3.x,
            V3.y,
            0);
        }
        else if (propType == PropType.LeafProp)
        {
            go = GameObject.Instantiate(Leaf);
            PlayerInfo.instance.LeafNum--;
            go.transform.SetParent(obstacleLayer, false);
            go.transform.localPosition = new Vector3(
            V3.x,
            V3.y,
            0);
        }
    }


    public void PlayerDeath()
    {
        // Update runs the countdown while this flag is set and then calls PlayerReborn.
        playerIsDeath = true;
        deathTimerText.gameObject.SetActive(true);
        PlayerInfo.instance.RefreshPlayer();
    }

    private void PlayerReborn()
    {
        player.SetActive(true);
        PlayerInfo.instance.isAlive = true;
        deathTimerText.gameObject.SetActive(false);
    }

    /// <summary>
    /// 游戏退出，游戏结束清理场景内GameObject
    /// </summary>
    private void CleanScene()
    {
        // GetComponentsInChildren skips inactive objects by default, so only active enemies,
        // bullets and props are removed.
        EnemyTank[] enemys = mapLayer.transform.GetComponentsInChildren<EnemyTank>();
        foreach (EnemyTank go in enemys)
        {
            Destroy(go.gameObject);
        }

        Transform obstacleLayer = mapLayer.transform.FindChild("ObstacleLayer");
        ObstacleControl[] ocs = obstacleLayer.GetComponentsInChildren<ObstacleControl>();
        foreach (ObstacleControl oc in ocs)
        {
            // Obstacles and props are destroyed through their parent, which is treated as the root
            // of each placed object.
            Destroy(oc.transform.parent.gameObject);
        }

        Bullet[] bullets = mapLayer.transform.GetComponentsInChildren<Bullet>();
        foreach (Bullet bullet in bullets)
        {
            Destroy(bullet.gameObject);
        }
        Prop[] props = mapLayer.transform.GetComponentsInChildren<Prop>();
        foreach (Prop prop in props)
        {
            Destroy(prop.transform.parent.gameObject);
        }
        // The map layer is returned to the origin for the next round.
        mapLayer.localPosition = Vector3.zero;
    }

    /// <summary>
    /// 播放音乐
    /// </summary>
    /// <param name="ap"></param>
    public void playAudio(AudioClip ap, bool isStop = false)
    {
        if (isStop)
        {
            audioSource.Stop();
        }
        audioSource.PlayOneShot(ap);
    }

    //关闭角色射击点
    public void ClosePlayerEffect()
    {
        GameObject go = player.transform.FindChild("shootPos").gameObject;
        go.SetActive(false);
    }

    public void OpenPlayerEffect()
    {
        GameObject go = player.transform.FindChild("shootPos").gameObject;
        go.SetActive(true);
    }



    //退出话框
    public void exitShouWeiClick()
    {
        // Confirming calls GameExit directly, so the score is never uploaded on this path.
        AppGlobal.UM.dialogisOK.openDialog("本论分数将不会上传，确定要退出游戏吗？", "确定", "取消", GameExit);
    }
}
