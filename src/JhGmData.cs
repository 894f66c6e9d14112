/*
 * Instantiates UI prefabs under parentGg and passes show and close requests to the UIUtilManager
 * that Start takes from AppGlobal, so those calls depend on Start having run.
 */
using System;
using UnityEngine;

public class JhGmData : MonoBehaviour
{

    public Transform parentGg; //gm的parent

    private UIUtilManager UM;

    // Use this for initialization
    void Start () {
	        
	        UM = AppGlobal.UM;
    }


    //实例化自己的gm对象并设置父节点
    public void instenceGm(GameObject gm)
    {
        
        // SetParent with false keeps the prefab's local layout under the new parent.
        Instantiate(gm).transform.SetParent(this.parentGg,false);
    }

    //关闭并销毁gmObj
    public void destroyGm(GameObject gm)
    {
        UM.closeGmScritp.closeGM(gm);
        // The object is destroyed half a second after closeGM is called; unused assets are then
        // unloaded and a garbage collection is forced.
        Destroy(gm, 0.5f);
        Resources.UnloadUnusedAssets();
        GC.Collect();
    }

    //关闭gmObj
    public void closeGm(GameObject gm)
    {
        UM.closeGmScritp.closeGM(gm);
    }

    //展示gmObj
    public void showGm( GameObject gm)
    {
        UM.showGmScritp.showGM(gm);
    }
	

}
