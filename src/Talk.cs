/*
 * Plays a dialogue line by line on two speaker panels. startTk stores the list, resets the index
 * and shows the first line. Each nextTk call then shows one line, using the player's head and name
 * from UM for left lines and the line's own head and name for right lines. When the lines run out,
 * the object hides itself and calls the completion callback given to startTk.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Talk : MonoBehaviour {

    /// <summary>
    /// 讲话结束事件
    /// 可以在第三方为其添加该事件
    /// </summary>
    public event mHandle tkOver;

    /// <summary>
    /// 讲话管理器
    /// </summary>
    public TalkModel leftModel;                        //左侧面板
    public TalkModel rightModel;                       //右侧面板

    /// <summary>
    /// 传入讲话内容启动对话
    /// </summary>
    /// <param name="tk">对话内容，根据双方说话排序，TalkContentModel－true为左 content－谈话内容</param>
    public void startTk(List<TalkContentModel> tk,mHandle onOver)
    {
        // A null list skips the dialogue and calls onOver at once.
        if (tk == null)
        {
            onOver();
            return;
        }
        gameObject.SetActive(true);
        leftModel.gameObject.SetActive(false);
        rightModel.gameObject.SetActive(false);

        // The callback from any earlier dialogue is replaced, so only this call's onOver fires.
        tkOver = null;
        tkOver = onOver;

        tkIndex = 0;
        talks = tk;
        nextTk();
    }

    private List<TalkContentModel> talks;
    private int tkIndex;
    public UIUtilManager UM;

    /// <summary>
    /// 下一句话
    /// </summary>
    public void nextTk()
    {
        // Reached after the last line has been shown, including for an empty list on the first
        // call.
        if (tkIndex >= talks.Count)
        {
            gameObject.SetActive(false);

            if (tkOver != null)
            {
                tkOver();               //对话结束时，调用
            }
            return;
        }
        TalkContentModel tm = talks[tkIndex];
        if (tm.isLeft)
        {
            leftModel.gameObject.SetActive(true);
            rightModel.gameObject.SetActive(false);
            leftModel.imgModel.overrideSprite = JhUtils.getMonseterModel(UM.HeadId);
            leftModel.imgModel.SetNativeSize();
            leftModel.content.text = tm.content;
            leftModel.nickName.text = UM.nickName.text;
        }
        else
        {
            leftModel.gameObject.SetActive(false);
            rightModel.gameObject.SetActive(true);
            rightModel.imgModel.overrideSprite = JhUtils.getMonseterModel(tm.headId);
            rightModel.imgModel.SetNativeSize();
            rightModel.content.text = tm.content;
            rightModel.nickName.text = tm.nickName;
        }
        // The index is advanced after the line is shown, so the next call shows the following
        // line.
        tkIndex++;
    }

    public delegate void mHandle();
}

public class TalkModel : MonoBehaviour
{
    public Text nickName;                           //模型昵称
    public Text content;                            //谈话内容
    public Image imgModel;                          //头像模型
}

public class TalkContentModel
{
    public string headId;                        //头像id
    public string nickName;                         //昵称
    public string content;                          //谈话内容
    public bool isLeft;                             //是否为左侧讲话
}
