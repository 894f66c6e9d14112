/*
 * Confirm dialog. openDialog fills the texts, stores one callback and brings the dialog to the
 * front. OK runs that callback once and closes the dialog unless the callback reopened it, and
 * Cancel drops the callback.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

//确认框:确定执行回调后关闭,取消直接关闭
public class DialogisOK : MonoBehaviour
{
    //提示内容
    public Text msgTxt;
    //确定/取消按钮和文字
    public Button okBt;
    public Button cancelBt;
    public Text okTxt;
    public Text cancelTxt;
    //确定后的回调
    UnityAction okCallBack;
    bool isInit;
    //打开次数,用来判断回调里是否又打开了确认框
    int openCount;

    void Awake()
    {
        init();
    }

    /// <summary>
    /// The guard makes the listeners attach once, whether Awake or openDialog runs first.
    /// </summary>
    void init()
    {
        if (isInit)
        {
            return;
        }
        isInit = true;
        if (okBt != null)
        {
            okBt.onClick.AddListener(okClick);
        }
        if (cancelBt != null)
        {
            cancelBt.onClick.AddListener(cancelClick);
        }
    }

    //打开确认框
    public void openDialog(string msg, string ok, string cancel, UnityAction callBack)
    {
        init();
        msgTxt.text = msg;
        okTxt.text = ok;
        cancelTxt.text = cancel;
        okCallBack = callBack;
        openCount++;
        gameObject.SetActive(true);
        transform.SetAsLastSibling();
    }

    //确定
    public void okClick()
    {
        // The callback is cleared before it runs. A second OK click therefore can't repeat it, and
        // a callback that reopens the dialog keeps its newly set callback.
        UnityAction callBack = okCallBack;
        okCallBack = null;
        // Snapshot of openCount. If the callback calls openDialog, the count rises, and the dialog
        // stays open for the new prompt.
        int count = openCount;
        if (callBack != null)
        {
            callBack();
        }
        //回调里又打开了确认框就不关闭
        if (count == openCount)
        {
            gameObject.SetActive(false);
        }
    }

    //取消
    public void cancelClick()
    {
        okCallBack = null;
        gameObject.SetActive(false);
    }
}
