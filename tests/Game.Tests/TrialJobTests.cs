using System;
using System.Linq;
using GameServer;
using UnityEngine;
using Xunit;
using static SceneKit;

/// <summary>
/// Jobs 26-35 of JOBS.md (guild, arena, trials, world boss, maze, invasion) through the player's
/// scene table and the server stand-in on loopback: each opens from the main city as the player
/// does and checks what the server's reply put on the screen.
/// </summary>
public class TrialJobTests : EngineTest, IDisposable
{
	static Server server { get { return SharedServer<TrialJobTests>.Value; } }

	public void Dispose()
	{
		NetConnectThreadManager.disconnect();
		GuideManage.isOpenGuide = true;
	}

	/// <summary>A fresh device whose account already has this role, logged in to the main city (guide off).</summary>
	PlayerState InCity(string name, Action<PlayerState> setUp = null)
	{
		PlayerState role = PlayerState.Create(name, server.Data, null);
		if (setUp != null) setUp(role);
		SceneKit.InCity(server, "trial-", role, name, false, Until, Tap);
		return role;
	}

	static string Failure() { return string.Join("\n", EngineHost.Exceptions); }
	static void Until(Func<bool> done) { SceneKit.Until(done, Failure); }
	static void Tap(string path) { SceneKit.Tap(path, Failure); }

	/// <summary>Classes of the battle scene: what they throw is the battle's matter (another area), not these jobs'.</summary>
	static readonly string[] battleScene = { "at Field.", "at Character.", "at MyCamera.", "at BattleTouxiang.", "at BattleEmoiconBubble." };

	/// <summary>The exceptions of the run, but those of the other areas' city screens being built and of the battle scene.</summary>
	static string[] Exceptions()
	{
		return EngineHost.Exceptions.Select(e => e.ToString())
			.Where(e => !e.Contains("Scenes.BuildHome") || e.Contains("TrialScenes"))
			.Where(e => !battleScene.Any(e.Contains)).ToArray();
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

	/// <summary>A role in the city founds "Guild &lt;id&gt;" through the guild screen; its main screen shows.</summary>
	PlayerState FoundGuild(string name, Action<PlayerState> setUp = null)
	{
		PlayerState role = InCity(name, setUp);
		Tap("SanguoHome/guildButton");
		Until(() => OnScreen("UiGuildObjJoinOrCreat"));
		Tap("UiGuildObjJoinOrCreat/creatButton");
		Type("UiGuildObjJoinOrCreat/ObjCreat/InputGuildName", "Guild " + role.Id);
		Tap("UiGuildObjJoinOrCreat/ObjCreat/sureButton");
		Until(() => Label("UiGuildMainUiWidget/LabelGuildNameMU") == "Guild " + role.Id);
		return role;
	}

	/// <summary>From the city: the guild screen, a search for the guild by name, its join button, its main screen.</summary>
	static void JoinGuild(string guild)
	{
		Tap("SanguoHome/guildButton");
		Until(() => OnScreen("UiGuildObjJoinOrCreat"));
		Type("UiGuildObjJoinOrCreat/InputSearch", guild);
		Tap("UiGuildObjJoinOrCreat/searchButton");
		Until(() => Label("UiGuildObjJoinOrCreat/GuildGridRoot/GuildGridItem(Clone)/LabelGuildName") == guild);
		Tap("UiGuildObjJoinOrCreat/GuildGridRoot/GuildGridItem(Clone)/btnSureToJoin");
		Until(() => OnScreen("UiGuildMainUiWidget") && Label("UiGuildMainUiWidget/LabelGuildNameMU") == guild);
	}

	[Fact]
	public void Job27_GuildFeastBuildShopAndMines()
	{
		// The leader opens the feast (a plain member may not); a member joining later is its guest.
		PlayerState founder = FoundGuild("Sun Jian");
		int diamonds = founder.Diamond;
		Tap("UiGuildMainUiWidget/feastButton");
		Until(() => OnScreen("UIGuildFeastWidget"));
		Tap("UIGuildFeastWidget/openButton");
		Assert.Equal("Open the feast for 100 diamonds?", PopupLayer.instance.contentLabel.text);
		Tap(Host.PathOf(PopupLayer.instance.button2));
		Until(() => Label("UIGuildFeastWidget/openButtonLabel") == "Claim");
		Assert.Equal(diamonds - 100, founder.Diamond);

		PlayerState role = InCity("Lu Su", r => r.Gold = 50000);
		int stones = SanguoPlayer.instance.getItemTotalOnSid(105);
		int stamina = role.Stamina;
		JoinGuild("Guild " + founder.Id);
		Tap("UiGuildMainUiWidget/feastButton");
		Until(() => OnScreen("UIGuildFeastWidget") && Label("UIGuildFeastWidget/openButtonLabel") == "Claim");
		Tap("UIGuildFeastWidget/openButton");
		Until(() => Label("UIGuildFeastWidget/openButtonLabel") == "Claimed");
		Assert.Equal(stamina + 30, role.Stamina);
		Tap("UIGuildFeastWidget/backButton");
		Until(() => OnScreen("UiGuildMainUiWidget"));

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
		Tap("UIGuildStoreWidget/backButton");

		// The guild's minesweeper: a cell opened counts for the player.
		Tap("UiGuildMainUiWidget/cleanMineButton");
		Until(() => OnScreen("UIGuildCleanMineWidget") && UIGuildCleanMineWidget.instance.rootNode.transform.childCount == 96);
		Assert.Equal("0", Label("UIGuildCleanMineWidget/touchAllLabel"));
		Tap("UIGuildCleanMineWidget/rootNode/mineCell(Clone)");
		Until(() => Label("UIGuildCleanMineWidget/touchAllLabel") != "0" || Label("UIGuildCleanMineWidget/touchMineLabel") != "0");
		Assert.Contains("Lu Su", Host.Screen().Where(l => l.StartsWith("UIGuildCleanMineWidget/rootNodeRank/")).Select(l => l.Substring(l.IndexOf(": ") + 2)));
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
		Tap("SanguoHome/DownRightWidget/gameActivity");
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
		Tap("SanguoHome/DownRightWidget/gameActivity");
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
		Tap("SanguoHome/DownRightWidget/gameActivity");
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
	public void Job33_WorldBossFightLoadsAndItsEndCountsTheDamage()
	{
		PlayerState role = InCity("Guan Yu");
		Tap("SanguoHome/DownRightWidget/gameActivity");
		Until(() => Host.Find("GameActivityPanel/rootNode/gameActivityTile(Clone)") != null);
		Assert.Equal("World Boss", Label("GameActivityPanel/rootNode/gameActivityTile(Clone)/nameLabel"));
		Tap("GameActivityPanel/rootNode/gameActivityTile(Clone)");
		Until(() => Label("UIBossBattlePanel/labelBossName") == "Toad Emperor");
		int blood = int.Parse(Label("UIBossBattlePanel/labelBloodLeft"));
		Assert.Equal("20000", Label("UIBossBattlePanel/labelBloodRight"));
		Assert.Equal("-", Label("UIBossBattlePanel/labelMyRank"));

		Tap("UIBossBattlePanel/benFight");
		Until(() => Application.loadedLevelName == "sanguofx");
		Assert.Equal(BattleInfo.BattleType.BT_世界BOSS, Field.battleInfo.battleType);
		Assert.Equal(blood, Field.battleInfo.rightList.Cast<SanguoHero>().First().blood);
		NoExceptions();

		// The battle ends as Field ends it: a loss with the damage dealt (negative, as Field counts it).
		bool answered = false;
		new SanguoNetStage().battleEndWorldBoss(false, -1234, m => { m.ReadByte(); answered = true; });
		Until(() => answered);
		Application.LoadLevel("sanguohome");
		Until(() => Application.loadedLevelName == "sanguohome" && Host.Find("SanguoHome/DownRightWidget/gameActivity") != null);
		Host.Wait(1);
		Tap("SanguoHome/DownRightWidget/gameActivity");
		Until(() => Host.Find("GameActivityPanel/rootNode/gameActivityTile(Clone)") != null);
		Tap("GameActivityPanel/rootNode/gameActivityTile(Clone)");
		Until(() => Label("UIBossBattlePanel/labelMyHurt") == "1234");
		Assert.Equal((blood - 1234).ToString(), Label("UIBossBattlePanel/labelBloodLeft"));
		Assert.NotEqual("-", Label("UIBossBattlePanel/labelMyRank"));
		Assert.True(Label("UIBossBattlePanel/labelTiemRest").Contains(":"));
		NoExceptions();
	}

	[Fact]
	public void Job34_MazeOpensANewMazeEntersItsMapAndAWonFightPays()
	{
		PlayerState role = InCity("Zhou Yu");
		Tap("SanguoHome/DownRightWidget/gameActivity");
		Until(() => Host.Find("GameActivityPanel/rootNode/GameActivityMazeBtn") != null);
		Tap("GameActivityPanel/rootNode/GameActivityMazeBtn");
		Until(() => OnScreen("MazePanel") && Label("MazePanel/LabelRestNum") == "1");
		Tap("MazePanel/normal");
		Assert.Equal("Open a normal maze?", PopupLayer.instance.contentLabel.text);
		Tap(Host.PathOf(PopupLayer.instance.button2));
		Until(() => Label("MazePanel/detailMaxEvent") == "5");
		Assert.Equal("5", Label("MazePanel/detailCurrentEvent")); // what is left: chest, event, two guards and the lord

		Tap("MazePanel/BtnEnter");
		Until(() => Application.loadedLevelName == "sanguofx");
		Assert.Equal(BattleInfo.BattleType.BT_迷宫界面, Field.battleInfo.battleType);
		Assert.Equal(601, Field.battleInfo.mazeSID);
		Assert.Equal(role.Id, Field.battleInfo.mazeProviderID);

		// A guard's tile asks for the fight and the won battle ends as Field ends it.
		int gold = role.Gold;
		bool fight = false, ended = false;
		new SanguoNetMaze().enterBattle(role.Id, false, 0, m => fight = true);
		Until(() => fight);
		new SanguoNetStage().battleEndMaze(true, m => { m.ReadByte(); Assert.True(m.ReadBool()); Assert.Equal(2000, m.ReadReward().gold); ended = true; });
		Until(() => ended);
		Assert.Equal(gold + 2000, role.Gold);
		NoExceptions();
	}

	[Fact]
	public void Job35_SweepFindsAnInvaderWhoseFightLoadsAndItsLostEndIsAnswered()
	{
		PlayerState role = InCity("Ma Chao", r => { r.Stages[0].Played = true; r.Stages[0].Stars = new int[] { 1, 1, 1 }; });
		Tap("SanguoHome/main_stage_open");
		Tap("SanguoHome/WorldPanel/rootNode/cellObject(Clone)/guide_map_1");
		Tap("SanguoHome/SanguoStageSelect/stageRoot/checkpoint1");
		Until(() => Label("SanguoHome/StageDetail/guankeNameLabel") == "Yellow Turban Camp");
		Tap("SanguoHome/StageDetail/saodang1Button");
		const string dialog = "SanguoHome/UI_camera/UiInvasion(Clone)";
		Until(() => Host.Find(dialog + "/ObjUI") != null);
		Assert.Equal("Lv." + role.Level, Label(dialog + "/objLeft2/l2_labelLevel"));
		Assert.EndsWith("1100/1100[-]", Label(dialog + "/objLeft2/l2_labelBlood"));

		Tap(dialog + "/ObjUI/BtnChallenge");
		Until(() => Application.loadedLevelName == "sanguofx");
		Assert.Equal(BattleInfo.BattleType.BT_神秘入侵, Field.battleInfo.battleType);
		Assert.Equal(new[] { 800, 300 }, Field.battleInfo.rightList.Cast<SanguoHero>().Select(h => h.blood));
		NoExceptions();

		// The lost battle ends as Field ends it: the monsters' blood left (2011/8), answered as a loss.
		bool ended = false;
		new SanguoNetStage().battleEndShenmiruqin(false, new System.Collections.Generic.List<int> { 103, 500, 101, 0 }, m => { m.ReadByte(); Assert.False(m.ReadBool()); ended = true; });
		Until(() => ended);
		NoExceptions();
	}

	[Fact]
	public void Job32_DailyPuzzleAndQuizRewardWhatWasRight()
	{
		PlayerState role = InCity("Xu Shu");
		int gold = role.Gold;
		Tap("SanguoHome/DownRightWidget/gameActivity");
		Until(() => Host.Find("GameActivityPanel/rootNode/GameActivityLinkBtn") != null);
		Tap("GameActivityPanel/rootNode/GameActivityLinkBtn");
		Until(() => Label("GameActivityLink/batLbael1") == "5");
		Tap("GameActivityLink/beginButton");
		Until(() => Label("GameActivityLink/beginLabel") == "Go" && !GameActivityLink.instance.touchObj.activeSelf);
		Vector3 first = Host.Find("GameActivityLink/hatWidget1").transform.localPosition;
		Tap("GameActivityLink/hatWidget1");
		Tap("GameActivityLink/hatWidget2");
		Until(() => !GameActivityLink.instance.touchObj.activeSelf);
		Assert.NotEqual(first, Host.Find("GameActivityLink/hatWidget1").transform.localPosition);

		Tap("GameActivityLink/beginButton");
		int right = GameActivityLink.instance.showSpr2.Count(m => m.spriteName == "lianliankanzhengque");
		Until(() => role.Daily.ContainsKey(14) && role.Daily[14] == 1);
		Assert.Equal(gold + 1000 + 1000 * right, role.Gold);
		Until(() => Label("GameActivityLink/beginLabel") == "Start");

		// The quiz: ten questions, each answered right.
		Tap("GameActivityLink/topComPrefab/TopComBack");
		Until(() => Host.Find("GameActivityPanel/rootNode/GameActivityZhishiJSBtn") != null);
		gold = role.Gold;
		Tap("GameActivityPanel/rootNode/GameActivityZhishiJSBtn");
		const string quiz = "SanguoHome/gameActivityZhishiJS/";
		Until(() => Label(quiz + "TodayAnswerNumberLabel") == "[C69E6B]Quizzes today: [D6C7A5]2 [-][-]");
		Tap(quiz + "BeginButtonSprite");
		string[] options = { "A", "B", "C", "D" };
		for (int n = 1; n <= 10; n++)
		{
			Until(() => Label(quiz + "PlanNumberLabel") == n + "/10");
			// The player knows the answers: the data's first answer is the right one.
			string question = Label(quiz + "IssueDetailsLabel");
			AnswerTemplate at = AnswerTemplate.manager.Values.Cast<AnswerTemplate>().First(a => a.question == question);
			string option = options.First(o => Label(quiz + "Option" + o + "DescLabel").Contains("." + at.answer1 + "[-]"));
			Tap(quiz + "Option" + option + "DBSprite");
			Tap(quiz + "ConfirmButtonSprite");
		}
		Until(() => Label(quiz + "EndDescLabel2") == "You answered 10 questions right and won:");
		Assert.Equal("Are you a sage or a god?", Label(quiz + "EndDescLabel1"));
		Until(() => SanguoPlayer.instance.money == gold + 6000);
		Assert.Equal(gold + 6000, role.Gold);
		Assert.Equal(10, role.Daily[18]);
		NoExceptions();
	}

	[Fact]
	public void Job26_FoundAGuildAnotherJoinsSeesMembersAndLogThenLeaves()
	{
		PlayerState founder = FoundGuild("Sun Quan");
		string guild = "Guild " + founder.Id;
		Assert.Equal("Members  1/20", Label("UiGuildMainUiWidget/LabelGuildPlayerNumMU"));
		Assert.Equal(founder.GuildId, SanguoPlayer.instance.guildID);

		PlayerState member = InCity("Lu Meng");
		JoinGuild(guild);
		Assert.Equal("Members  2/20", Label("UiGuildMainUiWidget/LabelGuildPlayerNumMU"));
		Assert.Equal(founder.GuildId, member.GuildId);

		Tap("UiGuildMainUiWidget/memberButton");
		Until(() => OnScreen("UIGuildPlayerListWidget") && Host.Find("UIGuildPlayerListWidget/PlayerGridRoot/PlayerGridItem(Clone)") != null);
		string[] names = Host.Screen().Where(l => l.Contains("/PlayerGridItem(Clone)/LabelPlayerName: ")).Select(l => l.Substring(l.IndexOf(": ") + 2)).ToArray();
		Assert.Equal(new[] { "Lu Meng", "Sun Quan" }, names.OrderBy(n => n));
		Tap("UIGuildPlayerListWidget/btnClose");

		Until(() => OnScreen("UiGuildMainUiWidget"));
		Tap("UiGuildMainUiWidget/logButton");
		Until(() => OnScreen("UIGuildLogListWidget") && Host.Find("UIGuildLogListWidget/LogGridRoot/LogGridItem(Clone)") != null);
		Assert.Contains(Host.Screen(), l => l.Contains("/LabelLogDes: ") && l.Contains("Lu Meng"));
		Tap("UIGuildLogListWidget/btnClose");

		Until(() => OnScreen("UiGuildMainUiWidget"));
		Tap("UiGuildMainUiWidget/exitButton");
		Until(() => OnScreen("UiGuildObjJoinOrCreat"));
		Assert.Equal(0, member.GuildId);
		Assert.Equal(0, SanguoPlayer.instance.guildID);
		NoExceptions();
	}
}
