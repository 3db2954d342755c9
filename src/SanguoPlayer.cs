using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 【玩家】 The signed-in player's state, one instance (instance), made anew by LoginPanel. The
/// login reply (setState) and the server's pushes on port 4444 (boardcastHandler) fill it; panels
/// read it and register callbacks that run when a part of it changes. The static half holds the
/// helpers every panel shares: object lookup, prefab loading, language, formatting of numbers and
/// times, quality colours and sprite names, prices by purchase count and reward conversion.
/// </summary>
public class SanguoPlayer
{
	public static SanguoPlayer instance;

	#region 账号
	public long id;
	public string nickname = string.Empty;
	public string userName = string.Empty;
	public string userPass = string.Empty;
	public string gameToken = string.Empty;
	public string yeToken = string.Empty;      //SDK sign-in token
	public string yeUserKey = string.Empty;
	public int serverIndex = -1;

	/// <summary>
	/// Account and token a re-login (userYanzheng after a dropped connection) sends: the SDK's
	/// user name and token that the first sign-in kept.
	/// </summary>
	public string accountID { get { return userName; } }
	public string sdkToken { get { return yeToken; } }

	public bool isFirstEnterGame = false;
	public bool isFirstGetPlayerData = false;
	#endregion

	#region 数值
	public int level = 1;
	public int exp = 0;
	/// <summary>
	/// Level and exp the server has sent but the screen has not shown yet: a level-up waits here
	/// until the award popup plays it and calls DelayUpdatePlayerExp.
	/// </summary>
	public int bufferLevel = 1;
	public int bufferExp = 0;
	public int money = 0;          //金币
	public int diamond = 0;        //钻石
	public int stamina = 0;        //体力
	public int TiliMax = 0;        //体力上限 (natural regeneration stops here)
	public int TiliMaxMax = 0;     //体力最大上限 (gifts and purchases stop here)
	public int vipLevel = 0;
	public int honor = 0;          //荣誉
	public int fragment = 0;       //碎片
	public int friendshipDot = 0;  //友情点
	public int skillDot = 0;       //技能点
	public int createPlayerTime = 0; //创建时间 (unix seconds)
	public int bagCount = 0;       //背包格子
	public int equipCount = 0;     //装备格子
	#endregion

	#region 招募
	public int PT1money, PT10money;   //金币招募
	public int GJ1money, GJ10money;   //钻石招募
	public int CJ1money, CJ10money;   //高级钻石招募
	public int YQmoney;               //友情点招募
	public int freeMaxPTCount, freeBuyPTCount;
	public int freeMaxGJCount, freeBuyGJCount;
	public int freeMaxCJCount, freeBuyCJCount;
	#endregion

	#region 活动
	public int signinCount = 0;
	public bool todaySigninCount = false;    //今天已签到
	public bool isOpenActivityFirstTime = true;
	public bool isGetFirstChargeAward = false;
	public bool isGetedYueKaAward = false;
	public int chargeCount = 0;
	public int ContinueLoginDays = 0;
	public int activityValue = 0;            //活跃度
	public Dictionary<int, int> ChargeDic = new Dictionary<int, int>();
	/// <summary>
	/// Daily state values by DailyState key.
	/// </summary>
	public Dictionary<int, int> stageDict = new Dictionary<int, int>();
	#endregion

	#region 迷宫
	public MazeModel maze;
	public string mazePlayerName = string.Empty;
	public int MazeUsedNum = 0;
	public int MazeBuyedNum = 0;
	public int MazeAssitNum = 0;
	#endregion

	#region 公会
	public long guildID = 0;
	public SanguoFeast guildFeast = new SanguoFeast();
	public List<guildMemberInfo> guildMemberList = new List<guildMemberInfo>();
	public List<SanguoFriend> guildRequestList = new List<SanguoFriend>();
	public ArrayList guildShopArray = new ArrayList();
	public bool isGuildLevelBuildedSimple = false;
	public bool isGuildLevelBuildedSpecial = false;
	public bool isGuildLevelBuildedSuper = false;
	#endregion

	#region 英雄 物品 阵容 关卡
	public Dictionary<long, SanguoHero> heroList = new Dictionary<long, SanguoHero>();
	public Dictionary<long, SanguoEquip> equipList = new Dictionary<long, SanguoEquip>();
	public Dictionary<long, SanguoItem> itemList = new Dictionary<long, SanguoItem>();
	/// <summary>
	/// The teams: formMaxCount normal teams, then the arena team (the last entry).
	/// </summary>
	public ArrayList formatioList = new ArrayList();
	public int formMaxCount = 4;
	public int morenIndex = 0;     //默认队伍
	public long duizhangId = -1;   //队长
	public Dictionary<int, SanguoStage> stageList = new Dictionary<int, SanguoStage>();
	public Dictionary<int, SanguoMapAward> mapAwardList = new Dictionary<int, SanguoMapAward>();
	public int maxStageSid = 0;
	#endregion

	#region 社交 任务 邮件
	public List<SanguoFriend> friendArray = new List<SanguoFriend>();
	public List<SanguoFriend> friendReqArray = new List<SanguoFriend>();
	public Dictionary<long, bool> friendTili = new Dictionary<long, bool>(); //好友送的体力已领取
	public Dictionary<long, int> myTili = new Dictionary<long, int>();       //今天已送过体力
	public Dictionary<long, int> friendQmd = new Dictionary<long, int>();    //亲密度
	public ArrayList taskingArray = new ArrayList();
	public ArrayList mailArray = new ArrayList();
	public ArrayList onlineArray = new ArrayList();
	public ArrayList gameNoticeList = new ArrayList();
	public ArrayList arenaShopArray = new ArrayList();
	public List<ShopTemplate> gameShopGift = new List<ShopTemplate>();
	public List<ShopTemplate> gameShopGem = new List<ShopTemplate>();
	public List<ShopTemplate> gameShopTool = new List<ShopTemplate>();
	#endregion

	#region 引导
	public Dictionary<int, int> guideDict = new Dictionary<int, int>();
	public Dictionary<int, int> noGuideDict = new Dictionary<int, int>();
	public List<int> openFunctionSids = new List<int>();
	public bool isGuideDaozei = false;
	#endregion

	/// <summary>
	/// Error texts by server error code: text ERROR_NS_BASE + code of the language file, for each
	/// code that has one. Built once the texts are loaded; an unknown code reads as empty.
	/// </summary>
	public LocalizationLoader.TextTable errorDict
	{
		get
		{
			if (m_errorDict == null || !m_textsBuilt)
			{
				buildTexts();
			}
			return m_errorDict;
		}
	}

	/// <summary>
	/// Property names by CharacterDataModel.PropertyType value.
	/// </summary>
	public LocalizationLoader.TextTable attrList
	{
		get
		{
			if (m_attrList == null || !m_textsBuilt)
			{
				buildTexts();
			}
			return m_attrList;
		}
	}

	private LocalizationLoader.TextTable m_errorDict;
	private LocalizationLoader.TextTable m_attrList;
	private bool m_textsBuilt = false;

	#region 回调
	public List<Callback> stateCallbackList = new List<Callback>();
	public List<Callback> heroCallbackList = new List<Callback>();
	public List<Callback> equipCallbackList = new List<Callback>();
	public List<Callback> formationCallbackList = new List<Callback>();
	/// <summary>
	/// Callbacks by event name, run when the server announces that event (a shop restock, a
	/// purchase count reset...).
	/// </summary>
	public Dictionary<string, List<Callback>> monitorDict = new Dictionary<string, List<Callback>>();
	public Callback sanguoShowUIFX;
	public Callback sanguoHideUIFX;
	#endregion

	/// <summary>
	/// Localisation id of the text of server error code 0; code n has text ERROR_NS_BASE + n.
	/// </summary>
	const int ERROR_NS_BASE = 60000;

	public SanguoPlayer()
	{
		for (int i = 0; i < formMaxCount + 1; i++)
		{
			formatioList.Add(new SanguoFormation());
		}
	}

	/// <summary>
	/// Fills errorDict and attrList from the loaded texts. Property names are the texts the
	/// attribute panel uses (HeroAttrWidget); a property with no text there shows its own name.
	/// </summary>
	void buildTexts()
	{
		m_errorDict = new LocalizationLoader.TextTable();
		m_attrList = new LocalizationLoader.TextTable();
		foreach (KeyValuePair<int, string> kv in LocalizationLoader.manager)
		{
			if (kv.Key >= ERROR_NS_BASE && kv.Key < ERROR_NS_BASE + 1000 && kv.Value.Length > 0)
			{
				m_errorDict[kv.Key - ERROR_NS_BASE] = kv.Value;
			}
		}
		foreach (CharacterDataModel.PropertyType pt in Enum.GetValues(typeof(CharacterDataModel.PropertyType)))
		{
			// Aliases (ATK_PHYSICS...) repeat a value: its name is already in.
			if (m_attrList.ContainsKey((int)pt))
			{
				continue;
			}
			int ns;
			string name = string.Empty;
			if (ATTR_NAME_NS.TryGetValue(pt, out ns))
			{
				name = LocalizationLoader.getNS(ns);
			}
			if (name.Length == 0)
			{
				name = pt.ToString().Substring(3);
			}
			m_attrList[(int)pt] = name;
		}
		m_textsBuilt = LocalizationLoader.loaded;
	}

	static readonly Dictionary<CharacterDataModel.PropertyType, int> ATTR_NAME_NS = new Dictionary<CharacterDataModel.PropertyType, int>()
	{
		{ CharacterDataModel.PropertyType.PT_force, 30089 },
		{ CharacterDataModel.PropertyType.PT_hp, 40045 },
		{ CharacterDataModel.PropertyType.PT_curhp, 40045 },
		{ CharacterDataModel.PropertyType.PT_atk, 40046 },
		{ CharacterDataModel.PropertyType.PT_critRatio, 40289 },
		{ CharacterDataModel.PropertyType.PT_def, 40290 },
		{ CharacterDataModel.PropertyType.PT_ppenatk, 40291 },
		{ CharacterDataModel.PropertyType.PT_mpenatk, 40292 },
		{ CharacterDataModel.PropertyType.PT_pvignoper, 40295 },
		{ CharacterDataModel.PropertyType.PT_mvignoper, 40296 },
		{ CharacterDataModel.PropertyType.PT_patkcoef, 40297 },
		{ CharacterDataModel.PropertyType.PT_matkcoef, 40298 },
		{ CharacterDataModel.PropertyType.PT_curhppercent, 40299 },
		{ CharacterDataModel.PropertyType.PT_attackFactor, 40300 },
		{ CharacterDataModel.PropertyType.PT_nearfirst, 40302 },
		{ CharacterDataModel.PropertyType.PT_middlefirst, 40303 },
		{ CharacterDataModel.PropertyType.PT_farfirst, 40304 },
		{ CharacterDataModel.PropertyType.PT_nuqi, 40305 },
		{ CharacterDataModel.PropertyType.PT_attributeCleanUpCount, 40306 },
		{ CharacterDataModel.PropertyType.PT_patk, 40280 },
		{ CharacterDataModel.PropertyType.PT_matk, 40281 },
		{ CharacterDataModel.PropertyType.PT_pdef, 40282 },
		{ CharacterDataModel.PropertyType.PT_mdef, 40283 },
		{ CharacterDataModel.PropertyType.PT_pcrit, 40284 },
		{ CharacterDataModel.PropertyType.PT_vcrit, 40285 },
		{ CharacterDataModel.PropertyType.PT_toughness, 40286 },
		{ CharacterDataModel.PropertyType.PT_phit, 40287 },
		{ CharacterDataModel.PropertyType.PT_pdodge, 40288 },
		{ CharacterDataModel.PropertyType.PT_ppenabsatk, 40293 },
		{ CharacterDataModel.PropertyType.PT_mpenabsatk, 40294 },
		{ CharacterDataModel.PropertyType.PT_coldtimecoef, 40301 },
		{ CharacterDataModel.PropertyType.PT_pvigno, 40398 },
		{ CharacterDataModel.PropertyType.PT_mvigno, 40399 },
	};

	#region 服务器数据
	/// <summary>
	/// Reads the login reply (also the re-login after a dropped connection) and replaces the whole
	/// state with it. Layout, after the status byte:
	/// the numbers block (readNumbers); long id, string nickname, int createPlayerTime, long server
	/// time (unix ms: syncs HeartbeatFPort.serverMilliSecondFrom1970, which getCurrentTimestamp reads), long guildID,
	/// int bagCount, int equipCount; recruit prices and free counts as ints (PT1, PT10, GJ1, GJ10,
	/// CJ1, CJ10, YQ, then max/used pairs for PT, GJ, CJ); int signinCount, bool todaySigninCount,
	/// bool isGetFirstChargeAward, bool isGetedYueKaAward, int chargeCount, int ContinueLoginDays,
	/// int activityValue; ints MazeUsedNum, MazeBuyedNum, MazeAssitNum; byte morenIndex, long
	/// duizhangId; then counted lists: short n heroes (ReadHero into the bag), short n items
	/// (ReadItem), byte n formations (ReadFormation), short n stages (ReadStage), short n map
	/// awards (short map sid, byte k, k shorts), byte n daily states (short key, int value), short n
	/// guide steps (short key, int value), byte n tasks (ReadTask), byte n open functions (short).
	/// GuideManage.updateData then merges the guide steps with the device's and opens the functions
	/// of the finished guides.
	/// </summary>
	public void setState(NetMessageModel message)
	{
		message.ReadByte();
		readNumbers(message);
		level = bufferLevel;
		exp = bufferExp;

		id = message.ReadLong();
		nickname = message.ReadString();
		createPlayerTime = message.ReadInt();
		HeartbeatFPort.serverMilliSecondFrom1970 = message.ReadLong();
		guildID = message.ReadLong();
		bagCount = message.ReadInt();
		equipCount = message.ReadInt();

		PT1money = message.ReadInt();
		PT10money = message.ReadInt();
		GJ1money = message.ReadInt();
		GJ10money = message.ReadInt();
		CJ1money = message.ReadInt();
		CJ10money = message.ReadInt();
		YQmoney = message.ReadInt();
		freeMaxPTCount = message.ReadInt();
		freeBuyPTCount = message.ReadInt();
		freeMaxGJCount = message.ReadInt();
		freeBuyGJCount = message.ReadInt();
		freeMaxCJCount = message.ReadInt();
		freeBuyCJCount = message.ReadInt();

		signinCount = message.ReadInt();
		todaySigninCount = message.ReadBool();
		isGetFirstChargeAward = message.ReadBool();
		isGetedYueKaAward = message.ReadBool();
		chargeCount = message.ReadInt();
		ContinueLoginDays = message.ReadInt();
		activityValue = message.ReadInt();

		MazeUsedNum = message.ReadInt();
		MazeBuyedNum = message.ReadInt();
		MazeAssitNum = message.ReadInt();

		morenIndex = message.ReadByte();
		duizhangId = message.ReadLong();

		heroList.Clear();
		equipList.Clear();
		itemList.Clear();
		int count = message.ReadShort();
		for (int i = 0; i < count; i++)
		{
			ArrayList outEquips;
			SanguoHero hero = message.ReadHero(true, out outEquips);
			heroList[hero.id] = hero;
		}
		count = message.ReadShort();
		for (int i = 0; i < count; i++)
		{
			SanguoItem item = message.ReadItem();
			if (item != null)
			{
				putItem(item);
			}
		}

		formatioList.Clear();
		count = message.ReadByte();
		for (int i = 0; i < count; i++)
		{
			formatioList.Add(message.ReadFormation());
		}

		stageList.Clear();
		count = message.ReadShort();
		for (int i = 0; i < count; i++)
		{
			SanguoStage stage = message.ReadStage();
			stageList[stage.sid] = stage;
		}
		setMaxStageSid();

		mapAwardList.Clear();
		count = message.ReadShort();
		for (int i = 0; i < count; i++)
		{
			int mapSid = message.ReadShort();
			SanguoMapAward award = new SanguoMapAward();
			int n = message.ReadByte();
			for (int j = 0; j < n; j++)
			{
				award.getStarAward.Add(message.ReadShort());
			}
			mapAwardList[mapSid] = award;
		}

		stageDict.Clear();
		readStageDict(message);

		guideDict.Clear();
		count = message.ReadShort();
		for (int i = 0; i < count; i++)
		{
			int key = message.ReadShort();
			guideDict[key] = message.ReadInt();
		}

		taskingArray.Clear();
		count = message.ReadByte();
		for (int i = 0; i < count; i++)
		{
			taskingArray.Add(message.ReadTask());
		}

		openFunctionSids.Clear();
		count = message.ReadByte();
		for (int i = 0; i < count; i++)
		{
			openFunctionSids.Add(message.ReadShort());
		}
		GuideManage.getInstance.updateData();

		ForceRegister.init();
		forceExecuteStateCallbackList();
		forceExecuteHeroCallbackList();
		executeCallbacks(equipCallbackList);
		executeCallbacks(formationCallbackList);
	}

	/// <summary>
	/// The numbers block the login reply and the state push share: ints level, exp, money,
	/// diamond, stamina, TiliMax, TiliMaxMax, vipLevel, honor, fragment, friendshipDot, skillDot.
	/// Level and exp go to the buffer (see bufferLevel).
	/// </summary>
	void readNumbers(NetMessageModel message)
	{
		bufferLevel = message.ReadInt();
		bufferExp = message.ReadInt();
		money = message.ReadInt();
		diamond = message.ReadInt();
		stamina = message.ReadInt();
		TiliMax = message.ReadInt();
		TiliMaxMax = message.ReadInt();
		vipLevel = message.ReadInt();
		honor = message.ReadInt();
		fragment = message.ReadInt();
		friendshipDot = message.ReadInt();
		skillDot = message.ReadInt();
	}

	/// <summary>
	/// byte n, then n pairs of short DailyState key and int value.
	/// </summary>
	void readStageDict(NetMessageModel message)
	{
		int count = message.ReadByte();
		for (int i = 0; i < count; i++)
		{
			int key = message.ReadShort();
			stageDict[key] = message.ReadInt();
		}
	}

	/// <summary>
	/// A push from the server (port 4444): short kind, then
	/// 1 numbers block (readNumbers), a level-up waiting in bufferLevel;
	/// 2 short n changed items (ReadItem; a count of 0 removes the item);
	/// 3 short n changed heroes (ReadHero);
	/// 4 removed ids: short n longs (heroes, equipment or items);
	/// 5 daily states (readStageDict);
	/// 6 a new mail (ReadMail);
	/// 7 a friend request (ReadFriend);
	/// 8 an event by name (string), whose monitor callbacks run;
	/// 9 marquee texts: byte n strings, scrolled across the main city (SanguoHome.marqueeList);
	/// 10 drop-down notices: byte n strings (SanguoHome.xialaList);
	/// 11 a chat line of another player (ReadChat), filed by SystemChatPanel.receiveChat;
	/// 12 the activity points (int) after a daily mission is claimed;
	/// 13 the mazes opened and bought today (int, int), before the maze's reply reads them.
	/// </summary>
	public void boardcastHandler(NetMessageModel message)
	{
		int kind = message.ReadShort();
		int count;
		switch (kind)
		{
			case 1:
				readNumbers(message);
				// Without a level change the new exp shows at once; a level-up waits for
				// DelayUpdatePlayerExp.
				if (bufferLevel == level)
				{
					exp = bufferExp;
				}
				forceExecuteStateCallbackList();
				break;
			case 2:
				count = message.ReadShort();
				for (int i = 0; i < count; i++)
				{
					SanguoItem item = message.ReadItem();
					if (item != null)
					{
						updateItem(item, false);
					}
				}
				executeCallbacks(equipCallbackList);
				forceExecuteStateCallbackList();
				break;
			case 3:
				count = message.ReadShort();
				for (int i = 0; i < count; i++)
				{
					ArrayList outEquips;
					SanguoHero hero = message.ReadHero(true, out outEquips);
					// A hero already held keeps its object (the open screens show it): the new values are copied in.
					SanguoHero held;
					if (heroList.TryGetValue(hero.id, out held)) held.cloneBy(hero);
					else heroList[hero.id] = hero;
					ForceRegister.getForceForHeroByID(hero.id, true);
				}
				forceExecuteHeroCallbackList();
				break;
			case 4:
				count = message.ReadShort();
				for (int i = 0; i < count; i++)
				{
					long removeId = message.ReadLong();
					heroList.Remove(removeId);
					equipList.Remove(removeId);
					itemList.Remove(removeId);
				}
				forceExecuteHeroCallbackList();
				executeCallbacks(equipCallbackList);
				break;
			case 5:
				readStageDict(message);
				forceExecuteStateCallbackList();
				break;
			case 6:
				mailArray.Insert(0, message.ReadMail());
				forceExecuteStateCallbackList();
				break;
			case 7:
				friendReqArray.Add(message.ReadFriend());
				forceExecuteStateCallbackList();
				break;
			case 8:
				executeMonitor(message.ReadString());
				break;
			case 9:
				count = message.ReadByte();
				for (int i = 0; i < count; i++)
				{
					SanguoHome.marqueeList.Add(message.ReadString());
				}
				break;
			case 10:
				count = message.ReadByte();
				for (int i = 0; i < count; i++)
				{
					SanguoHome.xialaList.Add(message.ReadString());
				}
				break;
			case 11:
				SystemChatPanel.receiveChat(message.ReadChat());
				break;
			case 12:
				activityValue = message.ReadInt();
				forceExecuteStateCallbackList();
				break;
			case 13:
				MazeUsedNum = message.ReadInt();
				MazeBuyedNum = message.ReadInt();
				break;
		}
	}

	/// <summary>
	/// The friend screen's data (SanguoNetFriend.getFriendInit) replaces the friend state: the sub
	/// byte, byte n friends (ReadFriend; time is when the friendship began, unix seconds), byte n
	/// friend requests (ReadFriend), byte n stamina gifts from friends (long id, bool claimed),
	/// byte n friends sent stamina today (long id).
	/// </summary>
	public void setFriendState(NetMessageModel message)
	{
		message.ReadByte();
		friendArray.Clear();
		int count = message.ReadByte();
		for (int i = 0; i < count; i++)
		{
			SanguoFriend friend = message.ReadFriend();
			friend.friendAddTime = friend.time * 1000L;
			friendArray.Add(friend);
		}
		friendReqArray.Clear();
		count = message.ReadByte();
		for (int i = 0; i < count; i++)
		{
			friendReqArray.Add(message.ReadFriend());
		}
		friendTili.Clear();
		count = message.ReadByte();
		for (int i = 0; i < count; i++)
		{
			long friendId = message.ReadLong();
			friendTili[friendId] = message.ReadBool();
		}
		myTili.Clear();
		count = message.ReadByte();
		for (int i = 0; i < count; i++)
		{
			myTili[message.ReadLong()] = 0;
		}
	}

	/// <summary>
	/// Heartbeat reply: the values that change without a request of the player's (a top-up
	/// arriving): int diamond, int vipLevel, int chargeCount.
	/// </summary>
	public static void SetDiaStatue(NetMessageModel message)
	{
		int newDiamond = message.ReadInt();
		int newVip = message.ReadInt();
		int newCharge = message.ReadInt();
		if (instance == null)
		{
			return;
		}
		bool changed = newDiamond != instance.diamond || newVip != instance.vipLevel || newCharge != instance.chargeCount;
		instance.diamond = newDiamond;
		instance.vipLevel = newVip;
		instance.chargeCount = newCharge;
		if (changed)
		{
			instance.forceExecuteStateCallbackList();
		}
	}

	/// <summary>
	/// Shows the level and exp the server sent last (after a level-up effect).
	/// </summary>
	public void DelayUpdatePlayerExp()
	{
		level = bufferLevel;
		exp = bufferExp;
		forceExecuteStateCallbackList();
	}
	#endregion

	#region 回调执行
	void executeCallbacks(List<Callback> list)
	{
		// A copy: a callback may add or remove callbacks.
		Callback[] calls = list.ToArray();
		for (int i = 0; i < calls.Length; i++)
		{
			if (calls[i] != null)
			{
				calls[i]();
			}
		}
	}

	public void forceExecuteStateCallbackList()
	{
		executeCallbacks(stateCallbackList);
	}

	public void forceExecuteHeroCallbackList()
	{
		executeCallbacks(heroCallbackList);
	}

	/// <summary>
	/// Registers call under an event name; the same callback twice stays once.
	/// </summary>
	public void AddMonitorDict(string key, Callback call)
	{
		List<Callback> list;
		if (!monitorDict.TryGetValue(key, out list))
		{
			list = new List<Callback>();
			monitorDict[key] = list;
		}
		if (!list.Contains(call))
		{
			list.Add(call);
		}
	}

	public void DelMonitorDict(string key, Callback call)
	{
		List<Callback> list;
		if (monitorDict.TryGetValue(key, out list))
		{
			list.Remove(call);
		}
	}

	void executeMonitor(string key)
	{
		List<Callback> list;
		if (monitorDict.TryGetValue(key, out list))
		{
			executeCallbacks(list);
		}
	}
	#endregion

	#region 英雄 装备 物品
	public SanguoHero getHero(long heroId)
	{
		SanguoHero hero;
		heroList.TryGetValue(heroId, out hero);
		return hero;
	}

	public SanguoEquip getEquip(long equipId)
	{
		SanguoEquip equip;
		equipList.TryGetValue(equipId, out equip);
		return equip;
	}

	/// <summary>
	/// Any bag entry by id: an item, or else an equipment.
	/// </summary>
	public SanguoItem getItem(long itemId)
	{
		SanguoItem item;
		if (itemList.TryGetValue(itemId, out item))
		{
			return item;
		}
		return getEquip(itemId);
	}

	/// <summary>
	/// Puts an equipment into equipList and anything else into itemList, replacing the entry of
	/// the same id.
	/// </summary>
	void putItem(SanguoItem item)
	{
		SanguoEquip equip = item as SanguoEquip;
		if (equip != null)
		{
			equipList[equip.id] = equip;
		}
		else
		{
			itemList[item.id] = item;
		}
	}

	/// <summary>
	/// Stores the new state of a bag entry; an item whose count fell to 0 leaves the bag. With
	/// isCallback the equipment callbacks run.
	/// </summary>
	public void updateItem(SanguoItem item, bool isCallback = false)
	{
		if (!(item is SanguoEquip) && item.num <= 0)
		{
			itemList.Remove(item.id);
		}
		else
		{
			putItem(item);
		}
		if (item is SanguoEquip)
		{
			ForceRegister.updateForceForTeams();
		}
		if (isCallback)
		{
			executeCallbacks(equipCallbackList);
		}
	}

	public void addItem(SanguoItem item, bool isCallback)
	{
		updateItem(item, isCallback);
	}

	/// <summary>
	/// How many of item sid the bag holds.
	/// </summary>
	public int getItemSidInNumber(int sid)
	{
		int total = 0;
		foreach (KeyValuePair<long, SanguoItem> kv in itemList)
		{
			if (kv.Value.sid == sid)
			{
				total += kv.Value.num;
			}
		}
		return total;
	}

	/// <summary>
	/// How many of sid the bag holds, counting equipment too (one each).
	/// </summary>
	public int getItemTotalOnSid(int sid)
	{
		int total = getItemSidInNumber(sid);
		foreach (KeyValuePair<long, SanguoEquip> kv in equipList)
		{
			if (kv.Value.sid == sid)
			{
				total++;
			}
		}
		return total;
	}

	/// <summary>
	/// Id of the hero wearing equipment equipId, or -1.
	/// </summary>
	public long getEquipOnHero(long equipId)
	{
		foreach (KeyValuePair<long, SanguoHero> kv in heroList)
		{
			if (kv.Value.equipList.Contains(equipId))
			{
				return kv.Key;
			}
		}
		return -1;
	}

	/// <summary>
	/// Number of gems socketed in equip.
	/// </summary>
	public int getEquipOnGemCount(SanguoEquip equip)
	{
		int count = 0;
		for (int i = 0; i < equip.drillGems.Count; i++)
		{
			if (equip.drillGems[i] != null)
			{
				count++;
			}
		}
		return count;
	}

	/// <summary>
	/// Exp an equipment gives when fed to an exp-levelled equipment: its own swallowExp plus all
	/// the exp poured into it (every level's threshold below its level and its current exp).
	/// </summary>
	public long getSPExp(long equipId)
	{
		SanguoEquip equip = getEquip(equipId);
		if (equip == null)
		{
			return 0;
		}
		EquipTemplate et = EquipTemplate.getTemplate(equip.sid);
		long total = et.swallowExp;
		for (int i = 0; i < equip.level && i < et.intensifyPropsNumInts.Length; i++)
		{
			total += et.intensifyPropsNumInts[i];
		}
		total += equip.exp;
		return total;
	}

	/// <summary>
	/// Item atlas of an item template type.
	/// </summary>
	public UIAtlas getBaseEquipToAtlas(int type)
	{
		return getItemTypeOnAtlas(type);
	}
	#endregion

	#region 阵容
	/// <summary>
	/// Normal teams open at the levels of the team-opening table; at most formMaxCount.
	/// </summary>
	public int formCount
	{
		get
		{
			PlayerTemplate t = PlayerTemplate.getTemplate(PlayerTemplate.sanguoTeamOpenLvlSid);
			int count = 0;
			for (int i = 0; i < t.levelUpExpsInts.Length && i < formMaxCount; i++)
			{
				if (level >= t.levelUpExpsInts[i])
				{
					count++;
				}
			}
			return count;
		}
	}

	/// <summary>
	/// Index of the arena team, the last formation.
	/// </summary>
	public int getArenaIndex()
	{
		return formatioList.Count - 1;
	}

	/// <summary>
	/// True when the hero stands in any team.
	/// </summary>
	public bool getHeroOnFormatio(long heroId)
	{
		for (int i = 0; i < formatioList.Count; i++)
		{
			SanguoFormation f = (SanguoFormation)formatioList[i];
			if (f != null && f.memList.Contains(heroId))
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Puts hero id (-1 for none) at slot index of team teamIndex, in the helper list when
	/// isHelper; the team's force is counted again and the formation callbacks run.
	/// </summary>
	public void setHeroInFormation(int teamIndex, int index, long heroId, bool isHelper = false)
	{
		SanguoFormation f = (SanguoFormation)formatioList[teamIndex];
		List<long> list = isHelper ? f.hbList : f.memList;
		while (list.Count <= index)
		{
			list.Add(-1);
		}
		list[index] = heroId;
		ForceRegister.getForceForTeam(teamIndex, true);
		executeCallbacks(formationCallbackList);
	}

	/// <summary>
	/// Player level at which helper slot index opens (the same for every team).
	/// </summary>
	public int GetHelperOpen(int formIndex, int index)
	{
		int[] levels = PlayerTemplate.getTemplate(HELPER_OPEN_LVL_SID).levelUpExpsInts;
		return levels[Math.Min(index, levels.Length - 1)];
	}

	public bool IsHelperOpen(int formIndex, int index)
	{
		return level >= GetHelperOpen(formIndex, index);
	}
	#endregion

	#region 关卡
	public int getStageStar(int stageSid)
	{
		SanguoStage stage;
		if (stageList.TryGetValue(stageSid, out stage))
		{
			return stage.getStageStar();
		}
		return 0;
	}

	public bool isStageOpened(int stageSid)
	{
		return stageList.ContainsKey(stageSid);
	}

	public int getNextStageSID(int stageSid)
	{
		return StageTemplate.getTemplate(stageSid).nextSid;
	}

	/// <summary>
	/// The elite stage a normal stage opens: the checkpoint at the same place of the elite chapter
	/// (citytype 2) of the same rank as the stage's normal chapter (citytype 1); -1 without one.
	/// </summary>
	public int getEliteStageSID(int stageSid)
	{
		List<WorldsTemplate> normal = new List<WorldsTemplate>(), elite = new List<WorldsTemplate>();
		foreach (BaseTemplate b in WorldsTemplate.manager.Values)
		{
			WorldsTemplate w = (WorldsTemplate)b;
			if (w.citytype == 1 || w.citytype == 2) (w.citytype == 1 ? normal : elite).Add(w);
		}
		normal.Sort((x, y) => x.sid.CompareTo(y.sid));
		elite.Sort((x, y) => x.sid.CompareTo(y.sid));
		for (int k = 0; k < normal.Count && k < elite.Count; k++)
		{
			int i = Array.IndexOf(normal[k].showWorldSid, stageSid);
			if (i >= 0) return i < elite[k].showWorldSid.Length ? elite[k].showWorldSid[i] : -1;
		}
		return -1;
	}

	/// <summary>
	/// Stores a stage's new state after a battle. A stage won for the first time opens the next
	/// one and its elite stage. With isCallback the state callbacks run.
	/// </summary>
	public void updateStage(SanguoStage stage, bool isCallback)
	{
		stageList[stage.sid] = stage;
		if (stage.getStageStar() > 0)
		{
			foreach (int next in new int[] { getNextStageSID(stage.sid), getEliteStageSID(stage.sid) })
			{
				if (next > 0 && !stageList.ContainsKey(next) && StageTemplate.manager.ContainsKey(next))
				{
					SanguoStage opened = new SanguoStage();
					opened.sid = next;
					opened.stars = new int[stage.stars.Length];
					opened.myRankHit = new StageRankData();
					opened.myRankTime = new StageRankData();
					stageList[next] = opened;
				}
			}
		}
		setMaxStageSid();
		if (isCallback)
		{
			forceExecuteStateCallbackList();
		}
	}

	/// <summary>
	/// Remembers the highest stage opened so far (before a battle, to tell new stages after it).
	/// </summary>
	public void setMaxStageSid()
	{
		foreach (int sid in stageList.Keys)
		{
			if (sid > maxStageSid)
			{
				maxStageSid = sid;
			}
		}
	}
	#endregion

	#region 玩家
	/// <summary>
	/// Exp the current level needs.
	/// </summary>
	public int getPlayerMaxExp()
	{
		PlayerTemplate t = PlayerTemplate.getTemplate(PlayerTemplate.sanguoPlayerSid);
		return t.levelUpExpsInts[Math.Min(level, t.levelUpExpsInts.Length) - 1];
	}

	public float getExpRatio()
	{
		return (float)exp / getPlayerMaxExp();
	}

	public int getStageDictValue(int key)
	{
		int value;
		stageDict.TryGetValue(key, out value);
		return value;
	}

	public bool getPlayerIdInFriendList(long playerId)
	{
		for (int i = 0; i < friendArray.Count; i++)
		{
			if (friendArray[i].id == playerId)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Enough diamonds for cost; otherwise the top-up offer shows and the answer is false.
	/// </summary>
	public bool IsDiamonEnoughFor(int cost)
	{
		if (diamond >= cost)
		{
			return true;
		}
		PopupLayer.instance.initWidget(LocalizationLoader.getNS(30092), UIDialogManager.getInstance().ShowChongZhiPanelRENRELIO, null);
		return false;
	}

	/// <summary>
	/// Enough gold for cost; otherwise the gold purchase opens and the answer is false.
	/// </summary>
	public bool IsGoldEnoughFor(int cost)
	{
		if (money >= cost)
		{
			return true;
		}
		ShowBuyGold();
		return false;
	}

	/// <summary>
	/// Enough stamina for cost; otherwise the stamina purchase is offered and the answer is false.
	/// </summary>
	public bool IsTiliEnoughFor(int cost)
	{
		if (stamina >= cost)
		{
			return true;
		}
		PopupLayer.instance.initWidget(LocalizationLoader.getNS(40325), new Callback(ShowBuyTili));
		return false;
	}

	public void ShowBuyTili()
	{
		UIDialogManager.getInstance().ShowTiliAddUI(null);
	}

	public void ShowBuyGold()
	{
		UIDialogManager.getInstance().ShowZhaoCaiUI();
	}

	public void ShowBuyDiamond()
	{
		UIDialogManager.getInstance().ShowChongZhiPanel(false, false);
	}
	#endregion

	#region 活动 商店
	/// <summary>
	/// Multiplier of the running double-reward activity of type activityType (its param), or 0
	/// when none runs now.
	/// </summary>
	public int getDoubleActivityNumber(int activityType)
	{
		DateTime now = getConvertFromUnixTimestamp();
		for (int i = 0; i < RunActivityPanel.m_DoubleXSAclist.Count; i++)
		{
			DoubleXSActivityInfo info = RunActivityPanel.m_DoubleXSAclist[i];
			if (info.type == activityType && now >= info.time_start && now < info.time_end)
			{
				int number;
				if (int.TryParse(info.param, out number))
				{
					return number;
				}
			}
		}
		return 0;
	}

	/// <summary>
	/// True when the shop list stamped at dataTime (ms) is from before the last restock; the
	/// shops restock on every full hour.
	/// </summary>
	public bool IsUpdateGameShop(long dataTime)
	{
		DateTime stamped = getConvertFromUnixTimestamp(dataTime);
		DateTime now = getConvertFromUnixTimestamp();
		DateTime lastRestock = new DateTime(now.Year, now.Month, now.Day, now.Hour, 0, 0, now.Kind);
		return stamped < lastRestock;
	}

	/// <summary>
	/// Seconds until the next restock (the next full hour).
	/// </summary>
	public int getUpdateGameShop()
	{
		DateTime now = getConvertFromUnixTimestamp();
		DateTime next = new DateTime(now.Year, now.Month, now.Day, now.Hour, 0, 0, now.Kind).AddHours(1);
		return (int)Math.Ceiling((next - now).TotalSeconds);
	}

	/// <summary>
	/// Fills grid with one item box per reward of prize prizeSid, replacing the boxes it held.
	/// </summary>
	public void InitGridByPrizeSID(int prizeSid, GameObject grid)
	{
		ItemBox[] old = grid.GetComponentsInChildren<ItemBox>();
		for (int i = 0; i < old.Length; i++)
		{
			UnityEngine.Object.DestroyImmediate(old[i].gameObject);
		}
		List<SanguoItem> items = getSanguoItemsByPrizeSid(prizeSid);
		GameObject prefab = getPrefabGameObject("UI/Prefab/itembox");
		for (int i = 0; i < items.Count; i++)
		{
			GameObject obj = UnityEngine.Object.Instantiate(prefab) as GameObject;
			obj.transform.parent = grid.transform;
			obj.transform.localScale = new Vector3(0.75f, 0.75f, 1f);
			obj.transform.localPosition = Vector3.zero;
			obj.GetComponent<ItemBox>().setItem(items[i], -1);
		}
		UIGrid uiGrid = grid.GetComponent<UIGrid>();
		if (uiGrid != null)
		{
			uiGrid.Reposition();
		}
	}

	/// <summary>
	/// Text of a skill at a level: the skill's description with the level filled in.
	/// </summary>
	public string getSkillDesc(SkillTemplate skill, int skillLevel)
	{
		return string.Format(LocalizationLoader.getNS(int.Parse(skill.desc)), skillLevel);
	}
	#endregion

	#region 对象 资源
	/// <summary>
	/// The first object named name under root (depth first, root itself excluded, inactive ones
	/// too). When none exists, root's direct child path name is asked for (which a placeholder
	/// object answers).
	/// </summary>
	public static GameObject getObjByName(GameObject root, string name)
	{
		Transform found = findChild(root.transform, name);
		if (found == null)
		{
			found = root.transform.Find(name);
		}
		return found == null ? null : found.gameObject;
	}

	/// <summary>
	/// Follows a chain of names: each is looked up (as getObjByName does) under the object found
	/// for the one before.
	/// </summary>
	public static GameObject getObjByName(GameObject root, string[] names)
	{
		GameObject current = root;
		for (int i = 0; i < names.Length && current != null; i++)
		{
			current = getObjByName(current, names[i]);
		}
		return current;
	}

	static Transform findChild(Transform parent, string name)
	{
		for (int i = 0; i < parent.childCount; i++)
		{
			Transform child = parent.GetChild(i);
			if (child.name == name)
			{
				return child;
			}
			Transform deeper = findChild(child, name);
			if (deeper != null)
			{
				return deeper;
			}
		}
		return null;
	}

	/// <summary>
	/// The prefab at Resources path path (e.g. "UI/Prefab/itembox"); callers make their copies
	/// with Instantiate.
	/// </summary>
	public static GameObject getPrefabGameObject(string path)
	{
		return Resources.Load(path) as GameObject;
	}

	/// <summary>
	/// A copy of effect prefab FX/name under parent, at local scale and position.
	/// </summary>
	public static GameObject getAreaFXName(string name, GameObject parent, Vector3 scale, Vector3 position)
	{
		GameObject prefab = getPrefabGameObject("FX/" + name);
		if (prefab == null)
		{
			return null;
		}
		GameObject fx = UnityEngine.Object.Instantiate(prefab) as GameObject;
		fx.transform.parent = parent.transform;
		fx.transform.localScale = scale;
		fx.transform.localPosition = position;
		return fx;
	}

	public static void RENRELIODebug(string text)
	{
		Debug.Log(text);
	}

	/// <summary>
	/// Plays one of the interface sounds, count times in a row (a sound that is still playing
	/// starts again).
	/// </summary>
	public static void PlayMusic(AudioSourcePrefab.AudioSourceIndex index, int count)
	{
		if (AudioSourcePrefab.instance == null || (int)index >= AudioSourcePrefab.instance.audio.Length)
		{
			return;
		}
		for (int i = 0; i < count; i++)
		{
			AudioSourcePrefab.instance.audio[(int)index].Play();
		}
	}

	/// <summary>
	/// Runs the show/hide callbacks of the panel whose 3D effects must hide under a popup.
	/// </summary>
	public static void ShowUIFX()
	{
		if (instance != null && instance.sanguoShowUIFX != null)
		{
			instance.sanguoShowUIFX();
		}
	}

	public static void HideUIFX()
	{
		if (instance != null && instance.sanguoHideUIFX != null)
		{
			instance.sanguoHideUIFX();
		}
	}

	/// <summary>
	/// With shield the interface cameras stop taking input (while an animation plays).
	/// </summary>
	public static void IsShieldUiCameraEvent(bool shield)
	{
		UnityEngine.Object[] cameras = UnityEngine.Object.FindObjectsOfType(typeof(UICamera));
		for (int i = 0; i < cameras.Length; i++)
		{
			((UICamera)cameras[i]).enabled = !shield;
		}
	}
	#endregion

	#region 语言
	const string LANGUAGE_KEY = "PlayerLanguageType";

	/// <summary>
	/// The interface language (PLAYER_LANGUAGE_TYPE values), kept in PlayerPrefs.
	/// </summary>
	public static int getPlayerLanguageType = PLAYER_LANGUAGE_TYPE.PLT_ZH_CN;

	/// <summary>
	/// Reads the saved language (simplified Chinese when none was saved) and points the data
	/// loader at its files.
	/// </summary>
	public static void InitLanguage()
	{
		getPlayerLanguageType = PlayerPrefs.GetInt(LANGUAGE_KEY, PLAYER_LANGUAGE_TYPE.PLT_ZH_CN);
		SanguoXmlLoader.SetReadLanguageFileName();
	}

	/// <summary>
	/// Saves the current language and points the data loader at its files; a language other than
	/// the saved one (whose texts are loaded) has its texts loaded now.
	/// </summary>
	public static void SetLanguage()
	{
		bool changed = getPlayerLanguageType != PlayerPrefs.GetInt(LANGUAGE_KEY, PLAYER_LANGUAGE_TYPE.PLT_ZH_CN);
		PlayerPrefs.SetInt(LANGUAGE_KEY, getPlayerLanguageType);
		PlayerPrefs.Save();
		SanguoXmlLoader.SetReadLanguageFileName();
		if (changed)
		{
			SanguoXmlLoader.loadLanguage();
			if (instance != null)
			{
				instance.m_textsBuilt = false;
			}
		}
	}
	#endregion

	#region 时间
	/// <summary>
	/// Now as unix milliseconds: the server's time (HeartbeatFPort's estimate, synced by the login
	/// reply), or the device's before the first login.
	/// </summary>
	public static long getCurrentTimestamp()
	{
		if (HeartbeatFPort._serverMilliSecondFrom1970 == 0)
		{
			return DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
		}
		return HeartbeatFPort.serverMilliSecondFrom1970;
	}

	/// <summary>
	/// Local time of unix milliseconds ms.
	/// </summary>
	public static DateTime getConvertFromUnixTimestamp(long ms)
	{
		return DateTimeOffset.FromUnixTimeMilliseconds(ms).LocalDateTime;
	}

	/// <summary>
	/// Local time now.
	/// </summary>
	public static DateTime getConvertFromUnixTimestamp()
	{
		return getConvertFromUnixTimestamp(getCurrentTimestamp());
	}

	/// <summary>
	/// True when unix milliseconds ms fall on today's local date.
	/// </summary>
	public static bool getIsEqualDay(long ms)
	{
		return getConvertFromUnixTimestamp(ms).Date == getConvertFromUnixTimestamp().Date;
	}

	/// <summary>
	/// A "date time" text without its seconds: "2015-3-1 12:30:00" gives "2015-3-1 12:30".
	/// </summary>
	public static string cutTimeString(string time)
	{
		int last = time.LastIndexOf(':');
		if (last > time.IndexOf(':'))
		{
			return time.Substring(0, last);
		}
		return time;
	}

	/// <summary>
	/// Local date and time of unix seconds seconds, for texts with a [t*seconds*] mark.
	/// </summary>
	public static string GetTimeNumberToString(int seconds)
	{
		return getConvertFromUnixTimestamp(seconds * 1000L).ToString("yyyy-MM-dd HH:mm");
	}
	#endregion

	#region 数字 颜色
	/// <summary>
	/// A value kept in hundredths of a percent shown as a percent number: 5000 with 2 decimals
	/// gives "50.00", 8000 with none "80".
	/// </summary>
	public static string getAttrValueToString(float value, int decimals)
	{
		return (value / 100f).ToString("F" + decimals, System.Globalization.CultureInfo.InvariantCulture);
	}

	/// <summary>
	/// A property value as shown: rates (kept in hundredths of a percent) as a percent with
	/// decimals, the rest as whole numbers.
	/// </summary>
	public static string getAttrValueToString(CharacterDataModel.PropertyType pt, float value, int decimals = 2)
	{
		if (CharacterDataModel.isRateProperty(pt))
		{
			return getAttrValueToString(value, decimals) + "%";
		}
		return ((int)value).ToString();
	}

	public static string getFloatToString(float value, int decimals)
	{
		return value.ToString("F" + decimals, System.Globalization.CultureInfo.InvariantCulture);
	}

	/// <summary>
	/// A whole number with thousands separators: 1234567 gives "1,234,567".
	/// </summary>
	public static string getLocalNumberToString(int value)
	{
		return value.ToString("#,##0", System.Globalization.CultureInfo.InvariantCulture);
	}

	/// <summary>
	/// An NGUI colour tag of a "r.g.b" text in decimal: "243.241.227" gives "[F3F1E3]".
	/// </summary>
	public static string getColor10To16(string rgb)
	{
		string[] parts = rgb.Split('.');
		string hex = string.Empty;
		for (int i = 0; i < parts.Length; i++)
		{
			hex += int.Parse(parts[i]).ToString("X2");
		}
		return "[" + hex + "]";
	}

	/// <summary>
	/// Name colours by quality: 1 white, 2 green, 3 blue, 4 purple, 5 orange, 6 red.
	/// </summary>
	static readonly string[] QUALITY_COLORS = { "FFFFFF", "FFFFFF", "94E134", "3FA9F5", "C34DFF", "F79229", "FF0505" };

	static string qualityColor(int quality)
	{
		return QUALITY_COLORS[Mathf.Clamp(quality, 0, QUALITY_COLORS.Length - 1)];
	}

	public static string getNameQuaColor(string name, int quality)
	{
		return "[" + qualityColor(quality) + "]" + name + "[-]";
	}

	public static void getQuaFontColor(int quality, UILabel label)
	{
		string hex = qualityColor(quality);
		label.color = new Color(Convert.ToInt32(hex.Substring(0, 2), 16) / 255f, Convert.ToInt32(hex.Substring(2, 2), 16) / 255f, Convert.ToInt32(hex.Substring(4, 2), 16) / 255f);
	}
	#endregion

	#region 图标名
	/// <summary>
	/// Background sprite of an item box by quality.
	/// </summary>
	public static string getQuaBgName(int quality)
	{
		return "tubiaopingzhidi" + quality;
	}

	/// <summary>
	/// Frame sprite of an item box by quality.
	/// </summary>
	public static string getQuaKuangName(int quality)
	{
		return "tubiaopingzhikuang" + quality;
	}

	/// <summary>
	/// Grade sprite of a hero ability rating (attack, defence, support).
	/// </summary>
	public static string getQuaSpriteName(int ability)
	{
		return "pingji" + ability;
	}

	/// <summary>
	/// Element sprite of a hero kind (1 wind, 2 water, 3 fire, 4 light, 5 dark), as the battle
	/// health bar shows them.
	/// </summary>
	public static string getAttrIconName(int kindtype)
	{
		switch (kindtype)
		{
			case 1: return "shuxingfeng";
			case 2: return "shuxingshui";
			case 3: return "shuxinghuo";
			case 4: return "shuxingguang";
			case 5: return "shuxingan";
		}
		return string.Empty;
	}

	public static string getOccIconName(int profession)
	{
		return "zhiye" + profession;
	}

	public static string getStateIconName(int camp)
	{
		return "zhenying" + camp;
	}

	/// <summary>
	/// Sprite of a price's currency: 1 gold, 2 and 3 diamond, 5 honour, 6 fragments, 7 friendship
	/// points, 8 guild contribution.
	/// </summary>
	public static string getMoneyIcon(int moneyType)
	{
		switch (moneyType)
		{
			case 1: return "jinbi";
			case 2:
			case 3: return "zuanshi";
			case 5: return "rongyu";
			case 6: return "suipian";
			case 7: return "youqingdian";
			case 8: return "gongxian";
		}
		return "jinbi";
	}

	public static string GetHelperSpriteName()
	{
		return "zhuzhan";
	}

	/// <summary>
	/// Icon atlas of an item type: heroes and monsters the head atlas, equipment and its
	/// fragments the equipment atlas, gems the gem atlas, other items the item atlas.
	/// </summary>
	public static UIAtlas getItemTypeOnAtlas(int type)
	{
		switch (type)
		{
			case 99:
			case 199: return AtlasManager.getInstance().avatarIcon;
			case 3:
			case 6: return AtlasManager.getInstance().equipIcon;
			case 2: return AtlasManager.getInstance().gemIcon;
		}
		return AtlasManager.getInstance().itemIcon;
	}

	/// <summary>
	/// Text ids of the profession names (OCC_NS_BASE + profession) and of the equipment slot
	/// names (POSITION_NS_BASE + position).
	/// </summary>
	const int OCC_NS_BASE = 40500;
	const int POSITION_NS_BASE = 40510;

	public static string getOccName(int profession)
	{
		return LocalizationLoader.getNS(OCC_NS_BASE + profession);
	}

	public static string getWeaponPositionString(int position)
	{
		return LocalizationLoader.getNS(POSITION_NS_BASE + position);
	}
	#endregion

	#region 模板 奖励
	/// <summary>
	/// Bag item kinds, each with its template table and item type code.
	/// </summary>
	static Dictionary<int, BaseTemplate>[] itemManagers()
	{
		return new Dictionary<int, BaseTemplate>[]
		{
			EquipTemplate.manager, MaterialTemplate.manager, GemTemplate.manager, GiftTemplate.manager,
			ExpMaterialTemplate.manager, PetFragmentTemplate.manager, EquipFragmentTemplate.manager
		};
	}

	/// <summary>
	/// The item template of sid, whatever its kind (equipment, material, gem, gift, exp book,
	/// hero fragment, equipment fragment), or null.
	/// </summary>
	public static BaseEquipTemplate getSidOnBaseEquipTemplate(int sid)
	{
		Dictionary<int, BaseTemplate>[] managers = itemManagers();
		for (int i = 0; i < managers.Length; i++)
		{
			BaseTemplate t;
			if (managers[i].TryGetValue(sid, out t))
			{
				return t as BaseEquipTemplate;
			}
		}
		return null;
	}

	/// <summary>
	/// The item template of sid in the table of item type code type (1 material, 2 gem, 3
	/// equipment, 4 gift, 5 hero fragment, 6 equipment fragment, 7 exp book); any table when that
	/// one lacks it.
	/// </summary>
	public static BaseEquipTemplate getSidOnBaseEquipTemplate(int sid, int type)
	{
		Dictionary<int, BaseTemplate> manager = null;
		switch (type)
		{
			case 1: manager = MaterialTemplate.manager; break;
			case 2: manager = GemTemplate.manager; break;
			case 3: manager = EquipTemplate.manager; break;
			case 4: manager = GiftTemplate.manager; break;
			case 5: manager = PetFragmentTemplate.manager; break;
			case 6: manager = EquipFragmentTemplate.manager; break;
			case 7: manager = ExpMaterialTemplate.manager; break;
		}
		BaseTemplate t;
		if (manager != null && manager.TryGetValue(sid, out t))
		{
			return t as BaseEquipTemplate;
		}
		return getSidOnBaseEquipTemplate(sid);
	}

	/// <summary>
	/// A new, unowned item of template sid, of the item class its template kind needs (count 0).
	/// </summary>
	public static SanguoItem getSidOnSanguoItem(int sid)
	{
		SanguoItem item;
		if (EquipTemplate.manager.ContainsKey(sid)) item = new SanguoEquip();
		else if (GemTemplate.manager.ContainsKey(sid)) item = new SanguoGem();
		else if (GiftTemplate.manager.ContainsKey(sid)) item = new SanguoGift();
		else if (ExpMaterialTemplate.manager.ContainsKey(sid)) item = new SanguoExpMaterial();
		else if (PetFragmentTemplate.manager.ContainsKey(sid)) item = new SanguoHeroFragment();
		else if (EquipFragmentTemplate.manager.ContainsKey(sid)) item = new SanguoEquipFragment();
		else item = new SanguoMaterial();
		item.sid = sid;
		item.num = 0;
		return item;
	}

	/// <summary>
	/// A display-only item of a type code: 99 a hero, 199 a monster, 1 with sid 1-9 a currency
	/// (gold, exp, diamonds, stamina, honour, fragments, friendship, contribution, VIP exp), any
	/// other code a bag item of template sid.
	/// </summary>
	public static SanguoItem getFlaseSanguoItem(int type, int sid, int num)
	{
		SanguoItem item;
		if (type == 99)
		{
			item = new SanguoHero();
		}
		else if (type == 199)
		{
			item = new SanguoMonster();
		}
		else if (type == 1)
		{
			item = new SanguoMaterial();
		}
		else
		{
			item = getSidOnSanguoItem(sid);
		}
		item.type = type;
		item.sid = sid;
		item.num = num;
		return item;
	}

	/// <summary>
	/// Text ids of the currency names, by currency sid 1-9.
	/// </summary>
	static readonly int[] CURRENCY_NAME_NS = { 0, 2800, 30055, 2802, 2803, 2804, 30283, 30292, 30293, 2808 };

	static void addCurrency(List<SanguoItem> list, int sid, int num)
	{
		if (num > 0)
		{
			list.Add(getFlaseSanguoItem(1, sid, num));
		}
	}

	/// <summary>
	/// The rewards of prize sid as items: heroes, bag items, then the currencies above 0.
	/// </summary>
	public static List<SanguoItem> getSanguoItemsByPrizeSid(int prizeSid)
	{
		List<SanguoItem> list = new List<SanguoItem>();
		PrizeTemplate pt = PrizeTemplate.getPrizeTemplate(prizeSid);
		if (pt == null)
		{
			return list;
		}
		for (int i = 0; i < pt.m_petSids.Count; i++)
		{
			list.Add(getFlaseSanguoItem(99, pt.m_petSids[i], 1));
		}
		for (int i = 0; i < pt.m_propSidList.Count; i++)
		{
			SanguoItem item = getSidOnSanguoItem(pt.m_propSidList[i].Key);
			item.num = pt.m_propSidList[i].Value;
			list.Add(item);
		}
		addCurrency(list, 2, pt.exp);
		addCurrency(list, 1, pt.money);
		addCurrency(list, 3, pt.gold);
		addCurrency(list, 4, pt.force);
		addCurrency(list, 5, pt.honor);
		addCurrency(list, 6, pt.jewelryPieces);
		addCurrency(list, 7, pt.friendPoints);
		addCurrency(list, 8, pt.contribute);
		addCurrency(list, 9, pt.vipExp);
		return list;
	}

	/// <summary>
	/// A prize as the reward the server would send for it.
	/// </summary>
	public static SanguoReward getPrizeTemplateToReward(PrizeTemplate pt)
	{
		SanguoReward reward = new SanguoReward();
		reward.gold = pt.money;
		reward.diamond = pt.gold;
		reward.exp = pt.exp;
		reward.stamina = pt.force;
		reward.honor = pt.honor;
		reward.fragment = pt.jewelryPieces;
		reward.friend = pt.friendPoints;
		reward.contribution = pt.contribute;
		reward.vipExp = pt.vipExp;
		reward.heroSIDs = pt.m_petSids.ToArray();
		reward.itemSIDs = new int[pt.m_propSidList.Count * 2];
		for (int i = 0; i < pt.m_propSidList.Count; i++)
		{
			reward.itemSIDs[i * 2] = pt.m_propSidList[i].Key;
			reward.itemSIDs[i * 2 + 1] = pt.m_propSidList[i].Value;
		}
		reward.subStageSIDs = new int[0];
		reward.stageSIDs = new int[0];
		return reward;
	}

	static void addAwardCell(ArrayList list, int type, int sid, int number, string name)
	{
		AwardCellData data = new AwardCellData();
		data.type = type;
		data.sid = sid;
		data.number = number;
		data.name = name;
		list.Add(data);
	}

	static void addCurrencyCell(ArrayList list, int sid, int number)
	{
		if (number > 0)
		{
			addAwardCell(list, 1, sid, number, LocalizationLoader.getNS(CURRENCY_NAME_NS[sid]));
		}
	}

	/// <summary>
	/// One AwardCellData per part of a reward: the currencies above 0, each hero, each item pair
	/// (sid, count) of itemSIDs. No reward gives an empty list.
	/// </summary>
	public static ArrayList getAwardListData(SanguoReward reward)
	{
		ArrayList list = new ArrayList();
		if (reward == null)
		{
			return list;
		}
		addCurrencyCell(list, 1, reward.gold);
		addCurrencyCell(list, 3, reward.diamond);
		addCurrencyCell(list, 2, reward.exp);
		addCurrencyCell(list, 4, reward.stamina);
		addCurrencyCell(list, 5, reward.honor);
		addCurrencyCell(list, 6, reward.fragment);
		addCurrencyCell(list, 7, reward.friend);
		addCurrencyCell(list, 8, reward.contribution);
		addCurrencyCell(list, 9, reward.vipExp);
		if (reward.heroSIDs != null)
		{
			for (int i = 0; i < reward.heroSIDs.Length; i++)
			{
				HeroTemplate ht = HeroTemplate.getTemplate(reward.heroSIDs[i]);
				addAwardCell(list, 99, reward.heroSIDs[i], 1, ht == null ? string.Empty : LocalizationLoader.getNS(int.Parse(ht.name)));
			}
		}
		if (reward.itemSIDs != null)
		{
			for (int i = 0; i + 1 < reward.itemSIDs.Length; i += 2)
			{
				BaseEquipTemplate t = getSidOnBaseEquipTemplate(reward.itemSIDs[i]);
				SanguoItem item = getSidOnSanguoItem(reward.itemSIDs[i]);
				addAwardCell(list, item.type, reward.itemSIDs[i], reward.itemSIDs[i + 1], t == null ? string.Empty : LocalizationLoader.getNS(int.Parse(t.name)));
			}
		}
		return list;
	}

	/// <summary>
	/// Sorts list in place, stably, by compare (a positive result puts the first after the
	/// second). Insertion sort: it stays sound with comparers that never return 0.
	/// </summary>
	public static void mySortList<T>(List<T> list, CallbackList<T, T> compare)
	{
		for (int i = 1; i < list.Count; i++)
		{
			T current = list[i];
			int j = i - 1;
			while (j >= 0 && compare(list[j], current) > 0)
			{
				list[j + 1] = list[j];
				j--;
			}
			list[j + 1] = current;
		}
	}
	#endregion

	#region 规则
	/// <summary>
	/// Text id of the notice that a team has no hero.
	/// </summary>
	const int EMPTY_TEAM_NS = 30236;

	/// <summary>
	/// True when team index has at least one hero and can fight; otherwise the player is told so
	/// (callers just stop).
	/// </summary>
	public static bool isBattle(int index)
	{
		if (index >= 0 && index < instance.formatioList.Count)
		{
			SanguoFormation f = (SanguoFormation)instance.formatioList[index];
			for (int i = 0; f != null && i < f.memList.Count; i++)
			{
				if (f.memList[i] > 0)
				{
					return true;
				}
			}
		}
		PopupLayer.instance.initWidget(LocalizationLoader.getNS(EMPTY_TEAM_NS), null, null);
		return false;
	}

	public static string getFormationName(int index)
	{
		SanguoFormation f = (SanguoFormation)instance.formatioList[index];
		return f == null || f.name == null ? string.Empty : f.name;
	}

	/// <summary>
	/// Robot entries (heroes and players the server makes up) carry negative ids.
	/// </summary>
	public static bool getHeroIsRobot(long heroId)
	{
		return heroId < 0;
	}

	/// <summary>
	/// Awakening goes in stages; every tenth is a big awakening (a new skill), the nine between
	/// are small ones (a property bonus).
	/// </summary>
	public static int getHeroBigWakeCount(int awakenCount)
	{
		return awakenCount / 10;
	}

	public static int getHeroSmallWakeCount(int awakenCount)
	{
		return awakenCount % 10;
	}

	/// <summary>
	/// Hero level awakening stage stage (1-based) needs: 10 levels a stage.
	/// </summary>
	public static int getPalyerWakeLvl(int stage)
	{
		return stage * 10;
	}

	/// <summary>
	/// Highest hero level with awakenCount stages: each big awakening raises it by 10 from 60.
	/// </summary>
	public static int getPalyerLvlMax(int awakenCount)
	{
		return 60 + getHeroBigWakeCount(awakenCount) * 10;
	}

	/// <summary>
	/// Property and bonus of awakening stage index (0-based) for a profession: a big stage gives
	/// none (type -1); small stages go round physical attack, defence (magic defence for warriors
	/// and mages, physical for the rest), hit and dodge, +2 each, +2 more with every big
	/// awakening before them.
	/// </summary>
	public static void getOccInWakeAttr(int profession, int index, ref int type, ref int factor)
	{
		if ((index + 1) % 10 == 0)
		{
			type = -1;
			return;
		}
		CharacterDataModel.PropertyType def = (profession == (int)Profession.WARRIOR || profession == (int)Profession.MASTER)
			? CharacterDataModel.PropertyType.PT_mdef : CharacterDataModel.PropertyType.PT_pdef;
		CharacterDataModel.PropertyType[] order = {
			CharacterDataModel.PropertyType.PT_patk, def,
			CharacterDataModel.PropertyType.PT_phit, CharacterDataModel.PropertyType.PT_pdodge };
		type = (int)order[(index % 10) % order.Length];
		factor = 2 * (index / 10 + 1);
	}

	/// <summary>
	/// True when condition sid holds (an unknown condition holds). checkOnly is kept for the
	/// callers and changes nothing.
	/// </summary>
	public static bool getConditionSidState(int sid, bool checkOnly = false)
	{
		ConditionTemplate t = ConditionTemplate.getTemplate(sid);
		if (t == null)
		{
			return true;
		}
		return getConditionTypeAndValues(t.type, t.values, checkOnly);
	}

	/// <summary>
	/// Condition kinds: 1 player level at least values; 2 stage values cleared; 3 guide step
	/// values done; 4 function values open; 5 VIP level at least values; 6 "HH:mm,minutes": now
	/// within that many minutes from that time of day. Other kinds hold.
	/// </summary>
	public static bool getConditionTypeAndValues(int type, string values, bool checkOnly)
	{
		string[] parts = values.Split(',');
		switch (type)
		{
			case 1:
				return instance.level >= int.Parse(parts[0]);
			case 2:
				return instance.getStageStar(int.Parse(parts[0])) > 0;
			case 3:
				return instance.guideDict.ContainsKey(int.Parse(parts[0]));
			case 4:
				return isAllFunOpen || instance.openFunctionSids.Contains(int.Parse(parts[0]));
			case 5:
				return instance.vipLevel >= int.Parse(parts[0]);
			case 6:
			{
				string[] hm = parts[0].Split(':');
				DateTime now = getConvertFromUnixTimestamp();
				DateTime start = now.Date.AddHours(int.Parse(hm[0])).AddMinutes(int.Parse(hm[1]));
				return now >= start && now < start.AddMinutes(int.Parse(parts[1]));
			}
		}
		return true;
	}

	/// <summary>
	/// Text of the bonus a guild card of type gives at level: the property its level row names and
	/// the value.
	/// </summary>
	public static string getGuildCardDes(int type, int cardLevel)
	{
		List<GuildCardTemplate> cards = GuildCardTemplate.getGuildCards();
		for (int i = 0; i < cards.Count; i++)
		{
			if (cards[i].type == type && cardLevel >= 1 && cardLevel <= cards[i].cardBuffList.Count)
			{
				cardBuffValue buff = cards[i].cardBuffList[cardLevel - 1];
				return instance.attrList[buff.value1] + "+" + getAttrValueToString((CharacterDataModel.PropertyType)buff.value1, buff.value2, 2);
			}
		}
		return string.Empty;
	}

	/// <summary>
	/// True when the equipment carries enchanted (random) properties.
	/// </summary>
	public static bool getEquipIsFumo(SanguoEquip equip)
	{
		return equip.randomAttr != null && equip.randomAttr.Length > 0;
	}

	/// <summary>
	/// True while a month card bought within the last 30 days runs.
	/// </summary>
	public static bool isBuyedYueKa()
	{
		int buyTime = instance.getStageDictValue(DailyState.MONTHCARD_BUYTIME);
		if (buyTime <= 0)
		{
			return false;
		}
		return (getConvertFromUnixTimestamp() - getConvertFromUnixTimestamp(buyTime * 1000L)).TotalDays < 30;
	}

	/// <summary>
	/// A friend list holds 30.
	/// </summary>
	public static bool getFriendIsFill()
	{
		return instance.friendArray.Count >= 30;
	}

	public static int getMailMaxCount()
	{
		return 50;
	}

	/// <summary>
	/// All functions open at once (no guide); set at sign-in.
	/// </summary>
	public static bool isAllFunOpen = false;

	/// <summary>
	/// Top-up offers the billing SDK lists.
	/// </summary>
	public static List<chargeItem> m_chargeList = new List<chargeItem>();
	#endregion

	#region 价格 次数
	/// <summary>
	/// The game's purchase pricing: the price doubles every second purchase (the stamina and maze
	/// purchases use base 50: 50, 50, 100, 100, 200...).
	/// </summary>
	static int doublingCost(int basePrice, int bought)
	{
		return (int)(basePrice * Mathf.Pow(2, bought / 2));
	}

	public static int getBuyCountExpendArenaBat(int bought) { return doublingCost(50, bought); }
	public static int getBuyCountExpendActivityDrill(int bought) { return doublingCost(50, bought); }
	public static int getBuyCountExpendActivityLoot(int bought) { return doublingCost(50, bought); }
	public static int getBuyCountLLK(int bought) { return doublingCost(50, bought); }
	public static int getBuyCountZSJS(int bought) { return doublingCost(50, bought); }
	public static int getSkillDotBuy(int bought) { return doublingCost(50, bought); }
	public static int getSlRestDiamondCast(int resets) { return doublingCost(50, resets); }
	public static int getStageReset(int resets) { return doublingCost(50, resets); }
	public static int getUpdateCountShop(int refreshed) { return doublingCost(20, refreshed); }
	public static int getUpdateGuildShop(int refreshed) { return doublingCost(50, refreshed); }
	public static int getDrillUpdateHero(int refreshed) { return doublingCost(10, refreshed); }

	/// <summary>
	/// Honour a manual arena shop restock costs.
	/// </summary>
	public static int getBuyCountExpendArenaShop(int refreshed) { return doublingCost(50, refreshed); }

	/// <summary>
	/// Diamonds to clear the arena cooldown: one a started minute.
	/// </summary>
	public static int getBuyCountExpendArenaCD(int seconds)
	{
		return (seconds + 59) / 60;
	}

	/// <summary>
	/// Diamonds to open a guild feast.
	/// </summary>
	public static int getOpenGuildFeast()
	{
		return 100;
	}

	/// <summary>
	/// Daily free attempts of the activity copies.
	/// </summary>
	public static int getInitCountActivityDrill() { return 1; }
	public static int getInitCountActivityExp() { return 3; }
	public static int getInitCountActivityGold() { return 3; }
	public static int getInitCountActivityLoot() { return 5; }
	#endregion

	/// <summary>
	/// PlayerTemplate row of the player levels at which helper slots open, one per slot.
	/// </summary>
	const int HELPER_OPEN_LVL_SID = 5001;
}
