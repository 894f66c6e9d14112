/*
 * Loads prefabs and sprites from bundle files named bundle + ".bytes" in persistentDataPath. Each
 * opened bundle is cached in a static dictionary, and when no file exists the asset is loaded from
 * Resources at "bundle/asset" instead. The instance getter creates a host GameObject on first use.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// 资源包管理:读取 VersionUpdate 解包/下载到 persistentDataPath 的资源包(bundle名.bytes),
/// 加载过的包缓存起来。包不存在时用 Resources 里的同名资源代替。
/// </summary>
public class AssetManager : MonoBehaviour
{
    private static AssetManager _instance;
    //没有就创建一个
    public static AssetManager instance
    {
        get
        {
            // Created lazily on first access. Awake on the added component also stores itself in
            // _instance, so a manager placed in a scene is picked up too.
            if (_instance == null)
            {
                GameObject go = new GameObject("AssetManager");
                _instance = go.AddComponent<AssetManager>();
            }
            return _instance;
        }
    }

    //已加载的资源包(换场景也不重复加载)
    private static Dictionary<string, AssetBundle> bundles = new Dictionary<string, AssetBundle>();

    void Awake()
    {
        _instance = this;
    }

    //取资源包,没有文件返回null
    AssetBundle getBundle(string bundle)
    {
        if (bundles.ContainsKey(bundle))
        {
            return bundles[bundle];
        }
        string path = Application.persistentDataPath + "/" + bundle + ".bytes";
        // A missing file is not cached, so a bundle file written after this call is found by the
        // next call.
        if (!File.Exists(path))
        {
            return null;
        }
        AssetBundle ab = AssetBundle.LoadFromFile(path);
        // A failed load is not cached either, and is retried on the next call.
        if (ab != null)
        {
            bundles.Add(bundle, ab);
        }
        return ab;
    }

    //加载预制
    public GameObject LoadAsset(string bundle, string asset)
    {
        AssetBundle ab = getBundle(bundle);
        if (ab != null)
        {
            return ab.LoadAsset<GameObject>(asset);
        }
        Debug.Log("资源包不存在:" + bundle + ",使用 Resources/" + bundle + "/" + asset);
        return Resources.Load<GameObject>(bundle + "/" + asset);
    }

    //加载图片
    public Sprite LoadAssetImg(string bundle, string asset)
    {
        AssetBundle ab = getBundle(bundle);
        if (ab != null)
        {
            // A sprite missing from an existing bundle still falls back to Resources. LoadAsset,
            // by contrast, returns whatever the bundle gives, even null.
            Sprite sp = ab.LoadAsset<Sprite>(asset);
            if (sp != null)
            {
                return sp;
            }
        }
        return Resources.Load<Sprite>(bundle + "/" + asset);
    }
}
