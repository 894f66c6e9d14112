using UnityEngine;
using System.Security.Cryptography;
using LitJson;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.SceneManagement;
using DG.Tweening.Plugins.Core.PathCore;
using DG.Tweening.Plugins.Options;

/// <summary>
///   部落
/// </summary>
public class BuLuo : MonoBehaviour
{
    #region 变量集

    /// <summary>
    ///  共用的UI方法
    /// </summary>
    private UIUtilManager UM;

    /// <summary>
    ///  已有部落的gm
    /// </summary>
    public GameObject inbuluo;

    /// <summary>
    ///  未加入部落的gm
    /// </summary>
    public GameObject notBuluo;
    #endregion

    #region 方法集
    /// <summary>
    /// Looks up the shared UI manager by object name, so a scene object called "MainCameraUM"
    /// carrying a UIUtilManager must exist before this component wakes.
    /// </summary>
    void Awake()
    {
        UM = GameObject.Find("MainCameraUM").GetComponent<UIUtilManager>();
    }

    void OnEnable()
    {
        // A tribe id of "0" means the player is in no tribe; the exit and create handlers write
        // this value, so both screens depend on that convention.
        if (UM.blId == "0")
        {
            notBuluo.SetActive(true); //未加入部落的gm
        }
        else
        {
            inbuluo.SetActive(true);//已加入部落的gm
        }

    }

    /// <summary>
    /// 关闭当前打开的gameObject
    /// </summary>
    /// <param name="gm"></param>
    public void closeGm(GameObject gm)
    {
        UM.closeGmScritp.closeGM(gm);
    }

    /// <summary>
    /// 打开gameObject
    /// </summary>
    /// <param name="gm"></param>
    public void openGm(GameObject gm)
    {
        UM.showGmScritp.showGM(gm);
    }
    #endregion
}
