/*
 * Process-wide static caches of player data in dictionaries keyed by string or int, plus one
 * JsonData field. Any code can read or change them through the class, and nothing here locks them.
 */
using System.Collections.Generic;
using LitJson;

public class UserInfoJH
{
	public static JsonData ShuLianDus;//熟练度金币数据
	
	
	
	public static Dictionary<string, Monsters> userMonsters = new Dictionary<string, Monsters>();
	
	public static Dictionary<string,SkilsData> Skills = new Dictionary<string, SkilsData>();
	
	public static Dictionary<string, string> AllWuPinIconIds = new Dictionary<string,string>();
	
	public static Dictionary<string, Dictionary<string, string>> XingGes = new Dictionary<string, Dictionary<string, string>>();
	
	//道具数据信息
	public static Dictionary<string, WupinData> userWupinList = new Dictionary<string, WupinData>();
	
	public static Dictionary<string, FriendInfo> friends = new Dictionary<string, FriendInfo>();
	
	///VIP升级经验值
	public static Dictionary<int, VipLvInfo> vipLvInfos = new Dictionary<int, VipLvInfo>();
	
	public UserInfoJH ()
	{
	}
	
	/// <summary>
	/// Clears all seven dictionaries in place, so references held elsewhere see empty collections;
	/// ShuLianDus is not reset and keeps its last value.
	/// </summary>
	public static void restart(){
		vipLvInfos.Clear();
		XingGes.Clear();
		AllWuPinIconIds.Clear();
		friends.Clear();
		userMonsters.Clear();
		Skills.Clear();
		userWupinList.Clear();
	}
}
