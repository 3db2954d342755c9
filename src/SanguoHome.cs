using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Controller of the main city (scene sanguohome). It owns the city camera and its rooms
/// (SanguoHomeChamber: the centre with its left, right, top and bottom neighbours), the main
/// character, the scene's message box and the HUD widgets, and it is the entry point the panels
/// call to enter and leave the city's functions. Start opens the HUD; once every entering panel
/// has settled, SanguoPanel calls back here (setCoerceUpdateUI, setFirstEnterGame and the
/// homeEnter* methods) to run the guide or the entry follow-ups.
/// </summary>
public class SanguoHome : MonoBehaviour
{
	public static SanguoHome instance = null;

	/// <summary>
	/// What to reopen when the city is entered again (the stage map after a stage battle).
	/// </summary>
	public static Callback homeUICallBack = null;

	/// <summary>
	/// Texts waiting for the drop-down notice; Update shows them when no notice is running.
	/// </summary>
	public static List<string> xialaList = new List<string>();
	public static bool isxialaShowing = false;

	/// <summary>
	/// Texts waiting for the marquee (server notices); Update scrolls them when no marquee is
	/// running.
	/// </summary>
	public static List<string> marqueeList = new List<string>();

	/// <summary>
	/// Set by the lose screen together with the battle type BT_战斗失败; the city then opens
	/// that function once.
	/// </summary>
	public static BattleLoseReturnType battleLoseReturnType;

	public static bool isRenwuChengjiuDia = false;

	/// <summary>
	/// 1000 means: the shop was opened from the enchant page, so closing it returns to the
	/// blacksmith's enchant page. -1 means nothing to return to.
	/// </summary>
	public static int gotoTagValue = -1;

	public static GameObject ObjCenterRightWidget;

	/// <summary>
	/// Set when a world boss battle starts; returning to the city reopens the boss screen.
	/// </summary>
	public static bool IsBackToBossBattleUI = false;

	public Camera thisCamera;
	public Camera UI_camera;
	public HomeCharacter mainCharacter;

	public GameObject popupLayer;
	[HideInInspector]
	public PopupLayer popupLayerCode;

	public TopLeftWidget topLeftWidget;
	public TopMiddleWidget topMiddleWidget;
	public TopRightWidget topRightWidget;
	public CenterLeftWidget centerLeftWidget;
	public CenterRightWidget centerRightWidget;
	public TaskWidget taskWidget;
	public HomeLineWidget homeLineWidget;
	public TipsWidget tipsWidget;
	public TopTouchPanel touchPanel;
	public SanguoDownWidget downWidget;
	public FenjiePanel fenjiePanel;
	public GameActivityZhishiJS gameActivityZhishiJS;

	public SanguoHomeChamber centerChamber;
	[HideInInspector]
	public SanguoHomeChamber currentTarget;
	/// <summary>
	/// The shop room's entrance (tavern and shop keepers); entering the room shows it.
	/// </summary>
	public TavrenAndShopLayer tavrenAndShopLayer;
	public GameObject cameraPivotItemShop;
	public GameObject cameraPivotHeroShop;
	public HomeNpc npcMachao;
	public HomeNpc npcLaobanniang;

	public GameObject SpriteSetDia;
	public GameObject PlayerButtonSpriteDia;
	public GameObject zhaomuTishiSprite;
	public GameObject RenwuChengjiuSpriteDia;
	public GameObject BtnOnLineReward;
	public GameObject maxTopTouch;
	public GameObject fullScreenMask;

	/// <summary>
	/// The world boss screen leaves its fight button and cooldown label here; Update counts the
	/// cooldown down on them while that screen is away.
	/// </summary>
	[HideInInspector]
	public UISprite btnBossFight;
	[HideInInspector]
	public UILabel labelTiemRest;
	private float bossCdAcc = 0;

	[HideInInspector]
	public bool isCameraMove = false;
	[HideInInspector]
	public bool isMarqueeShowing = false;
	[HideInInspector]
	public string currentJumpActivity = string.Empty;

	private bool isFirstEnter = true;
	private Callback<bool> shopCall;
	private Vector3 pressPos;
	private bool isPressing = false;

	/// <summary>
	/// Pixels a press must travel before its release counts as a swipe to the next room.
	/// </summary>
	private const float SLIDE_DISTANCE = 100f;

	/// <summary>
	/// A character or shopkeeper of the city that plays its greeting when its shop opens.
	/// </summary>
	public class HomeNpc : MonoBehaviour
	{
		public string animName = "idle02";

		public void play()
		{
			Animation anim = GetComponentInChildren<Animation>();
			if (anim != null && anim[animName] != null)
			{
				anim.Play(animName);
			}
		}
	}

	void Awake()
	{
		instance = this;
		popupLayerCode = popupLayer.GetComponent<PopupLayer>();
		// The pools of item boxes and hero cards the city's lists take their cells from.
		CacheManage.getInstance.initAllCache(gameObject);
	}

	void OnDestroy()
	{
		// instance stays: a destroyed city compares equal to null, and what is destroyed with it may
		// still set its fields (UImarquee.OnDestroy).
		if (SanguoPlayer.instance != null)
		{
			SanguoPlayer.instance.stateCallbackList.Remove(refreshFunctionHint);
		}
	}

	/// <summary>
	/// The red-dot hints of the city follow the player's state (a new mail or friend request, the
	/// bag's hint lists worked out again).
	/// </summary>
	private void refreshFunctionHint()
	{
		FunctionHintComn.getInstance.setIsUpdateData();
		FunctionHintComn.getInstance.initBagData();
		FunctionHintComn.getInstance.updateUI();
	}

	void Start()
	{
		setHomeFullScreen(true);
		// Pushing the city clears the screen history of the last visit.
		WQPUIManage.Instance.PushUIID(WQPUIID.UIIDZhucheng);
		ObjCenterRightWidget = centerRightWidget.gameObject;

		currentTarget = centerChamber;
		currentTarget.moveCameraFromChamberToThis(false);
		mainCharacter.setCharacter(SanguoPlayer.instance.getHero(SanguoPlayer.instance.duizhangId), false, true);

		UIEventListener.Get(touchPanel.gameObject).onPress = onTouchPress;
		bindButton("gameActivity", OnGameActivityClicked);
		bindButton("main_HeroBag", OnHeroBagClicked);
		bindButton("main_bag", OnBagClicked);
		bindButton("main_stage_open", OnStageOpenClicked);

		// The HUD slides in; the task list finishes its entry when its reply arrives.
		topLeftWidget.initWidget();
		topMiddleWidget.initWidget();
		topRightWidget.initWidget();
		centerLeftWidget.initWidget();
		centerRightWidget.initWidget();
		downWidget.onEnter(true);
		touchPanel.onEnter(true);
		taskWidget.initWidget();
		homeLineWidget.initWidget();
		BtnFunManager.getInstance().ReSortOpenBtn(-1);
		SanguoPlayer.instance.stateCallbackList.Add(refreshFunctionHint);
		refreshFunctionHint();
		InvokeRepeating("heartbeat", 0f, 10f);
	}

	/// <summary>
	/// The team-strength heartbeat (212) on entering the city and every 10 s there; it goes out once login enabled it.
	/// </summary>
	private void heartbeat()
	{
		new HeartbeatFPort().heartbeat();
	}

	private void bindButton(string name, UIEventListener.VoidDelegate call)
	{
		GameObject obj = SanguoPlayer.getObjByName(gameObject, name);
		if (obj != null)
		{
			UIEventListener.Get(obj).onClick = call;
		}
	}

	void Update()
	{
		if (xialaList.Count > 0 && !isxialaShowing)
		{
			string[] list = xialaList.ToArray();
			xialaList.Clear();
			UIDialogManager.getInstance().ShowXialaUI(list, UI_camera.transform);
		}
		if (marqueeList.Count > 0 && !isMarqueeShowing)
		{
			string[] list = marqueeList.ToArray();
			marqueeList.Clear();
			isMarqueeShowing = true;
			UIDialogManager.getInstance().ShowMarqueeUI(list, UI_camera.transform);
		}
		RenwuChengjiuSpriteDia.SetActive(isRenwuChengjiuDia);
		updateBossCdTime();
	}

	/// <summary>
	/// One step per second; at zero the label hides and the fight button lights up (same
	/// "m:s" text as the boss screen writes).
	/// </summary>
	private void updateBossCdTime()
	{
		if (labelTiemRest == null || UIBossBattlePanel.cdTime <= 0)
		{
			bossCdAcc = 0;
			return;
		}
		bossCdAcc += Time.deltaTime;
		if (bossCdAcc < 1f)
		{
			return;
		}
		bossCdAcc -= 1f;
		UIBossBattlePanel.cdTime--;
		if (UIBossBattlePanel.cdTime <= 0)
		{
			UIBossBattlePanel.cdTime = 0;
			labelTiemRest.gameObject.SetActive(false);
			if (btnBossFight != null)
			{
				btnBossFight.spriteName = "anjian1";
			}
		}
		else
		{
			System.TimeSpan ts = new System.TimeSpan(0, 0, UIBossBattlePanel.cdTime);
			labelTiemRest.text = ts.Minutes + ":" + ts.Seconds;
		}
	}

	#region 进入主城
	/// <summary>
	/// True once the entry of this visit has run, so later settled batches only give the city back.
	/// </summary>
	public bool setFirstEnterGame()
	{
		if (isFirstEnter)
		{
			isFirstEnter = false;
			return false;
		}
		return true;
	}

	public void setCoerceUpdateUI()
	{
		RefreshEconomicShow();
		forceRefreshAllPowerLalbes();
	}

	/// <summary>
	/// A guide is running: the city is given back to it and nothing else is reopened.
	/// </summary>
	public void homeEnterWithGuide()
	{
		SanguoPlayer.instance.isFirstEnterGame = false;
		setHomeFullScreen(false);
	}

	/// <summary>
	/// No guide: what the last scene asked for is reopened (the boss screen, the lose screen's
	/// choice, or homeUICallBack).
	/// </summary>
	public void homeEnterWithoutGuide()
	{
		SanguoPlayer.instance.isFirstEnterGame = false;
		setHomeFullScreen(false);
		if (IsBackToBossBattleUI)
		{
			IsBackToBossBattleUI = false;
			GameActivityPanel.instance.getBossBattleInfo();
		}
		else if (Field.battleInfo != null && Field.battleInfo.battleType == BattleInfo.BattleType.BT_战斗失败)
		{
			Field.battleInfo = null;
			gotoLoseReturn(battleLoseReturnType);
		}
		else if (homeUICallBack != null)
		{
			Callback call = homeUICallBack;
			homeUICallBack = null;
			call();
		}
	}

	private void gotoLoseReturn(BattleLoseReturnType type)
	{
		if (type == BattleLoseReturnType.BLRT_英雄招募)
		{
			shortcut(gameObject, "shortcutSlideShop/checkNPC_pub");
		}
		else if (type == BattleLoseReturnType.BLRT_精英关卡)
		{
			onStageClicked();
		}
		else
		{
			if (type == BattleLoseReturnType.BLRT_英雄技能)
			{
				HeroFunctionWidget.autoClickFunType = HeroFunctionWidget.HeroFuncType.HFT_UpSkill;
			}
			else if (type == BattleLoseReturnType.BLRT_英雄觉醒)
			{
				HeroFunctionWidget.autoClickFunType = HeroFunctionWidget.HeroFuncType.HFT_UpWake;
			}
			shortcut(gameObject, "main_HeroBag");
		}
	}

	/// <summary>
	/// While true, a mask over the whole city swallows taps (the HUD is still sliding in).
	/// </summary>
	public void setHomeFullScreen(bool b)
	{
		fullScreenMask.SetActive(b);
	}
	#endregion

	#region 刷新
	public void forceRefreshAllPowerLalbes()
	{
		RefreshPower[] powers = GetComponentsInChildren<RefreshPower>();
		for (int i = 0; i < powers.Length; i++)
		{
			powers[i].updatePower(true);
		}
	}

	public void RefreshEconomicShow()
	{
		SanguoPlayer.instance.forceExecuteStateCallbackList();
	}

	public void RefreshTopSpBtn()
	{
		topLeftWidget.updateActivity();
	}

	public void SetPlayerButtonSpriteDia(bool b)
	{
		PlayerButtonSpriteDia.SetActive(b);
	}

	public void showTipsForItem(SanguoItem item, Vector3 pos)
	{
		tipsWidget.show(item, new Vector2(pos.x, pos.y));
	}

	public void hideTips()
	{
		tipsWidget.hide();
	}
	#endregion

	#region 镜头与房间
	/// <summary>
	/// Walks a path of object names under root and taps each in turn; a "shortcutSlide" part
	/// first moves the camera to that room (Center, Shop above the centre, Smith right of it).
	/// </summary>
	public static void shortcut(GameObject root, string url)
	{
		string[] names = url.Split(new char[] { '/' });
		for (int i = 0; i < names.Length; i++)
		{
			if (names[i].StartsWith("shortcutSlide"))
			{
				instance.slideToRoom(names[i].Substring("shortcutSlide".Length));
				continue;
			}
			GameObject obj = SanguoPlayer.getObjByName(root, names[i]);
			if (obj == null)
			{
				Debug.LogError("shortcut : " + names[i] + " not found in " + url);
				return;
			}
			obj.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
		}
	}

	private void slideToRoom(string room)
	{
		if (room == "Center")
		{
			moveToChamber(centerChamber, false);
		}
		else if (room == "Shop")
		{
			moveToChamber(centerChamber.top, false);
		}
		else if (room == "Smith")
		{
			moveToChamber(centerChamber.right, false);
		}
		else
		{
			Debug.LogError("shortcut : unknown room " + room);
		}
	}

	public void shortcutToCenter()
	{
		moveToChamber(centerChamber, false);
	}

	/// <summary>
	/// The screen id follows the room: formation on the left, tavern below, blacksmith on the
	/// right, the city in the centre.
	/// </summary>
	private void moveToChamber(SanguoHomeChamber target, bool animated)
	{
		if (target == null)
		{
			return;
		}
		currentTarget = target;
		isCameraMove = true;
		if (shopCall != null)
		{
			shopCall(false);
		}
		if (target == centerChamber)
		{
			WQPUIManage.Instance.PushUIID(WQPUIID.UIIDZhucheng);
		}
		else if (target == centerChamber.left)
		{
			WQPUIManage.Instance.PushUIID(WQPUIID.UIIDZhenrong);
		}
		else if (target == centerChamber.down)
		{
			WQPUIManage.Instance.PushUIID(WQPUIID.UIIDJiuguan);
		}
		else if (target == centerChamber.right)
		{
			WQPUIManage.Instance.PushUIID(WQPUIID.UIIDTiejiangpu);
		}
		// The shop room's keepers answer while the camera is there.
		if (target == centerChamber.top)
		{
			tavrenAndShopLayer.onEnter(false);
		}
		else if (tavrenAndShopLayer.gameObject.activeSelf)
		{
			tavrenAndShopLayer.onExit(false);
		}
		target.moveCameraFromChamberToThis(animated);
	}

	public void cameraMoveFinished()
	{
		isCameraMove = false;
		maxTopTouch.SetActive(false);
		if (shopCall != null)
		{
			shopCall(true);
		}
	}

	public void setShopCall(Callback<bool> call)
	{
		shopCall = call;
	}

	void onTouchPress(GameObject obj, bool pressed)
	{
		if (pressed)
		{
			onPress();
		}
		else
		{
			onRelease();
		}
	}

	public void onPress()
	{
		isPressing = true;
		pressPos = Input.mousePosition;
	}

	/// <summary>
	/// A long enough swipe moves to the neighbouring room against its direction (swiping left
	/// shows the room on the right); a running guide may refuse it.
	/// </summary>
	public void onRelease()
	{
		if (!isPressing)
		{
			return;
		}
		isPressing = false;
		Vector3 delta = Input.mousePosition - pressPos;
		if (Mathf.Abs(delta.x) < SLIDE_DISTANCE && Mathf.Abs(delta.y) < SLIDE_DISTANCE)
		{
			return;
		}
		SlideDirectionType type;
		SanguoHomeChamber target;
		if (Mathf.Abs(delta.x) >= Mathf.Abs(delta.y))
		{
			type = delta.x < 0 ? SlideDirectionType.SDT_Left : SlideDirectionType.SDT_Right;
			target = delta.x < 0 ? currentTarget.right : currentTarget.left;
		}
		else
		{
			type = delta.y > 0 ? SlideDirectionType.SDT_Up : SlideDirectionType.SDT_Down;
			target = delta.y > 0 ? currentTarget.down : currentTarget.top;
		}
		if (target == null || (GuideViewPanel.instance != null && !GuideViewPanel.instance.isSlideDirection(type)))
		{
			return;
		}
		maxTopTouch.SetActive(true);
		moveToChamber(target, true);
	}

	/// <summary>
	/// Entering a shop or the blacksmith hides the city HUD except the currencies.
	/// </summary>
	public void setEnterNPCSceneStage(bool b)
	{
		if (b)
		{
			topLeftWidget.onExit(false);
			centerLeftWidget.onExit(false);
			centerRightWidget.onExit(false);
			downWidget.onExit(false);
		}
		else
		{
			topLeftWidget.onEnter(true);
			centerLeftWidget.onEnter(true);
			centerRightWidget.onEnter(true);
			downWidget.onEnter(true);
		}
	}
	#endregion

	#region 主城按钮
	void OnGameActivityClicked(GameObject obj)
	{
		touchPanel.onExit(false);
		GameActivityPanel.instance.initWidget();
	}

	void OnHeroBagClicked(GameObject obj)
	{
		touchPanel.onExit(false);
		RENRELIOHeroBagPanel.instance.initWidget(backFromPanel);
	}

	/// <summary>
	/// The campaign button opens the chapter list; a chapter opens its stage map.
	/// </summary>
	/// <summary>
	/// The item bag: its main mode (equipment first); closing it (its back button, or a jump to
	/// the blacksmith or to an item's source) puts it and its detail away and gives the city back.
	/// </summary>
	void OnBagClicked(GameObject obj)
	{
		touchPanel.onExit(false);
		RENRELIOBagPanel.instance.initWidget(RENRELIOBagPanel.RENRELIOBagOpenType.WQPBOT_Main, -1, backFromBag);
		RENRELIOBagPanel.instance.onEnter(false);
	}

	private void backFromBag()
	{
		RENRELIOBagPanel.instance.onExit(false);
		RENRELIOBagDetailsPanel.instance.OnBackClicked();
		backFromPanel();
	}

	void OnStageOpenClicked(GameObject obj)
	{
		WorldPanel.instance.initWidget();
	}

	private void backFromPanel()
	{
		touchPanel.onEnter(false, false);
	}

	/// <summary>
	/// Opens the stage map of WorldPanel.showWorldSid.
	/// </summary>
	public void onStageClicked()
	{
		SanguoStageSelect.instance.initWidget();
		SanguoStageSelect.instance.updateStageUI(WorldPanel.showWorldSid);
	}

	public void callStageClicked()
	{
		shortcutToCenter();
		onStageClicked();
	}

	/// <summary>
	/// The friends button: the friend list, requests and stamina gifts are fetched first, since
	/// the friends screen opens on the page their count chooses.
	/// </summary>
	public void OnFriendClicked()
	{
		SanguoNetFriend netFriend = new SanguoNetFriend();
		netFriend.getFriendInit(returnFriendInit);
	}

	private void returnFriendInit(NetMessageModel message)
	{
		SanguoPlayer.instance.setFriendState(message);
		FriendSystemPanel.instance.initWidget();
	}

	public void OnRechargeClicked()
	{
		UIDialogManager.getInstance().ShowChongZhiPanel(false, false);
	}

	/// <summary>
	/// Opens the activity panel; a set currentJumpActivity names the page tab to tap in it.
	/// </summary>
	public void HuoDongClick()
	{
		RunActivityPanel.instance.initWidget();
		if (currentJumpActivity != string.Empty)
		{
			string page = currentJumpActivity;
			currentJumpActivity = string.Empty;
			shortcut(RunActivityPanel.instance.gameObject, page);
		}
	}

	/// <summary>
	/// Opens the daily missions and achievements: the daily list, then the achievement list, then
	/// the panel.
	/// </summary>
	public void OnRenwuChengjiuClicked()
	{
		new SanguoNetTask().getDalyMissionList(returnDalyMissionList);
	}

	/// <summary>
	/// Reply: byte, byte count, per mission short sid, int progress, byte state (0 running, 1 done,
	/// 2 claimed); byte count, per activity chest taken its int threshold.
	/// </summary>
	private void returnDalyMissionList(NetMessageModel message)
	{
		message.ReadByte();
		RenwuChengjiuPanel.m_dalymissionList.Clear();
		int count = message.ReadByte();
		for (int i = 0; i < count; i++)
		{
			DalyMissionInfo info = new DalyMissionInfo();
			info.sid = message.ReadShort();
			info.num = message.ReadInt();
			info.statue = message.ReadByte();
			RenwuChengjiuPanel.m_dalymissionList.Add(info);
		}
		RenwuChengjiuPanel.instance.getedAcAwardList.Clear();
		count = message.ReadByte();
		for (int i = 0; i < count; i++)
		{
			RenwuChengjiuPanel.instance.getedAcAwardList.Add(message.ReadInt());
		}
		new SanguoNetAchievement().getAchievementList(returnAchievementList);
	}

	/// <summary>
	/// Reply: byte, short count, per achievement short sid, long progress, byte state.
	/// </summary>
	private void returnAchievementList(NetMessageModel message)
	{
		message.ReadByte();
		RenwuChengjiuPanel.m_achievementList.Clear();
		int count = message.ReadShort();
		for (int i = 0; i < count; i++)
		{
			AchieveMentInfo info = new AchieveMentInfo();
			info.sid = message.ReadShort();
			info.num = message.ReadLong();
			info.statue = message.ReadByte();
			RenwuChengjiuPanel.m_achievementList.Add(info);
		}
		RenwuChengjiuPanel.instance.initWidget();
	}

	public void onExitGameSet()
	{
		touchPanel.onEnter(false, false);
	}

	/// <summary>
	/// Returning from the shop to the enchant page when the shop was opened from there.
	/// </summary>
	public bool isGotoTagScene()
	{
		if (gotoTagValue == 1000)
		{
			gotoTagValue = -1;
			shortcut(gameObject, "shortcutSlideSmith/checkNPC_FumoButton");
			return true;
		}
		return false;
	}
	#endregion

	#region 英雄
	/// <summary>
	/// The formation room's hero (or an empty slot, -1) is opened in the equipment panel; the city
	/// shows that hero.
	/// </summary>
	public void onEnterBagHero(long heroId)
	{
		touchPanel.onExit(false);
		setEnterNPCSceneStage(true);
		if (heroId != -1)
		{
			mainCharacter.setCharacter(SanguoPlayer.instance.getHero(heroId), false, true);
		}
		// The slot's panel and, beside it, the heroes that can take the slot.
		SanguoEquipPanel.instance.onEnter(true);
		RENRELIOBagPanel.instance.initWidget(RENRELIOBagPanel.RENRELIOBagOpenType.WQPBOT_Formation);
	}

	public void onExitBagHero()
	{
		SanguoEquipPanel.instance.onExit(false);
		setEnterNPCSceneStage(false);
		touchPanel.onEnter(false, false);
		mainCharacter.setCharacter(SanguoPlayer.instance.getHero(SanguoPlayer.instance.duizhangId), false, true);
	}

	public void onEnterHeroDetail()
	{
		SanguoEquipPanel.instance.onExit(false);
	}

	public void onExitHeroDetail()
	{
		SanguoEquipPanel.instance.onEnter(false);
	}

	/// <summary>
	/// A hero picked in the bag opens its functions; leaving them returns to the bag.
	/// </summary>
	public void onEnterBagHeroDetail(long heroId)
	{
		RENRELIOBagPanel.instance.onExit(false);
		HeroFunctionWidget.instance.initWidget(heroId, backToBag, HeroFunctionWidget.HeroFunctionEnterType.HFET_Bag);
	}

	private void backToBag()
	{
		RENRELIOBagPanel.instance.onEnter(false);
	}
	#endregion

	#region 游戏活动
	public void OnEnterGameActivityGoldEvtype()
	{
		GameActivityPanel.instance.onExit(false);
		GameActivityGoldEctype.instance.initWidget();
	}

	public void OnEnterGameActivityExpEvtype()
	{
		GameActivityPanel.instance.onExit(false);
		GameActivityExpEctype.instance.initWidget();
	}

	public void onEnterGameActivityLoot()
	{
		GameActivityPanel.instance.onExit(false);
		GameActivityLoot.instance.initWidget();
	}

	public void OnEnterGameActivityDrillEvtype()
	{
		GameActivityPanel.instance.onExit(false);
		GameActivityDrillEctype.instance.initWidget();
	}

	public void OnEnterGameActivityMaze()
	{
		GameActivityPanel.instance.onExit(false);
		MazePanel.instance.initWidget();
	}

	public void OnEnterGameActivityLinkEvtype()
	{
		GameActivityPanel.instance.onExit(false);
		GameActivityLink.instance.initWidget();
	}

	public void OnEnterGameActivityZhishiJSEvtype()
	{
		GameActivityPanel.instance.onExit(false);
		gameActivityZhishiJS.initWidget();
	}

	/// <summary>
	/// Leaving one of the activities goes back to the activity list.
	/// </summary>
	public void onExitGameActivityCom()
	{
		GameActivityPanel.instance.initWidget();
	}

	/// <summary>
	/// Leaving the activity list gives the city back; the list pushed its screen id itself.
	/// </summary>
	public void onExitGameActivity()
	{
		WQPUIManage.Instance.PopUIID();
		touchPanel.onEnter(false, false);
	}
	#endregion
}
