/*
 * Loads a script assembly and its debug symbols from the hot resource folder under persistent
 * data, runs one of its types through the CLRSharp interpreter, and forwards Unity's per-frame
 * Update to that type. The host GameObject's name picks both the module and the type, so the name
 * must be set before Start runs. Start begins the InitScript coroutine, which fetches the
 * .dll.bytes file and then the .pdb.bytes file, builds an environment and thread context,
 * constructs the type, and calls its Init(GameObject). Only after all of that succeeds does the
 * CanUpdate flag turn on. getEnv is a separate path that builds an environment from Resources
 * instead of the download folder.
 */
using UnityEngine;
using System.Collections;
using CLRSharp;
using System.IO;
using Mono.Cecil.Pdb;

public class HotScriptBridge : MonoBehaviour {


    public static string LOCAL_RES_URL ;
    CLRSharp.CLRSharp_Environment m_curEnv;
    CLRSharp.ThreadContext m_curContext;
    CLRSharp.ICLRType m_wantType;

    /// <summary>
    /// Interpreted instance created by the script type's parameterless constructor; it is the
    /// target of every Init and Update call.
    /// </summary>
    object typeObj;
    public class Logger : ICLRSharp_Logger
    {
        public void Log(string str)
        {
            Debug.Log(str);
        }
        public void Log_Error(string str)
        {
            Debug.LogError(str);
        }
        public void Log_Warning(string str)
        {
            Debug.LogWarning(str);
        }
    }

    /// <summary>
    /// Starts empty; InitScript appends the namespace, so it ends up as the file stem shared by the
    /// .dll.bytes and .pdb.bytes downloads.
    /// </summary>
    string ScriptDll_PATH = string.Empty;

	void Start () {
        LOCAL_RES_URL = "file:///" + Application.persistentDataPath + "/hotResource/";
        StartCoroutine(InitScript());
	}


    string m_nameSpace = string.Empty;
    string m_nameType = string.Empty;
    IEnumerator InitScript()
    {
        LOCAL_RES_URL = "file:///" + Application.persistentDataPath + "/hotResource/";
        // A name such as "Bridge_Game_Panel" gives namespace "Game" and type "Panel", so the files
        // loaded are Game.dll.bytes and Game.pdb.bytes and the type is Game.Panel; any other part
        // count skips loading entirely.
        string[] str = gameObject.name.Split('_');
        if (str.Length == 3)
        {
            m_nameSpace = str[1];
            m_nameType = str[2];
            ScriptDll_PATH += m_nameSpace;
            WWW assetDll = new WWW(LOCAL_RES_URL + ScriptDll_PATH + ".dll.bytes");
            yield return assetDll;
            // If either file comes back empty, the coroutine just ends, CanUpdate stays false and
            // Update never calls into the script.
            if (assetDll.bytes.Length != 0)
            {
                WWW assetPdb = new WWW(LOCAL_RES_URL + ScriptDll_PATH + ".pdb.bytes");
                yield return assetPdb;
                if (assetPdb.bytes.Length != 0)
                {
                    MemoryStream msDll = new MemoryStream(assetDll.bytes);
                    MemoryStream msPdb = new MemoryStream(assetPdb.bytes);
                    CLRSharp.CLRSharp_Environment returnEnv = null;
                    returnEnv = new CLRSharp.CLRSharp_Environment(new Logger());
                    returnEnv.LoadModule(msDll, msPdb, new PdbReaderProvider());//加载模块  
                    m_curEnv = returnEnv;
                    m_curContext = new CLRSharp.ThreadContext(m_curEnv);
                    m_wantType = m_curEnv.GetType(m_nameSpace + "." + m_nameType);
                    // The constructor is found by its runtime name ".ctor" with an empty parameter
                    // list and invoked with no instance, which yields the new object.
                    IMethod methodctor = m_wantType.GetMethod(".ctor", MethodParamList.constEmpty());
                    typeObj = methodctor.Invoke(m_curContext, null, null);


                    // Matching on a GameObject parameter selects the Init(GameObject) overload,
                    // which then receives this host object.
                    MethodParamList obg = MethodParamList.Make(m_curEnv.GetType(typeof(GameObject)));
                    IMethod methInit = m_wantType.GetMethod("Init",obg);
                    methInit.Invoke(m_curContext, typeObj, new object[] { gameObject });
                    // Set last so Update never calls the script before its constructor and Init
                    // have run.
                    CanUpdate = true; 
                }
            }
        }
        

    }

    bool CanUpdate;
    void Update()
    {
        if (CanUpdate)
        {
            // The Update method is looked up again on every frame rather than cached.
            IMethod method = m_wantType.GetMethod("Update", MethodParamList.constEmpty());
            method.Invoke(m_curContext, typeObj, null);
        }
    }
    /// <summary>
    /// Builds a fresh environment from Resources assets named path + ".dll" and path + ".pdb";
    /// returns null and logs the path when either is missing, and never assigns m_curEnv.
    /// </summary>
    public CLRSharp.CLRSharp_Environment getEnv(string _path)
    {
        CLRSharp.CLRSharp_Environment returnEnv = null;
        returnEnv = new CLRSharp.CLRSharp_Environment(new Logger());
        TextAsset DLL = Resources.Load(_path + ".dll") as TextAsset;//加载DLL文件
        TextAsset PDB = Resources.Load(_path + ".pdb") as TextAsset;//加载PDB调试文件
        if (DLL != null && PDB != null)
        {
            MemoryStream msDll = new MemoryStream(DLL.bytes);
            MemoryStream msPdb = new MemoryStream(PDB.bytes);
            returnEnv.LoadModule(msDll, msPdb, new PdbReaderProvider());//加载模块  
            return returnEnv;
        }
        else
        {
            Debug.Log("名字:" + _path);
        }
        return null;
    }
}
