using System;
using System.Collections.Generic;
using System.Linq;
using GameServer;
using UnityEngine;
using Xunit;
using static SceneKit;

/// <summary>
/// Jobs 7-10 of JOBS.md (battle) through the player's scene table: the demo battle, its cut scene,
/// and the new account's opening (cartoon, demo battle, role naming).
/// </summary>
public class BattleJobTests : EngineTest, IDisposable
{
	static Server server { get { return SharedServer<BattleJobTests>.Value; } }

	public void Dispose()
	{
		NetConnectThreadManager.disconnect();
	}

	static bool NameBoxOpen()
	{
		return CreatePlayerNamePrefab.instance != null && CreatePlayerNamePrefab.instance.transform.localPosition.x == 0;
	}

	/// <summary>
	/// Job 7 (and the cut scene of job 9): the battle scene opened without a signed-in player plays
	/// the demo battle: its opening cut scene brings the heroes and the rebels on the field, they
	/// talk, Liu Bei casts his big skill, and at the end the role-name box opens.
	/// </summary>
	[Fact]
	public void Job7_DemoBattleWithoutLoginPlaysToTheRoleNaming()
	{
		// The device has the game data (downloaded at a first start); the game starts again with the
		// battle scene and no player signed in.
		Launch("job7-" + Guid.NewGuid().ToString("N").Substring(0, 8));
		string device = EngineHost.PersistentDataPath;
		NetConnectThreadManager.disconnect();
		EngineHost.Reset();
		FreshStatics.Restore();
		EngineHost.PersistentDataPath = device;
		Assert.Null(SanguoPlayer.instance);
		Scenes.Register();
		Application.LoadLevel("sanguofx");
		HashSet<string> lines = new HashSet<string>();
		for (int i = 0; i < 600 && !NameBoxOpen(); i++)
		{
			EngineHost.RunFrame(0.1f);
			foreach (string line in Host.Screen()) lines.Add(line);
		}
		Assert.True(NameBoxOpen(), "the demo battle did not end; exceptions: " + string.Join("\n", System.Linq.Enumerable.TakeLast(EngineHost.Exceptions.Select(e => e.ToString().Substring(0, Math.Min(700, e.ToString().Length))), 2)));
		Assert.Equal(BattleInfo.BattleType.BT_演示战斗, Field.battleInfo.battleType);
		Assert.Contains("Field/dialogPanel/dialogPrefab(Clone)/contentLabel: Brothers, we fight for the people!", lines);
		Assert.Contains("Field/dialogPanel/dialogPrefab(Clone)/contentLabel: Those were only their scouts. On to the camp!", lines);
		Assert.Empty(EngineHost.Exceptions);
	}

	/// <summary>
	/// Job 9 and the new-account path with the guide on (the default): after login a new account
	/// sees the opening cartoon, then the demo battle, names its role at the battle's end and
	/// reaches the main city.
	/// </summary>
	[Fact]
	public void Job9_NewAccountWithGuideOnSeesCartoonAndDemoBattleThenNamesItsRole()
	{
		string user = "job9-" + Guid.NewGuid().ToString("N").Substring(0, 8);
		Launch(user);
		Assert.True(GuideManage.isOpenGuide);
		Tap("LoginPanel/loginButton");

		// The cartoon shows its pictures one after another; a tap on the last goes on.
		Until(() => Application.loadedLevelName == "TitlesCartoonScene", 900);
		Until(() =>
		{
			if (Application.loadedLevelName == "TitlesCartoonScene" && Host.Find("TitlesCartoonPanel") != null) UICamera.Tap(Host.Find("TitlesCartoonPanel"));
			return Application.loadedLevelName == "sanguofx";
		}, 900);
		Assert.Equal(BattleInfo.BattleType.BT_演示战斗, Field.battleInfo.battleType);

		Until(NameBoxOpen, 2400);
		Assert.Null(server.Accounts[user].Role);
		Host.Find("CreatePlayerNamePrefab/nameInput").GetComponent<UIInput>().value = "Guan Yu";
		Tap("CreatePlayerNamePrefab/confirmButton");
		Until(() => Application.loadedLevelName == "sanguohome" && Label("SanguoHome/topLeftWidget/nameLabel") == "Guan Yu", 900);
		Assert.Equal("Guan Yu", server.Accounts[user].Role.Nickname);
	}

	/// <summary>
	/// Jobs 7 and 8 for a campaign stage: the team fights stage 2; giving up in the pause menu ends
	/// the battle as a loss (battleEnd 2011/1), the lose panel shows its title, retry and four
	/// suggestions, and its back button returns to the main city.
	/// </summary>
	[Fact]
	public void Job8_GivingUpAStageBattleShowsTheLosePanelAndGoesBackToTheCity()
	{
		string user = "job8-" + Guid.NewGuid().ToString("N").Substring(0, 8);
		PlayerState role = PlayerState.Create("Sun Quan", server.Data, null);
		role.Stages.Add(new StageState { Sid = 2, Played = false });
		server.Accounts[user] = new Account { User = user, Role = role };
		Launch(user);
		Tap("LoginPanel/loginButton");
		Until(() => Application.loadedLevelName == "sanguohome", 900);

		// What the stage screen does: ask for the battle, then open it.
		bool answered = false;
		new SanguoNetStage().getZhandou(false, 2, -1, SanguoPlayer.instance.morenIndex, m => answered = true);
		Until(() => answered, 300);
		Field.battleInfo = BattleInfo.createTUITU(null, -1, null, 2, 1, 0, SanguoPlayer.instance.morenIndex);
		LoadSceneData.loadSceneName = "sanguofx";
		LoadScene.setNoteTypeAndStageID(NoteType.Type_stage, 2);
		Application.LoadLevel("LoadScene");
		Until(() => Application.loadedLevelName == "sanguofx" && Field.instance != null && Field.instance.mes != null && Field.instance.mes.Count > 0, 600);
		Host.Wait(2);
		SanguoFormation team = (SanguoFormation)SanguoPlayer.instance.formatioList[SanguoPlayer.instance.morenIndex];
		foreach (long id in team.memList)
		{
			if (id > 0) Assert.Contains(Field.instance.mes, c => c.id == id);
		}

		Tap("BattleUIRoot/pauseButton");
		Tap("BattleUIRoot/pausePanel/exitButton");
		Until(() => Host.Find("BattleUIRoot/losePanel/backButton") != null, 300);
		Assert.Equal("Defeat", Label("BattleUIRoot/losePanel/titleLabel"));
		Assert.NotNull(Host.Find("BattleUIRoot/losePanel/retryButton"));
		int suggestions = 0;
		foreach (string jump in new[] { "Jiuguan", "Qianghua", "Shengxing", "Juexing", "Jingying", "Jineng" })
		{
			if (Host.Find("BattleUIRoot/losePanel/" + jump + "Button") != null) suggestions++;
		}
		Assert.Equal(4, suggestions);
		Assert.False(role.GetStage(2).Played);

		Tap("BattleUIRoot/losePanel/backButton");
		Until(() => Application.loadedLevelName == "sanguohome", 600);
	}

	/// <summary>
	/// Job 8, the win side: stage 2 fought with another player's helper is won; the win panel asks
	/// to befriend the helper, and yes sends the friend request (2019/3) the helper's role receives;
	/// next asks for the next stage (2005/4) and opens its battle; its back button returns to the city.
	/// </summary>
	[Fact]
	public void Job8_WinningWithAHelperAsksItAsFriendThenNextOpensTheNextStage()
	{
		string user = "job8w-" + Guid.NewGuid().ToString("N").Substring(0, 8);
		PlayerState role = PlayerState.Create("Sun Quan", server.Data, null);
		role.Stages.Add(new StageState { Sid = 2, Played = false });
		server.Accounts[user] = new Account { User = user, Role = role };
		PlayerState helper = PlayerState.Create("Zhao Yun", server.Data, null);
		server.Accounts[user + "-helper"] = new Account { User = user + "-helper", Role = helper };
		Launch(user);
		foreach (int key in new[] { 2, 0, 0, 2, 2, 0 }) Tap("LoginPanel/VirtualWidget/VirtualButton" + key);
		Tap("LoginPanel/guideLabel"); // the guide off
		Tap("LoginPanel/loginButton");
		Until(() => Application.loadedLevelName == "sanguohome", 900);
		// The city's quest chain has taken the first quest (2009/3) before the city is left.
		Until(() => SanguoPlayer.instance.taskingArray.Cast<SanguoTask>().Any(t => t.type == TaskEnumType.TET_Execute), 300);
		Assert.Empty(EngineHost.Exceptions);

		// What the helper popup does: ask for the battle, then open it with the helper (not a friend).
		bool answered = false;
		new SanguoNetStage().getZhandou(false, 2, helper.Id, SanguoPlayer.instance.morenIndex, m => answered = true);
		Until(() => answered, 300);
		Field.battleInfo = BattleInfo.createTUITU(null, helper.Id, null, 2, 1, 0, SanguoPlayer.instance.morenIndex);
		Field.battleInfo.isPopHelper = true;
		Field.battleInfo.helperPlayerName = helper.Nickname;
		LoadSceneData.loadSceneName = "sanguofx";
		LoadScene.setNoteTypeAndStageID(NoteType.Type_stage, 2);
		Application.LoadLevel("LoadScene");
		Until(() => Application.loadedLevelName == "sanguofx" && Field.instance != null && Field.instance.mes != null && Field.instance.enemies.Count > 0, 600);
		Host.Wait(2);
		foreach (Character c in Field.instance.enemies.ToArray()) c.beattacked(Field.instance.mes[0], false, 1000000, false, false);

		StarConditionsSeen();
		Until(() => Host.Find("Field/popupLayer/button2") != null, 900);
		Assert.Equal("Your helper Zhao Yun fought beside you. Send a friend request?", Label("Field/popupLayer/contentLabel"));
		Assert.True(role.GetStage(2).Played);
		Tap("Field/popupLayer/button2");
		Until(() => helper.Social.Requests.Contains(role.Id), 300);

		Tap("BattleUIRoot/winPanel/nextButton");
		Until(() => Field.battleInfo.stageSID == 3 && Field.instance != null && Field.instance.enemies != null && Field.instance.enemies.Count > 0, 600);
		Assert.Equal("sanguofx", Application.loadedLevelName);
		Assert.False(role.GetStage(3).Played);

		// The second win from the pause menu (it offers one with the guide switched off).
		Host.Wait(2);
		Tap("BattleUIRoot/pauseButton");
		Tap("BattleUIRoot/pausePanel/winObj");
		StarConditionsSeen();
		Until(() => Host.Find("Field/popupLayer/button1") != null, 900);
		Tap("Field/popupLayer/button1");
		Tap("BattleUIRoot/winPanel/backButton");
		Until(() => Application.loadedLevelName == "sanguohome", 600);
		Assert.True(role.GetStage(3).Played);
		Assert.Empty(EngineHost.Exceptions);
	}

	/// <summary>
	/// Jobs 7 and 8 fought out by the fighters alone: stage 1 (its opening cut scene, then its wave)
	/// is won, the monsters hit and killed by clip events, with three stars, and the city shows the
	/// gold won and the stamina spent; stage 3's first monster kills the lone hero: the lose panel.
	/// </summary>
	[Fact]
	public void Job7_StageFightsEndOnTheirOwnInAWinAndALoss()
	{
		PlayerState role = PlayerState.Create("Ma Teng", server.Data, null);
		role.Exp = 240; // the win's 60 fill level 10 (300)
		role.Stages.Add(new StageState { Sid = 3 });
		InCity(server, "job7s-", role, "Ma Teng", false, done => Until(done, 900), path => Tap(path));
		Fight(1);
		UnityEngine.Random.seed = 1; // the lone hero can lose one fight in a hundred: this one goes the same way each run
		Until(() => Host.Find("BattleUIRoot/winPanel/backButton") != null, 9000);
		Assert.True(Field.instance.enemies.All(c => c.isDead));
		Assert.NotNull(Host.Find("BattleUIRoot/winPanel/s3"));
		Assert.Equal(new[] { 1, 1, 1 }, role.GetStage(1).Stars);
		Assert.False(Field.instance.uiRoot.ffButton.activeInHierarchy); // the opening cut scene played out took its skip button
		StarConditionsSeen();
		Host.Wait(8); // the rewards and buttons come in before back answers
		Assert.True(int.Parse(Label("BattleUIRoot/winPanel/damage")) > 0, "no damage dealt on the win panel");
		// The win pays exp (10 a stamina) to the role, levelling it, and its team, and the stage's item into the bag.
		Assert.Equal("+60 11", Label("BattleUIRoot/winPanel/playerExpBar/expLabel") + " " + Label("BattleUIRoot/winPanel/playerLevel"));
		Assert.Equal(2, SanguoPlayer.instance.getHero(role.Heroes[0].Id).level);
		Assert.Equal("[FFFFFF]Copper Ore[-]", Label("BattleUIRoot/winPanel/dropItem0/nameLabel"));
		Assert.Contains(role.Items, i => i.Sid == 201);
		Tap("BattleUIRoot/winPanel/backButton");
		Until(() => Application.loadedLevelName == "sanguohome" && Label("SanguoHome/topMiddleWidget/tiliLabel") != null, 900);
		Assert.Equal("54/60 10,600 11", Label("SanguoHome/topMiddleWidget/tiliLabel") + " " + Label("SanguoHome/topMiddleWidget/jinbiLabel") + " " + Label("SanguoHome/topLeftWidget/lvlLabel"));

		Fight(3);
		Until(() => Host.Find("BattleUIRoot/losePanel/backButton") != null, 9000);
		Assert.True(Field.instance.mes.All(c => c.isDead));
		Assert.False(role.GetStage(3).Played);
		Assert.Empty(EngineHost.Exceptions);
	}

	/// <summary>
	/// Job 6 with the stars a fight gives (one per hero kept): after a win with a hero fallen the
	/// stage screen counts 2 stars and asks for 3 to sweep; after a win with none fallen the sweep
	/// runs (stamina spent) and finds an invader (job 35); the won stage opened its elite stage.
	/// </summary>
	[Fact]
	public void Job6_AStageWonWithThreeStarsSweepsFindsAnInvaderAndOpensItsEliteStage()
	{
		PlayerState role = PlayerState.Create("Han Dang", server.Data, null);
		InCity(server, "job6s-", role, "Han Dang", false, done => Until(done, 900), path => Tap(path));
		foreach (int lost in new[] { -1, 300 })
		{
			// What the stage screen and Field do: start the battle, end it won, keep the stage read back.
			bool ended = false;
			new SanguoNetStage().getZhandou(false, 1, -1, SanguoPlayer.instance.morenIndex, m =>
				new SanguoNetStage().battleEnd(1, true, 5, 40, new List<int> { 300, lost }, 0, 0, e =>
				{
					e.ReadByte();
					if (e.ReadBool()) e.ReadReward();
					SanguoPlayer.instance.updateStage(e.ReadStage(), false);
					ended = true;
				}));
			Until(() => ended, 300);
			Tap("SanguoHome/main_stage_open");
			Tap("SanguoHome/WorldPanel/rootNode/cellObject(Clone)/guide_map_1");
			Tap("SanguoHome/SanguoStageSelect/stageRoot/checkpoint1");
			Tap("SanguoHome/StageDetail/saodang1Button");
			if (lost < 0)
			{
				Assert.Equal(2, SanguoPlayer.instance.stageList[1].getStageStar());
				Assert.Equal("Clear the stage with 3 stars to sweep it.", PopupLayer.instance.contentLabel.text);
				Tap(Host.PathOf(PopupLayer.instance.button1));
				Tap("SanguoHome/StageDetail/BackButton");
			}
		}
		Until(() => Host.Find("SanguoHome/UI_camera/UiInvasion(Clone)/ObjUI") != null, 300);
		Assert.Equal("42/60", Label("SanguoHome/topMiddleWidget/tiliLabel"));
		Assert.Equal(new[] { 1, 1, 1 }, role.GetStage(1).Stars);
		// The won stage opened its elite stage, on the server and on the client.
		Assert.NotNull(role.GetStage(100));
		Assert.True(SanguoPlayer.instance.isStageOpened(100));
	}

	/// <summary>
	/// Job 6, the chapter's star gifts: from the stage map, a gift the chapter's stars reach is
	/// taken (2005/6, its gold in the city) and the list marks it taken; a second tap only opens it.
	/// </summary>
	[Fact]
	public void Job6_AChapterStarGiftIsTakenOnceItsStarsAreReached()
	{
		PlayerState role = PlayerState.Create("Jiang Qin", server.Data, null);
		role.Stages[0].Stars = new[] { 1, 1, 1 };
		InCity(server, "job6g-", role, "Jiang Qin", false, done => Until(done, 900), path => Tap(path));
		Tap("SanguoHome/main_stage_open");
		Tap("SanguoHome/WorldPanel/rootNode/cellObject(Clone)/guide_map_1");
		for (int i = 0; i < 2; i++)
		{
			Tap("SanguoHome/SanguoStageSelect/starGiftButton");
			Until(() => Label("SanguoHome/topMiddleWidget/jinbiLabel") == "12,000", 300);
			Assert.Equal(2, Host.Find("SanguoHome/StarGiftPanel/rootNode").transform.childCount);
			Assert.True(Host.Find("SanguoHome/StarGiftPanel/rootNode").transform.GetChild(0).GetComponent<StarGiftPrefab>().lqSprite.activeSelf);
			Tap("SanguoHome/StarGiftPanel/BackButton");
		}
		Assert.Equal(new[] { 3 }, role.MapAwards[1].ToArray());
		Assert.Empty(EngineHost.Exceptions);
	}

	/// <summary>The win panel's star conditions shown and tapped away.</summary>
	static void StarConditionsSeen()
	{
		Until(() => Host.Find("BattleUIRoot/winPanel/starConditionRoot") != null, 300);
		Tap("BattleUIRoot/winPanel/starConditionRoot");
	}

	/// <summary>
	/// Job 9 in a stage: after stage 3's first wave falls its cut scene plays (a line of Liu Bei's),
	/// then the second wave comes on and the three heroes win it.
	/// </summary>
	[Fact]
	public void Job9_AStagesCutSceneBetweenWavesLeadsToItsSecondWave()
	{
		PlayerState role = PlayerState.Create("Sun Jian", server.Data, new[] { 1, 2, 3 });
		role.Stages.Add(new StageState { Sid = 3 });
		InCity(server, "job9w-", role, "Sun Jian", false, done => Until(done, 900), path => Tap(path));
		Fight(3);
		Until(() => Label("Field/dialogPanel/dialogPrefab(Clone)/contentLabel") == "More rebels are coming. Hold the line!", 3000);
		Assert.Equal("WAVE: 1 / 2", Label("BattleUIRoot/waveLabel"));
		Tap("BattleUIRoot/mengcengXia/ffButton"); // the skip button fast-forwards the cut scene
		Assert.Equal(5f, Time.timeScale);
		Until(() => Label("BattleUIRoot/waveLabel") == "WAVE: 2 / 2", 3000);
		Until(() => Host.Find("BattleUIRoot/winPanel/backButton") != null, 9000);
		Assert.True(role.GetStage(3).Played);
		Assert.Empty(EngineHost.Exceptions);
	}

	/// <summary>From the city: the stage's detail, battle, no helper; the battle scene opens.</summary>
	static void Fight(int stage)
	{
		Tap("SanguoHome/main_stage_open");
		Tap("SanguoHome/WorldPanel/rootNode/cellObject(Clone)/guide_map_1");
		Tap("SanguoHome/SanguoStageSelect/stageRoot/checkpoint" + stage);
		Tap("SanguoHome/StageDetail/ChuangguanButton");
		Until(() => Host.Find("SanguoHome/StageDetail/haoyouPopupPanel/zhijiejinruButton") != null, 300);
		Tap("SanguoHome/StageDetail/haoyouPopupPanel/zhijiejinruButton");
		Until(() => Application.loadedLevelName == "sanguofx" && Field.instance != null, 600);
	}

	/// <summary>A fresh device and account: the data download confirmed, up to the login screen.</summary>
	static void Launch(string user)
	{
		SceneKit.Launch(server, user);
		UpdateData(server, done => Until(done, 900), path => Tap(path));
	}

	static void Until(Func<bool> done, int maxFrames)
	{
		SceneKit.Until(done, () => string.Join("\n", System.Linq.Enumerable.TakeLast(EngineHost.Exceptions.Select(e => e.ToString().Substring(0, Math.Min(700, e.ToString().Length))), 2)), maxFrames);
	}
}
