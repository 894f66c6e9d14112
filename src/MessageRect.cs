/*
 * Toast message box. Each show bumps a counter and starts a timer that hides the box only if no
 * newer message has been shown since.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

//提示信息框,显示一段时间后自动隐藏
public class MessageRect : MonoBehaviour
{
    //提示文字
    public Text msgTxt;
    //显示时间
    public float showTime = 2f;
    /// <summary>
    /// Counts shows, letting each timer tell whether its message is still the latest.
    /// </summary>
    int showCount;

    //显示提示信息(同时打印到控制台)
    public void showMessage(string msg)
    {
        Debug.Log("提示: " + msg);
        if (msgTxt != null)
        {
            msgTxt.text = msg;
        }
        gameObject.SetActive(true);
        transform.SetAsLastSibling();
        showCount++;
        //协程放在常驻的 UM 上跑
        MonoBehaviour runner = AppGlobal.UM != null ? (MonoBehaviour) AppGlobal.UM : this;
        runner.StartCoroutine(hideLater(showCount));
    }

    IEnumerator hideLater(int count)
    {
        yield return new WaitForSeconds(showTime);
        //期间又显示了新的信息,由新的负责隐藏
        if (this != null && count == showCount)
        {
            gameObject.SetActive(false);
        }
    }
}
