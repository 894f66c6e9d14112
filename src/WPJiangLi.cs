/*
 * Plays the reward sound and shows the panel. For each reward item it adds the item to inventory
 * and creates an icon-and-name tile. OnDisable destroys the tiles, so the next display starts
 * empty.
 */
using UnityEngine;
using LitJson;
using UnityEngine.UI;

public class WPJiangLi : MonoBehaviour
{
    public Transform wpGmItem;
    public Transform wpParent;

    public void showWuPin(JsonData wpDatas)
    {
        AppGlobal.UM.playAudio(AppGlobal.UM.audioManager.b_jiangLi, false);
        AppGlobal.UM.setActiveForAnim(gameObject, true, 0);
        for (int i = 0; i < wpDatas.Count; i++)
        {
            JHDataTools.addUserWuPin(wpDatas[i]);
            Transform tf = Instantiate(wpGmItem);
            tf.SetParent(wpParent, false);
            tf.GetComponent<Image>().overrideSprite = JhUtils.getWuPiIcon(wpDatas[i]["id"].ToString());
            tf.FindChild("name").GetComponent<Text>().text = wpDatas[i]["name"].ToString();

        }
    }
    void OnDisable()
    {
        for (int i = 0; i < wpParent.childCount; i++)
        {
            Destroy(wpParent.GetChild(i).gameObject);
        }
    }
}
