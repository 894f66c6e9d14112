using UnityEngine;

//声音资源
public class AudioManager : MonoBehaviour
{
    //金币
    public AudioClip b_god;
    //叮(升级/成功)
    public AudioClip b_ding;
    //提示
    public AudioClip b_Hint;
    //奖励
    public AudioClip b_jiangLi;
    //按钮点击
    public AudioClip b_click;
    //登录背景音乐
    public AudioClip bg_login;
    //主界面背景音乐
    public AudioClip bg_Default;
    //战斗背景音乐
    public AudioClip bg_pk;
    //食物链背景音乐
    public AudioClip bg_shiWuLian;
}
