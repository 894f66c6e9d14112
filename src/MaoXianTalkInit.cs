/*
 * Holds scripted adventure dialogue as static lookups keyed by level. getTak returns one set of
 * lines and getOverTak a second set, each as a newly built list of TalkContentModel entries in
 * reading order. No state is kept between calls, so a caller can change a returned list without
 * affecting later calls. Both methods return null for a level with no case. In every entry with
 * isLeft true, nickName and headId are left unset; every entry with isLeft false sets both.
 */
using System.Collections.Generic;

/// <summary>
/// Has no fields and only static methods, so it is used through the type name without creating an
/// instance.
/// </summary>
public class MaoXianTalkInit
{
    /// <summary>
    /// Picks the lines through a switch. Levels 1, 4, 5, 6, 7, 9 through 14, 16 and 18 through 20
    /// have cases; any other level, for example 2, 3, 8, 15, 17, 0 or 21, falls to default and
    /// returns null.
    /// </summary>
    public static List<TalkContentModel> getTak(int level)
    {
        switch (level)
        {
            case 1:
                // models is declared in this first case, but C# scopes it to the whole switch
                // block, which is why later cases assign it without a type. Each case assigns a
                // new list before adding to it, so no case sees another case's entries.
                List<TalkContentModel> models = new List<TalkContentModel>();
                // This opening entry has isLeft true and sets neither nickName nor headId. It is
                // the only entry in this list without a speaker; the two entries that follow share
                // the same nickName and headId.
                models.Add(new TalkContentModel() { content = "！！！！这里是？似乎曾经在古老的魔兽历史上见过这片大陆。" ,isLeft =true});
                models.Add(new TalkContentModel() { nickName = "指引者", content = "没错！欢迎来到<color=red>诺森德</color>，这里将是你踏入进化之岛的必经之路。", headId = "75" , isLeft =false});
                models.Add(new TalkContentModel() { nickName = "指引者", content = "看见前面的恶犬了吗？我已经帮你出战了你的生物，去击败他吧！", headId = "75", isLeft = false });
                return models;
            case 4:
                // Two entries from the same speaker, both with isLeft false, returned in the order
                // added.
                models = new List<TalkContentModel>();
                models.Add(new TalkContentModel() { nickName = "指引者", content = "这个世界，充满着无限的可能，目前已经发现300多种不同的生物！500多个技能。", headId = "75", isLeft = false });
                models.Add(new TalkContentModel() { nickName = "指引者", content = "你可以用在这里创造出无限的可能性！", headId = "75", isLeft = false });
                return models;
            case 5:
                models = new List<TalkContentModel>();
                models.Add(new TalkContentModel() { nickName = "指引者", content = "在冒险的道路上，可能会获得许多有趣的道具和装备噢！", headId = "75", isLeft = false });
                models.Add(new TalkContentModel() { nickName = "指引者", content = "比较有意思的是，这个小岛上所有的装备几乎都不会有2个一摸一样的！", headId = "75", isLeft = false });
                return models;
            case 6:
                // Level 6 returns an empty list that is not null, unlike levels with no case, so
                // the caller gets zero lines here instead of null.
                models = new List<TalkContentModel>();
                return models;
            case 7:
                models = new List<TalkContentModel>();
                models.Add(new TalkContentModel() { nickName = "指引者", content = "如果打不过了,不妨去用细胞创造点新的生物，或者去其他造物者那直接购买。然后培养起来，说不定就轻松过关了呢？", headId = "75", isLeft = false });
                return models;
            case 9:
                models = new List<TalkContentModel>();
                models.Add(new TalkContentModel() { nickName = "指引者", content = "其实.智慧，比蛮力更重要！", headId = "75", isLeft = false });
                return models;
            case 10:
                models = new List<TalkContentModel>();
                models.Add(new TalkContentModel() { nickName = "指引者", content = "你给你的伙伴们带上装备了吗？不然这里可是很危险的！", headId = "75", isLeft = false });
                return models;
            case 11:
                models = new List<TalkContentModel>();
                // This entry uses a different nickName and headId from the cases around it, so the
                // speaker depends on each entry's own fields, not on the level.
                models.Add(new TalkContentModel() { nickName = "野人头领", content = "勇士，欢迎来到白杨谷，你看上去有些疲惫。你们一起上吧", headId = "4", isLeft = false });
                return models;
            case 12:
                models = new List<TalkContentModel>();
                models.Add(new TalkContentModel() { nickName = "指引者", content = "要记得给你的生物分配潜力点噢，不然战斗力会差一大截的呢！", headId = "75", isLeft = false });
                return models;
            case 13:
                models = new List<TalkContentModel>();
                models.Add(new TalkContentModel() { nickName = "指引者", content = "学习天赋点，也是一个提升的非常好的办法！", headId = "75", isLeft = false });
                return models;
            case 14:
                models = new List<TalkContentModel>();
                // Three entries alternate sides, with isLeft set to false, true and false in that
                // order.
                models.Add(new TalkContentModel() { nickName = "掠夺者", content = "路过的朋友，现在开始我们做朋友吧。我给你友情，你给我金钱.", headId = "25", isLeft = false });
                models.Add(new TalkContentModel() { content = "....不好意思，我喜欢女的", isLeft = true });
                models.Add(new TalkContentModel() { nickName = "掠夺者", content = "少废话，上.", headId = "25", isLeft = false });
                return models;
            case 16:
                models = new List<TalkContentModel>();
                // Level 16 repeats level 13's single entry word for word, built as a separate new
                // model.
                models.Add(new TalkContentModel() { nickName = "指引者", content = "学习天赋点，也是一个提升的非常好的办法！", headId = "75", isLeft = false });
                return models;
            case 18:
                models = new List<TalkContentModel>();
                models.Add(new TalkContentModel() { nickName = "指引者", content = "注意观察战斗，也是一个非常好的提升办法噢！随机应变，比更强的属性更有用！", headId = "75", isLeft = false });
                return models;
            case 19:
                models = new List<TalkContentModel>();
                // Level 19 carries one long entry; its content is a single string, so any line
                // breaking is left to whatever displays it.
                models.Add(new TalkContentModel() { nickName = "指引者", content = "如果打不过了,先试着把等级提升起来。如果还是无法成功，那么可以用细胞创造新的生物，或者去玩家那直接购买。然后培养起来，说不定就轻松过关了呢？", headId = "75", isLeft = false });
                return models;
            case 20:
                models = new List<TalkContentModel>();
                models.Add(new TalkContentModel() { nickName = "指引者", content = "有没有打开过排行榜，看看自己是否榜上有名呢？", headId = "75", isLeft = false });
                return models;
            // Unlisted levels return null rather than an empty list.
            default:
                return null;
        }
    }


    /// <summary>
    /// Has the same shape as getTak over a second set of cases. Every level from 1 to 20 except 5
    /// has a case, so 5 and any level outside 1 to 20 return null. No case here returns an empty
    /// list.
    /// </summary>
    public static List<TalkContentModel> getOverTak(int level)
    {
        switch (level)
        {
            case 1:
                // Five entries. The second has isLeft true and no speaker, placed between the
                // other speaker's lines.
                List<TalkContentModel> models = new List<TalkContentModel>();
                models.Add(new TalkContentModel() { nickName = "指引者", content = "哇，你居然获得了岛上的稀有道具【生物基因】", headId = "75", isLeft = false });
                models.Add(new TalkContentModel() { content = "什么是基因啊？", isLeft = true });
                models.Add(new TalkContentModel() { nickName = "指引者", content = "这得从生物的起源说起，这片大陆大多数的生物都是由细胞构成。在生物死亡后，其实他们的灵魂细胞并没有消失，部分生物会吸附在一些具有灵气的石头上，我们这里称之为【基因】", headId = "75", isLeft = false });
                models.Add(new TalkContentModel() { nickName = "指引者", content = "当你装备一个基因的时候，会立即获得基因上面的属性。当在战斗中，你的生物发生进化时不仅会提升大量的属性，而且会幻化为和基因一摸一样的生物，并且继承基因上携带的技能。", headId = "75", isLeft = false });
                models.Add(new TalkContentModel() { nickName = "指引者", content = "赶紧为你的伙伴装备上强大的基因吧！", headId = "75", isLeft = false });
                return models;
            case 2:
                // Two entries: a speaker line with isLeft false, then a reply with isLeft true.
                models = new List<TalkContentModel>();
                models.Add(new TalkContentModel() { nickName = "指引者", content = "下面我给你讲讲生物的创造！仔细听噢！每3个细胞可以组合出一只神奇的生物。如果细胞搭配得当，还可能产生【异形生物】噢（成长上限多20%，且额外获得一个随机技能）", headId = "75", isLeft = false });
                models.Add(new TalkContentModel() { content = "这么神奇，我去试一试。", isLeft = true });
                return models;
            case 3:
                models = new List<TalkContentModel>();
                models.Add(new TalkContentModel() { nickName = "指引者", content = "你的生物升级了，打开生物界面点击慧根旁边的加号，即可分配属性，每次升级生物可以获得2点潜能，好好把握吧！", headId = "75", isLeft = false });
                return models;
            case 4:
                models = new List<TalkContentModel>();
                models.Add(new TalkContentModel() { nickName = "指引者", content = "这里有7大种族，分别为【普通】(万金油)，【娜迦】(偏向法术)，【巨岩】(偏向护甲和血量),【亡灵】(切后排，毒),【兽族】(物理伤害，暴击),精灵（辅助）和高贵的【龙族】", headId = "75", isLeft = false });
                models.Add(new TalkContentModel() { nickName = "指引者", content = "想具体查看，可以点击功能菜单->图鉴进行查看。收集不同的生物，是造物者们极大的乐趣噢！", headId = "75", isLeft = false });
                return models;
            case 6:
                // Two entries from the same speaker, with no reply from the other side.
                models = new List<TalkContentModel>();
                models.Add(new TalkContentModel() { nickName = "指引者", content = "觉得战斗比较吃力了么？因为你生物的等级是没有办法超过你食物链等级的2倍噢！", headId = "75", isLeft = false });
                models.Add(new TalkContentModel() { nickName = "指引者", content = "那么再次去提升一下食物链吧", headId = "75", isLeft = false });
                return models;
            case 7:
                // Three entries alternate sides, with isLeft set to false, true and false, like
                // getTak's level 14.
                models = new List<TalkContentModel>();
                models.Add(new TalkContentModel() { nickName = "指引者", content = "干嘛垂头丧气的呢？", headId = "75", isLeft = false });
                models.Add(new TalkContentModel() { content = "刚才我碰到一只闪闪发光的生物，可惜没抓住。。", isLeft = true });
                models.Add(new TalkContentModel() { nickName = "指引者", content = "哈哈，野外的生物可都是非常聪明的。使用寻常的办法肯定是很难抓住的。你可以去商店购买【灵魂锁链】，携带在身上，这样就会方便多了！跟我来！", headId = "75", isLeft = false });
                return models;
            case 8:
                models = new List<TalkContentModel>();
                models.Add(new TalkContentModel() { nickName = "指引者", content = "完成日常任务可以获得大量的奖励！点击工具栏->任务  ", headId = "75", isLeft = false });
                return models;
            case 9:
                models = new List<TalkContentModel>();
                models.Add(new TalkContentModel() { nickName = "指引者", content = "如果你足够自信了，那么可以打开日常列表，不妨去试一试《护送财宝》《麦迪文考验》《然绕军团》《考古》等活动！奖励非常丰厚噢！ ", headId = "75", isLeft = false });
                return models;
            case 10:
                models = new List<TalkContentModel>();
                models.Add(new TalkContentModel() { nickName = "指引者", content = "恭喜你，已经解锁了新的冒险场景《白杨谷》，冒险才刚刚开始！", headId = "75", isLeft = false });
                return models;
            case 11:
                models = new List<TalkContentModel>();
                models.Add(new TalkContentModel() { nickName = "指引者", content = "每个【整点】会随机刷数个【异域使者】在随机的位置。奖励非常丰厚的噢！不过手速慢的肯定抢不到", headId = "75", isLeft = false });
                return models;
            case 12:
                models = new List<TalkContentModel>();
                models.Add(new TalkContentModel() { nickName = "指引者", content = "现在你的故事才开始，首先你得选择一个你喜欢的种族，然后加入他们！每个部落种族不同，特色也不同的噢！", headId = "75", isLeft = false });
                return models;
            case 13:
                // Two entries from the same speaker, both with isLeft false.
                models = new List<TalkContentModel>();
                models.Add(new TalkContentModel() { nickName = "指引者", content = "要是是我，食物链爬不动了，我就把元宝拿去买果子吃！想要变强？那就去创造更强大的生物，赋予他们更适合的技能吧！", headId = "75", isLeft = false });
                models.Add(new TalkContentModel() { nickName = "指引者", content = "有一天你足够强大了，不妨去竞技场看一看，那里或许有你想要的东西！", headId = "75", isLeft = false });
                return models;
            case 14:
                models = new List<TalkContentModel>();
                models.Add(new TalkContentModel() { nickName = "指引者", content = "主城的日常活动面板，我为你准备了10道题目，答对会有神秘奖励！", headId = "75", isLeft = false });
                return models;
            case 15:
                models = new List<TalkContentModel>();
                models.Add(new TalkContentModel() { nickName = "指引者", content = "这个世界没有最强的生物，只有最适合的。这是一个烧脑的世界。只有聪明的人才能通过！在你之前已经有985387人死在了这里。", headId = "75", isLeft = false });
                return models;
            case 16:
                models = new List<TalkContentModel>();
                models.Add(new TalkContentModel() { nickName = "指引者", content = "如果刷图吃力了，不妨去提升食物链等级，参加各种活动，可以获得大量元宝，装备。寻找失落的传说碎片", headId = "75", isLeft = false });
                return models;
            case 17:
                models = new List<TalkContentModel>();
                models.Add(new TalkContentModel() { nickName = "指引者", content = "哎呀，你能不能帮我把这个木箱送到黑色城堡去？在主城活动面板，运送财宝直接领取任务吧！", headId = "75", isLeft = false });
                return models;
            case 18:
                models = new List<TalkContentModel>();
                models.Add(new TalkContentModel() { nickName = "指引者", content = "当你拥有的小伙伴，就可以加他们为好友拉，在好友列表点击好友头像可以挑战他们。或者点击好友条目和他们聊天！", headId = "75", isLeft = false });
                return models;
            case 19:
                models = new List<TalkContentModel>();
                models.Add(new TalkContentModel() { nickName = "指引者", content = "生物里面龙族为贵族象征，在生物之上还有【异形】的存在，异形三围成长上线会额外多20%，并且额外携带一个随机技能。可惜【异形】是可遇不可求啊！", headId = "75", isLeft = false });
                return models;
            case 20:
                models = new List<TalkContentModel>();
                models.Add(new TalkContentModel() { nickName = "指引者", content = "这世界上你可以随意进化为328种生物，但是你必须得先获得他们的基因。商店里面只有最基础的基因而已", headId = "75", isLeft = false });
                return models;
            // Level 5 and any level outside 1 to 20 end here and return null.
            default:
                return null;
        }
    }
}
