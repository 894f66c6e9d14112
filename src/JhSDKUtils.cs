/*
 * Bridge to the channel SDK for sign-in, payment and role-info reports. Each outcome goes to the
 * log, the player's message box, or both.
 */
using UnityEngine;
using ChannelSdk;

//渠道SDK桥接(登录、支付、上报角色信息)
public class JhSDKUtils
{
    //渠道,"官方版"是官方包
    public static string channel = "官方版";

    //渠道登录
    public static void showlogin(Login login)
    {
        // A null account means no channel sign-in, and the player is pointed to the account and
        // password form.
        string account = Channel.SignIn();
        if (account == null)
        {
            Debug.Log("渠道登录: 没有渠道账号登录");
            login.UM.messageRect.showMessage("渠道账号未登录,请使用账号密码登录");
        }
    }

    //渠道支付
    public static void payOrder(string orderId, string amount, string subject, string body)
    {
        // Pay reports only whether the payment completed. No balance is changed here.
        bool paid = Channel.Pay(orderId, amount, subject, body);
        Debug.Log("渠道支付: 订单 " + orderId + " " + amount + "元 " + subject + (paid ? " 已支付" : " 未支付"));
        if (paid)
        {
            //钻石和vip由消息轮询更新
            AppGlobal.UM.messageRect.showMessage("支付成功,钻石稍后到账");
        }
        else
        {
            AppGlobal.UM.messageRect.showMessage("支付未完成");
        }
    }

    //上报角色信息
    public static void updataUserInfo(string type)
    {
        string nickName = string.Empty;
        string level = string.Empty;
        if (AppGlobal.UM != null)
        {
            nickName = AppGlobal.UM.nickName.text;
            level = AppGlobal.UM.level.text;
        }
        // The fields are joined with "|" in a fixed order: type, user id, nickname, level, server
        // id, server name. Before UM exists, nickname and level are empty strings, giving for
        // example "type|0|||id|name" when not logged in.
        string info = type + "|" + AppGlobal.USER_ID + "|" + nickName + "|" + level + "|" + AppGlobal.serverId + "|" + AppGlobal.serverName;
        Debug.Log("渠道上报: " + info);
        Channel.Report(info);
    }
}
