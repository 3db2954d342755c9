/*
 * Drives the startup update sequence. It seeds user-folder data from the package, fetches the
 * server's version JSON and enforces a forced package update. It then downloads and CRC-checks the
 * data archives, fetches a hot-resource zip if the server version is newer, and loads the login
 * scene. Control passes through Start, getVersionFromServer, checkForceRedownloadPackage,
 * checkAndDownloadDataFile, confirmDownload, downloadNextData (polled from Update),
 * dataFileDownloaded, CheckAndDownLoadHotRes and jumpToLogin, with state recording the step.
 * VersionManager keeps the parsed server VersionInfo statically, and version.txt in the user
 * folder records the version already applied.
 */
using UnityEngine;
using System.Collections;
using System.IO;
using System;
using System.Text;
using System.Security;
using ICSharpCode.SharpZipLib.Zip;
using System.Collections.Generic;

public class ResUpdateManager : MonoBehaviour 
{
	/// <summary>
	/// Current step of the flow. Update and confirmDownload branch on it.
	/// </summary>
	public UpdateState state;
	public DataUpdateWidget dataUpdateWidget;
	
	/// <summary>
	/// Matched against the platform values in the server JSON to pick the hot-resource URL.
	/// </summary>
	public static int PLATFORM = 8;
	public static string serverURL = "http://update.game.example:8502/";
    public static string getServerURL
    {
        get
        {
            string url = string.Empty;
                        
            url = serverURL;
            return url;
        }
    }
	
	public delegate void HandleFinishDownload(WWW www);
	
	List<string> NeedDownFiles = null;   // 最终要下载的文件
	
	bool NeedUpdateLocalVersionFile = false;       // 是否需要更新本地文件
	
	string serverVersionStr = null;			// 服务器返回来的版本字符串
	/// <summary>
	/// The hot-resource request. Update reads its progress while state is
	/// US_DownloadingHotResource.
	/// </summary>
	WWW downLoadWWW;						// 下载文件的
	/// <summary>
	/// The current data-file transfer, which Update polls while state is US_DownloadingData.
	/// </summary>
	HttpDownLoad httpDownload;
	
	public enum UpdateState
	{
		US_CopyXmlData,
		US_GetVersionFromSever,
		US_ConfirmingDownloadingData,
		US_DownloadingData,
		US_DownloadingHotResource,
		US_AllReady,
	}
	
	
	/// <summary>
	/// Time and progress at the last once-per-second speed sample taken by Update.
	/// </summary>
	float yetTime;
	float nowTime;
	float yetProgress;

	public UILabel LabelCheckStatue;		// 状态标签
	public UISprite ProgressSprite;		// 进度sprite
	public UILabel ProgressLabel;		// 百分之几文字
	
	
	public static ResUpdateManager instance;

	public string hotResourceLocalFilepath;

	/// <summary>
	/// Index into dataDownloadList of the file now downloading. Update uses it for the n/total
	/// status text.
	/// </summary>
	int dataDownloadIndex;
	List<DataFileDownloader.DownloadableDataInfo> dataDownloadList;

	public void cancelDownload()
	{
        Application.Quit();
	}

	public void confirmDownload()
	{
		if(state == UpdateState.US_GetVersionFromSever) // 暂时没获取好服务器数据，点了没用
			return;

        // Starts at -1 because downloadNextData increments before use, so the first file fetched
        // is index 0.
        dataDownloadIndex = -1;
		state = UpdateState.US_DownloadingData;
		downloadNextData();
	}
	
	/// <summary>
	/// Sets up the UI references and the static instance, runs the package check synchronously and
	/// starts the asynchronous server query. It is also the retry callback of HandleOnHttpError, so
	/// a retry reruns everything.
	/// </summary>
	public void Start()
	{
		Debug.Log("路径:"+Application.persistentDataPath);
		// The saved language, before any text is loaded.
		SanguoPlayer.InitLanguage();
		
		hotResourceLocalFilepath = Application.persistentDataPath+"/hot.zip";
		
		instance = this;
		
		yetTime = Time.time;
		nowTime = Time.time;
		yetProgress = 0;
		
		LabelCheckStatue = SanguoPlayer.getObjByName(gameObject, "LabelCheckStatue").GetComponent<UILabel>();
		ProgressSprite = SanguoPlayer.getObjByName(gameObject, "progress").GetComponent<UISprite>();
		ProgressLabel = SanguoPlayer.getObjByName(gameObject, "progressLabel").GetComponent<UILabel>();
		
		// Collapses the progress bar to zero width. Update later sets x to the download progress
		// in the range 0..1.
		ProgressSprite.transform.localScale = new Vector3(0, 1, 1);
		
		DataFileDownloader.init();
		
		state = UpdateState.US_CopyXmlData;
		// Runs synchronously, so the package data is already in the user folder before the server
		// request starts.
		VersionManager.checkAndExecute();		
		
		getVersionFromServer();
	}

	private void getVersionFromServer()
	{
		state = UpdateState.US_GetVersionFromSever;

		VersionInfo info = new VersionInfo();
		string url = getServerURL + "version?1=1";
		// On success, the reply becomes the shared server VersionInfo before the forced-update
		// check reads it.
		StartCoroutine(DownLoad(url, (WWW serverCRC) => {
			if(serverCRC.error == null)
			{
				Debug.Log("server version : " + serverCRC.text);
				VersionManager.createServerVersion(serverCRC.text);
				checkForceRedownloadPackage();
			}
			else
			{
				Debug.LogError(serverCRC.error);
			}
		}));
	}
	
	void checkForceRedownloadPackage()
	{
		Debug.Log("checkForceRedownloadPackage");
		VersionInfo serverInfo = VersionManager.getVersionInServer();
		VersionInfo localInfo = VersionManager.getVersionInfoInUserFolder();
		// Compares the version.txt version with the server's forced minimum. For example, local
		// 1.0.0 against 1.0.1 counts as older, so only the package-download dialog is offered.
		// checkAndExecute has already written version.txt by this point.
		bool localVersionIsOld = VersionManager.isVersion1OlderThanVersion2(localInfo.version, serverInfo.forceUpdateVersion);
		if(localVersionIsOld)
		{
			List<DataFileDownloader.DownloadableDataInfo> nDownloadList = DataFileDownloader.getNeedDownloadAssetList(serverInfo);
			// Writes -1 under each listed file's prefKey. The same reset runs in
			// dataFileDownloaded when CRC verification fails.
			for(int i=0; i<nDownloadList.Count; i++)
			{
				// 清空ffv
				PlayerPrefs.SetInt(nDownloadList[i].prefKey, -1);
			}
			// The dialog's action only opens the package URL, so the flow goes no further from
			// here.
			dataUpdateWidget.initWidget(DataUpdateWidget.DataUpdateType.DUT_ForceDownload, GotoDownloadURL);
		}
		else
		{
			checkAndDownloadDataFile();
		}	
	}
	
	void GotoDownloadURL()
	{
		VersionInfo serverInfo = VersionManager.getVersionInServer();
		Application.OpenURL(serverInfo.forceDownloadAndroidURL);
	}
	
	public void checkAndDownloadDataFile()
	{
		// check local CRC
		state = UpdateState.US_ConfirmingDownloadingData;
		// Only the first zipDataInfoList entry is checked locally. When its CRC fails, just that
		// archive is queued instead of the server-derived list.
		if(DataFileDownloader.isLocalCRCValid(DataFileDownloader.zipDataInfoList[0]))
		{
			dataDownloadList = DataFileDownloader.getNeedDownloadAssetList(VersionManager.getVersionInServer());
			// An empty list skips the confirm dialog and goes straight to verification and the
			// hot-resource step.
			if(dataDownloadList.Count == 0)
				dataFileDownloaded();
			else
				dataUpdateWidget.initWidget(DataUpdateWidget.DataUpdateType.DUT_DataDownload, confirmDownload);
		}
		else
		{
			dataDownloadList = new List<DataFileDownloader.DownloadableDataInfo>();
			dataDownloadList.Add(DataFileDownloader.zipDataInfoList[0]);
			dataUpdateWidget.initWidget(DataUpdateWidget.DataUpdateType.DUT_DataDownload, confirmDownload);
		}
	}

	void downloadNextData()
	{
		++dataDownloadIndex;
		// Once the index passes the end, every file has been fetched and verification begins.
		if(dataDownloadIndex >= dataDownloadList.Count)
		{
			dataFileDownloaded();
		}
		else
		{
			// This only starts the transfer. Update polls httpDownload.isDone each frame and calls
			// back here to advance.
			httpDownload = DataFileDownloader.downloadData(dataDownloadList[dataDownloadIndex]);
		}
	}

	void dataFileDownloaded()
	{
		Debug.Log("data is up to date");

		// verify
		bool crcCheckResult = true;
		// Every file is verified even after a failure, because &= does not short-circuit. The
		// result is false if any file fails.
		for(int i=0; i<dataDownloadList.Count; ++i)
		{
		    LabelCheckStatue.text = "Checking CRC...";
			crcCheckResult &= DataFileDownloader.verifyCRC(dataDownloadList[i],VersionManager.getVersionInServer());
		}

		if(crcCheckResult)
		{
		    LabelCheckStatue.text = "Decompressing...";
			for(int i=0; i<dataDownloadList.Count; ++i)
			{
				dataDownloadList[i].crc = DataFileDownloader.getCRC(VersionManager.getVersionInServer());
				DataFileDownloader.decompress(dataDownloadList[i]);
			}

			CheckAndDownLoadHotRes();
		}
		else
		{
			// Leaving US_DownloadingData stops Update from polling httpDownload, which is null
			// after the last file.
			state = UpdateState.US_ConfirmingDownloadingData;
			// clear ffv
			List<DataFileDownloader.DownloadableDataInfo> nDownloadList = DataFileDownloader.getNeedDownloadAssetList(VersionManager.getVersionInServer());
			for(int i=0; i<nDownloadList.Count; i++)
			{
				PlayerPrefs.SetInt(nDownloadList[i].prefKey, -1);
			}
			// Confirming this dialog reruns confirmDownload over the same dataDownloadList,
			// starting again from index 0.
			dataUpdateWidget.initWidget(DataUpdateWidget.DataUpdateType.DUT_CRCError, confirmDownload);
		}
	}
	
	public void CheckAndDownLoadHotRes()
	{
		state = UpdateState.US_DownloadingHotResource;
		
		VersionInfo serverInfo = VersionManager.getVersionInServer();
		VersionInfo localInfo = VersionManager.getVersionInfoInUserFolder();
		
        // Loaded here because the status texts from this point on come from
        // LocalizationLoader.getNS.
        LocalizationLoader.load();
		if(LabelCheckStatue != null)
		{
            LabelCheckStatue.text = LocalizationLoader.getNS(30237);
		}
		
		// A newer server version starts the download for the entry whose platform equals PLATFORM.
		// When no entry matches, no download starts and state stays US_DownloadingHotResource.
		if(VersionManager.isVersion1OlderThanVersion2(localInfo.version, serverInfo.version))
		{
			for(int i=0; i<serverInfo.m_platFormList.Count; i++)
			{
				if(serverInfo.m_platFormList[i].platform == PLATFORM)   // 服务器返回android 和 ios包地址
				{
					string url = serverInfo.m_platFormList[i].updateurl;
					StartCoroutine(DownLoadHotRes(url));
					break;
				}
			}
		}
		else
		{
			Debug.Log ("版本一致,进入游戏");
			// Even when the versions match, the server JSON is written to version.txt, so the user
			// folder mirrors the server record.
			VersionManager.synchronizeUserFolderVersionWithServer();
			jumpToLogin();
		}
	}
	
	IEnumerator DownLoadHotRes(string url)//download from url and save to loacl directory
	{
		downLoadWWW = new WWW(url);
		yield return downLoadWWW;
		if(downLoadWWW.error != null)
		{
			Debug.Log ("热更新HTTP文件下载异常......");
			HandleOnHttpError();
		}
		else
		{
			// FileMode.Create overwrites any earlier hot.zip.
			FileStream fs = new FileStream(hotResourceLocalFilepath,FileMode.Create);
			fs.Write(downLoadWWW.bytes,0,downLoadWWW.bytes.Length);

			fs.Flush();
			fs.Close();
            if (LabelCheckStatue != null)
            {
                LabelCheckStatue.text = LocalizationLoader.getNS(30239);
            }
			
			// The zip is unpacked before version.txt is updated, so the new version is recorded
			// only after the files are in place.
			DataFileDownloader.internalDecompress(hotResourceLocalFilepath);
			VersionManager.synchronizeUserFolderVersionWithServer();
			jumpToLogin();
		}
	}
	
	public void HandleOnHttpError()
	{
		PopupLayer.instance.initWidget("Http Error!Please check the network status and try again.", Start);
		PopupLayer.instance.setBut2Layer("yes");
		PopupLayer.instance.setShow2Button(false);
	}
	
	
    public void ExitGame()
    {
        Application.Quit();
    }
	
	void Update()
	{
		if(state == UpdateState.US_DownloadingHotResource && downLoadWWW != null)
		{
			if(LabelCheckStatue != null)
			{
				nowTime = Time.time;
				// Speed and remaining time are recomputed at most once per second, from the
				// progress change since the last sample.
				float deltaTime = nowTime - yetTime;
	        	if(deltaTime >= 1)
	        	{
	        		// Progress runs from 0 to 1 and is scaled by 0.1*1024, matching the 0.1M total
	        		// shown in the label. For example, a rise of 0.2 over 1 second gives
	        		// (int)(0.2*0.1*1024/1) = 20 Kb/s.
	        		int speed = (int)((downLoadWWW.progress - yetProgress) * 0.1 * 1024d / deltaTime);     
	        		yetProgress = downLoadWWW.progress;
	                yetTime = nowTime;
	                
					// With 0.6 of the file left at 20 Kb/s, (int)(0.6*0.1*1024/20) = 3, which is
					// shown as 00:00:03.
					int timevalue = (int)((1 - downLoadWWW.progress) * 0.1 * 1024d / speed);
	                TimeSpan timeSpan = new TimeSpan(0, 0, timevalue);
	                
                    string hz = SanguoPlayer.getAttrValueToString(downLoadWWW.progress * 0.1f * 100f, 1);
                    LabelCheckStatue.text = LocalizationLoader.getNS(30238) + "(" + (int)(downLoadWWW.progress * 100) + "%)..." + hz + "M/" + 0.1 + "M  " + speed + "Kb/s  "+ LocalizationLoader.getNS(30240)+": "
                    + timeSpan.Hours.ToString("D2") + ":"
                    + timeSpan.Minutes.ToString("D2") + ":"
                    + timeSpan.Seconds.ToString("D2");
	        	}
			}
		}
		
		if(state == UpdateState.US_DownloadingData)
		{
			// The finished transfer is dropped before advancing, so downloadNextData either
			// replaces it or leaves it null for verification.
			if(httpDownload.isDone)
			{
				Debug.Log("download file is done");
                httpDownload = null;
				downloadNextData();
			}
			else
			{
				string statusText = "Downloading Data File (" + (dataDownloadIndex+1) + "/" + dataDownloadList.Count + ")";
				LabelCheckStatue.text = statusText;

				ProgressSprite.transform.localScale = new Vector3(httpDownload.progress, 1, 1);
				ProgressLabel.text = dataDownloadList[dataDownloadIndex].prefKey + "... (" + (int)(httpDownload.progress*100) + "%) " + SystemInfo.systemMemorySize;
			}
		}
	}
	
	/// <summary>
	/// On error this shows the retry popup and never calls finishFun. A null finishFun is allowed.
	/// </summary>
	IEnumerator DownLoad(string url, HandleFinishDownload finishFun)
	{
		Debug.Log(url);
		WWW www = new WWW(url);
		yield return www;
		if(www.error != null)
		{
			Debug.Log ("热更新HTTP文件下载异常......");
			HandleOnHttpError();
		}
		else if(finishFun != null)
		{
			finishFun(www);
		}
	}

	public void jumpToLogin()
	{
		state = UpdateState.US_AllReady;
		// Stops the download coroutines before loading all XML data synchronously and switching to
		// the gameouter scene.
		StopAllCoroutines();
		SanguoXmlLoader.loadAll(true);
		realJumpToLogin();
	}
	
	private void realJumpToLogin()
	{
        Application.LoadLevel("gameouter");
	}
	
}


public class PlatformAndPath//path info about hotResource and it's asocciated platform.
{
    public int platform = 0;	
    public string updateurl = null;	//path
    public float size = 0;	//file size
}

/// <summary>
/// One parsed version JSON. rawStr keeps the original text so it can be written back to version.txt
/// unchanged.
/// </summary>
public class VersionInfo
{
    public string rawStr;
    public int msg;
	public string version;
	public string content;
	public int way;
	public string zyversion;		// xml 数据版本
	public string zyurl;			// 要升级的数据url
	public int total;
	public int pagesize;

    public uint ios_low_data_crc;
    public uint ios_data_crc;
	public uint android_low_data_crc;
	public uint android_data_crc;
	public bool willDeleteData;

    /// <summary>
    /// This default survives only when parseJsonInfo returns early on empty content.
    /// </summary>
    public string forceUpdateVersion = "1.0.1"; // 强制更新的版本
    public string forceDownloadIOSURL;     // 强制更新的ios包下载URL
    public string forceDownloadAndroidURL; // 强制更新的android包下载URL
	

    /// <summary>
    /// Holds one entry per updateurls element, cleared and refilled on each parse.
    /// </summary>
    public List<PlatformAndPath> m_platFormList = new List<PlatformAndPath>();
	
	public VersionInfo()
	{
	}
}

public class VersionManager : MonoBehaviour
{
	/// <summary>
	/// Set by createServerVersion when the server reply arrives. Until then, getVersionInServer
	/// returns null.
	/// </summary>
	private static VersionInfo serverVersionInfo;
	public static string VersionFilename = "version.txt";
	
	/// <summary>
	/// Reads version.txt from persistentDataPath as UTF-8 and parses it afresh on every call.
	/// Returns null when the file is absent.
	/// </summary>
	public static VersionInfo getVersionInfoInUserFolder()
	{
		string filePath = Application.persistentDataPath+"/"+VersionFilename;

		if(File.Exists(filePath))
		{
			byte[] rawBytes = File.ReadAllBytes(filePath);
			string rawStr = Encoding.UTF8.GetString(rawBytes);
			VersionInfo info = new VersionInfo();
			parseJsonInfo(rawStr, info);
			return info;
		}
		
		return null;
	}
	
	public static void synchronizeUserFolderVersionWithServer()
	{
		createVersionFileInUserFolderByRawStr(serverVersionInfo.rawStr);
	}
	
	public static VersionInfo getVersionInServer()
	{
		return serverVersionInfo;
	}
	
	public static void createServerVersion(string str)
	{
		serverVersionInfo = new VersionInfo();
		parseJsonInfo(str, serverVersionInfo);
	}

	public static string getVersionInUserFolder()
	{
		VersionInfo info = getVersionInfoInUserFolder();
		// "-1" stands for no version file, which isVersion1OlderThanVersion2 treats specially.
		if(info == null)
			return "-1";
		else
			return info.version;
	}
	
	private static string getVersionInPackage()
	{
		return ChannelSdkManager.packageVersion;
	}
	
	public static string getUserFolderFullpath()
	{
		return Application.persistentDataPath+"/data";
	}
	
	static void rawCopy(string from, string to)
	{
		// Loads a TextAsset from Resources by a path without extension and overwrites the
		// destination file with its bytes.
		TextAsset ta = Resources.Load(from, typeof(TextAsset)) as TextAsset;
		byte[] srcBytes = ta.bytes;
		FileStream fs = System.IO.File.Open(to, FileMode.Create);
		fs.Write(srcBytes, 0, srcBytes.Length);
		fs.Flush();
		fs.Close();
	}
	
	static void copyAllDatafileFromPackageToUserFolder()
	{
		if(Directory.Exists(getUserFolderFullpath()))
		{
		}
		else
		{
			Directory.CreateDirectory(getUserFolderFullpath());
		}
		
		// Copies one serialized data file for each type known to SanguoXmlLoader, then the
		// language variants of the answer, talk and cut-scene templates.
		List<Type> allType = SanguoXmlLoader.getAllType();
		for(int i=0; i<allType.Count; ++i)
		{
			string dst = SanguoXmlLoader.getSerialFilePathInUserFolder(allType[i]);
			string src = SanguoXmlLoader.getSerialFilePathInDataFolder(allType[i]);
			
			rawCopy(src, dst);
		}
		rawCopy("Data/AnswerTemplate_TH", Application.persistentDataPath+"/data/AnswerTemplate_TH.txt"); //泰语答题活动数据
        rawCopy("Data/AnswerTemplate_CN", Application.persistentDataPath + "/data/AnswerTemplate_CN.txt"); //中文繁体答题活动数据
        rawCopy("Data/AnswerTemplate_EN", Application.persistentDataPath + "/data/AnswerTemplate_EN.txt"); //英文答题活动数据
		rawCopy("Data/TalkTemplate_TH", Application.persistentDataPath+"/data/TalkTemplate_TH.txt");	//泰语
		rawCopy("Data/TalkTemplate_CN", Application.persistentDataPath+"/data/TalkTemplate_CN.txt");	//繁体
        rawCopy("Data/TalkTemplate_EN", Application.persistentDataPath + "/data/TalkTemplate_EN.txt");	//英文
		rawCopy("Data/CutSceneActionTemplate_TH", Application.persistentDataPath + "/data/CutSceneActionTemplate_TH.txt");  //泰语
		rawCopy("Data/CutSceneActionTemplate_CN", Application.persistentDataPath + "/data/CutSceneActionTemplate_CN.txt");  //繁体
        rawCopy("Data/CutSceneActionTemplate_EN", Application.persistentDataPath + "/data/CutSceneActionTemplate_EN.txt");  //英文
	}
	
	public static void createVersionFileInUserFolderByRawStr(string str)
	{
		string filePath = Application.persistentDataPath+"/"+VersionFilename;
		
		byte[] bytes = Encoding.UTF8.GetBytes(str);
		FileStream fs = System.IO.File.Create(filePath);
    	fs.Write(bytes,0,bytes.Length);
    	fs.Flush();
    	fs.Close();
	}
	
	static void createVersionFileInUserFolderByVersion(string version)
	{//generate a version file in the user folder.
	 
	    // A fixed JSON template with only the version substituted, so the seeded user folder gets
	    // a version.txt that parseJsonInfo can read.
	    string content = "{\"msg\":\"0\",\"qzgxbbh\":\"1.0.0\",\"qzgxbbh_ios\":\"1.0.0\",\"qzgxbbh_az\":\"1.0.0\",\"version\":\"" + version + "\",\"content\":\"初始版本22\",\"way\":\"0\",\"ios_data_crc\":\"528712005\",\"ios_low_data_crc\":\"2689365271\",\"android_data_crc\":\"2501281230\",\"android_low_data_crc\":\"1505026038\",\"updateurls\":[{\"platform\":\"8\",\"updateurl\":\"ttp://update-hk.game.example/epicwar/update/hotResource.zip\",\"size\":\"0.1\"}]}";
        createVersionFileInUserFolderByRawStr(content);
	}
	

	/// <summary>
	/// Compares the dot-separated integer parts from left to right. For example, 1.0.9 against
	/// 1.1.0 is older because 0 &lt; 1 in the second part. 1.2 against 1.2.5 is not older, since
	/// only the shorter length is compared. "-1" against a real version is older, and a real
	/// version against "-1" is not. A non-numeric part makes int.Parse throw.
	/// </summary>
	public static bool isVersion1OlderThanVersion2(string v1, string v2)
	{
		if(v1 == "-1")
		{
			if(v2 == "-1")
				return false; // no file and
			else 
				return true; // no file but version2 file exist
		}
		else
		{
			if(v2 == "-1")
				return false; // v1 is older, but there is no version2 file to copy. just continue;
			else
			{
				string[] list1 = v1.Split('.');
				string[] list2 = v2.Split('.');
				
				int minL = list1.Length;
				if(list2.Length < minL)
					minL = list2.Length;
				
				for(int i=0; i<minL; ++i)
				{
					int n1 = int.Parse(list1[i]);
					int n2 = int.Parse(list2[i]);
					if(n1<n2)
						return true;
					if(n1>n2)
						return false;
				}
				
				return false;
			}
		}
	}
	public static void parseJsonInfo(string content, VersionInfo dict)
	{
        if (content.Equals(string.Empty))
        {
            dict.version = "1.0.0";
            return;
        }

        // Backslashes are stripped before LitJson parses the text, while rawStr keeps the
        // unstripped original.
        string jsonText = content.Replace("\\", string.Empty);
		
		LitJson.JsonData obj = LitJson.JsonMapper.ToObject(jsonText);
        // Numeric fields are expected as JSON strings: each is cast to string and then parsed.
        dict.msg = int.Parse((string)obj["msg"]);   // 正确返回状态码0
        dict.version = (string)obj["version"];
		dict.content = (string)obj["content"];
		dict.way = int.Parse((string)obj["way"]);

        dict.android_data_crc = uint.Parse((string)obj["android_data_crc"]);
        dict.ios_data_crc = uint.Parse((string)obj["ios_data_crc"]);     
        dict.android_low_data_crc = uint.Parse((string)obj["android_low_data_crc"]);     
        dict.ios_low_data_crc = uint.Parse((string)obj["ios_low_data_crc"]);     
        dict.forceUpdateVersion = (string)obj["qzgxbbh"];                       // 强制更新版本
        dict.forceDownloadAndroidURL = (string)obj["qzgxbbh_az"];               // 强制更新的android包url
        dict.forceDownloadIOSURL = (string)obj["qzgxbbh_ios"];                  // 强制更新的ios包url
        dict.rawStr = content;
		LitJson.JsonData updateurls = obj["updateurls"];
		dict.m_platFormList.Clear();
		for(int i=0; i<updateurls.Count; ++i)
		{
			
			PlatformAndPath pap = new PlatformAndPath();
			pap.platform = int.Parse((string)updateurls[i]["platform"]);
			pap.updateurl = (string)updateurls[i]["updateurl"];
			pap.size = float.Parse((string)updateurls[i]["size"]);
			
			dict.m_platFormList.Add(pap);
		}
	}
	
	/// <summary>
	/// Seeds the user folder when version.txt is missing or older than the package version, and
	/// otherwise returns early. Seeding copies every data file and writes a version.txt that
	/// carries the package version.
	/// </summary>
	public static void checkAndExecute()
	{
		SanguoXmlLoader.SetReadLanguageFileName();
		string userDataVersion = getVersionInUserFolder();
		// No version.txt, so this falls through to copying.
		if(userDataVersion == "-1")
		{
			Debug.Log("user data folder doesnt have version info");
		}
		else
		{
			string packageVersion = getVersionInPackage();
			if(!isVersion1OlderThanVersion2(userDataVersion, packageVersion))
			{
				Debug.Log("user data folder version is newest : " + userDataVersion + " " + packageVersion);
				return;
			}
			else
			{
				Debug.Log("user data folder version is older than package version");
			}
		}
		
		// no datafile in the user folder. copy it from bundle;
		copyAllDatafileFromPackageToUserFolder();

		createVersionFileInUserFolderByVersion(getVersionInPackage());
	}
}
