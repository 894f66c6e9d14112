
//设置
public class AppSetting
{
    //声音是否打开 1开 0关(存在 PlayerPrefs "canAudio")
    public static int AUDIO_IS_OPEN = 1;
}
