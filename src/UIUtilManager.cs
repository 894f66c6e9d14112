/*
 * Holds shared UI references and player values and registers itself in AppGlobal.UM during Awake,
 * so other scripts must not use it before then. setActiveForAnim, either directly or through a
 * coroutine, ends in doSetActive, which plays the click sound through playBtClickAudio and
 * playAudio. activeVersions numbers each object's calls so that an earlier delayed call is dropped
 * when a later one arrives. The sound setting is applied as volume in Awake, and playAudio also
 * checks it.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// 界面工具管理,挂在 "MainCameraUM" 上,Awake 时设为 AppGlobal.UM:
/// 提示信息、加载遮罩、确认框、声音、顶部栏(金币/钻石/昵称/等级/vip)和玩家的常用数值。
/// </summary>
public class UIUtilManager : MonoBehaviour
{
    //提示信息
    public MessageRect messageRect;
    //加载遮罩
    public Loding loding;
    //确认框
    public DialogisOK dialogisOK;
    //声音资源
    public AudioManager audioManager;
    //关闭/打开窗口
    public CloseGmScritp closeGmScritp;
    public ShowGmScritp showGmScritp;

    //音效
    public AudioSource audioSource;
    //背景音乐
    public AudioSource bgAudioSource;

    //顶部栏
    public Text jinBi;
    public Text zuanShi;
    public Text nickName;
    public Text level;
    public Text vipText;

    //新手引导用的选中框和引导层
    public RectTransform selectTf;
    public Transform newPlayerView;
    //屏蔽点击的遮罩
    public GameObject pingBi;
    //新成就提示图标
    public GameObject newChengJiuImg;
    //默认技能图标
    public Sprite defaultSkIcon;

    //战斗
    public PKControl PC;
    //对话
    public Talk TK;
    //查看玩家信息
    public SeeUserInfo SUI;
    //宝箱
    public BaoXiang baoXiang;
    //物品奖励弹框
    public WPJiangLi wuPinJLDig;
    //成就弹框
    public ChengJiuDg chengJiuDg;
    //新手引导
    public NewPlayerGuide newPlayerGuide;

    //玩家数值
    public string HeadId;
    public string TiLi;
    public string maxTiLi;
    //部落id,"0"表示没有部落
    public string blId = "0";
    public string maxShangZhen;
    public string mingWang;
    public int maoxianLevel;
    public int vipLevel;
    public int chongzhiRMB;

    //正在播放的技能音效(0.1秒内同一音效只播一次)
    public List<string> pkEftList = new List<string>();

    //每个gameObject最后一次 setActiveForAnim 的序号,延时的显示/隐藏只在没有更新的调用时生效
    Dictionary<GameObject, int> activeVersions = new Dictionary<GameObject, int>();

    /// <summary>
    /// Start reads messageRect, so the hiding here happens before it is shown in Start.
    /// </summary>
    void Awake()
    {
        AppGlobal.UM = this;
        //提示、加载、确认框开始时都不显示
        if (messageRect != null)
        {
            messageRect.gameObject.SetActive(false);
        }
        if (loding != null)
        {
            loding.gameObject.SetActive(false);
        }
        if (dialogisOK != null)
        {
            dialogisOK.gameObject.SetActive(false);
        }
        //读取声音设置(JhSetting 里保存)
        AppSetting.AUDIO_IS_OPEN = PlayerPrefs.GetInt("canAudio", 1);
        if (audioSource != null)
        {
            // When sound is off, both sources are muted through volume, which is also why
            // playBackMusic does not check the setting.
            audioSource.volume = AppSetting.AUDIO_IS_OPEN == 0 ? 0f : 1.0f;
        }
        if (bgAudioSource != null)
        {
            bgAudioSource.volume = AppSetting.AUDIO_IS_OPEN == 0 ? 0f : 0.4f;
        }
    }

    void Start()
    {
        //掉线等原因回到主场景时,提示一次原因
        if (!string.IsNullOrEmpty(AppGlobal.ErrorInfo))
        {
            messageRect.showMessage(AppGlobal.ErrorInfo);
            // Clearing the value makes the reason appear only once, even if the scene loads again.
            AppGlobal.ErrorInfo = null;
        }
    }

    /// <summary>
    /// 显示或隐藏一个gameObject,delay 秒后生效(0 立即生效)。
    /// isPlayAudio: 是否播放打开/关闭的点击音效;自己播放声音的(成就弹框已播提示音、胜利/失败
    /// 已播胜负音效)和滚动通知传 false。
    /// </summary>
    public void setActiveForAnim(GameObject go, bool isActive = true, float delay = 0, bool isPlayAudio = true)
    {
        if (go == null)
        {
            return;
        }
        // Each call raises the object's number: the first call stores 1, and a second call before
        // either has been applied stores 2.
        int version = 1;
        if (activeVersions.ContainsKey(go))
        {
            version = activeVersions[go] + 1;
        }
        activeVersions[go] = version;
        // A zero or negative delay applies at once and skips the coroutine.
        if (delay <= 0)
        {
            doSetActive(go, isActive, isPlayAudio);
        }
        else
        {
            StartCoroutine(setActiveLater(go, isActive, delay, isPlayAudio, version));
        }
    }

    IEnumerator setActiveLater(GameObject go, bool isActive, float delay, bool isPlayAudio, int version)
    {
        yield return new WaitForSeconds(delay);
        //期间有新的调用或者已销毁,就不再处理
        if (go == null || !activeVersions.ContainsKey(go) || activeVersions[go] != version)
        {
            yield break;
        }
        doSetActive(go, isActive, isPlayAudio);
    }

    void doSetActive(GameObject go, bool isActive, bool isPlayAudio)
    {
        // Removing the entry makes any still-waiting delayed call for this object find no key and
        // do nothing.
        activeVersions.Remove(go);
        if (isPlayAudio)
        {
            playBtClickAudio("click");
        }
        go.SetActive(isActive);
    }

    /// <summary>
    /// 播放音效,isStop 为 true 时先停掉正在播放的音效
    /// </summary>
    public void playAudio(AudioClip clip, bool isStop = false)
    {
        if (clip == null || audioSource == null)
        {
            return;
        }
        //声音关闭时不播放音效
        if (AppSetting.AUDIO_IS_OPEN == 0)
        {
            return;
        }
        if (isStop)
        {
            audioSource.Stop();
        }
        audioSource.clip = clip;
        audioSource.Play();
    }

    /// <summary>
    /// 播放背景音乐(声音关闭时音量为0,打开后继续听到)
    /// </summary>
    public void playBackMusic(AudioClip clip)
    {
        if (clip == null || bgAudioSource == null)
        {
            return;
        }
        // The music is always restarted from the beginning, even when the same clip is passed
        // again.
        bgAudioSource.Stop();
        bgAudioSource.clip = clip;
        bgAudioSource.Play();
    }

    /// <summary>
    /// 按钮音效: "hint" 提示音, "click" 点击音
    /// </summary>
    public void playBtClickAudio(string type)
    {
        if (audioManager == null)
        {
            return;
        }
        // Any string other than "hint", including null, plays the click sound.
        if (type == "hint")
        {
            playAudio(audioManager.b_Hint, false);
        }
        else
        {
            playAudio(audioManager.b_click, false);
        }
    }
}
