/*
 * Runs the startup update flow for the loading scene. It asks the server for a version and server
 * lists, unpacks the bundled manifest and files into the persistent data folder on first run or
 * after an app upgrade, then compares each local file's MD5 with the server's manifest. Missing or
 * changed files are queued in loadRs with their sizes. The user confirms through isOkDownGm, and
 * the files are downloaded one at a time behind a size-weighted progress bar. When the queue is
 * empty it loads the main scene asynchronously and unloads the loading scene, and any network or
 * server failure shows reloadBt for a retry.
 */
using UnityEngine;
using System.Collections;
using System.IO;
using System.Text;
using UnityEngine.UI;
using System.Security.Cryptography;
using System.Collections.Generic;
using System.Linq;
using LitJson;
using UnityEngine.SceneManagement;
public class VersionUpdate : MonoBehaviour
{
    #region 更新
    //获取文件

    /// <summary>
    /// Asset根目录名称
    /// </summary>
    public const string AssetDirname = "StreamingAssets";

    public GameObject reloadBt;

    //文件下载配置文件
    public static string VERSION_FILE = "version.txt";

    // 资源下载网址
    static string downUrl = AppGlobal.GET_SERVER_IP + "tempFile/";

    //加载进度
    public UnityEngine.UI.Text currentTxt;

    private string filesText;

    public UnityEngine.UI.Text downloadProDeS;

    public UnityEngine.UI.Text loadingDes;

    public UnityEngine.UI.Slider sceneSlider;

    //要下载文件的总大小
    private float needDownLoadResSize = 0;

    //下载的文件名
    public static string assetbundleName = "tempFile";

    /// <summary>
    /// Manifest name, looked up both in the persistent folder and on the server under PathURL.
    /// </summary>
    private string loadFile= "files.txt";

    public GameObject isOkDownGm;

    public UnityEngine.UI.Text upTxt;

    #endregion
    /// <summary>
    /// 退出游戏
    /// </summary>
    public void exit()
    {
        Application.Quit();
    }

    /// <summary>
    /// 开始函数
    /// </summary>
    void Start()
    {
        //是否开启日志输出
        if (Application.platform != RuntimePlatform.WindowsEditor)
           UnityEngine.Debug.logger.logEnabled = false;

        UnityEngine.Debug.logger.logEnabled = true;
        currentTxt.text = "当前版本:" + Application.version;
        getServers();
    }

    public void getServers()
    {
        loadingDes.text = "正在获取服务器信息";
        reloadBt.SetActive(false);
        StartCoroutine(getServerIe());
    }

    /// <summary>
    /// Sends the channel (the default when JhSDKUtils.channel is null) and a platform tag as
    /// URL-escaped query values; a WWW error or a reply JHJsonUtils cannot turn into JSON shows
    /// reloadBt instead of continuing.
    /// </summary>
    IEnumerator getServerIe() {
        string channel = "官方版";
        if (JhSDKUtils.channel != null)
        {
            channel = JhSDKUtils.channel;
        }
        channel = WWW.EscapeURL(channel);

        string pf = "win";

        if (Application.platform == RuntimePlatform.Android)
        {
            pf = "android";
        }

        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            pf = "ios";
        }

        WWW www = new WWW(AppGlobal.GET_SERVER_IP + ServerAction.getServers + "?channel=" + channel + "&pf=" + pf);
        yield return www;
        if (www.error != null)
        {
            loadingDes.text = "网络错误！点击任意位置重试1";
            Debug.LogError(www.error+www.url);
            reloadBt.SetActive(true);
        }
        else
        {
            JsonData jd = JHJsonUtils.getJson(www.text);
            if (jd != null)
            {
                // Versions compare as floats, so local 1.2 against server 1.3 opens the returned
                // url and stops; an equal or older server version stores servers and notices on
                // LoginInit and moves on to the resource check.
                float ver = float.Parse(jd["version"].ToString());
                float bendiVer = float.Parse(Application.version);

                Debug.Log("version" + ver);

                if (bendiVer < ver)
                {
                    loadingDes.text = "检测到最新版本,请更新版本,最新:" + ver;
                    Application.OpenURL(jd["url"].ToString());
                    reloadBt.SetActive(true);
                }
                else {
                    LoginInit.serversJd = jd["servers"];
                    LoginInit.notices = jd["notices"];
                    downRes();
                }
            }
            else {
                reloadBt.SetActive(true);
                loadingDes.text = "服务器错误！点击任意位置重试2";
            }
        }
    }

   

    /// <summary>
    /// 修改后的持久化文件路径
    /// </summary>
    public static string DataPath
    {
        get
        {
            return Application.persistentDataPath + "/";
        }
    }

    /// <summary>
    /// Server folder for this platform's files: downUrl, then /Win, /Android or /Ios, then
    /// assetbundleName; manifest entry names are appended to it.
    /// </summary>
    public string PathURL
    {
        get
        {
            string pf = "/Win";
            if (Application.platform == RuntimePlatform.Android)
            {
                pf = "/Android";
            }

            if (Application.platform == RuntimePlatform.IPhonePlayer)
            {
                pf = "/Ios";
            }

            return downUrl + pf + "/" + assetbundleName+"/";
        }
    }

    private void downRes()
    {
        //首先判断资源文件夹是否存在
        bool isExists = Directory.Exists(DataPath) && File.Exists(DataPath + loadFile) && float.Parse(PlayerPrefs.GetString("isJb", "0.00")) >= float.Parse(Application.version);
        if (isExists)
        {
            updateRes();
        }
        else
        {
            StartCoroutine(OnExtractResource());	//启动释放协成 
        }
    }

    void updateRes()
    {
        loadingDes.text = "正在比对资源版本";

        print("PathURL=" + PathURL);

        CompareVersion();
    }

    /// <summary>
    /// 内置资源在 Resources 目录下的平台路径
    /// </summary>
    /// <returns></returns>
    public static string AppPfPath()
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            return "tempFile/Android/tempFile/";
        }
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            return "tempFile/Ios/tempFile/";
        }

        return "tempFile/Win/tempFile/";
    }

    IEnumerator OnExtractResource()
    {
        // The bundled manifest is written out as files.txt and read back with one entry per line;
        // the slider maximum is the line count, so each unpacked file advances it by one.
        TextAsset t = Resources.Load<TextAsset>(AppPfPath() + "files");
        Debug.Log(AppPfPath());
        byte[] bys=Encoding.UTF8.GetBytes(t.text);

        string outfile = DataPath + "files.txt";
        if (File.Exists(outfile))
        {
            File.Delete(outfile);
        }
        sceneSlider.value = 0; //要让滚动条重置到0
        //把资源文件写到本地目录
        File.WriteAllBytes(outfile, bys);
        string[] files = File.ReadAllLines(outfile);
        sceneSlider.maxValue = files.Length;
        print("fileslength=" + files.Length);
        int pro = 1;
        loadingDes.text = "正在解包文件....";
        PlayerPrefs.SetString("isJb","0.00") ;
        foreach (var file in files)
        {
            string[] fs = file.Split('|');
            // Drops the last six characters of the entry name to form the Resources.Load path,
            // while the full entry name is kept for the output file.
            string name=fs[0].Substring(0,fs[0].Length-6);

            print("AllName="+fs[0]);
            print("name=" + name);
            //读取内置文件，写入到本地
            outfile = DataPath + fs[0];
            TextAsset ab = Resources.Load<TextAsset>(AppPfPath() + name);

            string dir = Path.GetDirectoryName(outfile);
            if (!Directory.Exists(dir)) Directory.CreateDirectory(dir);
            print("bytelength=" + ab.bytes.Length);
            File.WriteAllBytes(outfile, ab.bytes);
            // Waiting a frame per file lets the slider and text redraw during unpacking.
            yield return new WaitForEndOfFrame();

            pro++;
            sceneSlider.value += 1;
            ab = null;
        }
        loadingDes.text = "解包完成!!!";
        PlayerPrefs.SetString("isJb", Application.version);

        yield return new WaitForSeconds(0.1f);
        // The server comparison still runs after unpacking, so files that changed on the server
        // are fetched on top of the bundled copies.
        updateRes();
    }

    // 联网下载文件
    IEnumerator DownLoad(string url, HandleFinishDownload finishFun)
    {
        // The callback runs whether or not the request failed and must read what it needs before
        // returning, since the WWW is disposed right after it.
        WWW www = new WWW(url);
        yield return www;
        if (www.error == null)
        {
            while (!www.isDone)
                yield return new WaitForSeconds(0.5f);
        }
        if (finishFun != null)
            finishFun(www);
        www.Dispose();
    }


    // 下载服务器文件清单，与本地文件的MD5比对，记录需要更新的文件
    void CompareVersion()
    {
        sceneSlider.value = 0;	//要让滚动条重置到0
        //重试时重新比对
        loadRs.Clear();
        needDownLoadResSize = 0;
        StartCoroutine(DownLoad(PathURL + loadFile, delegate (WWW serverversion)
          {
              if (serverversion.error != null)
              {
                  loadingDes.text = "网络错误！点击任意位置重试3";
                  Debug.LogError(serverversion.error);
                  reloadBt.SetActive(true);
                  return;
              }

              Debug.Log("有更新111111");
              // 从服务器取到文件清单
              filesText = serverversion.text;
              // 用换行符分割为文件名
              string[] files = filesText.Split('\n');
              // 依次处理每个文件名
              for (int i = 0; i < files.Length; i++)
              {
                  // Blank lines, such as the one after a trailing newline, are skipped; every
                  // other line must hold name|md5|size or the indexing and parsing throw.
                  if (string.IsNullOrEmpty(files[i])) continue;
                  string[] keyValue = files[i].Split('|');
                  string f = keyValue[0];

                  Debug.Log(files[i] + "--");
                  float leng = float.Parse(keyValue[2]);
                  string fileName = f.Trim();

                  string localfile = (DataPath + f).Trim();
                  // Path.GetFullPath resolves segments like .., so an entry that climbs out of the
                  // persistent folder is logged and skipped instead of written.
                  if (!IsInsideDataPath(localfile))
                  {
                      Debug.LogError("invalid file path: " + f);
                      continue;
                  }
                  string path = Path.GetDirectoryName(localfile);

                  //判断文件所在的文件夹(不同格式)是否存在
                  if (!Directory.Exists(path))
                  {
                      Directory.CreateDirectory(path);
                  }
                  // A file is queued when it is absent locally or when its lowercase hex MD5
                  // differs from the trimmed server value.
                  bool canUpdate = !File.Exists(localfile);
                  if (!canUpdate)
                  {
                      // 验证MD5码,相同说明已经是最新
                      string remoteMd5 = keyValue[1].Trim();
                      string localMd5 = md5file(localfile);
                      canUpdate = !remoteMd5.Equals(localMd5);
                  }
                  if (canUpdate)
                  {
                      loadRs.Add(fileName, leng);
                      needDownLoadResSize += leng;
                  }
              }

              if (loadRs.Count > 0)
              {

                Debug.Log("有更新!");
                Debug.Log("下载的文件个数" + loadRs.Count);
                upTxt.text = "发现" + needDownLoadResSize.ToString("f2") + "MB文件需要更新";
                  // Waits for the user; downClick continues with the download.
                  isOkDownGm.SetActive(true);
              }
              else
              {
                  loadScene();
              }

              Debug.Log(DataPath);
          }));
    }


    public void downClick() {
        isOkDownGm.SetActive(false);
        loadingDes.text = "发现更新,更新文件中";
        // The slider uses the same size units as the manifest, so the per-file progress in
        // theadDown adds up to the full bar.
        sceneSlider.maxValue = needDownLoadResSize;
        DownLoadRes();
    }

    /// <summary>
    /// 计算文件的 MD5 值
    /// </summary>
    public string md5file(string file)
    {
        // Reads the whole file and returns 32 lowercase hex characters; any failure is rethrown
        // with the original message.
        try
        {
            FileStream fs = new FileStream(file, FileMode.Open);
            System.Security.Cryptography.MD5 md5 = new System.Security.Cryptography.MD5CryptoServiceProvider();
            byte[] retVal = md5.ComputeHash(fs);
            fs.Close();

            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < retVal.Length; i++)
            {
                sb.Append(retVal[i].ToString("x2"));
            }
            return sb.ToString();
        }
        catch (System.Exception ex)
        {
            throw new System.Exception("md5file() fail, error:" + ex.Message);
        }
    }

    /// <summary>
    /// Files still to download, keyed by the trimmed manifest name with the manifest size as value.
    /// </summary>
    private Dictionary<string, float> loadRs = new Dictionary<string, float>();

    // 逐个下载文件
    void DownLoadRes()
    {
        // Each finished download removes its entry and calls back here, so files download strictly
        // one after another until the queue is empty.
        if (loadRs.Count == 0)
        {
            Debug.Log("下载完毕!");
            loadScene();
            return;
        }


        var firstRes = loadRs.First();
        string file=firstRes.Key;
        float filesize=firstRes.Value;

        StartCoroutine(theadDown(file,filesize));
    }

    IEnumerator theadDown(string fileName,float fileSize) {
        WWW www = new WWW(PathURL + fileName);

        float sumVal = 0;
        while (!www.isDone)
        {
            if (www.error != null)
            {
                Debug.Log("网络出现问题");
                sceneSlider.value -= sumVal;
                StopCoroutine("theadDown");
            }
            //每0.2秒检测下载进度
            yield return new WaitForSeconds(0.2f);
            // Adds only the growth since the last poll: a 4 MB file at progress 0.25 and then 0.5
            // adds 1 and then 1, and completion adds the remaining 4 − 2 = 2.
            float Val = www.progress * fileSize;

            //单个文件的下载进度减去记录的上次保存的进度得到这一次下载文件的到的进度
            //再把这次下载的进度添加到滚动条进度上
            sceneSlider.value = (Val - sumVal) + sceneSlider.value;
            //保存单个文件的下载进度
            sumVal = Val;

            downloadProDeS.text = string.Format("下载进度:{0:F2}M/{1:F2}M", sceneSlider.value, needDownLoadResSize);
        }
        if (www.error == null)
        {
            //单个文件的下载进度减去记录的上次保存的进度得到这一次下载文件的到的进度
            //再把这次下载的进度添加到滚动条进度上
            //保证下载完成时进度条对应100%
            sceneSlider.value = (fileSize - sumVal) + sceneSlider.value;
            downloadProDeS.text = string.Format("下载进度:{0:F2}M/{1:F2}M", sceneSlider.value, needDownLoadResSize);

            // The entry is removed only after the file is written, so a failed download leaves it
            // in loadRs.
            ReplaceLocalRes(fileName, www.bytes);
            loadRs.Remove(fileName);
            DownLoadRes();
        }
        else {
            Debug.Log("错误");
            loadingDes.text = "网络错误！点击任意位置重试4";
            Debug.LogError(www.error);
            reloadBt.SetActive(true);
        }
    }

    void ReplaceLocalRes(string fileName,byte[] data)
    {
        //下载好的文件写入到本地
        string localfile = DataPath + fileName;
        if (!IsInsideDataPath(localfile))
        {
            Debug.LogError("invalid file path: " + fileName);
            return;
        }
        File.WriteAllBytes(localfile, data);
    }

    /// <summary>
    /// 判断路径是否位于持久化目录之内
    /// </summary>
    private static bool IsInsideDataPath(string path)
    {
        string root = Path.GetFullPath(DataPath);
        string full = Path.GetFullPath(path);
        // Ordinal prefix check against the normalized persistent root, which keeps the trailing
        // separator from DataPath.
        return full.StartsWith(root, System.StringComparison.Ordinal);
    }


    /// <summary>
    /// Resets the slider to a 0–1 range because the scene load reports progress from 0 to 1.
    /// </summary>
    public void loadScene() {
        sceneSlider.maxValue = 1;
        sceneSlider.value = 0;
        downloadProDeS.text = 0 + "%";
        loadingDes.text = "正在加载场景,请耐心等待!";
        StartCoroutine("goScene");
    }

    AsyncOperation op;

    IEnumerator goScene()
    {
        // Progress is polled every 0.2 s; once main has loaded, the loading scene is unloaded and
        // unused assets and memory are released.
        op = SceneManager.LoadSceneAsync("main");
        while (!op.isDone)
        {
            sceneSlider.value = op.progress;
            float pro = op.progress * 100;
            downloadProDeS.text = string.Format("{0:F0}", pro) + "%";
            yield return new WaitForSeconds(0.2f);
        }

        SceneManager.UnloadScene("loading");
        Resources.UnloadUnusedAssets();
        System.GC.Collect();
    }

    public delegate void HandleFinishDownload(WWW w);

}
