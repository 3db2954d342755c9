/*
 * Drives the login screen. Start resets global game state, builds the notice and server-list URLs
 * from ResUpdateManager.getServerURL, and restores the saved account, password and server id from
 * PlayerPrefs. It then fetches the welcome notice, and only after that the server list, which is
 * parsed into the shared static serverList and applied to BaseFPort through OnCallChange. Login
 * goes through ChannelSdkManager, then connect. Once connected, HttpCheck certifies the token
 * against the chosen server and parseJsonOfHmYanZheng either shows an error or starts
 * SanguoUserLogin, whose success path saves the credentials and loads the next scene.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using LitJson;


public class LoginPanel : MonoBehaviour {
	
	/// <summary>
	/// Set in Start from the update server URL; OnChangeClicked and getServerNotice download the
	/// server list from it.
	/// </summary>
	public static string SERVER_LIST_PATH = string.Empty;
	public static string serverNoticeHttp = string.Empty;  

	public GameObject funLabel;
	public GameObject popupLayer;
	public UILabel serverNameUI;
	public UILabel ptserverNameUI;
	public UILabel LabelGameVersion;

	public UIInput nameUI;
	public UIInput passUI;

    public UILabel zhanghaoLabel;
    public UILabel mimaLabel;
    public UILabel zhanghaotishiLabel;
    public UILabel mimatishiLabel;
    public UILabel dianjixuanquLabel;
    public UILabel dianjixuanquLabel2;
    public UILabel dengluLabel;
    public UILabel zhuceLabel;
    public UILabel morenfuwuqiLabel1;
    public UILabel morenfuwuqiLabel2;
    public UILabel jingruyouxiLabel;

	/// <summary>
	/// Start sets this to the panel that started most recently; the other static members below are
	/// shared by every instance and by ServerList.
	/// </summary>
	public static LoginPanel instance = null;

	public ServerList serverPre = null;
	public GameObject dengluObj;
	public GameObject serverObj;
	public GameObject blyWidget;
	public GameObject qdWidget;
	private bool isLoginLock;
	/// <summary>
	/// ServerList reads this to build its cells. DownLoadServerList clears and refills it on every
	/// download, keeping only servers with online == 1, sorted by descending serverId.
	/// </summary>
	public static List<SanguoServerTemplate> serverList = new List<SanguoServerTemplate>();	

	/// <summary>
	/// Only returnCallLoginIxrorix sets this, so its XML reload runs at most once per process.
	/// </summary>
	public static bool isXmlLoaded = false;

	public UILabel guideLabel;
	public UILabel cutsceneLabel;

	private static CallbackList<SanguoServerTemplate, SanguoServerTemplate> gm;

    /// <summary>
    /// Holds a single pending continuation, so a second connect call before connectFinished
    /// replaces the first callback.
    /// </summary>
    private static Callback connectFinishedCallback = null;

    /// <summary>
    /// login界面 初始login  验证&&登陆
    /// </summary>  
    /// <param name="callback">Callback.</param>
	public static void connect(Callback callback) {
        // The callback is stored before the connection starts so that connectFinished can run it
        // once the connection is up.
        Debug.Log("connect");
		connectFinishedCallback = callback;
		NetConnectThreadManager.connect();
	}

	/// <summary>
    /// login界面 初始login  验证之后  进来后续操作
    /// </summary>
	public static void connectFinished() {
        Debug.Log("connectFinished");
		// Relies on connect having stored a callback first. The field is never cleared, so a later
		// connectFinished runs the same callback again.
		connectFinishedCallback();
	}

	/// <summary>
	/// The getters fall back to string.Empty when the key is missing, and callers treat that as
	/// nothing saved.
	/// </summary>
	public static string defaultUserName
	{
		get { return PlayerPrefs.GetString("defaultUserName", string.Empty); }
		set { PlayerPrefs.SetString("defaultUserName", value); }
	}

    public static string defaultUserPassword
	{
		get { return PlayerPrefs.GetString("defaultUserPassword", string.Empty); }
		set { PlayerPrefs.SetString("defaultUserPassword", value); }
	}

	/// <summary>
	/// Holds a serverId as text. Start and ServerList read it with int.Parse, so it must only be
	/// written from an int, as returnUserLogin does.
	/// </summary>
	public static string defaultServerIndex
	{
		get { return PlayerPrefs.GetString("defaultServerIndex", string.Empty); }
		set { PlayerPrefs.SetString("defaultServerIndex", value); }
	}


    public void Start()
    {
	SanguoPanel.CoerceReset();
        
        string njk = Uri.EscapeDataString("=\"}");
        Debug.Log(njk);
		SERVER_LIST_PATH = ResUpdateManager.getServerURL + "server?1=1";
		serverNoticeHttp = ResUpdateManager.getServerURL + "welcomenotice?1=1";

        Debug.Log("server_path : " + SERVER_LIST_PATH);
        // Handlers and the heartbeat left from an earlier session are dropped before the
        // connection is closed below.
        DataAccess.getInstance().removeAllReciveFuns();
        HeartbeatFPort.disable();
		

        GameObject objMBForPad = SanguoPlayer.getObjByName(gameObject, "objMBForPad");


        blyWidget.SetActive(false);
        qdWidget.SetActive(true);
		GuideManage.Reset();
        Field.battleInfo = null;

		NetConnectThreadManager.disconnect();
        // XML and localization data must load before the LocalizationLoader.getNS calls that fill
        // the labels further down.
        SanguoXmlLoader.loadAll(false);
        LocalizationLoader.load();
        // A fresh SanguoPlayer is created before anything below reads SanguoPlayer.instance; the
        // saved-server logic writes serverIndex into it.
        instance = this;
		SanguoPlayer.instance = new SanguoPlayer();
		SanguoPlayer.instance.isFirstEnterGame = true;
        GuideManage.getInstance.isFirstRunGuide = true;
		SanguoPlayer.instance.isFirstGetPlayerData = true;


		LabelGameVersion = SanguoPlayer.getObjByName (gameObject, "LabelGameVersion").GetComponent<UILabel> ();
		LabelGameVersion.text = VersionManager.getVersionInfoInUserFolder().version;

        zhanghaoLabel.text = LocalizationLoader.getNS(40343);
        mimaLabel.text = LocalizationLoader.getNS(40344);
        zhanghaotishiLabel.text = LocalizationLoader.getNS(40345);
        mimatishiLabel.text = LocalizationLoader.getNS(40345);
        dianjixuanquLabel.text = LocalizationLoader.getNS(40346);
        dianjixuanquLabel2.text = LocalizationLoader.getNS(40346);
        dengluLabel.text = LocalizationLoader.getNS(40347);
        zhuceLabel.text = LocalizationLoader.getNS(40348);
        morenfuwuqiLabel1.text = LocalizationLoader.getNS(40471);
        morenfuwuqiLabel2.text = LocalizationLoader.getNS(40471);
        jingruyouxiLabel.text = LocalizationLoader.getNS(40472);

		nameUI.characterLimit = 27;
		passUI.characterLimit = 16;
		
		// The same local is reused for all three saved values, and an empty value leaves the input
		// or server index at its default.
		string serverAccount = defaultUserName;
		if (serverAccount != string.Empty)
		{
			nameUI.value = serverAccount;
		}
		
        serverAccount = defaultUserPassword;
		if (serverAccount != string.Empty)
		{
			passUI.value = serverAccount;
		}
		

		serverAccount = defaultServerIndex;
		// int.Parse throws if the saved text is not a number. -1 is used when nothing is saved,
		// and unless a server has that id, DownLoadServerList then picks the first entry.
		if (serverAccount != string.Empty)
		{
			SanguoPlayer.instance.serverIndex = int.Parse(serverAccount);
		}
		else
		{
			SanguoPlayer.instance.serverIndex = -1;
		}

		// Only the notice request starts here; getServerNotice starts the server-list download
		// when it finishes, so the two requests run one after the other.
		StartCoroutine(getServerNotice(serverNoticeHttp));


		setGuideLabel ();

        SanguoHome.homeUICallBack = null; 

		cutsceneLabel.gameObject.SetActive (false);
		
		setShowGuide ();
		funLabel = SanguoPlayer.getObjByName (gameObject, "funLabel");
		setDengluUI (true);
        // The channel SDK can report a login after a logout through the same returnCallLoginOther
        // path that OnLoginClicked uses.
        ChannelSdkManager.CallBackInitWhenLogout(returnCallLoginOther);

		SanguoPlayer.InitLanguage();
    }


	private void Awake()
	{
		GameObject virtualWidget = SanguoPlayer.getObjByName(gameObject, "VirtualWidget");
		// Awake runs before Start, so the hidden widget's trigger is wired up before the guide
		// label is first shown or hidden.
		virtualWidget.GetComponent<VirtualWidget>().initWidget("200220", RENRELIOFun);
	}
	/// <summary>
	/// Flips the static flag and refreshes the label. Because the flag is static, the choice
	/// survives reloading this scene.
	/// </summary>
	private void RENRELIOFun()
    {
        if (!PlayerGuideIsShow)
        {
            PlayerGuideIsShow = true;
        }
        else
        {
            PlayerGuideIsShow = false;
        }
        setShowGuide();
    }
	static bool PlayerGuideIsShow = false;
	
	private void setShowGuide()
	{
        if (!PlayerGuideIsShow)
		{
			guideLabel.gameObject.SetActive (false);
        }
        else
		{
			guideLabel.gameObject.SetActive (true);		
        }
	}


    private IEnumerator getServerNotice(string url)
    {
        Debug.Log(url);
        WWW www = new WWW(url);
        yield return www;
        Debug.Log("服务器公告:\n" + www.text);

        // The reply must carry starttime, endtime, content and sysTime as strings. The notice
        // shows only when sysTime lies inside the range inclusive: with start 10:00, end 12:00 and
        // sysTime 12:00 it is shown. Convert.ToDateTime throws on text it cannot read.
        JsonData jd = JsonMapper.ToObject(www.text);
        string starttime = (string)jd["starttime"];		string endtime = (string)jd["endtime"];		string content = (string)jd["content"];		string sysTime = (string)jd["sysTime"];
        DateTime dt1 = Convert.ToDateTime(starttime);        DateTime dt2 = Convert.ToDateTime(endtime);        DateTime dt3 = Convert.ToDateTime(sysTime);
        if (dt1 <= dt3 && dt3 <= dt2)
        {
            ObjWelcome.instance.initWidget(content);
        }
        StartCoroutine(DownLoadServerList(SERVER_LIST_PATH));
    }

    public IEnumerator DownLoadServerList(string url, bool isClickChange = false)
    {
        Debug.Log(url);
        WWW www = new WWW(url);
        yield return www;
        // Clearing first keeps repeated downloads, such as the one behind the change-server
        // button, from duplicating entries.
        serverList.Clear();
        ParseServerJsonInfo(www.text.ToString());

        // i is declared outside the loop so the check below can tell whether a match was found; i
        // equals Count only when no server matched.
        int i = 0; 

        for (; i < serverList.Count; i++)
        {
            SanguoServerTemplate da = serverList[i];
            if (da.serverId == SanguoPlayer.instance.serverIndex)  
            {
                OnCallChange(da);
                break;
            }
        }
        // Falls back to the first entry, which after sorting has the highest serverId. If the
        // saved id is 7 and the list is {12, 9, 3}, server 12 is applied and serverIndex becomes
        // 12. An empty list applies nothing.
        if (i >= serverList.Count && serverList.Count>0)
        {
            SanguoServerTemplate da = serverList[0];
            SanguoPlayer.instance.serverIndex = da.serverId;  
            OnCallChange(da);
        }

        // On a change request the login panel is hidden and the picker opens; the player's choice
        // comes back through OnCallChange.
        if (isClickChange)
        {
            Debug.Log("换区");
            setDengluUI(false);
            serverPre.create(OnCallChange);
        }
    }

        private void ParseServerJsonInfo(string content)
    {
        if (content.Equals(string.Empty))
        {
            return;
        }

        Debug.Log("服务器数据:   " + content);

        // Every backslash is stripped and the text is wrapped in braces before parsing, so the
        // payload must be the body of an object holding a "servers" array.
        string re = "{" + content.Replace(@"\", string.Empty) + "}";
        JsonData jd = JsonMapper.ToObject(re);
        JsonData js = jd["servers"];

        int xx = 9999;

        for (int i = 0; i < js.Count; ++i)
        {
            SanguoServerTemplate da = new SanguoServerTemplate();
            // Numeric fields arrive as strings; one non-numeric value makes int.Parse throw and
            // aborts the whole parse.
            da.serverId = int.Parse((string)js[i]["serverId"]);									//服务器ID
            da.serverName = (string)js[i]["name"];												//服务器名称
            string IP = (string)js[i]["address"];											//服务器IP
            // The address must be "host:port" with exactly one colon. "host:8001" gives IP "host"
            // with both ports 8001; any other shape leaves IP and ports at their defaults.
            string[] IP_Array = IP.Split(new char[] { ':' });
            if (IP_Array.Length == 2)
            {
                da.IP = IP_Array[0];
                da.portNumber = int.Parse(IP_Array[1]);	//服务器游戏端口故服务器互通端口
                da.loginNumber = int.Parse(IP_Array[1]);	//服务器登陆端口	故服务器互通端口
            }
            da.serevrHttp = int.Parse((string)js[i]["serevrHttp"]);//服务器http端口
            da.state = int.Parse((string)js[i]["state"]);
            da.online = int.Parse((string)js[i]["online"]);//1.在运营 2.即将运营
            // Both indexes are 1-based positions in the raw JSON, counted before filtering, so
            // skipped entries leave gaps.
            da.serverIndex = i + 1;
            da.regionIndex = i + 1;

            da.allowPackageVersion = (string)js[i]["allowPackageVersion"];

            if (da.online != 1)
            {
                continue;
            }

            // Entries whose serverId equals xx are left out as well.
            if (da.serverId == xx)
            {
                continue;
            }

            serverList.Add(da);
        }

        sortServerList();
    }
    private void sortServerList()
    {   
        // The comparator returns 1 when s1 has the smaller id, which puts higher serverIds first.
        SanguoPlayer.mySortList<SanguoServerTemplate>(serverList, delegate(SanguoServerTemplate s1, SanguoServerTemplate s2){
            if (s1.serverId < s2.serverId)  return 1;
            else  return -1;
        });

    }

	public void OnLoginClicked()  
	{
        // With no servers, a one-button popup is shown and no login is attempted.
        // returnCallLoginOther repeats this guard because the SDK can call it directly.
        if (serverList.Count == 0)
        {
            PopupLayer.instance.initWidget(LocalizationLoader.getNS(40760), null, null);
            PopupLayer.instance.setShow2Button(false);
            return;
        }

        Debug.Log(isLoginLock);
		isLoginLock=true;
		// The typed credentials are copied before the SDK login, which reports back through
		// returnCallLoginOther.
		SanguoPlayer.instance.userName = nameUI.value;
        SanguoPlayer.instance.userPass = passUI.value;
        ChannelSdkManager.login(returnCallLoginOther);    
	}

	public void OnNewUserClicked()  
	{
		// Registration connects first; realRegister then sends the request, and
		// returnNewUserClicked stores the token from the reply.
		connect(realRegister);    
	}

	private void realRegister()  
	{		
		SanguoPlayer.instance.userName = nameUI.value;
		SanguoPlayer.instance.userPass = passUI.value;

        SanguoNetGameOuter ngo = new SanguoNetGameOuter();

            ngo.userZhuce(SanguoPlayer.instance.userName, SanguoPlayer.instance.userPass, string.Empty, string.Empty, returnNewUserClicked);

    }

	public void OnChangeClicked()  
	{
		// The list is downloaded again and the picker then opens with the fresh data.
		StartCoroutine(DownLoadServerList(SERVER_LIST_PATH, true));   
	}

    /// <summary>
    /// Shows the login panel again and writes the endpoint into the static BaseFPort fields, so any
    /// connection made afterwards uses the new server. It also records serverId so
    /// getCurrentSelectedServer can find the server.
    /// </summary>
    public void OnCallChange(SanguoServerTemplate da)
	{
        setDengluUI(true);
		serverNameUI.text = da.serverName;
		ptserverNameUI.text = da.serverName;

		BaseFPort.serverPort = da.portNumber;
		BaseFPort.loginPort = da.loginNumber;
        BaseFPort.serverIP = da.IP;
        SanguoPlayer.instance.serverIndex = da.serverId;
	}

	public void returnNewUserClicked(NetMessageModel message)  
	{
        returnCallVerify(message);
	}

    public void returnCallVerify(NetMessageModel message)  
    {
        Debug.Log("验证游戏");
        SanguoPlayer.instance.gameToken = message.ReadString(); 
        
    }

  
    public void returnCallLoginOther(string userName, string token)
    {
        if (serverList.Count == 0)
        {
            PopupLayer.instance.initWidget(LocalizationLoader.getNS(40760), null, null);
            PopupLayer.instance.setShow2Button(false);
            return;
        }
        SanguoPlayer.instance.gameToken = token;
        SanguoPlayer.instance.userName = userName;

        // The SDK token is also kept in yeToken, because parseJsonOfHmYanZheng later overwrites
        // gameToken with the certified key.
        SanguoPlayer.instance.yeToken = SanguoPlayer.instance.gameToken;

        connect(returnCallLoginOtherAfterConnect);
                
    }

    public void returnCallLoginOtherAfterConnect()
    {
      // The coroutine is started by name, so renaming HttpCheck would silently break this call.
      StartCoroutine("HttpCheck");
      isLoginLock=false;
    }

    /// <summary>
    /// A linear search by serverId. It returns null when the selected id is not in the current
    /// list.
    /// </summary>
    public static SanguoServerTemplate getCurrentSelectedServer()
    {
        for (int i = 0; i < serverList.Count; i++)
        {
            if (serverList[i].serverId == SanguoPlayer.instance.serverIndex)
            {
                return serverList[i];
            }
        }
        return null;
    }

 

    private IEnumerator HttpCheck()  
    {
        
        SanguoServerTemplate tem = getCurrentSelectedServer();
        System.Text.StringBuilder builder = new System.Text.StringBuilder();
        // Only the user name and token are URL-escaped. The device id and type are appended as
        // they are, and the remaining parameters are sent without values.
        builder.Append("http://" + tem.IP + ":" + tem.serevrHttp + "/Certify?user=" + Uri.EscapeDataString(SanguoPlayer.instance.userName ?? string.Empty) + "&token=" + Uri.EscapeDataString(SanguoPlayer.instance.gameToken ?? string.Empty) + "&channelCode=" + ChannelSdkManager.getChannelID());//渠道码
        builder.Append("&loginType=");			//登录类型编码

        builder.Append("&promotionCode=");		//推广码

        builder.Append("&device_guid=" + SystemInfo.deviceUniqueIdentifier.ToString());			            //设备唯一标识
        builder.Append("&device_mac=");			//设备 mac 地址

        builder.Append("&device_type_id=" + SystemInfo.deviceType.ToString());		//设备类型
        builder.Append("&device_model=");		//设备型号

        builder.Append("&device_version=");		//设备版本

       builder.Append("&device_connect_type=");//设备连接类型：2G、3G、4G、WIFI

        builder.Append("&device_imei=");		//设备的 IMEI 号

        builder.Append("&deviceToken=");		//IOS 设备的 token

       	builder.Append("&device_brand=");		//设备品牌

        WWW getData = new WWW(builder.ToString());
        yield return getData;
        // A transport error only hides the intercept panel; the login does not continue.
        if (getData.error != null)
        {
            Debug.Log(getData.error);
            LoginInterceptPanel.instance.hideLoginPanel1();
        }
        else
        {
            parseJsonOfHmYanZheng(getData.text.ToString());
        }
    }

    public void parseJsonOfHmYanZheng(string backStr)
    {
		// The panel is hidden first so that it goes away on every outcome, including an empty
		// reply.
		LoginInterceptPanel.instance.hideLoginPanel1();

        if (backStr.Equals(string.Empty))
        {
            return;
        }

        Debug.Log("登录验证");
        string re = backStr.Replace(@"\", string.Empty);
        JsonData jd = JsonMapper.ToObject(re);


        // "msg" is a numeric string. A nonzero value is passed to showErrorPopup as an error code,
        // while zero continues the login with the returned key.
        int msg = int.Parse((string)jd["msg"]);

        string token = (string)jd["key"];
		// The key is stored in gameToken even when msg reports an error.
		SanguoPlayer.instance.gameToken = token;
        if (msg != 0)
        {
            BaseFPort.showErrorPopup(msg);
        }
        else
        {
			
			// After certification the key also becomes userName and is the only credential passed
			// to userLogin; noRole is its second callback.
			SanguoPlayer.instance.userName = SanguoPlayer.instance.gameToken;

			SanguoUserLogin login = new SanguoUserLogin();
			login.userLogin(SanguoPlayer.instance.gameToken, returnUserLogin,noRole);
        }

          
    }

    public void returnCallLoginIxrorix(NetMessageModel message)
    {
        // The token read from the message is verified through userYanzheng with the channel id,
        // and the XML reload after it runs once because of isXmlLoaded.
        SanguoPlayer.instance.gameToken = message.ReadString();
        SanguoUserLogin enter = new SanguoUserLogin();
        enter.userYanzheng(string.Empty, SanguoPlayer.instance.gameToken,ChannelSdkManager.getChannelID(),
		    returnUserLogin,noRole,false);
        if (!isXmlLoaded)
        {
            SanguoXmlLoader.loadAll(false);
            isXmlLoaded = true;
        }
    }
	public void returnUserYanZheng(NetMessageModel message)
	{
		
		// The token from the message also becomes userName and yeUserKey before userLogin is
		// called.
		SanguoPlayer.instance.gameToken = message.ReadString();
		SanguoPlayer.instance.userName = SanguoPlayer.instance.gameToken;
		SanguoPlayer.instance.yeUserKey = SanguoPlayer.instance.gameToken;

		SanguoUserLogin enter = new SanguoUserLogin();
		enter.userLogin(SanguoPlayer.instance.gameToken, returnUserLogin,noRole);
	}
	


    private void returnUserLogin(NetMessageModel message)
    { 
        Debug.Log("登录成功");

        // The player state is applied first, and then the values that Start restores on the next
        // visit are saved.
        SanguoPlayer.instance.setState(message);
        defaultUserName= SanguoPlayer.instance.userName;
        defaultUserPassword = SanguoPlayer.instance.userPass;
        defaultServerIndex = SanguoPlayer.instance.serverIndex.ToString();

        // Only from the "gameouter" scene: the heartbeat is enabled and LoadScene is told to
        // continue to "sanguohome" with a hot-resource check.
        if (Application.loadedLevelName == "gameouter")
        {
            HeartbeatFPort.enable();
            LoadSceneData.loadSceneName = "sanguohome";
            LoadScene.setNoteTypeAndStageID(NoteType.Type_all, -1); 
            LoadScene.IsCheckHotRes = true; 
            Application.LoadLevel("LoadScene");

			//添加瑞云
			ReYun.Game_Login(SanguoPlayer.instance.id.ToString(), Gender.reyun_m, "-1", SanguoPlayer.instance.serverIndex.ToString(), SanguoPlayer.instance.level, SanguoPlayer.instance.userName);

			//添加广告联盟monitor

			AndroidJavaClass jc = new AndroidJavaClass ("com.unity3d.player.UnityPlayer");
			AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject> ("currentActivity");
			jo.Call("SendUidToAdnust", SanguoPlayer.instance.id.ToString());

        }


    }

	private void noRole()
	{
		// With the guide on, LoadScene continues to TitlesCartoonScene; with it off, the
		// name-creation widget opens and no scene loads.
		if (Application.loadedLevelName == "gameouter")
        {
			if(GuideManage.isOpenGuide)
			{
				LoadSceneData.loadSceneName = "TitlesCartoonScene";
			}
			else
			{
                CreatePlayerNamePrefab.instance.initWidget();
				return;
			}

	        Application.LoadLevel("LoadScene");
        }
	}

    /// <summary>
    /// The login panel and the server panel are always shown one at a time.
    /// </summary>
    public void setDengluUI(bool b)
    {
        dengluObj.SetActive(b);
        serverObj.SetActive(!b);
    }


	public void OnGuideClicked()
	{
		// Toggling the guide also sets isAllFunOpen to the opposite of the new guide state.
		bool b = GuideManage.isOpenGuide;
		b = !b;
		GuideManage.isOpenGuide = b;
		SanguoPlayer.isAllFunOpen = !GuideManage.isOpenGuide;
		setGuideLabel ();
	}

	public void OnAlwaysCutSceneClicked()
	{
		bool b = GuideManage.isAlwaysPlayCutScene;
		b = !b;
		GuideManage.isAlwaysPlayCutScene = b;
		setCutSceneLabel ();
	}

	public void setGuideLabel()
	{
		if (GuideManage.isOpenGuide)
		{
			guideLabel.text = "引导:开";
		}
		else
		{
			guideLabel.text = "引导:关";
		}
	}


    private void CopyText()
    {
        // Puts the guide label's text on the system clipboard through a TextEditor that is never
        // shown.
        TextEditor engine = new TextEditor();

        engine.content = new GUIContent(guideLabel.text);
        engine.OnFocus();
        engine.Copy();

    }

	public void setCutSceneLabel()
	{
		if (GuideManage.isAlwaysPlayCutScene)
		{
			cutsceneLabel.text = "总是播放剧情:开";
		}
		else
		{
			cutsceneLabel.text = "总是播放剧情:关";
		}
	}
}
