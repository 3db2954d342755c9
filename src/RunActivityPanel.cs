using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The activity panel: a column of tabs (children named RunActivityTag1 to RunActivityTag21) and
/// the activity widgets they open, one at a time. Opening it asks the server (port 2021) for the
/// timed activities and for each activity's list, fills the widgets' data from the replies and
/// shows a tab only while its activity runs; a red dot marks tabs with a reward to claim.
/// The first opening slides in with the sign-in page, which finishes the slide
/// (isRunOnEnter / isRunActivityPanelEnter).
/// </summary>
public class RunActivityPanel : SanguoPanel
{
	public static RunActivityPanel instance = null;

	/// <summary>
	/// Every timed activity the server listed, and the same by type (e.g. 18 the monthly gift,
	/// 19 the limited-time gift, 24 the shop discount, 1 to 8 double rewards).
	/// </summary>
	public static List<DoubleXSActivityInfo> m_DoubleXSAclist = new List<DoubleXSActivityInfo>();
	public static Dictionary<int, DoubleXSActivityInfo> XSActivityDict = new Dictionary<int, DoubleXSActivityInfo>();

	/// <summary>
	/// When the carnival closes.
	/// </summary>
	public static DateTime HideTime_Carnival = DateTime.MinValue;

	// Red dots kept by the widgets' claim replies.
	public static bool isLxDlShow = false;
	public static bool isCzJhDiaShow = false;
	public static bool isKFQTLShow = false;
	public static bool isCarnivalShow = false;

	public bool isRunActivityPanelEnter = false;
	public bool isRunOnEnter = false;

	private const int TAG_SIGNIN = 1;
	private const int TAG_QMZJ = 2;
	private const int TAG_TOPUP = 3;
	private const int TAG_GROWUP = 4;
	private const int TAG_CONTINUE = 5;
	private const int TAG_ZHONGZHI = 6;
	private const int TAG_SEVENDAY = 7;
	private const int TAG_RACING = 8;
	private const int TAG_RANKING = 9;
	private const int TAG_ZCJB = 10;
	private const int TAG_STAGECG = 11;
	private const int TAG_STAGEZX = 12;
	private const int TAG_TODAYCZ = 13;
	private const int TAG_ALLCZ = 14;
	private const int TAG_ALLXF = 15;
	private const int TAG_CARNIVAL = 16;
	private const int TAG_AWARDCODE = 17;
	private const int TAG_FBGZ = 18;
	private const int TAG_FBSHARE = 19;
	private const int TAG_SHOP = 20;
	private const int TAG_DOUBLE = 21;
	private const int TAG_COUNT = 21;

	public GameObject tagRoot;

	private GameObject[] tagObjects = new GameObject[TAG_COUNT + 1];
	private bool[] tagOpen = new bool[TAG_COUNT + 1];
	private int m_curTag = -1;

	// Open state of the activities that need the server's word.
	private bool isZhongzhiOpen, isSevenDayOpen, isRacingOpen, isRankingOpen, isZCJBOpen;
	private bool isStageCGOpen, isStageZXOpen, isTodayCZOpen, isAllCZOpen, isAllXFOpen;
	private bool isFBGZOpen, isFBShareOpen;
	private bool isAllCZShow, isAllXFShow, isTodayCZShow, isStageCGShow, isStageZXShow;

	void Awake()
	{
		setSanguoPanelInitData();
		onExit(false);
		instance = this;
	}

	#region 打开
	public void initWidget()
	{
		initTags();
		SanguoHome.instance.touchPanel.onExit(false);
		SanguoPlayer.getObjByName(gameObject, "TopComPrefab").GetComponent<TopComPrefab>().initWidget(TopComType.TCT_RunAct, OnBackClicked, null);
		if (!isRunActivityPanelEnter)
		{
			// The sign-in page finishes the slide once it has drawn.
			isRunOnEnter = true;
			onEnter(true, true);
		}
		else
		{
			onEnter(false, false);
		}
		updateTags();
		selectTag(TAG_SIGNIN);
		requestLists();
	}

	private void initTags()
	{
		for (int i = 1; i <= TAG_COUNT; i++)
		{
			if (tagObjects[i] == null)
			{
				tagObjects[i] = SanguoPlayer.getObjByName(tagRoot, "RunActivityTag" + i);
				UIEventListener.Get(tagObjects[i]).onClick = OnTagClicked;
			}
		}
	}

	private void requestLists()
	{
		new SanguoNetGameActivity().getAcitvityHideTime(returnHideTime);
		new SanguoNetGameActivity().getPartActivityList(returnPartActivityList);
		new SanguoNetGameActivity().getGrowthPlanInfo(returnGrowthPlan);
		new SanguoNetGameActivity().getContinueLoginList(returnContinueLogin);
		new SanguoNetGameActivity().getZhongZhiList(returnZhongZhi);
		new SanguoNetGameActivity().requestGetSevenDayList(returnSevenDay);
		new SanguoNetGameActivity().getRacingList(returnRacing);
		new SanguoNetGameActivity().getRankingAwardList(returnRankingAward);
		new SanguoNetGameActivity().requestGetZCJBInfo(returnZCJB);
		new SanguoNetGameActivity().getCGList(returnStageCG);
		new SanguoNetGameActivity().getZXList(returnStageZX);
		new SanguoNetGameActivity().getTodayCZ(returnTodayCZ);
		new SanguoNetGameActivity().getAllCZ(returnAllCZ);
		new SanguoNetGameActivity().getAllXF(returnAllXF);
		new SanguoNetGameActivity().getCarnivalInfoList(returnCarnival);
		new SanguoNetGameActivity().getFacebookGzAwardSID(returnFBGZ);
		new SanguoNetGameActivity().getFacebookShareList(returnFBShare);
	}
	#endregion

	#region 页签
	private bool isTagOpen(int tag)
	{
		switch (tag)
		{
		case TAG_CONTINUE: return ContinuousLoginWidget.m_continueList.Count > 0;
		case TAG_ZHONGZHI: return isZhongzhiOpen;
		case TAG_SEVENDAY: return isSevenDayOpen;
		case TAG_RACING: return isRacingOpen;
		case TAG_RANKING: return isRankingOpen;
		case TAG_ZCJB: return isZCJBOpen;
		case TAG_STAGECG: return isStageCGOpen;
		case TAG_STAGEZX: return isStageZXOpen;
		case TAG_TODAYCZ: return isTodayCZOpen;
		case TAG_ALLCZ: return isAllCZOpen;
		case TAG_ALLXF: return isAllXFOpen;
		case TAG_CARNIVAL: return SanguoPlayer.getConvertFromUnixTimestamp() < HideTime_Carnival;
		case TAG_FBGZ: return isFBGZOpen;
		case TAG_FBSHARE: return isFBShareOpen;
		case TAG_DOUBLE: return getDoubleInfo() != null;
		}
		return true;
	}

	/// <summary>
	/// The first running double-reward activity (types 1 to 8).
	/// </summary>
	private DoubleXSActivityInfo getDoubleInfo()
	{
		DateTime now = SanguoPlayer.getConvertFromUnixTimestamp();
		for (int i = 0; i < m_DoubleXSAclist.Count; i++)
		{
			DoubleXSActivityInfo info = m_DoubleXSAclist[i];
			if (info.type >= 1 && info.type <= 8 && now < info.time_hide)
			{
				return info;
			}
		}
		return null;
	}

	/// <summary>
	/// Shows the tabs of running activities, in tag order, and their red dots.
	/// </summary>
	private void updateTags()
	{
		for (int i = 1; i <= TAG_COUNT; i++)
		{
			tagOpen[i] = isTagOpen(i);
			tagObjects[i].SetActive(tagOpen[i]);
		}
		tagRoot.GetComponent<UIGrid>().repositionNow = true;
		RefreshActivityDia();
	}

	private void OnTagClicked(GameObject obj)
	{
		int tag;
		if (int.TryParse(obj.name.Substring("RunActivityTag".Length), out tag))
		{
			selectTag(tag);
		}
	}

	private void selectTag(int tag)
	{
		if (!tagOpen[tag])
		{
			return;
		}
		hideWidgets();
		m_curTag = tag;
		for (int i = 1; i <= TAG_COUNT; i++)
		{
			SanguoPlayer.getObjByName(tagObjects[i], "SpriteHi").SetActive(i == tag);
		}
		switch (tag)
		{
		case TAG_SIGNIN: ActivitySigninWidget.instance.initWidget(); break;
		case TAG_QMZJ: ActivityQMZJWidget.instance.initWidget(); break;
		case TAG_TOPUP: ActivityTopupWidget.instance.initWidget(true); break;
		case TAG_GROWUP: ActivityGrowupWidget.instance.initWidget(); break;
		case TAG_CONTINUE: ContinuousLoginWidget.instance.initWidget(); break;
		case TAG_ZHONGZHI: ZhongzhiWidget.instance.initWidget(); break;
		case TAG_SEVENDAY: ActivitySevenDayWidget.instance.initWidget(); break;
		case TAG_RACING: ActivityRacingWight.instance.initWidget(); break;
		case TAG_RANKING: RankingRewardWidget.instance.initWidget(); break;
		case TAG_ZCJB: ActivityZCJBWidget.instance.initWidget(); break;
		case TAG_STAGECG: ActivityStageProgress.instance.initWidget(); break;
		case TAG_STAGEZX: ActivityStageStar.instance.initWidget(); break;
		case TAG_TODAYCZ: ActivityTodayCZ.instance.initWidget(); break;
		case TAG_ALLCZ: ActivityAllCZ.instance.initWidget(); break;
		case TAG_ALLXF: ActivityAllXF.instance.initWidget(); break;
		case TAG_CARNIVAL: ActivityCarnival.instance.initWidget(); break;
		case TAG_AWARDCODE: ActivityAwardCodeWidget.instance.initWidget(); break;
		case TAG_FBGZ: ActivityFaceBookGZ.instance.InitWidget(); break;
		case TAG_FBSHARE: ActivityFaceBookShare.instance.InitWidget(); break;
		// The mystery shop's goods come with its page: the reply fills the shop and opens it.
		case TAG_SHOP: new SanguoNetShop().requestGetShopList(ActivityShopWidget.instance.retunRequretGetList); break;
		case TAG_DOUBLE:
			ActivityDoubleDes.instance.m_info = getDoubleInfo();
			ActivityDoubleDes.instance.InitWidget();
			break;
		}
	}

	private void hideWidgets()
	{
		ActivitySigninWidget.instance.OnBackClicked();
		ActivityQMZJWidget.instance.OnBackClicked();
		ActivityTopupWidget.instance.OnBackClicked();
		ActivityGrowupWidget.instance.OnBackClicked();
		ContinuousLoginWidget.instance.OnBackClicked();
		ZhongzhiWidget.instance.OnBackClicked();
		ActivitySevenDayWidget.instance.OnBackClicked();
		ActivityRacingWight.instance.OnBackClicked();
		RankingRewardWidget.instance.OnBackClicked();
		ActivityZCJBWidget.instance.OnBackClicked();
		ActivityStageProgress.instance.OnBackClicked();
		ActivityStageStar.instance.OnBackClicked();
		ActivityTodayCZ.instance.OnBackClicked();
		ActivityAllCZ.instance.OnBackClicked();
		ActivityAllXF.instance.OnBackClicked();
		ActivityCarnival.instance.OnBackClicked();
		ActivityAwardCodeWidget.instance.OnBackClicked();
		ActivityFaceBookGZ.instance.OnBackClicked();
		ActivityFaceBookShare.instance.OnBackClicked();
		ActivityShopWidget.instance.OnBackClicked();
		ActivityDoubleDes.instance.OnBackClicked();
	}

	public void OnBackClicked()
	{
		hideWidgets();
		m_curTag = -1;
		onExit(false);
		SanguoHome.instance.touchPanel.onEnter(false, false);
	}
	#endregion

	#region 红点
	/// <summary>
	/// Draws every tab's red dot from the activities' claim states.
	/// </summary>
	public void RefreshActivityDia()
	{
		for (int i = 1; i <= TAG_COUNT; i++)
		{
			if (tagObjects[i] == null)
			{
				continue;
			}
			SanguoPlayer.getObjByName(tagObjects[i], "SpriteDia").SetActive(tagOpen[i] && isTagDia(i));
		}
	}

	private bool isTagDia(int tag)
	{
		switch (tag)
		{
		case TAG_SIGNIN: return !SanguoPlayer.instance.todaySigninCount;
		case TAG_QMZJ: return ActivityQMZJWidget.instance.getIsTili();
		case TAG_TOPUP: return SanguoPlayer.instance.chargeCount > 0 && !SanguoPlayer.instance.isGetFirstChargeAward;
		case TAG_GROWUP: return isGrowthDia();
		case TAG_CONTINUE: return isLxDlShow;
		case TAG_ZHONGZHI: return isZhongzhiDia();
		case TAG_SEVENDAY: return isKFQTLShow;
		case TAG_STAGECG: return isStageCGShow;
		case TAG_STAGEZX: return isStageZXShow;
		case TAG_TODAYCZ: return isTodayCZShow;
		case TAG_ALLCZ: return isAllCZShow;
		case TAG_ALLXF: return isAllXFShow;
		case TAG_CARNIVAL: return isCarnivalShow;
		}
		return false;
	}

	/// <summary>
	/// True while a reached consecutive-login reward is unclaimed.
	/// </summary>
	public bool RefreshContinueLoginDia()
	{
		ContinuousLoginWidget.refreshStatue();
		for (int i = 0; i < ContinuousLoginWidget.m_continueList.Count; i++)
		{
			if (ContinuousLoginWidget.m_continueList[i].statue == 0)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// True while the growth plan or the level race has a reward to claim.
	/// </summary>
	public bool RefreshCZJHDia()
	{
		return isGrowthDia() || isZhongzhiDia();
	}

	private bool isGrowthDia()
	{
		ActivityGrowupWidget growup = ActivityGrowupWidget.instance;
		if (!growup.isBuyGrowth)
		{
			return false;
		}
		for (int i = 0; i < growup.m_totalList.Count; i++)
		{
			if (growup.m_totalList[i].level <= SanguoPlayer.instance.level && !growup.m_getedList.Contains(growup.m_totalList[i].level))
			{
				return true;
			}
		}
		return false;
	}

	private bool isZhongzhiDia()
	{
		if (!isZhongzhiOpen)
		{
			return false;
		}
		ZhongzhiWidget zhongzhi = ZhongzhiWidget.instance;
		for (int i = 0; i < zhongzhi.m_totalList.Count; i++)
		{
			ZhongZhiInfo info = zhongzhi.m_totalList[i];
			ZhongZhiTemplate temp = ZhongZhiTemplate.getZhongZhiTemplate(info.sid);
			if (temp != null && info.num >= temp.targetValue1 && !zhongzhi.m_getedList.Contains(info.sid))
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// True while a day of the seven-day gift that has come is unclaimed.
	/// </summary>
	public bool RefreshOpenSevenDayDia()
	{
		if (!isSevenDayOpen)
		{
			return false;
		}
		ActivitySevenDayWidget seven = ActivitySevenDayWidget.instance;
		for (int i = 0; i < seven.m_prizeList.Count; i++)
		{
			if (i <= seven.curDay && !seven.m_getedList.Contains((byte)i))
			{
				return true;
			}
		}
		return false;
	}

	public void UpdateAllCZ()
	{
		isAllCZShow = false;
		List<AllCZData> list = ActivityAllCZ.instance.m_AllCZData;
		for (int i = 0; i < list.Count; i++)
		{
			if (list[i].isFinish && !list[i].isGet)
			{
				isAllCZShow = true;
			}
		}
		RefreshActivityDia();
	}

	public void UpdateAllXF()
	{
		isAllXFShow = false;
		List<AllXFData> list = ActivityAllXF.instance.m_AllXFData;
		for (int i = 0; i < list.Count; i++)
		{
			if (list[i].isFinish && !list[i].isGet)
			{
				isAllXFShow = true;
			}
		}
		RefreshActivityDia();
	}

	public void UpdateTodayCZ()
	{
		isTodayCZShow = false;
		List<TodayCZData> list = ActivityTodayCZ.instance.m_TodayCZData;
		for (int i = 0; i < list.Count; i++)
		{
			if (list[i].isFinish && !list[i].isGet)
			{
				isTodayCZShow = true;
			}
		}
		RefreshActivityDia();
	}

	public void UpdateStageCG()
	{
		isStageCGShow = false;
		List<StageProgressData> list = ActivityStageProgress.instance.m_StageProgressData;
		for (int i = 0; i < list.Count; i++)
		{
			if (list[i].isFinish && !list[i].isGet)
			{
				isStageCGShow = true;
			}
		}
		RefreshActivityDia();
	}

	public void UpdateStageZX()
	{
		isStageZXShow = false;
		List<StageStarData> list = ActivityStageStar.instance.m_StageStarData;
		for (int i = 0; i < list.Count; i++)
		{
			if (list[i].isFinish && !list[i].isGet)
			{
				isStageZXShow = true;
			}
		}
		RefreshActivityDia();
	}
	#endregion

	#region 倒计时
	/// <summary>
	/// Counts down to end on label once a second (countFloat keeps the part of a second); the
	/// label shows days and hh:mm:ss, and the end text once time is up, when it returns false.
	/// </summary>
	public bool EndTimeCountDown(ref float countFloat, DateTime end, UILabel label)
	{
		bool first = countFloat == 0;
		countFloat += Time.deltaTime;
		if (!first && countFloat < 1)
		{
			return true;
		}
		countFloat = 0.0001f;
		TimeSpan span = end - SanguoPlayer.getConvertFromUnixTimestamp();
		if (span.TotalSeconds <= 0)
		{
			label.text = LocalizationLoader.getNS(40001);
			return false;
		}
		label.text = span.Days + LocalizationLoader.getNS(40776) + span.Hours.ToString("D2") + ":" + span.Minutes.ToString("D2") + ":" + span.Seconds.ToString("D2");
		return true;
	}
	#endregion

	#region 网络
	/// <summary>
	/// Reply: byte, string carnival close time.
	/// </summary>
	private void returnHideTime(NetMessageModel message)
	{
		message.ReadByte();
		HideTime_Carnival = Convert.ToDateTime(message.ReadString());
		updateTags();
	}

	/// <summary>
	/// Reply: byte, short count, then each timed activity (ReadDoubleXSActivityInfo).
	/// </summary>
	private void returnPartActivityList(NetMessageModel message)
	{
		message.ReadByte();
		m_DoubleXSAclist.Clear();
		XSActivityDict.Clear();
		int count = message.ReadShort();
		for (int i = 0; i < count; i++)
		{
			DoubleXSActivityInfo info = message.ReadDoubleXSActivityInfo();
			m_DoubleXSAclist.Add(info);
			XSActivityDict[info.type] = info;
		}
		TopLeftWidget.instance.updateActivity();
		updateTags();
	}

	/// <summary>
	/// Reply: byte, bool bought, int price, byte count, then per reward int level, int hero sid;
	/// byte count, then each claimed level (int).
	/// </summary>
	private void returnGrowthPlan(NetMessageModel message)
	{
		message.ReadByte();
		ActivityGrowupWidget growup = ActivityGrowupWidget.instance;
		growup.isBuyGrowth = message.ReadBool();
		growup.buyCastGold = message.ReadInt();
		growup.m_totalList.Clear();
		int count = message.ReadByte();
		for (int i = 0; i < count; i++)
		{
			GrowthReward reward = new GrowthReward();
			reward.level = message.ReadInt();
			reward.rewardSid = message.ReadInt();
			growup.m_totalList.Add(reward);
		}
		growup.m_getedList.Clear();
		count = message.ReadByte();
		for (int i = 0; i < count; i++)
		{
			growup.m_getedList.Add(message.ReadInt());
		}
		isCzJhDiaShow = RefreshCZJHDia();
		updateTags();
	}

	/// <summary>
	/// Reply: byte, byte count, then per reward short days, short prize sid; byte count, then each
	/// claimed day count (short).
	/// </summary>
	private void returnContinueLogin(NetMessageModel message)
	{
		message.ReadByte();
		ContinuousLoginWidget.m_continueList.Clear();
		int count = message.ReadByte();
		for (int i = 0; i < count; i++)
		{
			ContinueLoginReward reward = new ContinueLoginReward();
			reward.days = message.ReadShort();
			reward.rewardSid = message.ReadShort();
			ContinuousLoginWidget.m_continueList.Add(reward);
		}
		ContinuousLoginWidget.m_getedList.Clear();
		count = message.ReadByte();
		for (int i = 0; i < count; i++)
		{
			ContinuousLoginWidget.m_getedList.Add(message.ReadShort());
		}
		isLxDlShow = RefreshContinueLoginDia();
		updateTags();
	}

	/// <summary>
	/// Reply: byte, bool open; when open the start, end and hide times (strings), short count,
	/// then per goal short sid, long progress; short count, then each claimed sid (short).
	/// </summary>
	private void returnZhongZhi(NetMessageModel message)
	{
		message.ReadByte();
		isZhongzhiOpen = message.ReadBool();
		if (isZhongzhiOpen)
		{
			ZhongzhiWidget zhongzhi = ZhongzhiWidget.instance;
			zhongzhi.time1 = message.ReadString();
			zhongzhi.time2 = message.ReadString();
			zhongzhi.time3 = message.ReadString();
			zhongzhi.m_totalList.Clear();
			int count = message.ReadShort();
			for (int i = 0; i < count; i++)
			{
				ZhongZhiInfo info = new ZhongZhiInfo();
				info.sid = message.ReadShort();
				info.num = message.ReadLong();
				zhongzhi.m_totalList.Add(info);
			}
			zhongzhi.m_getedList.Clear();
			count = message.ReadShort();
			for (int i = 0; i < count; i++)
			{
				zhongzhi.m_getedList.Add(message.ReadShort());
			}
		}
		isCzJhDiaShow = RefreshCZJHDia();
		updateTags();
	}

	/// <summary>
	/// Reply: byte, bool open; when open the start, end and hide times (strings), byte today's
	/// index, byte count, then each day's prize sid (short); byte count, then each claimed index
	/// (byte).
	/// </summary>
	private void returnSevenDay(NetMessageModel message)
	{
		message.ReadByte();
		isSevenDayOpen = message.ReadBool();
		if (isSevenDayOpen)
		{
			ActivitySevenDayWidget seven = ActivitySevenDayWidget.instance;
			seven.beginTime = message.ReadString();
			seven.overTime = message.ReadString();
			seven.hideTime = message.ReadString();
			seven.curDay = message.ReadByte();
			seven.m_prizeList.Clear();
			int count = message.ReadByte();
			for (int i = 0; i < count; i++)
			{
				seven.m_prizeList.Add(message.ReadShort());
			}
			seven.m_getedList.Clear();
			count = message.ReadByte();
			for (int i = 0; i < count; i++)
			{
				seven.m_getedList.Add(message.ReadByte());
			}
		}
		isKFQTLShow = RefreshOpenSevenDayDia();
		updateTags();
	}

	/// <summary>
	/// Reply: byte, bool open; when open the three times (strings), short stage sid raced, byte
	/// count, then each place's prize sid (short); byte count, then per player string name,
	/// short portrait, int level.
	/// </summary>
	private void returnRacing(NetMessageModel message)
	{
		message.ReadByte();
		isRacingOpen = message.ReadBool();
		if (isRacingOpen)
		{
			ActivityRacingWight racing = ActivityRacingWight.instance;
			racing.time1 = message.ReadString();
			racing.time2 = message.ReadString();
			racing.time3 = message.ReadString();
			racing.racingSid = message.ReadShort();
			racing.m_prizeList.Clear();
			int count = message.ReadByte();
			for (int i = 0; i < count; i++)
			{
				racing.m_prizeList.Add(message.ReadShort());
			}
			racing.m_racingList.Clear();
			count = message.ReadByte();
			for (int i = 0; i < count; i++)
			{
				RacingInfo info = new RacingInfo();
				info.name = message.ReadString();
				info.head = message.ReadShort();
				info.level = message.ReadInt();
				racing.m_racingList.Add(info);
			}
		}
		updateTags();
	}

	/// <summary>
	/// Reply: byte, bool open; when open the three times (strings), byte count, then each place's
	/// prize sid (short); byte count, then per player string name, short portrait, int level.
	/// </summary>
	private void returnRankingAward(NetMessageModel message)
	{
		message.ReadByte();
		isRankingOpen = message.ReadBool();
		if (isRankingOpen)
		{
			RankingRewardWidget ranking = RankingRewardWidget.instance;
			ranking.time1 = message.ReadString();
			ranking.time2 = message.ReadString();
			ranking.time3 = message.ReadString();
			ranking.m_prizeList.Clear();
			int count = message.ReadByte();
			for (int i = 0; i < count; i++)
			{
				ranking.m_prizeList.Add(message.ReadShort());
			}
			ranking.m_rankingPlayerList.Clear();
			count = message.ReadByte();
			for (int i = 0; i < count; i++)
			{
				rankingRewardInfo info = new rankingRewardInfo();
				info.name = message.ReadString();
				info.head = message.ReadShort();
				info.leval = message.ReadInt();
				ranking.m_rankingPlayerList.Add(info);
			}
		}
		updateTags();
	}

	/// <summary>
	/// Reply: byte, bool open; when open the spin state as the spin reply has it: byte spins
	/// used, byte spins allowed, short cost, byte count plus ints, byte count plus log strings.
	/// </summary>
	private void returnZCJB(NetMessageModel message)
	{
		message.ReadByte();
		isZCJBOpen = message.ReadBool();
		if (isZCJBOpen)
		{
			ActivityZCJBWidget zcjb = ActivityZCJBWidget.instance;
			zcjb.m_Curcount = message.ReadByte();
			zcjb.m_maxCount = message.ReadByte();
			zcjb.m_curCast = message.ReadShort();
			zcjb.m_mabyCount.Clear();
			int count = message.ReadByte();
			for (int i = 0; i < count; i++)
			{
				zcjb.m_mabyCount.Add(message.ReadInt());
			}
			zcjb.m_logList.Clear();
			count = message.ReadByte();
			for (int i = 0; i < count; i++)
			{
				zcjb.m_logList.Add(GuideManage.getLanguage(message.ReadString()));
			}
		}
		updateTags();
	}

	/// <summary>
	/// Reply: byte, bool open; when open the three times (strings), byte count, then per tier int
	/// stage sid, int prize sid; byte count, then each claimed index (byte). A tier is done once
	/// its stage has a star.
	/// </summary>
	private void returnStageCG(NetMessageModel message)
	{
		message.ReadByte();
		isStageCGOpen = message.ReadBool();
		if (isStageCGOpen)
		{
			ActivityStageProgress progress = ActivityStageProgress.instance;
			progress.time1 = message.ReadString();
			progress.time2 = message.ReadString();
			progress.time3 = message.ReadString();
			progress.m_StageProgressData.Clear();
			int count = message.ReadByte();
			for (int i = 0; i < count; i++)
			{
				StageProgressData data = new StageProgressData();
				data.index = i;
				data.stageSid = message.ReadInt();
				data.giftSid = message.ReadInt();
				data.isFinish = SanguoPlayer.instance.stageList.ContainsKey(data.stageSid)
					&& SanguoPlayer.instance.stageList[data.stageSid].stars != null
					&& SanguoPlayer.instance.stageList[data.stageSid].getStageStar() > 0;
				progress.m_StageProgressData.Add(data);
			}
			readGotIndex(message, delegate(int index) { progress.m_StageProgressData[index].isGet = true; }, progress.m_StageProgressData.Count);
		}
		UpdateStageCG();
		updateTags();
	}

	/// <summary>
	/// Reply: byte, bool open; when open the three times (strings), int stars gathered, byte
	/// count, then per tier int stars, int prize sid; byte count, then each claimed index (byte).
	/// </summary>
	private void returnStageZX(NetMessageModel message)
	{
		message.ReadByte();
		isStageZXOpen = message.ReadBool();
		if (isStageZXOpen)
		{
			ActivityStageStar star = ActivityStageStar.instance;
			star.time1 = message.ReadString();
			star.time2 = message.ReadString();
			star.time3 = message.ReadString();
			star.allStar = message.ReadInt();
			star.m_StageStarData.Clear();
			int count = message.ReadByte();
			for (int i = 0; i < count; i++)
			{
				StageStarData data = new StageStarData();
				data.index = i;
				data.starNum = message.ReadInt();
				data.giftSid = message.ReadInt();
				data.isFinish = star.allStar >= data.starNum;
				star.m_StageStarData.Add(data);
			}
			readGotIndex(message, delegate(int index) { star.m_StageStarData[index].isGet = true; }, star.m_StageStarData.Count);
		}
		UpdateStageZX();
		updateTags();
	}

	/// <summary>
	/// Reply: byte, bool open; when open the activity (ReadDoubleXSActivityInfo), byte count,
	/// then per tier int amount, int prize sid; byte count, then each claimed index (byte).
	/// </summary>
	private void returnTodayCZ(NetMessageModel message)
	{
		message.ReadByte();
		isTodayCZOpen = message.ReadBool();
		if (isTodayCZOpen)
		{
			ActivityTodayCZ today = ActivityTodayCZ.instance;
			today.todayCZInfo = message.ReadDoubleXSActivityInfo();
			int value = SanguoPlayer.instance.getStageDictValue(DailyState.DAILY_RECHARGE_VALUE);
			today.m_TodayCZData.Clear();
			int count = message.ReadByte();
			for (int i = 0; i < count; i++)
			{
				TodayCZData data = new TodayCZData();
				data.index = i;
				data.czNum = message.ReadInt();
				data.giftSid = message.ReadInt();
				data.isFinish = value >= data.czNum;
				today.m_TodayCZData.Add(data);
			}
			readGotIndex(message, delegate(int index) { today.m_TodayCZData[index].isGet = true; }, today.m_TodayCZData.Count);
		}
		UpdateTodayCZ();
		updateTags();
	}

	/// <summary>
	/// Reply as for today's top-up, with the cumulative top-up tiers.
	/// </summary>
	private void returnAllCZ(NetMessageModel message)
	{
		message.ReadByte();
		isAllCZOpen = message.ReadBool();
		if (isAllCZOpen)
		{
			ActivityAllCZ all = ActivityAllCZ.instance;
			all.allCZInfo = message.ReadDoubleXSActivityInfo();
			int value = SanguoPlayer.instance.getStageDictValue(DailyState.CUMULATIVE_CHARGE_VALUE);
			all.m_AllCZData.Clear();
			int count = message.ReadByte();
			for (int i = 0; i < count; i++)
			{
				AllCZData data = new AllCZData();
				data.index = i;
				data.czNum = message.ReadInt();
				data.giftSid = message.ReadInt();
				data.isFinish = value >= data.czNum;
				all.m_AllCZData.Add(data);
			}
			readGotIndex(message, delegate(int index) { all.m_AllCZData[index].isGet = true; }, all.m_AllCZData.Count);
		}
		UpdateAllCZ();
		updateTags();
	}

	/// <summary>
	/// Reply as for today's top-up, with the cumulative spending tiers.
	/// </summary>
	private void returnAllXF(NetMessageModel message)
	{
		message.ReadByte();
		isAllXFOpen = message.ReadBool();
		if (isAllXFOpen)
		{
			ActivityAllXF all = ActivityAllXF.instance;
			all.allXFInfo = message.ReadDoubleXSActivityInfo();
			int value = SanguoPlayer.instance.getStageDictValue(DailyState.CUMULATIVE_CONSUMPTION_VALUE);
			all.m_AllXFData.Clear();
			int count = message.ReadByte();
			for (int i = 0; i < count; i++)
			{
				AllXFData data = new AllXFData();
				data.index = i;
				data.czNum = message.ReadInt();
				data.giftSid = message.ReadInt();
				data.isFinish = value >= data.czNum;
				all.m_AllXFData.Add(data);
			}
			readGotIndex(message, delegate(int index) { all.m_AllXFData[index].isGet = true; }, all.m_AllXFData.Count);
		}
		UpdateAllXF();
		updateTags();
	}

	/// <summary>
	/// Byte count, then each claimed tier index (byte); indexes past the tiers are skipped.
	/// </summary>
	private void readGotIndex(NetMessageModel message, Callback<int> setGot, int tierCount)
	{
		int count = message.ReadByte();
		for (int i = 0; i < count; i++)
		{
			int index = message.ReadByte();
			if (index < tierCount)
			{
				setGot(index);
			}
		}
	}

	/// <summary>
	/// Reply: byte, byte the server's carnival day, short count, then per goal short sid, long
	/// progress, byte state (0 running, 1 done, 2 claimed).
	/// </summary>
	private void returnCarnival(NetMessageModel message)
	{
		message.ReadByte();
		ActivityCarnival carnival = ActivityCarnival.instance;
		carnival.m_curServerDay = message.ReadByte();
		carnival.m_achievementList.Clear();
		int count = message.ReadShort();
		for (int i = 0; i < count; i++)
		{
			AchieveMentInfo info = new AchieveMentInfo();
			info.sid = message.ReadShort();
			info.num = message.ReadLong();
			info.statue = message.ReadByte();
			carnival.m_achievementList[info.sid] = info;
		}
		updateTags();
	}

	/// <summary>
	/// Reply: byte, int prize sid of the follow reward (0 when the activity is off).
	/// </summary>
	private void returnFBGZ(NetMessageModel message)
	{
		message.ReadByte();
		int prizeSid = message.ReadInt();
		isFBGZOpen = prizeSid > 0;
		if (isFBGZOpen)
		{
			ActivityFaceBookGZ.instance.m_prizeSID = prizeSid;
		}
		updateTags();
	}

	/// <summary>
	/// Reply: byte, int shares made, byte count, then per tier short shares needed, short prize
	/// sid; byte count, then each claimed index (byte).
	/// </summary>
	private void returnFBShare(NetMessageModel message)
	{
		message.ReadByte();
		ActivityFaceBookShare share = ActivityFaceBookShare.instance;
		share.m_curShareNum = message.ReadInt();
		share.m_Itemslist.Clear();
		int count = message.ReadByte();
		for (int i = 0; i < count; i++)
		{
			ShareItmeInfo info = new ShareItmeInfo();
			info.needNum = message.ReadShort();
			info.prizeSID = message.ReadShort();
			share.m_Itemslist.Add(info);
		}
		share.m_getedList.Clear();
		count = message.ReadByte();
		for (int i = 0; i < count; i++)
		{
			share.m_getedList.Add(message.ReadByte());
		}
		isFBShareOpen = share.m_Itemslist.Count > 0;
		updateTags();
	}
	#endregion
}
