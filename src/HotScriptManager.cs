/*
 * Keeps one lazily created shared instance that attaches HotScriptBridge components to GameObjects
 * and lists files in the hot resource folder under persistent data. getResourceByType filters by
 * file name: UI files start with a "UI" segment before the first underscore, and XML files end
 * with a "Config.unity3d" segment after the last underscore. For example, "UI_Game_Panel" counts
 * as UI and "Hero_Config.unity3d" counts as XML, while the DLL and SCENE types always give an
 * empty list.
 */
using UnityEngine;
using System.IO;
using System.Collections.Generic;

public class HotScriptManager {
    public static string LOCAL_RES_PATH ;
    public static string LOCAL_RES_URL = null ;
    private string UI_PATH = string.Empty;

    private static HotScriptManager Instance;  
	
    /// <summary>
    /// Creates the instance on the first call and returns that same object on every later call.
    /// </summary>
    public static HotScriptManager getInstace()
    {
        if (Instance == null)
        {
            Instance = new HotScriptManager();
        }
        return Instance;
    }


	void Start () {
        LOCAL_RES_PATH = Application.persistentDataPath + "/hotResource/";
        LOCAL_RES_URL = "file:///" + Application.persistentDataPath + "/hotResource/";
	}


    public void InitBridge(GameObject obj)
    {

        // Adding the component makes the bridge's Start run, and that Start reads this object's
        // name to choose the script, so the object should already be named.
        HotScriptBridge bridge = obj.AddComponent<HotScriptBridge>();
        bridge.enabled = true;
        obj.SetActive(true);
    }

    public enum RESOURCE_TYPE
    {
        ALL=0,
        UI=1,
        DLL=2,
        XML=3,
        SCENE=4
    }

    //获取资源列表
    public List<string> getResourceByType( RESOURCE_TYPE _type)
    {
        List<string> fileNames = new List<string>();
        // A missing folder yields an empty list rather than an exception.
        if (!Directory.Exists(Application.persistentDataPath + "/hotResource"))
        {
            return fileNames;
        }
        DirectoryInfo info = new DirectoryInfo(Application.persistentDataPath + "/hotResource");

        foreach (var item in info.GetFiles())
        {
            switch (_type)
            {
                case RESOURCE_TYPE.ALL:
                    fileNames.Add(item.Name);
                    break;
                case RESOURCE_TYPE.UI:
                    string[] uiNames = item.Name.Split('_');
                    // Split always returns at least one element, so a name with no underscore is
                    // compared as a whole.
                    if (uiNames.Length > 0 && uiNames[0].Equals("UI"))
                    {
                        fileNames.Add(item.Name);
                    }
                    break;
                case RESOURCE_TYPE.DLL:
                    break;
                case RESOURCE_TYPE.XML:
                    string[] xmlNames = item.Name.Split('_');
                    if (xmlNames.Length > 0 && xmlNames[xmlNames.Length - 1].Equals("Config.unity3d"))
                    {
                        fileNames.Add(item.Name);
                    }
                    break;
                case RESOURCE_TYPE.SCENE:
                    break;
                default: 
                    break;
            }
        }
        return fileNames;
    }




}
