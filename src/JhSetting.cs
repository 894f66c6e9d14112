/*
 * Drives the settings panel: window size and fullscreen on the Windows player, the sound switch,
 * and redeeming a gift code with the server. Screen state lives in two fields, isFull and
 * currentSceenIndex, which are mirrored to PlayerPrefs under "isFull" and "screenIndex". Every
 * screen action updates those fields first and then calls setPxOfFull, which turns them into a
 * Screen.SetResolution call. The sound switch flips the shared AppSetting.AUDIO_IS_OPEN flag and
 * the volumes on UM's audio sources. Gift-code redemption posts the encrypted code and, on
 * success, shows the returned items.
 */
using UnityEngine;
using UnityEngine.UI;
using LitJson;

public class JhSetting : MonoBehaviour {

    public UIUtilManager UM;
    public Text audioText;
    public Text isFullTxt;
    public int isFull;
    //0 1366  1 1024 2 820 3 640
    public int currentSceenIndex;
    public GameObject setScreenGm;
    public InputField cdInputTxt;
    void Awake()
    {
        // Applies the saved window mode and fills the labels as soon as the component wakes.
        init();
    }
    //初始化
    public void init()
    {
        if (Application.platform == RuntimePlatform.WindowsPlayer)
        {
            // On first run the defaults are index 1 (1024 wide) and windowed, and setPxOfFull
            // applies them right away.
            currentSceenIndex = PlayerPrefs.GetInt ("screenIndex", 1);
            isFull = PlayerPrefs.GetInt ("isFull", 0);
            setPxOfFull ();
            isFull = PlayerPrefs.GetInt ("isFull");
            if (isFull == 0)
            {
                isFullTxt.text = " 是否全屏:╳";
            }
            else
            {
                isFullTxt.text = "是否全屏:√";
            }
            if (AppSetting.AUDIO_IS_OPEN == 0)
            {
                //设置为关闭
                audioText.text = "声音：关";
            }
            else
            {
                audioText.text = "声音：开";
            }
        }
        else
        {
            // Outside the Windows player the game is put at 1366x768 fullscreen and the labels are
            // left as they are.
            Screen.SetResolution (1366,768,true);
        }
    }
    //设置是否全屏
    public void toggleIsFull()
    {
        if (Application.platform == RuntimePlatform.WindowsPlayer)
        {
            // Turning fullscreen on also resets the saved size index to 0, so leaving fullscreen
            // later returns to the 1366x768 window. Turning it off keeps the last index.
            if (isFull == 0)
            {
                isFullTxt.text = "是否全屏:√";
                isFull = 1;
                PlayerPrefs.SetInt ("isFull", 1);
                PlayerPrefs.SetInt ("screenIndex", 0);
                currentSceenIndex = 0;
            }
            else
            {
                isFullTxt.text = " 是否全屏:╳";
                isFull = 0;
                PlayerPrefs.SetInt ("isFull", 0);
            }
            setPxOfFull();
        }
        else
        {
            setScreenGm.SetActive(false);
            Debug.Log(RuntimePlatform.WindowsPlayer);
            UM.messageRect.showMessage("该设置只有在Windows上有效果");
        }
    }
    // 设置分辨率 0 1366  1 1024 2 820 3 640
    public void setPx(int index)
    {
        if (Application.platform == RuntimePlatform.WindowsPlayer)
        {
            // Any size other than index 0 forces fullscreen off. Index 0 keeps the current
            // fullscreen setting, so while fullscreen is on, choosing it has no visible effect.
            PlayerPrefs.SetInt ("screenIndex", index);
            currentSceenIndex = index;
            if (currentSceenIndex > 0) {
                //设置全屏为false
                isFull = 0;
                PlayerPrefs.SetInt ("isFull", 0);
            }
            setPxOfFull ();
        }
        else
        {
            setScreenGm.SetActive(false);
            UM.messageRect.showMessage("该设置只有在Windows上有效果");
        }
    }

    public void setPxOfFull()
    {
        // The size menu is hidden whenever a mode is applied, including the apply made by init.
        setScreenGm.SetActive (false);
        if (Application.platform == RuntimePlatform.WindowsPlayer)
        {
            // Fullscreen ignores the size index and uses 1366x768.
            if (isFull == 1) {
                Screen.SetResolution (1366, 768, true);
                return;
            }
            // Each index maps to a fixed window size. For example, index 2 gives an 820x461
            // window. An index outside 0-3 leaves the current resolution untouched.
            switch (currentSceenIndex) {
            case 0:
                Screen.SetResolution (1366, 768, false);
                break;
            case 1:
                Screen.SetResolution (1024, 567, false);
                break;
            case 2:
                Screen.SetResolution (820, 461, false);
                break;
            case 3:
                Screen.SetResolution (640, 360, false);
                break;
            default:
                break;
            }

        }
        else
        {
            UM.messageRect.showMessage("该设置只有在Windows上有效果");
        }
    }

    //声音开关
    public void toggleAudio()
    {
        // The flag, the "canAudio" preference and both volumes change together. When sound is
        // switched on, effects play at full volume and background music at 0.4.
        if (AppSetting.AUDIO_IS_OPEN == 0)
        {
            audioText.text = "声音：开";
            AppSetting.AUDIO_IS_OPEN = 1;
            PlayerPrefs.SetInt ("canAudio", 1);
            UM.audioSource.volume = 1.0f;
            UM.bgAudioSource.volume = 0.4f;
        }
        else
        {
            audioText.text = "声音：关";
            AppSetting.AUDIO_IS_OPEN = 0;
            PlayerPrefs.SetInt ("canAudio", 0);
            UM.audioSource.volume = 0f;
            UM.bgAudioSource.volume = 0;
        }
   
    }
    //兑换cdkey
    public void exchangeCdKey()
    {
        // Trimmed input shorter than two characters is refused without sending a request. For
        // example, " a " trims to "a" and is rejected.
        if(cdInputTxt.text.Trim().Length<2)
        {
            UM.messageRect.showMessage("请输入正确的礼包码");
            return;
        }
        HtppUtil _http = new HtppUtil ();
        WWWForm _form = new WWWForm ();
        // The trimmed code is encrypted with AppGlobal.MMKey before it is sent as the "cdKey"
        // field.
        _form.AddField ("cdKey", JHCodeUtil.Encrypt(cdInputTxt.text.Trim(), AppGlobal.MMKey));
        _http.resultHandler += exchangeCdKey_resultHandler;
        _http.post (AppGlobal.SERVER_IP + ServerAction.exchangeCdKey,_form);
    }

    void exchangeCdKey_resultHandler (WWW www, JsonData jd)
    {
        UM.loding.closeLoding ();
        if (www.error != null)
        {
            //服务器挂了
            UM.messageRect.showMessage ("服务器连接失败,请检查网络");
            return;
        }
        if (jd == null)
        {
            //JSON 为空
            Debug.Log ("json空的");
            return;
        }
        // Any state other than "1" is a refusal, and its "msg" text is shown as sent. The input is
        // kept so it can be corrected.
        if(jd["state"].ToString()!="1")
        {
            UM.messageRect.showMessage (jd["msg"].ToString());
            return;
        }
        // On success the reward list under "wps" goes to the item dialog and the input box is
        // emptied.
        AppGlobal.UM.wuPinJLDig.showWuPin (jd ["wps"]);
        cdInputTxt.text = string.Empty;
    }
}
