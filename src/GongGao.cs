/*
 * Builds a notice list from a JSON array. Each entry becomes a button titled from its title field,
 * and clicking the button shows that entry's content in gonggaoTxt. close uses the LoginInit
 * stored by initNotice, so initNotice must run first.
 */
using UnityEngine;
using LitJson;
using UnityEngine.UI;

public class GongGao : MonoBehaviour
{

    public Button gonggaoItem;
    public Transform temParent;
    public Text gonggaoTxt;
    public UIUtilManager UM;
    LoginInit Li;

    public void close()
    {

        UM.setActiveForAnim(Li.serverRect.gameObject, true, 0, true);
        Li.playLodingAudio(true);
        Destroy(this.gameObject);
    }

    public void initNotice(JsonData jd, LoginInit li)
    {
        Li = li;
        // Destroy is deferred to the end of the frame, so childCount and the indices stay stable
        // while this loop runs.
        for (int i = 0; i < temParent.childCount; i++)
        {
            Destroy(temParent.GetChild(i).gameObject);
        }

        UM.setActiveForAnim(this.gameObject, true, 0.1f, true);

        for (int i = 0; i < jd.Count; i++)
        {
            Button temButton = Instantiate<Button>(gonggaoItem);
            temButton.transform.SetParent(temParent,false);
            // Each new button is placed first, so the last JSON entry ends up on top, and its
            // content is the one shown initially.
            temButton.transform.SetAsFirstSibling();
            Text temText = temButton.transform.FindChild("Text").GetComponent<Text>();
            temText.text = jd[i]["title"].ToString();
            string content = jd[i]["content"].ToString();
            // Turns escaped backslash-n sequences in the server text into real line breaks.
            content = content.Replace("\\n", "\n");
            if (i == jd.Count-1)
            {
                gonggaoTxt.text = content;
            }
            temButton.onClick.AddListener(delegate
            {
                gonggaoTxt.text = content;
            });
        }
    }
}
