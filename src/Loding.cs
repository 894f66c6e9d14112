/*
 * Full-screen busy cover. Showing it moves it last among its siblings, so it draws over the other
 * UI.
 */
using UnityEngine;

//加载中遮罩
public class Loding : MonoBehaviour
{
    //显示加载
    public void showLoding()
    {
        gameObject.SetActive(true);
        transform.SetAsLastSibling();
    }

    //关闭加载
    public void closeLoding()
    {
        gameObject.SetActive(false);
    }
}
