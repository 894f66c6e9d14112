using System.Runtime.CompilerServices;
/**
用于存储SDK初始化参数的数据表。
 */
public static class UCConfig 
{
	/**
渠道分配的CPID游戏ID。
	 */
	public static int cpid = 0;
	/**
渠道分配给游戏的ID。
	 */
	public static int gameid = 0;
	/**
游戏在游戏渠道后台设置的服务器名称。
不区分大小写，sdk 内部会将字母转化为小写，
所以后台最好不要用大写字母以避免混淆。
	 */
	public static string servername = "test1";
	/**
游戏服务区编号。
	 */
	public static int serverid;
	/**
 调试模式开关。
	 */
	public static bool debugMode;
	/**
充值记录开关
- false 屏蔽充值记录按钮
- true 开启充值记录按钮（默认）
	 */
	public static bool enablePayHistory;
	/**
进入尊宝币充值页面中的切换游戏/注销本次登陆按钮。
- false 不显示按钮
- true 显示按钮（默认）
	 */
	public static bool enableLogout;
	/**
SDK 初始化成功标识 。
<b>若游戏不调用UCCPLogin(intptr)来设置SDK的初始化属性，SDK将自动按照默认的登录UI来进行初始化。</b>
	 */
	public static bool inited;
	/**
SDK当前已经重试的次数。
	 */
	public static int initRetryTimes;
	/**
SDK日志级别。
	 */
	public static int logLevel = (int)LogLevels.NORMAL;
	/**
游戏的横竖屏,可选的方向有三种：
- UCCPOrientation.LANDSCAPE ( = 0) 横屏，以Home在右方的横屏的方式启动的游戏。
- UCCPOrientation.PORTRAIT ( = 1) 竖屏，类似默认iPhone的正屏模式的横。
- UCCPOrientation.LANDSCAPE_INVERSE ( = 2) 横屏，以Home在左方的横屏的方式启动的游戏。
	 */
	public static int orientation = (int)Oritatations.PORTRAIT;
	/**
SDK的登录状态流转状态标识
- true 已登陆
- false 已登出
	 */
	public static bool logined;
}
