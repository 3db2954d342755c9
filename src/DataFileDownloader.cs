/*
 * Keeps the list of downloadable asset bundles and a single data zip. It uses PlayerPrefs state
 * and CRC values to decide whether the zip must be downloaded and unpacked, and loads prefabs,
 * atlases, animations and sounds from the unpacked bundles. init builds the entries once and picks
 * the low or normal server path by system memory. getNeedDownloadAssetList, downloadData,
 * verifyCRC and decompress then take the zip through its states. Loading goes through a shared
 * pool of open bundles that evicts a releasable, unlocked entry when full, or grows when none can
 * go.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;


public class DataFileDownloader
{


	/// <summary>
	/// Holds only the data.zip entry and stays null until init creates it.
	/// </summary>
	public static List<DownloadableDataInfo> zipDataInfoList;


	/// <summary>
	/// 下载内容类型
	/// </summary>
	public enum AssetBundleType
	{
		ABT_Character = 1,
		ABT_Hat = 2,
		ABT_UIAtlasCommon = 3,
		ABT_UIAtlasBattle = 4,
		ABT_Sound = 5,
		ABT_Icon = 6,
	}
	
	
	/// <summary>
	/// 可下载数据基本信息
	/// </summary>
	public class DownloadableDataInfo
	{
		
		/// <summary>
		/// 下载到本地后，本地位置
		/// </summary>
		public string localURL;
		
		/// <summary>
		/// 如果本地没有该文件，需要从哪个URL下载，这个URL会根据渠道，平台变化
		/// </summary>
		public string serverURL;
		
		/// <summary>
		/// 下载文件类型
		/// </summary>
		public AssetBundleType type;
		
		/// <summary>
		/// 下载到本地后，记录信息presKey
		/// </summary>
		public string prefKey;
		
		/// <summary>
		/// 文件crc值，用于更新判断
		/// </summary>
		public uint crc;
	}



	private static bool isEditorMD = false;
	private static bool isEditorIOS = false;
	/// <summary>
	/// Filled by init in a fixed order: every character file first, then Hat, UIAtlasCommon,
	/// UIAtlasBattle, Sound and Icon.
	/// </summary>
	private static List<DownloadableDataInfo> dataInfoList = new List<DownloadableDataInfo> ();
	

	/// <summary>
	/// 针对PlayerPrefKey做了约定，不允许任意写，所有资源的key必须是在下面数组里有的，即下面数组里的是算法碰到的所有角色资源
	/// </summary>
	private static string[] characterFileNames = 
	{"lvbu","sunce","machao","menghuo","dianwei","dongzhuo","ganning","guanyu","pangtong","phramanu","taishici","weiyan","xiahoudun","yanliang","zhangfei","zhaoyun","simayi",
		"caiwenji","caocao","diaochan","gongsunzan","huangyueying","huangzhong","huatuo","liubei","lvmeng","mateng","sunquan","sunshangxiang","xiahouyuan","yuanshao","zhouyu","zhugeliang","xuchu",
		"changqiangbing","dunjiabing","gongjianbing","shitouren1","shitouren2","shitouren3","shitouren4","shitouren5","shitouren6","wenguan",
		"xingxing1","xingxing2","xingxing3","xingxing4",
		"duyanjuren5","yezhu4",
		"baoxiangguai",
		"duyanjuren1","duyanjuren2","duyanjuren3","duyanjuren4",
		"eyuguai1","eyuguai2","eyuguai3","eyuguai4",
		"hama1","hama2","hama3","hama4",
		"huangjinxiaobing",
		"jumo1","jumo2","jumo3","jumo4",
		"shitouren7",
		"shuren1","shuren2","shuren3",
		"yezhu2","yezhu3",
		"shuguai2","yezhu1",
		"shuguai","daxingxing","long","tiejiang",
		"xiaomuguai","wenguan1"
	};

	/// <summary>
	/// init overwrites this with cdnURL or cdnLowURL, so server paths use the value chosen there.
	/// </summary>
	public static string baseURL = "http://cdn.example/epicwar/client/raw/";
	public static string cdnURL = "http://cdn.example/epicwar/client/raw/";
	public static string cdnLowURL = "http://cdn.example/epicwar/client/raw/low/";

	/// <summary>
	/// Each points into dataInfoList and is set by init. getAssetBundleForType reads their
	/// localURL, so init must run before hat, atlas, sound or icon loads.
	/// </summary>
	private static DownloadableDataInfo hatInfo = null;
	private static DownloadableDataInfo commonInfo = null;
	private static DownloadableDataInfo battleInfo = null;
	private static DownloadableDataInfo iconInfo = null;
	private static DownloadableDataInfo soundInfo = null;
	

	/// <summary>
	/// Lets init run its body once; later calls return at once.
	/// </summary>
	private static bool isinited = false;
	
	/// <summary>
	/// Builds one entry with local path persistentDataPath/fileName.unity3d and server path baseURL
	/// + fileName + .unity3d, then appends it to dataInfoList. Characters get a key per file, e.g.
	/// ABT_Characterlvbu. Other types use the bare enum name, e.g. ABT_Hat.
	/// </summary>
	static private void createDataInfo(AssetBundleType type, string baseURL, string fileName)
	{
		DownloadableDataInfo info = new DownloadableDataInfo();
		info.type = type;
		info.localURL = Application.persistentDataPath + "/" + fileName + ".unity3d";
		info.serverURL = baseURL + fileName + ".unity3d";
		if(type == AssetBundleType.ABT_Character)
		{
			info.prefKey = type.ToString() + fileName;
		}
		else
		{
			info.prefKey = type.ToString();
		}
		dataInfoList.Add(info);
	}


	/// <summary>
	/// 初始化可下载数据列表
	/// </summary>
	public static void init()
	{
		if (isinited) {
			return;		
		}

		// getCRC makes the same memory test, so the CRC it returns belongs to the package path
		// chosen here.
		if (SystemInfo.systemMemorySize <= MinSystemMemorySize) {
			// 如果内存不高于最低配置，则使用低配贴图进行下载
			baseURL = cdnLowURL;
		} else {
			baseURL = cdnURL;
		}

		// Extraction target used by resolveEntryPath; the bundle localURLs point into the same
		// folder.
		unzipFolderName = Application.persistentDataPath + "/";

		// character
		for (int i = 0; i < characterFileNames.Length; i++) {
			createDataInfo (AssetBundleType.ABT_Character, baseURL, characterFileNames [i]);
		}
		// hat
		createDataInfo (AssetBundleType.ABT_Hat, baseURL, "Hat");
		// createDataInfo appends, so the last element is the entry just added.
		hatInfo = dataInfoList [dataInfoList.Count - 1];
		// common ui atlas
		createDataInfo (AssetBundleType.ABT_UIAtlasCommon, baseURL, "UIAtlasCommon");
		commonInfo = dataInfoList [dataInfoList.Count - 1];
		// battle ui atlas
		createDataInfo (AssetBundleType.ABT_UIAtlasBattle, baseURL, "UIAtlasBattle");
		battleInfo = dataInfoList [dataInfoList.Count - 1];

		createDataInfo (AssetBundleType.ABT_Sound, baseURL, "Sound");
		soundInfo = dataInfoList [dataInfoList.Count - 1];

		// icon
		createDataInfo (AssetBundleType.ABT_Icon, baseURL, "Icon");
		iconInfo = dataInfoList [dataInfoList.Count - 1];




		// zip数据包

		zipDataInfoList = new List<DownloadableDataInfo> ();
		// The zip entry reuses ABT_Icon as its type. Its key zipdata holds the download state, and
		// zipdata_crc holds the CRC saved by decompress.
		DownloadableDataInfo dd = new DownloadableDataInfo ();
		dd.type = AssetBundleType.ABT_Icon;
		dd.localURL = Application.persistentDataPath + "/data.zip";
		dd.serverURL = baseURL + "data.zip";
		dd.prefKey = "zipdata";
		// With nothing saved the CRC is 0, which needDownload and isLocalCRCValid treat as not
		// downloaded. uint.Parse throws if the saved string is not a number.
		string cc = PlayerPrefs.GetString (dd.prefKey + "_crc", "0");
		dd.crc = uint.Parse (cc);

		zipDataInfoList.Add (dd);


		isinited = true;
	}

	/// <summary>
	/// 如果是-1 或者 1 则是需要下载解压的
	/// </summary>
	/// <returns><c>true</c>, if decompress was needed, <c>false</c> otherwise.</returns>
	/// <param name="info">Info.</param>
	public static bool needDecompress (DownloadableDataInfo info)
	{

		// An absent key reads as -1, so a fresh install needs decompressing. Values other than -1
		// and 1 fall through to false.
		int state = PlayerPrefs.GetInt (info.prefKey, -1);

		if (state == -1) {
			// 首次甚至先下载服务器文件
			return true;		
		}

		if (state == 1) {
			// 准备开始下载
			return true;		
		}

		if (state == 2) {
			// 已经下载解压完毕
			return false;		
		}

		return false;
	}

	/// <summary>
	/// Checks in this order: no stored state, a stored CRC of 0, or a CRC that differs from the
	/// server each return true. Otherwise state 1 or 2 returns false and any other state returns
	/// true. Example: stored 100 and server 200 reset the state to -1 and return true.
	/// </summary>
	private static bool needDownload (DownloadableDataInfo info, uint serverCrc)
	{
		int state = PlayerPrefs.GetInt (info.prefKey, -1);
		if (state == -1)
		{
			return true;		
		}
		
		if (info.crc == 0) {
			return true;
		}
		
		if (info.crc != serverCrc) {
			// 说明服务器更新了
			PlayerPrefs.SetInt(info.prefKey, -1);
			return true;		
		}
		
		if (state == 1) {
			//准备下载
			return false;	
		}
		if (state == 2) {
			// 已经下载
			return false;		
		}
		
		return true;
	}

	/// <summary>
	/// Checks every zip entry against the server CRC for this device's memory class. init must have
	/// run, since only init creates zipDataInfoList.
	/// </summary>
	public static List<DownloadableDataInfo> getNeedDownloadAssetList (VersionInfo versionInfo)
	{
		List<DownloadableDataInfo> ret = new List<DownloadableDataInfo> ();
		
		for (int i = 0; i < zipDataInfoList.Count; i++) {
			if (needDownload (zipDataInfoList [i], getCRC (versionInfo))) {
				ret.Add (zipDataInfoList [i]);
			}
		}
				
		return ret;
	}
	


	
	/// <summary>
	/// Starts the transfer from serverURL to localURL and returns the HttpDownLoad so the caller
	/// can follow it. No state is written here.
	/// </summary>
	public static HttpDownLoad downloadData (DownloadableDataInfo info)
	{
		
		
		
		Debug.Log ("start download data : " + info.serverURL);
		
		HttpDownLoad it = new HttpDownLoad ();
		it.DownLoad (info.serverURL, info.localURL);
		
		return it;
	}

	private static string unzipFolderName;


	/// <summary>
	/// Extracts every entry of the archive at filepath into unzipFolderName, copying each file in
	/// 20480-byte chunks, then deletes the archive. Entries with an empty name, or whose path
	/// resolves outside the folder, are skipped. Directory entries are created if absent.
	/// </summary>
	public static void internalDecompress (string filepath)
	{
		
		byte[] data = new byte[20480];
		int size = 20480;
		
		ICSharpCode.SharpZipLib.Zip.ZipEntry theEntry = null;
		
		FileStream fileStreamIn = File.OpenRead (filepath);
		
		using (ICSharpCode.SharpZipLib.Zip.ZipInputStream zipInStream = new ICSharpCode.SharpZipLib.Zip.ZipInputStream(fileStreamIn)) {
			
			while (fileStreamIn.CanRead) {
				
				// GetNextEntry returns null after the last entry, which ends the loop.
				theEntry = zipInStream.GetNextEntry ();
				
				if (theEntry == null) {
					// for any odd case
					break;
				}
				if (theEntry.Name == String.Empty) {
					continue;
				}
				string entryPath = resolveEntryPath (theEntry.Name);
				if (entryPath == null) {
					Debug.LogWarning ("skip zip entry outside unzip folder : " + theEntry.Name);
					continue;
				}
				if (theEntry.IsDirectory) {
					if (!Directory.Exists (entryPath)) {
						Directory.CreateDirectory (entryPath);
					}
				
				} else {
					// File.Create overwrites an existing file, so extracting again replaces
					// earlier bundles.
					using (FileStream fileStreamOut = File.Create(entryPath)) {
						while (true) {
							
							// Read returns 0 at the end of the current entry, not of the whole
							// archive.
							size = zipInStream.Read (data, 0, data.Length);
							if (size > 0) {
								fileStreamOut.Write(data, 0, size);
							} else {
								break;
							}
						}
						fileStreamOut.Close ();
					}
				}
				
			}
			
			zipInStream.Close ();
			fileStreamIn.Close ();
			
		}
		
		// Reached only after extraction finishes; an exception during extraction leaves the
		// archive in place.
		File.Delete (filepath);
	}

	/// <summary>
	/// Returns the full path for an entry, or null when that path would leave the unzip folder. The
	/// base gets a trailing separator so a sibling folder whose name starts with the base name
	/// fails the prefix test. For example, ../a.txt resolves above the base and yields null.
	/// </summary>
	private static string resolveEntryPath (string entryName)
	{
		// With unzipFolderName unset, the current directory is the base.
		string basePath = Path.GetFullPath (string.IsNullOrEmpty (unzipFolderName) ? "." : unzipFolderName);
		if (!basePath.EndsWith (Path.DirectorySeparatorChar.ToString ())) {
			basePath += Path.DirectorySeparatorChar;
		}
		string target = Path.GetFullPath (Path.Combine (basePath, entryName));
		if (!target.StartsWith (basePath, StringComparison.Ordinal)) {
			return null;
		}
		return target;
	}

	/// <summary>
	/// Decompress the specified info.
	/// </summary>
	/// <param name="info">Info.</param>
	public static void decompress (DownloadableDataInfo info)
	{


		Debug.Log ("start decompress data " + info.localURL);
		internalDecompress (info.localURL);
		
		// State 2 is written only after extraction returns, so a failure leaves the entry marked
		// for another attempt.
		PlayerPrefs.SetInt (info.prefKey, 2);

		// init reads this back into the entry's crc on the next launch, so needDownload can
		// compare it with the server value.
		PlayerPrefs.SetString (info.prefKey + "_crc", getCRC (VersionManager.getVersionInServer ()).ToString ());

	}

	/// <summary>
	/// Threshold shared by init and getCRC, compared with SystemInfo.systemMemorySize, which Unity
	/// reports in megabytes.
	/// </summary>
	public static int MinSystemMemorySize {
		get {
			int minMemorySize = 0;

			minMemorySize = 1200;

			return minMemorySize;
		}
	}

	/// <summary>
	/// Picks the low or normal data CRC from the server version, using the same memory test init
	/// uses for the download path.
	/// </summary>
	public static uint getCRC (VersionInfo version)
	{
		uint crc = 0;

		if (SystemInfo.systemMemorySize <= MinSystemMemorySize) {

			// 如果内存不高于最低配置，则使用低配贴图进行下载
			crc = version.android_low_data_crc;
			
		} else {
			crc = version.android_data_crc;
		}
		return crc;
	}

	/// <summary>
	/// True only when a CRC has been saved and equals the current server CRC; a value of 0 counts
	/// as not downloaded.
	/// </summary>
	public static bool isLocalCRCValid (DownloadableDataInfo info)
	{
		uint localCrc = info.crc;

		uint serverCrc = getCRC (VersionManager.getVersionInServer ());

		if (localCrc == 0) {
			// 在local的crc获取不到的时候，认为local不合法
			// 说明该UIAtlas，或者这个角色尚未下载
			return false;		
		}
		
		if (localCrc == serverCrc) {
			return true;
		}
		
		return false;
	}
	
	/// <summary>
	/// Computes the CRC of the downloaded file in 20480-byte blocks and compares it with the server
	/// value. On a mismatch, processWhenCRCFail resets the state and deletes the file. A missing
	/// file returns true without any check.
	/// </summary>
	public static bool verifyCRC (DownloadableDataInfo info, VersionInfo version)
	{
		
		
		uint serverCrc = getCRC (version);
		
		
		if (File.Exists (info.localURL)) {
			byte[] data = new byte[20480];
			FileStream fileStream = new FileStream (info.localURL, FileMode.Open);	
			int readLen = 0;
			
			// The running value starts at all ones and is inverted after the last block, the usual
			// CRC-32 pre- and post-conditioning.
			uint crc = 0xFFFFFFFF;
			while (true) {
				readLen = fileStream.Read (data, 0, data.Length);
				if (readLen <= 0) {
					break;
				}
				
				crc = Crc32.CountCrc (data, crc, readLen);
			}
			fileStream.Close ();
			
			crc ^= 0xFFFFFFFF;
			
			Debug.Log ("local crc : " + crc + " server crc : " + serverCrc);
			
			if (serverCrc == crc) {
				return true;
			} else {
				processWhenCRCFail (info);
				return false;
			}
		} else {
			
			Debug.Log ("no local zip for for calculating crc");
			return true;
		}
	}

	/// <summary>
	/// State -1 makes needDownload and needDecompress both report true next time.
	/// </summary>
	public static void processWhenCRCFail (DownloadableDataInfo info)
	{
		PlayerPrefs.SetInt (info.prefKey, -1);
		File.Delete (info.localURL);
	}

	
	/// <summary>
	/// One open bundle in the pool. Entries with the lock set or with canRelease false are never
	/// picked for eviction.
	/// </summary>
	class AssetBundlePoolData
	{
		public string localURL;
		public AssetBundle assetBundle;
		public bool assetBundleAsyncLock;
		public bool canRelease;
	}
	
	
	private static AssetBundle characterAssetBundle = null;
	private static AssetBundle hatAssetBundle = null;
	private static AssetBundle UIAtlasCommonAssetBundle = null;
	private static AssetBundle UIAtlasBattleAssetBundle = null;
	private static AssetBundle soundAssetBundle = null;
	private static AssetBundle iconAssetBundle = null;
	
	/// <summary>
	/// Shared by every load path. assetBundlePoolSize is a soft limit that getAssetBundle raises
	/// when nothing can be evicted.
	/// </summary>
	private static List<AssetBundlePoolData> assetBundlePool = new List<AssetBundlePoolData> ();
	private static int assetBundlePoolSize = 20;



	public static GameObject loadCharacter (string characterName)
	{
		return load (AssetBundleType.ABT_Character, characterName);
	}



	/// <summary>
	/// Opens the character's bundle through the pool from the same path createDataInfo builds, so
	/// it shares the entry used by loadCharacter.
	/// </summary>
	public static AnimationClip loadCharacterAnimation (string characterName, string animationName)
	{
		String localUrl = Application.persistentDataPath + "/" + characterName + ".unity3d";
		
		AssetBundle ac = getAssetBundle (localUrl, false, true);
		
		AnimationClip ret = ac.Load (animationName, typeof(AnimationClip)) as AnimationClip;
		return ret;
	}

	public static AssetBundleRequest loadCharacterAsync (string characterName)
	{
		return loadAsync (AssetBundleType.ABT_Character, characterName);
	}




	public static GameObject loadHat (string characterName)
	{
		return load (AssetBundleType.ABT_Hat, characterName);
	}
	
	public static AssetBundleRequest loadHatAsync (string characterName)
	{
		return loadAsync (AssetBundleType.ABT_Hat, characterName);
	}

	/// <summary>
	/// 通用界面的ATLS加载先保留
	/// </summary>
	/// <returns>The U common.</returns>
	/// <param name="atlasName">Atlas name.</param>
	public static UIAtlas loadUICommon (string atlasName)
	{
		return (load (AssetBundleType.ABT_UIAtlasCommon, atlasName)).GetComponent<UIAtlas> ();
	}
	


	/// <summary>
	/// 战斗界面的ATLS加载先保留
	/// </summary>
	/// <returns>The U battle.</returns>
	/// <param name="atlasName">Atlas name.</param>
	public static UIAtlas loadUIBattle (string atlasName)
	{
		return (load (AssetBundleType.ABT_UIAtlasBattle, atlasName)).GetComponent<UIAtlas> ();
	}

	/// <summary>
	/// 加载Icon图集
	/// </summary>
	public static UIAtlas loadUIIcon (string atlasName)
	{
		return (load (AssetBundleType.ABT_Icon, atlasName)).GetComponent<UIAtlas> ();
	}

	/// <summary>
	/// Does not call init, so soundInfo must already be set by an earlier init or load call.
	/// </summary>
	public static AudioClip loadSound (string soundName)
	{
		
		AssetBundle assetBundle = getAssetBundleForType (AssetBundleType.ABT_Sound);
		
		AudioClip ret = assetBundle.Load (soundName, typeof(AudioClip)) as AudioClip;
		return ret;
	}

	/// <summary>
	/// Opens each shared bundle once and keeps it in its static field. Atlas and icon bundles enter
	/// the pool with canRelease false, so they stay loaded. The character type falls to default and
	/// returns null.
	/// </summary>
	private static AssetBundle getAssetBundleForType (AssetBundleType type)
	{
		
		AssetBundle assetBundle = null;
		
		switch (type) {
		case AssetBundleType.ABT_Hat:
			if (hatAssetBundle == null) {
				hatAssetBundle = getAssetBundle (hatInfo.localURL, false, true);
			}
			assetBundle = hatAssetBundle;
			break;
		case AssetBundleType.ABT_UIAtlasCommon:
			
			if (UIAtlasCommonAssetBundle == null) {
				UIAtlasCommonAssetBundle = getAssetBundle (commonInfo.localURL, false, false);
			}
			assetBundle = UIAtlasCommonAssetBundle;
			break;
		case AssetBundleType.ABT_UIAtlasBattle:
			if (UIAtlasBattleAssetBundle == null) {
				UIAtlasBattleAssetBundle = getAssetBundle (battleInfo.localURL, false, false);
			}
			assetBundle = UIAtlasBattleAssetBundle;
			break;
		case AssetBundleType.ABT_Sound:
			if (soundAssetBundle == null) {
				soundAssetBundle = getAssetBundle (soundInfo.localURL, false, true);
			}
			assetBundle = soundAssetBundle;
			break;
		case AssetBundleType.ABT_Icon:
			if (iconAssetBundle == null) {
				iconAssetBundle = getAssetBundle (iconInfo.localURL, false, false);
			}
			assetBundle = iconAssetBundle;
			break;
		default:
			break;
		}
		
		return assetBundle;
	}



	/// <summary>
	/// Ensures init has run, then picks the bundle. Characters use a bundle per name and the asset
	/// name@skin; other types use the shared bundle for their type.
	/// </summary>
	private static GameObject load (AssetBundleType type, string resourceName)
	{
		init ();

		if (type == AssetBundleType.ABT_Character) {
			String localUrl = Application.persistentDataPath + "/" + resourceName + ".unity3d";
			
			AssetBundle ac = getAssetBundle (localUrl, false, true);
			// Shaders are refreshed on the bundle's materials before the prefab is loaded from it.
			refreshMaterialShader (ac);
			GameObject characterObject = (GameObject)ac.Load (resourceName + "@skin", typeof(GameObject));
			
			return characterObject;
		} else if (type == AssetBundleType.ABT_Hat) {
			AssetBundle ac = getAssetBundleForType (type);
			GameObject hatObject = (GameObject)ac.Load (resourceName, typeof(GameObject));
			
			
			// For hats, only the matching child renderer of the loaded object is refreshed.
			refreshMaterialShader (hatObject);
			
			
			return hatObject;
		} else {
			AssetBundle ac = getAssetBundleForType (type);
			GameObject hatObject = (GameObject)ac.Load (resourceName, typeof(GameObject));
			return hatObject;
		}
	}

	/// <summary>
	/// Works like load but returns the pending request. New character bundles enter the pool locked
	/// because isAsync is true.
	/// </summary>
	private static AssetBundleRequest loadAsync (AssetBundleType type, string resourceName)
	{
		init();
		
		if (type == AssetBundleType.ABT_Character)
		{
			String localUrl = Application.persistentDataPath + "/" + resourceName + ".unity3d";
			
			AssetBundle ac = getAssetBundle(localUrl, true, true);
			
			refreshMaterialShader(ac);
			
			AssetBundleRequest obj = ac.LoadAsync(resourceName + "@skin", typeof(GameObject));
			
			return obj;
		}
		else if(type == AssetBundleType.ABT_Hat)
		{
			AssetBundle ac = getAssetBundleForType(type);
			
			// Unlike load, hats here refresh every material in the bundle, since no object exists
			// yet.
			refreshMaterialShader(ac);
			
			AssetBundleRequest obj = ac.LoadAsync(resourceName, typeof(GameObject));
			
			return obj;
		}
		else
		{
			AssetBundle ac = getAssetBundleForType(type);
			
			AssetBundleRequest obj = ac.LoadAsync(resourceName, typeof(GameObject));
			
			
			return obj;
		}
	}

	/// <summary>
	/// Looks for a direct child with the same name as the object and reassigns its material's
	/// shader by looking that shader name up again. Objects without such a child are left
	/// unchanged.
	/// </summary>
	public static void refreshMaterialShader (GameObject go)
	{
		
		
		GameObject renderCheckGo = null;
		
		for (int i = 0; i < go.transform.childCount; i++) {
			if (go.transform.GetChild (i).gameObject.name == go.name) {
				renderCheckGo = go.transform.GetChild (i).gameObject;
				break;
			}
		}
		
		if (renderCheckGo != null && renderCheckGo.renderer != null) {
		
			string shaderName = renderCheckGo.renderer.material.shader.name;
			Shader shader = Shader.Find (shaderName);
			
			renderCheckGo.renderer.material.shader = shader;
		}
	}

	/// <summary>
	/// 从assetBundle中找到每一个材料， 重新 find 他们 依赖的shader
	/// </summary>
	/// <param name="bundle">Bundle.</param>
	private static void refreshMaterialShader (AssetBundle bundle)
	{
		
		// Swaps in the shader found under each material's shader name. When none is found, it
		// keeps the old shader and logs a warning.
		UnityEngine.Object[] materials = bundle.LoadAll (typeof(Material));
		foreach (Material mat in materials) {
			
			string shaderName = mat.shader.name;
			Shader shader = Shader.Find (shaderName);
			
			if (shader != null) {
			    mat.shader = shader;
			} else {
				Debug.LogWarning ("unable to refresh shader: " + shaderName + " in material " + mat.name);
			}
			
			
		}
			
	}



	/// <summary>
	/// Returns the pooled bundle for localURL, or opens it from file. A hit marks the entry locked
	/// whatever isAsync is. When the pool is full, the first unlocked, releasable entry is unloaded
	/// and removed. If there is none, the limit becomes Count + 1, so 20 locked entries raise it to
	/// 21 and the new bundle still fits.
	/// </summary>
	private static AssetBundle getAssetBundle (string localURL, bool isAsync, bool canRelease)
	{
		bool poolHasBundle = false;
		int index = -1;
		for (int i = 0; i < assetBundlePool.Count; i++) {
			AssetBundlePoolData poolDatum = assetBundlePool [i];
			if (poolDatum.localURL == localURL) {
				poolHasBundle = true;
				index = i;
				break;
			}
		}
		
		if (poolHasBundle) {
			// 如果已经在pool里，则直接返回
			// 如果是Async，则需要加锁
			assetBundlePool [index].assetBundleAsyncLock = true;
			return assetBundlePool [index].assetBundle;
		}
		if (assetBundlePool.Count >= assetBundlePoolSize) {
			// 如果pool已经装不下了
			// 需要查找pool里没有被释放，并且assetBundleAsyncLock为false
			// 如果找到了，则可以被释放了
			bool deattach = true;
			int toDeAttachFileIndex = -1;
			for (int i = 0; i < assetBundlePool.Count; i++) {
				if (!assetBundlePool [i].assetBundleAsyncLock && assetBundlePool [i].canRelease) {
					// 说明该Buldle 可以被释放掉
					deattach = false;
					toDeAttachFileIndex = i;
					break;
				}
			}
			if (deattach) {
				// 如果全部bundle都在使用，则扩大pool数量上限
				assetBundlePoolSize = assetBundlePool.Count + 1;
			} else {
				Debug.Log ("<color=red>unload asset bundle : " + assetBundlePool [toDeAttachFileIndex].localURL + " for adding " + localURL + "</color>");
				// Unload(false) frees the bundle but keeps objects already loaded from it.
				assetBundlePool [toDeAttachFileIndex].assetBundle.Unload (false);
				assetBundlePool.RemoveAt (toDeAttachFileIndex);
			}
		}
		

		AssetBundle ac = AssetBundle.CreateFromFile (localURL);
		
		AssetBundlePoolData assetBundleData = new AssetBundlePoolData ();
		assetBundleData.localURL = localURL;
		assetBundleData.assetBundle = ac;
		assetBundleData.assetBundleAsyncLock = isAsync;
		assetBundleData.canRelease = canRelease;
		assetBundlePool.Add (assetBundleData);

		return ac;
		

	}




	
}
