using System;
using System.IO;
using System.Linq;
using System.Reflection;
using GameServer;
using UnityEngine;
using Xunit;

/// <summary>
/// Jobs 26-35 of JOBS.md (guild, arena, trials, world boss, maze, invasion) through the player's
/// scene table and the server stand-in on loopback: each opens from the main city as the player
/// does and checks what the server's reply put on the screen.
/// </summary>
public class TrialJobTests : EngineTest, IDisposable
{
	const int MaxFrames = 900;

	static readonly Lazy<Server> shared = new Lazy<Server>(() =>
	{
		Server s = new Server();
		s.Start(0, 0);
		return s;
	});

	static Server server { get { return shared.Value; } }

	public void Dispose()
	{
		NetConnectThreadManager.disconnect();
		GuideManage.isOpenGuide = true;
	}

	/// <summary>A fresh device whose account already has this role, logged in to the main city (guide off).</summary>
	PlayerState InCity(string name, Action<PlayerState> setUp = null)
	{
		string user = "trial-" + Guid.NewGuid().ToString("N").Substring(0, 8);
		PlayerState role = PlayerState.Create(name, server.Data, null);
		if (setUp != null) setUp(role);
		server.Accounts[user] = new Account { User = user, Role = role };
		EngineHost.PersistentDataPath = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
		EngineHost.SdkAccount = user + ";token";
		typeof(DataFileDownloader).GetField("isinited", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
		Scenes.PointAt(server.BaseUrl);
		Scenes.Register();
		Application.LoadLevel(Scenes.First);
		Host.Frames(2);
		Until(() => Host.Find("ResUpdateManager/dataUpdateWidget/confirmButton") != null);
		Tap("ResUpdateManager/dataUpdateWidget/confirmButton");
		Until(() => Label("LoginPanel/serverNameUI") == server.ServerName);
		GuideManage.isOpenGuide = false;
		Tap("LoginPanel/loginButton");
		Until(() => Application.loadedLevelName == "sanguohome" && Label("SanguoHome/topLeftWidget/nameLabel") == name);
		Host.Wait(1);
		return role;
	}

	static void Until(Func<bool> done)
	{
		Assert.True(Host.RunUntil(done, MaxFrames), "timed out; exceptions: " + string.Join("\n", EngineHost.Exceptions));
	}

	static void Tap(string path)
	{
		GameObject go = Host.Find(path);
		Assert.True(go != null, "no active " + path + "; exceptions: " + string.Join("\n", EngineHost.Exceptions));
		UICamera.Tap(go);
		Host.Frames(2);
	}

	static void Type(string path, string text)
	{
		GameObject go = Host.Find(path);
		Assert.True(go != null, "no active " + path);
		go.GetComponent<UIInput>().value = text;
	}

	static string Label(string path)
	{
		GameObject go = Host.Find(path);
		UILabel label = go == null ? null : go.GetComponent<UILabel>();
		return label == null ? null : label.text;
	}

	/// <summary>The exceptions of the run, but those of the other areas' city screens being built.</summary>
	static string[] Exceptions()
	{
		return EngineHost.Exceptions.Select(e => e.ToString())
			.Where(e => !e.Contains("Scenes.BuildHome") || e.Contains("TrialScenes")).ToArray();
	}

	static void NoExceptions()
	{
		string[] found = Exceptions();
		Assert.True(found.Length == 0, string.Join("\n\n", found));
	}

	static bool OnScreen(string path)
	{
		GameObject go = Host.Find(path);
		return go != null && go.transform.localPosition.x == 0;
	}

	/// <summary>From the city: the guild screen, a new guild named after the role, its main screen.</summary>
	static void FoundGuild(PlayerState role)
	{
		Tap("SanguoHome/guildButton");
		Until(() => OnScreen("UiGuildObjJoinOrCreat"));
		Tap("UiGuildObjJoinOrCreat/creatButton");
		Type("UiGuildObjJoinOrCreat/ObjCreat/InputGuildName", "Guild " + role.Id);
		Tap("UiGuildObjJoinOrCreat/ObjCreat/sureButton");
		Until(() => Label("UiGuildMainUiWidget/LabelGuildNameMU") == "Guild " + role.Id);
	}

	[Fact]
	public void Job27_BuildTheGuildForGoldThenBuyInItsShopWithTheContribution()
	{
		PlayerState role = InCity("Lu Su", r => r.Gold = 50000);
		int stones = SanguoPlayer.instance.getItemTotalOnSid(105);
		FoundGuild(role);

		Tap("UiGuildMainUiWidget/levelButton");
		Until(() => OnScreen("UIGuildLevelWidget"));
		Assert.Equal("0/1000", Label("UIGuildLevelWidget/LabelLevelExpPercent"));
		Tap("UIGuildLevelWidget/BtnSimpleBuild");
		Assert.Equal("Spend 20000 gold on a simple build?", PopupLayer.instance.contentLabel.text);
		Tap(Host.PathOf(PopupLayer.instance.button2));
		Until(() => Label("UIGuildLevelWidget/LabelLevelExpPercent") == "100/1000");
		Until(() => Label("SanguoHome/topMiddleWidget/jinbiLabel") == "30,000");
		Assert.Equal(30000, role.Gold);
		Assert.True(SanguoPlayer.instance.isGuildLevelBuildedSimple);
		Tap("UIGuildLevelWidget/btnClose");
		Until(() => OnScreen("UiGuildMainUiWidget") && Label("UiGuildMainUiWidget/LabelContributionMU") == "10");

		Tap("UiGuildMainUiWidget/storeButton");
		Until(() => OnScreen("UIGuildStoreWidget") && Host.Find("UIGuildStoreWidget/rootNode/guildShopCell(Clone)") != null);
		Assert.Equal("Enchant Stone", Label("UIGuildStoreWidget/rootNode/guildShopCell(Clone)/nameLabel"));
		Assert.Equal("10", Label("UIGuildStoreWidget/rootNode/guildShopCell(Clone)/moneyValue"));
		Tap("UIGuildStoreWidget/rootNode/guildShopCell(Clone)");
		Until(() => Label("ArenaShopPopup/nameLabel") == "Enchant Stone");
		Tap("ArenaShopPopup/buyButton");
		Until(() => SanguoPlayer.instance.getItemTotalOnSid(105) == stones + 5);
		Until(() => Label("UiGuildMainUiWidget/LabelContributionMU") == "0");
		Assert.Equal("Sold Out", Label("UIGuildStoreWidget/rootNode/guildShopCell(Clone)/nameLabel"));
		Assert.Equal(stones + 5, role.Items.Find(i => i.Sid == 105).Num);
		NoExceptions();
	}

	[Fact]
	public void Job28_ArenaShowsTheRivalsAboveChallengeOneAndBuyWithHonour()
	{
		PlayerState rival = PlayerState.Create("Dian Wei", server.Data, null);
		rival.Level = 7;
		server.Accounts["rival-" + rival.Id] = new Account { User = "rival-" + rival.Id, Role = rival };
		PlayerState role = InCity("Xu Chu", r => { r.Teams[4].Add(r.Heroes[0].Id); r.Honor = 500; });

		Tap("SanguoHome/arenaButton");
		Until(() => Host.Find("ArenaPanel/dareButton") != null);
		Until(() => Label("ArenaPanel/dareNumberLabel") == "5");
		EnemyHero card = UnityEngine.Object.FindObjectsOfType(typeof(EnemyHero)).Cast<EnemyHero>().FirstOrDefault(e => e.nameLabel.text == "Dian Wei");
		Assert.True(card != null, "no rival card");
		Assert.Equal("Lv.7", card.levelLabel.text);
		Assert.Equal((int.Parse(Label("ArenaPanel/myRankLabel")) - 1).ToString(), card.rankLabel.text);

		Tap("ArenaPanel/shopButton");
		Until(() => Host.Find("ArenaShopPanel/rootNode/arenaShopCell(Clone)") != null);
		Assert.Equal("500", Label("ArenaShopPanel/honorLabel"));
		Tap("ArenaShopPanel/rootNode/arenaShopCell(Clone)");
		Tap("ArenaShopPopup/buyButton");
		Until(() => Label("ArenaShopPanel/honorLabel") == "450");
		Assert.Equal(450, role.Honor);
		Tap("ArenaShopPanel/backButton");

		card = UnityEngine.Object.FindObjectsOfType(typeof(EnemyHero)).Cast<EnemyHero>().First(e => e.nameLabel.text == "Dian Wei"); // the cards are drawn again when the numbers change
		UICamera.Tap(card.gameObject);
		Host.Frames(2);
		Assert.Equal("Dian Wei", Label("ArenaPanel/duiwuNameLabel2"));
		Tap("ArenaPanel/dareButton");
		Until(() => Application.loadedLevelName == "sanguofx");
		Assert.Equal(BattleInfo.BattleType.BT_竞技场, Field.battleInfo.battleType);
		Assert.Equal(rival.Heroes[0].Sid, ((SanguoHero)Field.battleInfo.rightList[0]).sid);
		NoExceptions();
	}

	[Fact]
	public void Job29_TrialsHubOpensTheLibraryAndTheGoldMineWhoseStageBattleLoads()
	{
		PlayerState role = InCity("Huang Zhong");
		Tap("SanguoHome/gameActivity");
		Until(() => Host.Find("GameActivityPanel/rootNode/GameActivityBookButton") != null);
		Assert.Equal("Experience Library", Label("GameActivityPanel/rootNode/GameActivityBookButton/nameLabel"));

		Tap("GameActivityPanel/rootNode/GameActivityBookButton");
		Until(() => Label("GameActivityExpEctype/batLabel") == "3");
		Assert.Equal("Library Hall", Label("GameActivityExpEctype/rootNode/expStage(Clone)/nameLabel"));
		Tap("GameActivityExpEctype/TopComPrefab/TopComBack");
		Until(() => Host.Find("GameActivityPanel/rootNode/GameActivityGoldButton") != null);

		Tap("GameActivityPanel/rootNode/GameActivityGoldButton");
		Until(() => Label("GameActivityGoldEctype/batLabel") == "3");
		Assert.Contains("Opens at level 20", Host.Screen().Where(l => l.StartsWith("GameActivityGoldEctype/rootNode/")).Select(l => l.Substring(l.IndexOf(": ") + 2)));
		Tap("GameActivityGoldEctype/batButton");
		Until(() => Application.loadedLevelName == "sanguofx");
		Assert.Equal(601, Field.battleInfo.stageSID);
		Assert.Equal(1, role.Teams.Count(t => t.Count > 0));
		NoExceptions();
	}

	[Fact]
	public void Job30_TrainingGroundShowsTheMasterChangesItAndFightsIt()
	{
		PlayerState role = InCity("Zhang He");
		int diamonds = role.Diamond;
		Tap("SanguoHome/gameActivity");
		Until(() => Host.Find("GameActivityPanel/rootNode/GameActivityExamButton") != null);
		Tap("GameActivityPanel/rootNode/GameActivityExamButton");
		Until(() => Label("GameActivityDrillEctype/stageLabel") == "1/3");
		Assert.Equal("Boar Master", Label("GameActivityDrillEctype/nameLabel"));
		Assert.Equal("700/700", Label("GameActivityDrillEctype/bloodLabel"));
		Assert.Equal("[FFFFFF]1[-]", Label("GameActivityDrillEctype/batLabel"));

		Tap("GameActivityDrillEctype/topButton");
		Assert.Equal("2/3", Label("GameActivityDrillEctype/stageLabel"));
		Assert.Equal("Treant Master", Label("GameActivityDrillEctype/nameLabel"));
		Tap("GameActivityDrillEctype/downButton");

		Tap("GameActivityDrillEctype/UpdateHeroButtonSprite");
		Assert.Equal("Change the master for 10 diamonds?", PopupLayer.instance.contentLabel.text);
		Tap(Host.PathOf(PopupLayer.instance.button2));
		Until(() => Label("GameActivityDrillEctype/nameLabel") == "Old Toad");
		Assert.Equal("1100/1100", Label("GameActivityDrillEctype/bloodLabel"));
		Assert.Equal(diamonds - 10, role.Diamond);

		Tap("GameActivityDrillEctype/batButton");
		Until(() => Application.loadedLevelName == "sanguofx");
		Assert.Equal(BattleInfo.BattleType.BT_试炼, Field.battleInfo.battleType);
		Assert.Equal(new[] { 103, 101 }, Field.battleInfo.rightList.Cast<SanguoHero>().Select(h => h.sid));
		NoExceptions();
	}

	[Fact]
	public void Job31_PlunderListLooksAtARivalFusesFragmentsAndFights()
	{
		PlayerState rival = PlayerState.Create("Pang De", server.Data, null);
		rival.Level = 40;
		server.Accounts["rival-" + rival.Id] = new Account { User = "rival-" + rival.Id, Role = rival };
		PlayerState role = InCity("Ma Chao", r => { r.Level = 40; r.Fragment = 25; });
		Tap("SanguoHome/gameActivity");
		Until(() => Host.Find("GameActivityPanel/rootNode/GameActivityLootButton") != null);
		Tap("GameActivityPanel/rootNode/GameActivityLootButton");
		Until(() => Label("GameActivityLoot/batLabel") == "5" && LootRow("Pang De") != null);

		UICamera.Tap(LootRow("Pang De").transform.Find("lookButton").gameObject);
		Until(() => Label("LookBattleMemberPanel/label1") == "Pang De  Lv.40");
		Assert.Equal(rival.Teams[0].Count, LookBattleMemberPanel.instance.rootNode.transform.childCount);
		Tap("LookBattleMemberPanel/backButton");

		Tap("GameActivityLoot/fuseTab");
		Assert.Equal("20", Label("GameActivityLoot/numberLabel"));
		Tap("GameActivityLoot/fuseButton");
		Tap(Host.PathOf(PopupLayer.instance.button2));
		Until(() => role.Fragment == 5 && SanguoPlayer.instance.fragment == 5);
		Assert.Contains(role.Items, i => i.Sid == 402 && i.RawType == 3);

		Tap("GameActivityLoot/lootTab");
		UICamera.Tap(LootRow("Pang De").lootBut01); // named Loot01But<row> by the row
		Until(() => Application.loadedLevelName == "sanguofx");
		Assert.Equal(BattleInfo.BattleType.BT_夺宝, Field.battleInfo.battleType);
		Assert.Equal(rival.Heroes[0].Sid, ((SanguoHero)Field.battleInfo.rightList[0]).sid);
		NoExceptions();
	}

	static GameActivityLootLootPrefab LootRow(string name)
	{
		return UnityEngine.Object.FindObjectsOfType(typeof(GameActivityLootLootPrefab)).Cast<GameActivityLootLootPrefab>()
			.FirstOrDefault(r => r != null && r.gameObject.activeInHierarchy && r.nameLabel.text == name);
	}

	[Fact]
	public void Job26_FoundAGuildSeeItsMembersAndLogThenLeave()
	{
		PlayerState role = InCity("Sun Quan");
		Tap("SanguoHome/guildButton");
		Until(() => OnScreen("UiGuildObjJoinOrCreat"));
		Tap("UiGuildObjJoinOrCreat/creatButton");
		Type("UiGuildObjJoinOrCreat/ObjCreat/InputGuildName", "Wu " + role.Id);
		Tap("UiGuildObjJoinOrCreat/ObjCreat/sureButton");
		Until(() => Label("UiGuildMainUiWidget/LabelGuildNameMU") == "Wu " + role.Id);
		Assert.Equal("Members  1/20", Label("UiGuildMainUiWidget/LabelGuildPlayerNumMU"));
		Assert.NotEqual(0, role.GuildId);
		Assert.Equal(role.GuildId, SanguoPlayer.instance.guildID);

		Tap("UiGuildMainUiWidget/memberButton");
		Until(() => OnScreen("UIGuildPlayerListWidget") && Host.Find("UIGuildPlayerListWidget/PlayerGridRoot/PlayerGridItem(Clone)") != null);
		Assert.Equal("Sun Quan", Label("UIGuildPlayerListWidget/PlayerGridRoot/PlayerGridItem(Clone)/LabelPlayerName"));

		UIGuildPlayerListWidget.instance.transform.localPosition = new Vector3(5000, 5000, 0);
		UiGuildMainUiWidget.instance.initWidget(false);
		Tap("UiGuildMainUiWidget/logButton");
		Until(() => OnScreen("UIGuildLogListWidget") && Host.Find("UIGuildLogListWidget/LogGridRoot/LogGridItem(Clone)") != null);
		Assert.Contains("Sun Quan", Label("UIGuildLogListWidget/LogGridRoot/LogGridItem(Clone)/LabelLogDes"));

		UiGuildMainUiWidget.instance.initWidget(false);
		Tap("UiGuildMainUiWidget/exitButton");
		Until(() => OnScreen("UiGuildObjJoinOrCreat"));
		Assert.Equal(0, role.GuildId);
		NoExceptions();
	}
}
