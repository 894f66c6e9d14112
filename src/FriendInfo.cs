
//好友信息
public class FriendInfo
{
    /// <summary>
    /// Every value is kept as a string, copied from the server's JSON.
    /// </summary>
    public string userId;
    public string nickName;
    public string headId;
    public string level;
    public string vipLevel;
    //是否是好友(否则是陌生人)
    public bool isFriend;
}
