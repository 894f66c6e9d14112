/*
 * Static state shared by the whole game: the UI manager, server addresses, session keys and
 * cookie, and player and server identifiers, filled in as loading and login proceed.
 */
using System;

//全局静态数据
public class AppGlobal
{
    //界面工具管理(UIUtilManager.Awake 里赋值)
    public static UIUtilManager UM;
    //取服务器列表的地址(环境变量 GAME_SERVER,没有就用本机),必须以 / 结尾
    public static string GET_SERVER_IP = getServerIp();
    //选中的游戏服地址(SelectServer 里赋值)
    public static string SERVER_IP;
    //登录后的加密key(cookie 最后16位)
    public static string MMKey;
    //登录注册用的加密key(16位,服务器用同一个)
    public static string RegAndLoginKey = "JhRegLoginKey016";
    //本机保存密码用的加密key(由设备id得出,16位)
    public static string PrefsKey { get { return JHCodeUtil.MD5(UnityEngine.SystemInfo.deviceUniqueIdentifier).Substring(0, 16); } }
    //签名key
    public static string TokenKey;
    //用户id,"0"表示未登录
    public static string USER_ID = "0";
    //会话cookie
    public static string COOKIE = "";
    //请求序号
    public static int key;
    //错误信息(被踢下线等)
    public static string ErrorInfo;
    //用户创建时间
    public static string usCtime;
    //服务器id
    public static string serverId;
    //服务器名
    public static string serverName;
    //单开检查值
    public static string Single;

    /// <summary>
    /// Reads the GAME_SERVER environment variable and falls back to a local default when it is
    /// unset or empty. It then appends a trailing "/" if one is missing, so that action paths can
    /// be joined by plain concatenation, as in SERVER_IP + ServerAction.addFirend.
    /// </summary>
    static string getServerIp()
    {
        string ip = Environment.GetEnvironmentVariable("GAME_SERVER");
        if (string.IsNullOrEmpty(ip))
        {
            ip = "http://127.0.0.1:8090/";
        }
        if (!ip.EndsWith("/"))
        {
            ip += "/";
        }
        return ip;
    }
}
