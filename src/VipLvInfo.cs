
//vip等级信息
public class VipLvInfo
{
    //描述
    public string des;
    //需要充值
    public int needRmb;
    public int vipLevel;
}
