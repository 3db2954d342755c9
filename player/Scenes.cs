// The player's scene table: what each scene of the game holds, built as the Unity player would
// load it from the scene files. Each builder makes the scene's root objects with their
// components; the engine stand-in gives the fields left unset placeholder children. The game's
// data (Assets/Resources/Data/*.json) is imported as the bytes the game's loader reads.
using System.IO;
using UnityEngine;
using static SceneParts;

public static class Scenes
{
	/// <summary>The scene the player starts with.</summary>
	public const string First = "HotCheckScene";

	/// <summary>Registers every scene (the first is build index 0) and the data import.</summary>
	public static void Register()
	{
		EngineHost.RegisterImport(".json", ImportJson);
		EngineHost.RegisterScene("HotCheckScene", BuildHotCheck);
		EngineHost.RegisterScene("gameouter", BuildGameOuter);
		EngineHost.RegisterScene("LoadScene", () => Root<LoadScene>("LoadScene"));
		EngineHost.RegisterScene("sanguohome", BuildHome);
		EngineHost.RegisterScene("sanguofx", BuildBattle);
		EngineHost.RegisterScene("TitlesCartoonScene", BuildCartoon);
		EngineHost.RegisterAssetKind("Sound/", typeof(AudioClip));
		// The clips whose events the battle waits for: a fighter's attacks hit halfway, a run has its
		// steps, and the battle screen's closing clips tell when they are done (the next wave or cut
		// scene opens then).
		foreach (string attack in new[] { "battleattack01", "battleattack02", "battleattack03", "battleattack04", "battlecriticalattack01" })
		{
			EngineHost.RegisterClip(attack, 0.6f, new AnimationEvent { functionName = "skillHurt", time = 0.3f });
		}
		EngineHost.RegisterClip("run", 0.6f); // one stride: the step sounds Character adds to it come at 0.17 and 0.5 s
		foreach (string close in new[] { "closeStage", "bossCloseStage", "closeCutScene" })
		{
			EngineHost.RegisterClip(close, 0.5f, new AnimationEvent { functionName = "closeFinished", time = 0.5f });
		}
		// Battle references set while fighting, empty in the scene and prefabs.
		EngineHost.LeaveEmpty(typeof(BattleCardSlot), "c", "s");
		EngineHost.LeaveEmpty(typeof(Skill), "provider");
		EngineHost.LeaveEmpty(typeof(Character), "currentSkill", "ai", "stateMachine", "animationCallback", "targetOfFirstHitOfSmallSkill");
		EngineHost.LeaveEmpty(typeof(BattleCard), "slot", "hero", "skill");
		EngineHost.LeaveEmpty(typeof(BattleStateMachine), "character");
		EngineHost.LeaveEmpty(typeof(AI), "character");
		EngineHost.LeaveEmpty(typeof(AnimationCallbackOnCharacter), "character");
		EngineHost.LeaveEmpty(typeof(CharacterDataModel), "character");
		// Every item box is the item box prefab: its captain and in-team labels sit on their badges,
		// which ItemBox shows only where they apply (Find makes the label on the placeholder badge).
		EngineHost.RegisterComponent(typeof(ItemBox), c =>
		{
			ItemBox box = (ItemBox)c;
			box.duizhangSprite.transform.Find("DuizhangLabel");
			box.shangzhengLabel.transform.parent = box.shangzhengSprite.transform;
		});

		// A fighter: voice, skill and hurt sounds are its first three AudioSources.
		EngineHost.RegisterPrefab("3D/Character/BattlePrefab/characterPrefab", prefab =>
		{
			for (int i = 0; i < 3; i++) prefab.AddComponent<AudioSource>();
			// Its timers and bubble report to the fighter of the same prefab.
			Character fighter = prefab.AddComponent<Character>();
			foreach (string timer in new[] { "hurtTimer", "floatPauseTimer", "skillPrepareTimer" })
			{
				GameObject t = new GameObject(timer);
				t.transform.parent = prefab.transform;
				t.AddComponent<HurtTimer>().character = fighter;
			}
			GameObject bubble = new GameObject("bubble");
			bubble.transform.parent = prefab.transform;
			fighter.emotion = bubble.AddComponent<BattleEmoiconBubble>();
			fighter.emotion.character = fighter;
		});
	}

	/// <summary>Points every address the client names at one HTTP server (the stand-in's BaseUrl).</summary>
	public static void PointAt(string baseUrl)
	{
		ResUpdateManager.serverURL = baseUrl;
		DataFileDownloader.cdnURL = baseUrl;
		DataFileDownloader.cdnLowURL = baseUrl + "low/";
		ASyncDownloadUITexture.imageURL = baseUrl + "Resources/xuanchuanhua.png";
	}

	/// <summary>Data/NAME.json becomes the serialized template table; other JSON stays text.</summary>
	static byte[] ImportJson(string path)
	{
		if (Path.GetFileName(Path.GetDirectoryName(path)) == "Data")
		{
			byte[] bytes = GameServer.DataPack.Convert(path);
			if (bytes != null) return bytes;
		}
		return File.ReadAllBytes(path);
	}

	/// <summary>A button under the parent that calls the method on target when tapped.</summary>
	static void Button(MonoBehaviour target, string name, string method)
	{
		Child<UIButton>(target, name).onClick.Add(new EventDelegate(target, method));
	}

	/// <summary>A win-panel button: a sprite whose trigger calls the method on target.</summary>
	static GameObject WinButton(BattleWinPanel panel, string name, MonoBehaviour target, string method)
	{
		UIEventTrigger trigger = Child<UIEventTrigger>(panel, name);
		trigger.gameObject.AddComponent<UISprite>();
		trigger.onClick.Add(new EventDelegate(target, method));
		return trigger.gameObject;
	}

	/// <summary>The update screen, and the object the SDKs answer to (kept for the whole run).</summary>
	static void BuildHotCheck()
	{
		ResUpdateManager update = Root<ResUpdateManager>("ResUpdateManager");
		update.dataUpdateWidget = Child<DataUpdateWidget>(update, "dataUpdateWidget");
		update.dataUpdateWidget.gameObject.SetActive(false); // shown by initWidget
		GameObject sdk = new GameObject(EngineHost.SdkCallbackObject);
		sdk.AddComponent<TorteLioAndroidCallBack>();
		sdk.AddComponent<BlyCallBack>();
		Object.DontDestroyOnLoad(sdk);
	}

	/// <summary>The login screen with its buttons, the welcome notice and the role-name box.</summary>
	static void BuildGameOuter()
	{
		LoginPanel login = Root<LoginPanel>("LoginPanel");
		login.popupLayer = Child<PopupLayer>(login, "popupLayer").gameObject;
		Button(login, "loginButton", "OnLoginClicked");
		Button(login, "changeButton", "OnChangeClicked");
		Button(login, "newUserButton", "OnNewUserClicked");
		login.guideLabel = Child<UILabel>(login, "guideLabel");
		login.guideLabel.gameObject.AddComponent<UIButton>().onClick.Add(new EventDelegate(login, "OnGuideClicked"));
		Root<ObjWelcome>("ObjWelcome");
		Root<CreatePlayerNamePrefab>("CreatePlayerNamePrefab");
	}

	/// <summary>The main city with its settings (and their button), its sounds, and the panels its
	/// entry reaches (online reward, quest marks, guide).</summary>
	static void BuildHome()
	{
		SanguoHome home = Root<SanguoHome>("SanguoHome");
		// One message box: the object and its PopupLayer (the one PopupLayer.instance answers too).
		home.popupLayerCode = Child<PopupLayer>(home, "popupLayerCode");
		home.popupLayer = home.popupLayerCode.gameObject;
		SystemSetPanel settings = Root<SystemSetPanel>("SystemSetPanel");
		Child<UIButton>(home, "settingButton").onClick.Add(new EventDelegate(settings, "initWidget"));
		AudioSourcePrefab sounds = Root<AudioSourcePrefab>("AudioSourcePrefab");
		sounds.audio = new AudioSource[System.Enum.GetValues(typeof(AudioSourcePrefab.AudioSourceIndex)).Length];
		for (int i = 0; i < sounds.audio.Length; i++) sounds.audio[i] = Child<AudioSource>(sounds, ((AudioSourcePrefab.AudioSourceIndex)i).ToString());
		Root<OnLinePanel>("OnLinePanel");
		Root<NPCTaskState>("NPCTaskState");
		GuideViewPanel guide = Root<GuideViewPanel>("GuideViewPanel");
		guide.guideButton = Child<UIButton>(guide, "guideButton");
		guide.guideButton.onClick.Add(new EventDelegate(guide, "OnGuideClicked"));
		TapToTalk(guide.talkPanel = Child<TalkPanel>(guide, "talkPanel"));
		TrialScenes.AddToHome(home);
		CityScenes.AddToHome(home);
		HeroScenes.AddToHome(home);
		ItemScenes.AddToHome(home);
		EventScenes.AddToHome(home);
		SocialScenes.AddToHome(home);
	}

	/// <summary>The opening slideshow: three pictures; a tap on the panel goes on.</summary>
	static void BuildCartoon()
	{
		TitlesCartoonPanel panel = Root<TitlesCartoonPanel>("TitlesCartoonPanel");
		panel.ptTexture = new UITexture[3];
		for (int i = 0; i < panel.ptTexture.Length; i++) panel.ptTexture[i] = Child<UITexture>(panel, "picture" + (i + 1));
		panel.gameObject.AddComponent<UIButton>().onClick.Add(new EventDelegate(panel, "OnBackClicked"));
	}

	/// <summary>The battle field with its interface, and the role-name box of the demo battle.</summary>
	static void BuildBattle()
	{
		Root<BattleLogManager>("BattleLogManager"); // first: its Start sets the instance the fighters log to
		Field field = Root<Field>("Field");
		// The scene's settings: jump height and times, the push-back friction, AI on both sides.
		field.floatHeight = 2f;
		field.floatUpTime = 0.4f;
		field.floatDownTime = 0.3f;
		field.friction = 20f;
		field.playerWithAI = true;
		field.monsterWithAI = true;
		field.fubenceshiSID = 1; // without a signed-in player the scene plays the demo battle
		field.mycamera = Child<MyCamera>(field, "mycamera");
		field.mycamera.gameObject.AddComponent<Camera>().tag = "MainCamera";
		field.uiRoot = Root<BattleUIRoot>("BattleUIRoot");
		// The screen whose open and close clips pass from wave to wave.
		field.uiRoot.screen = Child<BattleScreen>(field.uiRoot, "screen").gameObject;
		// The avatar flash of a big skill: hidden (nothing in the battle shows it).
		field.uiRoot.uiTouxiang = Child<BattleTouxiang>(field.uiRoot, "uiTouxiang");
		field.uiRoot.uiTouxiang.gameObject.SetActive(false);
		// The gold picked up in the battle: its label holds the running total, 0 at the start.
		field.uiRoot.goldLabel = Child<UILabel>(field.uiRoot, "goldLabel");
		field.uiRoot.goldLabel.text = "0";
		// The cut scenes' skip button: shown while one plays, a tap fast-forwards it. It sits on the
		// letterbox, which goes when the cut scene has played out.
		field.uiRoot.mengcengXia = Child<UISprite>(field.uiRoot, "mengcengXia");
		field.uiRoot.ffButton = SceneParts.Button(field.uiRoot.mengcengXia, "ffButton", field.uiRoot, "fastforwardCutScene");
		field.uiRoot.ffLabel = SceneParts.Child<UILabel>(field.uiRoot.ffButton.transform, "ffLabel");
		field.uiRoot.ffButton.SetActive(false);
		// The pause menu: resume, give up (a loss), and the win button it shows with the guide off.
		Child<UIButton>(field.uiRoot, "pauseButton").onClick.Add(new EventDelegate(field, "pauseInMenuClicked"));
		field.pausePanel = Child<BattlePausePanel>(field.uiRoot, "pausePanel");
		Child<UIButton>(field.pausePanel, "resumeButton").onClick.Add(new EventDelegate(field, "resumeInMenuClicked"));
		Child<UIButton>(field.pausePanel, "exitButton").onClick.Add(new EventDelegate(field, "loseInMenuClicked"));
		UIButton win = Child<UIButton>(field.pausePanel, "winObj");
		win.onClick.Add(new EventDelegate(field, "winInMenuClicked"));
		field.pausePanel.winObj = win.gameObject;
		field.pausePanel.gameObject.SetActive(false);
		// The lost-battle panel: retry, back to the city, and its six suggestions (recruit, enhance,
		// star-up, awaken, elite stages, skills).
		BattleLosePanel lose = Child<BattleLosePanel>(field.uiRoot, "losePanel");
		field.uiRoot.losePanel = lose;
		lose.retry = Child<UIButton>(lose, "retryButton").gameObject;
		lose.retry.GetComponent<UIButton>().onClick.Add(new EventDelegate(field.uiRoot, "retry"));
		Child<UIButton>(lose, "backButton").onClick.Add(new EventDelegate(field.uiRoot, "backToHomeLose"));
		lose.backFuncButtonList = new System.Collections.Generic.List<GameObject>();
		foreach (string jump in new[] { "Jiuguan", "Qianghua", "Shengxing", "Juexing", "Jingying", "Jineng" })
		{
			UIButton b = Child<UIButton>(lose, jump + "Button");
			b.onClick.Add(new EventDelegate(lose, jump + "Clicked"));
			lose.backFuncButtonList.Add(b.gameObject);
		}
		// (its own Awake hides it, as every SanguoPanel)
		// The won-battle panel: retry, next stage (its trigger is swapped for a notice while the next
		// stage is shut) and back to the city.
		BattleWinPanel winPanel = Child<BattleWinPanel>(field.uiRoot, "winPanel");
		field.uiRoot.winPanel = winPanel;
		winPanel.retryButton = WinButton(winPanel, "retryButton", field.uiRoot, "retry");
		winPanel.nextButton = WinButton(winPanel, "nextButton", field.uiRoot, "next");
		winPanel.backButton = WinButton(winPanel, "backButton", field.uiRoot, "backToHomeWin");
		winPanel.dropItems = ItemBoxes(winPanel, "dropItem", 4); // the items won
		winPanel.teamMembers = Children<BattleWinHero>(winPanel, "teamMember", 4); // the team's heroes and their exp bars
		foreach (BattleWinHero hero in winPanel.teamMembers) hero.itembox = ItemBoxes(hero, "itembox", 1)[0];
		// The star conditions met: a tap on them goes on to the rewards.
		winPanel.starConditionRoot = SceneParts.Button(winPanel, "starConditionRoot", winPanel, "starConditionClicked");
		// The card conveyor with a fixed slot per hero of a full team, and the battle's helpers.
		BattleCardManager cards = Child<BattleCardManager>(field.uiRoot, "cards");
		cards.slotList = new System.Collections.Generic.List<BattleCardSlot>();
		for (int i = 0; i < 5; i++) cards.slotList.Add(Child<BattleCardSlot>(cards, "slot" + i));
		Child<BattleCardGenerator>(field.uiRoot, "cardGenerator");
		Child<BattleEnergyManager>(field.uiRoot, "energy");
		Child<BattleUIHand>(field.uiRoot, "hand");
		Child<BloodLabelManage>(field.uiRoot, "bloodLabels");
		// A card (a prefab the conveyor copies): pressed and released, a tap plays it.
		EngineHost.RegisterPrefab("BattlePrefabs/battleCard", prefab =>
		{
			BattleCard card = prefab.AddComponent<BattleCard>();
			UIEventTrigger trigger = prefab.AddComponent<UIEventTrigger>();
			trigger.onPress.Add(new EventDelegate(card, "onPress"));
			trigger.onRelease.Add(new EventDelegate(card, "onRelease"));
		});
		cards.battleCardPrefab = Resources.Load<GameObject>("BattlePrefabs/battleCard");
		cards.poolMaxCardCount = 4; // cards waiting on the conveyor
		// The battle guide's pointer at the card to play, a hand that slides or taps.
		cards.indicator = Child(cards, "indicator");
		cards.indicator.SetActive(false); // shown by the guide only
		Child<Animation>(cards.indicator.transform, "hand");
		TrialScenes.AddMaze(field.uiRoot); // with the talk box of the maze's events and of the battle guide (BattleTutorial)
		Root<CreatePlayerNamePrefab>("CreatePlayerNamePrefab");
	}
}
