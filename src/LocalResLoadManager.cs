/*
 * Loads every UI asset bundle from the hot resource folder, instantiates each bundle's main asset,
 * and hands the clone to HotScriptManager, which attaches a script bridge to it. Each bundle loads
 * in its own coroutine, so the bundles finish in no fixed order.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class LocalResLoadManager : MonoBehaviour {

    private string LOCAL_RES_URL ;
    public static readonly string VERSION_FILE = "version.txt";
    private Dictionary<string, string> LocalResVersion = new Dictionary<string, string>();    //本地版本信息


    void Start()
    {
        LOCAL_RES_URL = "file:///" + Application.persistentDataPath + "/hotResource/";
    }

    private List<string> Asset_UI_list = new List<string>(); //存储UI资源列表
    //资源初始化
    public void LoadLocalAssetAndInit()
    {
        //获得本地根目录

        LOCAL_RES_URL = "file:///" + Application.persistentDataPath + "/hotResource/";
        List<string> goNames = HotScriptManager.getInstace().getResourceByType(HotScriptManager.RESOURCE_TYPE.UI);

        for (int i = 0; i < goNames.Count; i++)
        {
            StartCoroutine(initAssetBundle(goNames[i]));
        }


    }


    IEnumerator initAssetBundle(string name)
    {
        WWW asset = new WWW(LOCAL_RES_URL + name);
        yield return asset ;
        var obj = Instantiate(asset.assetBundle.mainAsset) as GameObject;
        // Instantiate adds a "(Clone)" suffix, so the clone takes the asset's name back; the
        // bridge splits that name to find its script.
        obj.name = asset.assetBundle.mainAsset.name;
        HotScriptManager.getInstace().InitBridge(obj);
        // Passing false frees the bundle's data but keeps the object just instantiated from it.
        asset.assetBundle.Unload(false);  
    }

    public delegate void HandleFinishDownload(WWW www);
    /// <summary>
    /// The callback runs before Dispose, so it must finish using the WWW before it returns.
    /// </summary>
    IEnumerator DownLoad(string url, HandleFinishDownload finishFun)
    {
        WWW www = new WWW(url);
        yield return www;
        if (finishFun != null)
        {
            finishFun(www);
        }
        www.Dispose();
    }
}
