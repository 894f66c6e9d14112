using UnityEngine;
using UnityEngine.UI;

//聊天条目
public class CharItem : MonoBehaviour
{
    //内容按钮(分享的生物点开看信息)
    public Button btn;
    //内容
    public Text content;
    //等级
    public Text level;
    //昵称
    public Text nickName;
    //vip
    public Text vipTxt;
    //头像
    public Image head;
}
