/// <summary>
/// Holds server request paths as static readonly strings, one field per action, with no instance
/// state, so the values are fixed once the type initializes and stay fixed for the life of the
/// process. Every value has the shape jhd/index.php/ followed by a group segment and an action
/// segment. No value has a scheme or host, so each needs a server base in front of it to form a
/// full address. Fields are listed by position, not sorted by group, so paths sharing a group
/// segment are spread across the class.
/// </summary>
public class ServerAction
{
    /// <summary>
    /// The server only sees the string, so renaming a field is harmless but editing a path changes
    /// which endpoint is called; segments must match the server route letter for letter.
    /// </summary>
    public static readonly string updateLoadScore = "jhd/index.php/OtherGames/updateLoadScore";
    /// <summary>
    /// FuLi paths appear here, on the getQianDaoJiangLi line, and in the block at the end of the
    /// class.
    /// </summary>
    public static readonly string fuHuaAgg = "jhd/index.php/FuLi/fuHuaAgg";
    /// <summary>
    /// UserInfo paths are scattered: here, the next few lines, and later near setNickName,
    /// changeHead, updateNickName and getFirstPkLogo.
    /// </summary>
    public static readonly string lingQuChengJiu = "jhd/index.php/UserInfo/lingQuChengJiu";
    public static readonly string getQianDaoJiangLi = "jhd/index.php/FuLi/getQianDaoJiangLi";
    public static readonly string upTianFu = "jhd/index.php/UserInfo/upTianFu";
    public static readonly string getChengJiuInfo = "jhd/index.php/UserInfo/getChengJiuInfo";
    public static readonly string getTianFuInfo = "jhd/index.php/UserInfo/getTianFuInfo";
    /// <summary>
    /// These seven lines share the Option2 segment, which is a separate group from the Option
    /// segment used further down.
    /// </summary>
    public static readonly string exchangeCdKey = "jhd/index.php/Option2/exchangeCdKey";
    public static readonly string getMonsterTuJian = "jhd/index.php/Option2/getMonsterTuJian";
    public static readonly string unlockMonsterTuJian = "jhd/index.php/Option2/unlockMonsterTuJian";
    public static readonly string drawLiBao = "jhd/index.php/Option2/drawLiBao";
    public static readonly string getHuoYueList = "jhd/index.php/Option2/getHuoYueList";
    public static readonly string getHuoYueBaoXiang = "jhd/index.php/Option2/getHuoYueBaoXiang";
    public static readonly string rongLian = "jhd/index.php/Option2/rongLian";
    /// <summary>
    /// AlipayJh is shared with createOrder later in the class.
    /// </summary>
    public static readonly string jhPlayResult = "jhd/index.php/AlipayJh/jhPlayResult";
    /// <summary>
    /// TongLing paths start here and resume after the Monster lines, from exitTLRoom to tlReLoad.
    /// </summary>
    public static readonly string createTLRoom = "jhd/index.php/TongLing/createTLRoom";
    public static readonly string tlPk = "jhd/index.php/TongLing/tlPk";
    public static readonly string openBaoXiang = "jhd/index.php/TongLing/openBaoXiang";
    public static readonly string openZhongJiBaoXiang = "jhd/index.php/TongLing/openZhongJiBaoXiang";
    /// <summary>
    /// Six consecutive Monster paths; more Monster paths follow further down.
    /// </summary>
    public static readonly string getMonBaoZi = "jhd/index.php/Monster/getMonBaoZi";
    public static readonly string addBaoZi = "jhd/index.php/Monster/addBaoZi";
    public static readonly string upBaoZi = "jhd/index.php/Monster/upBaoZi";
    public static readonly string reloadAtt = "jhd/index.php/Monster/reloadAtt";
    public static readonly string bianSe = "jhd/index.php/Monster/bianSe";
    public static readonly string deleteBaoZi = "jhd/index.php/Monster/deleteBaoZi";
    public static readonly string exitTLRoom = "jhd/index.php/TongLing/exitTLRoom";
    public static readonly string selectTLRoom = "jhd/index.php/TongLing/selectTLRoom";
    public static readonly string inTLRoom = "jhd/index.php/TongLing/inTLRoom";
    public static readonly string tlBattle = "jhd/index.php/TongLing/tlBattle";
    public static readonly string tlReLoad = "jhd/index.php/TongLing/tlReLoad";

    /// <summary>
    /// These three lines are the only paths under the Command segment.
    /// </summary>
    public static readonly string login = "jhd/index.php/Command/login";
    public static readonly string getServers = "jhd/index.php/Command/getServers";
    public static readonly string register = "jhd/index.php/Command/register";
    /// <summary>
    /// The field name has a lowercase b while the path has zhuangBei; only the string reaches the
    /// server, so the path casing is what counts.
    /// </summary>
    public static readonly string zhuangbei = "jhd/index.php/Monster/zhuangBei";
    public static readonly string zhuangBeiUp = "jhd/index.php/Monster/zhuangBeiUp";
    public static readonly string setNickName = "jhd/index.php/UserInfo/setNickName";
    public static readonly string createMonster = "jhd/index.php/Monster/createMonster";
    /// <summary>
    /// Shop paths: this one, getShopList and the three below it, plus chuShouMons, getShopMonList
    /// and gouMaiMons later.
    /// </summary>
    public static readonly string useWuPin = "jhd/index.php/Shop/useWuPin";
    /// <summary>
    /// PkInfo paths start here; the same segment carries the four paths from getJinJiChangInfo to
    /// friendPk.
    /// </summary>
    public static readonly string addPkPostion = "jhd/index.php/PkInfo/addPkPostion";
    public static readonly string removePkPostion = "jhd/index.php/PkInfo/removePkPostion";
    public static readonly string maoxian = "jhd/index.php/PkInfo/maoxian";
    public static readonly string getShopList = "jhd/index.php/Shop/getShopList";
    public static readonly string gouMaiForZuanShi = "jhd/index.php/Shop/gouMaiForZuanShi";
    public static readonly string chuShou = "jhd/index.php/Shop/chuShou";
    public static readonly string gouMaiForJinBi = "jhd/index.php/Shop/gouMaiForJinBi";
    /// <summary>
    /// Chat paths: two here, then six more from sendFirendMsg to canUsInfo.
    /// </summary>
    public static readonly string getMessage = "jhd/index.php/Chat/getMessage";
    public static readonly string sendMessage = "jhd/index.php/Chat/sendMessage";
    /// <summary>
    /// Option, not Option2: these three and the block from getPaiHangData to renMingBuLuo use this
    /// segment.
    /// </summary>
    public static readonly string getDaoMuData = "jhd/index.php/Option/getDaoMuData";
    public static readonly string DaoMuing = "jhd/index.php/Option/DaoMuing";
    public static readonly string reloadDaoMu = "jhd/index.php/Option/reloadDaoMu";
    /// <summary>
    /// Two Monster paths placed between the Option and Chat lines.
    /// </summary>
    public static readonly string studySk = "jhd/index.php/Monster/studySk";
    public static readonly string getSingerMonsterInfo = "jhd/index.php/Monster/getSingerMonsterInfo";
    public static readonly string sendFirendMsg = "jhd/index.php/Chat/sendFirendMsg";
    public static readonly string getFirendMessage = "jhd/index.php/Chat/getFirendMessage";
    public static readonly string addFirend = "jhd/index.php/Chat/addFirend";
    public static readonly string deFirend = "jhd/index.php/Chat/deFirend";
    public static readonly string getMsgWp = "jhd/index.php/Chat/getMsgWp";
    public static readonly string canUsInfo = "jhd/index.php/Chat/canUsInfo";
    /// <summary>
    /// Second PkInfo block, four paths in a row.
    /// </summary>
    public static readonly string getJinJiChangInfo = "jhd/index.php/PkInfo/getJinJiChangInfo";
    public static readonly string jinJiChangPk = "jhd/index.php/PkInfo/jinJiChangPk";
    public static readonly string shiWuLianPk = "jhd/index.php/PkInfo/shiWuLianPk";
    public static readonly string friendPk = "jhd/index.php/PkInfo/friendPk";
    /// <summary>
    /// Three more Monster paths in a row.
    /// </summary>
    public static readonly string fenPeiShuXing = "jhd/index.php/Monster/fenPeiShuXing";
    public static readonly string fanzhiMonster = "jhd/index.php/Monster/fanzhiMonster";
    public static readonly string xingGeConver = "jhd/index.php/Monster/xingGeConver";
    public static readonly string changeHead = "jhd/index.php/UserInfo/changeHead";
    public static readonly string chuShouMons = "jhd/index.php/Shop/chuShouMons";
    public static readonly string getShopMonList = "jhd/index.php/Shop/getShopMonList";
    public static readonly string gouMaiMons = "jhd/index.php/Shop/gouMaiMons";
    /// <summary>
    /// Shares the AlipayJh segment with jhPlayResult above.
    /// </summary>
    public static readonly string createOrder = "jhd/index.php/AlipayJh/createOrder";
    /// <summary>
    /// JhActivitys paths: two here and nine more from getRanShaoJunTuan to paiWeiPk.
    /// </summary>
    public static readonly string getToDayTiMus = "jhd/index.php/JhActivitys/getToDayTiMus";
    public static readonly string daTiMu = "jhd/index.php/JhActivitys/daTiMu";
    /// <summary>
    /// The field and action read QianCheng while the group segment is QianCengTa; the four lines
    /// from here share that segment, and only the string decides the route.
    /// </summary>
    public static readonly string getQianChengInfo = "jhd/index.php/QianCengTa/getQianChengInfo";
    public static readonly string topMonsterForQianCeng = "jhd/index.php/QianCengTa/topMonsterForQianCeng";
    public static readonly string getQianCengJiangLi = "jhd/index.php/QianCengTa/getQianCengJiangLi";
    public static readonly string qianCengPk = "jhd/index.php/QianCengTa/qianCengPk";
    /// <summary>
    /// Sixteen Option paths run from here to renMingBuLuo.
    /// </summary>
    public static readonly string getPaiHangData = "jhd/index.php/Option/getPaiHangData";
    public static readonly string buLuoList = "jhd/index.php/Option/buLuoList";
    public static readonly string blQiangDuo = "jhd/index.php/Option/blQiangDuo";
    public static readonly string selectCanGongXian = "jhd/index.php/Option/selectCanGongXian";
    public static readonly string buyGoods = "jhd/index.php/Option/buyGoods";
    public static readonly string getQiangDuoList = "jhd/index.php/Option/getQiangDuoList";
    public static readonly string shenQingBuLuo = "jhd/index.php/Option/shenQingBuLuo";
    public static readonly string createBl = "jhd/index.php/Option/createBl";
    public static readonly string buLuoChengYuan = "jhd/index.php/Option/buLuoChengYuan";
    public static readonly string tiChuBuLuo = "jhd/index.php/Option/tiChuBuLuo";
    public static readonly string buLuoShenQing = "jhd/index.php/Option/buLuoShenQing";
    public static readonly string buLuoInfo = "jhd/index.php/Option/buLuoInfo";
    public static readonly string jianShe = "jhd/index.php/Option/jianShe";
    public static readonly string optShenQing = "jhd/index.php/Option/optShenQing";
    public static readonly string exitBuLuo = "jhd/index.php/Option/exitBuLuo";
    public static readonly string renMingBuLuo = "jhd/index.php/Option/renMingBuLuo";
    /// <summary>
    /// A separate UserInfo action from setNickName above, with its own path.
    /// </summary>
    public static readonly string updateNickName = "jhd/index.php/UserInfo/updateNickName";
    public static readonly string getFirstPkLogo = "jhd/index.php/UserInfo/getFirstPkLogo";
    /// <summary>
    /// Last Monster group, four paths in a row.
    /// </summary>
    public static readonly string buZhuaMons = "jhd/index.php/Monster/buZhuaMons";
    public static readonly string changeMonName = "jhd/index.php/Monster/changeMonName";
    public static readonly string xianjiMos = "jhd/index.php/Monster/xianjiMos";
    public static readonly string zhuanSheng = "jhd/index.php/Monster/zhuanSheng";
    public static readonly string getRanShaoJunTuan = "jhd/index.php/JhActivitys/getRanShaoJunTuan";
    public static readonly string ranShaoJunTuanPk = "jhd/index.php/JhActivitys/ranShaoJunTuanPk";
    public static readonly string getHuSongList = "jhd/index.php/JhActivitys/getHuSongList";
    public static readonly string huSong = "jhd/index.php/JhActivitys/huSong";
    public static readonly string getHuSongJL = "jhd/index.php/JhActivitys/getHuSongJL";
    public static readonly string qiangDuoHuSong = "jhd/index.php/JhActivitys/qiangDuoHuSong";
    public static readonly string getPaiWeiUpInfo = "jhd/index.php/JhActivitys/getPaiWeiUpInfo";
    public static readonly string upPaiweMons = "jhd/index.php/JhActivitys/upPaiweMons";
    public static readonly string paiWeiPk = "jhd/index.php/JhActivitys/paiWeiPk";
    /// <summary>
    /// The three LingDi lines are the only paths with that segment.
    /// </summary>
    public static readonly string occupyLingDi = "jhd/index.php/LingDi/occupyLingDi";
    public static readonly string getLingDiList = "jhd/index.php/LingDi/getLingDiList";
    public static readonly string getLingDiReword = "jhd/index.php/LingDi/getLingDiReword";

//----------活动接口---------  
    /*****************************************
     * 获取活动信息
     * *******/
    public static readonly string getActivity = "jhd/index.php/FuLi/getFuLiList";
    /*****************************************
     * 获取累积活动信息
     * *******/
    public static readonly string getLJCZActivity = "jhd/index.php/FuLi/getSumChongZhi";
    /// <summary>
    /// The field name differs from its action getSumChongZhiJl; every FuLi field from getActivity
    /// to getWishPrize likewise has a name that differs from its action segment.
    /// </summary>
    public static readonly string getLqLJCZ = "jhd/index.php/FuLi/getSumChongZhiJl";
    /*****************************************
     * 获取兑换活动信息
     * *******/
    public static readonly string getExchangeActivity = "jhd/index.php/FuLi/fuli_duiHuan";
    /*****************************************
     * 购买兑换物品
     * *******/
    public static readonly string getExchangeUrl = "jhd/index.php/FuLi/fuli_duiHuan_gouMai";
    /*****************************************
     * 读取盒饭活动
     * *******/
    public static readonly string getLunchInfoUrl = "jhd/index.php/FuLi/getFoodInfo";
    /*****************************************
     * 吃盒饭
     * *******/
    public static readonly string getLunch = "jhd/index.php/FuLi/eatFood";
    /*****************************************
     * 获取替身信息
     * *******/
    public static readonly string getWishInfoUrl = "jhd/index.php/FuLi/getWishInfo";
    /*****************************************
     * 摇奖
     * *******/
    public static readonly string getWishImgsUrl = "jhd/index.php/FuLi/doWish";
    /*****************************************
     * 获取替身道具
     * *******/
    public static readonly string getWishPrize = "jhd/index.php/FuLi/getWishWp";
}
