/*
 * Plays the arena, guild and trial screens of the game client through the scene table, logging in
 * one fresh role per test and checking both the client's labels and the server's PlayerState. Each
 * test starts with InCity, which creates the role on the server and logs a new device in to the
 * city. It then moves by Tap on hierarchy paths and waits with Until for labels, scenes or
 * server-side values. Battles are won by calling beattacked with a million damage on every enemy,
 * or lost through GiveUp, and left through BackToCity. Every test reads the server through the one
 * shared property, while xUnit calls Dispose after each test to close the connection. Most tests
 * end with NoExceptions, which fails on any exception the host caught that the filter does not
 * drop.
 */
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
	/// <summary>
	/// Every test and helper reaches the server through this property, so accounts, guilds and
	/// arena ranks added by one test are looked up on the same object as the next test's.
	/// </summary>
	static Server server { get { return SharedServer<TrialJobTests>.Value; } }

	/// <summary>
	/// xUnit calls this after each test; the next test's login then begins on a connection it opens
	/// itself.
	/// </summary>
	public void Dispose()
	{
		NetConnectThreadManager.disconnect();
		// The guide flag is static; it is set back to true here whatever the test's login left in
		// it.
		GuideManage.isOpenGuide = true;
	}

	/// <summary>A fresh device whose account already has this role, logged in to the main city (guide off).</summary>
	PlayerState InCity(string name, Action<PlayerState> setUp = null)
	{
		// The role is created on the server before any client exists, so setUp below can change
		// what the login will load.
		PlayerState role = PlayerState.Create(name, server.Data, null);
		// No quest: its talk, closed by the first screen opened, would finish it and pay gold meanwhile.
		role.WaitingTasks.Clear();
		// setUp runs before the login, so the gold, level, teams or stages it sets are already
		// what the city shows on arrival.
		if (setUp != null) setUp(role);
		// Logs a fresh device in under the "trial-" account prefix with the guide off, passing
		// this class's Until and Tap so a timeout reports the caught exceptions.
		SceneKit.InCity(server, "trial-", role, name, false, Until, Tap);
		return role;
	}

	/// <summary>
	/// All caught exceptions, unfiltered, one per line: the message SceneKit shows when a wait or a
	/// tap fails.
	/// </summary>
	static string Failure() { return string.Join("\n", EngineHost.Exceptions); }
	/// <summary>
	/// Until and Tap below add Failure, so every helper in this class reports the host's exceptions
	/// on failure.
	/// </summary>
	static void Until(Func<bool> done) { SceneKit.Until(done, Failure); }
	static void Tap(string path) { SceneKit.Tap(path, Failure); }

	/// <summary>Classes of the battle scene: what they throw is the battle's matter (another area), not these jobs'.</summary>
	static readonly string[] battleScene = { "at Field.", "at Character.", "at MyCamera.", "at BattleTouxiang.", "at BattleEmoiconBubble." };

	/// <summary>The exceptions of the run, but those of the other areas' city screens being built and of the battle scene.</summary>
	static string[] Exceptions()
	{
		// An exception is dropped when its text has "Scenes.BuildHome" but not "TrialScenes", or
		// when it has any battleScene frame: one thrown "at Field.Update" is dropped, one from
		// Scenes.BuildHome inside TrialScenes is kept.
		return EngineHost.Exceptions.Select(e => e.ToString())
			.Where(e => !e.Contains("Scenes.BuildHome") || e.Contains("TrialScenes"))
			.Where(e => !battleScene.Any(e.Contains)).ToArray();
	}

	static void NoExceptions()
	{
		// Failing lists each remaining exception, separated by a blank line.
		string[] found = Exceptions();
		Assert.True(found.Length == 0, string.Join("\n\n", found));
	}

	static bool OnScreen(string path)
	{
		// An object that exists but sits at a local x other than 0 counts as not shown, so this is
		// stricter than Host.Find alone.
		GameObject go = Host.Find(path);
		return go != null && go.transform.localPosition.x == 0;
	}

	/// <summary>A role in the city founds "Guild &lt;id&gt;" through the guild screen; its main screen shows.</summary>
	PlayerState FoundGuild(string name, Action<PlayerState> setUp = null)
	{
		// The guild name is built from the role's Id, so each founder gets a name of its own.
		PlayerState role = InCity(name, setUp);
		Tap("SanguoHome/guildButton");
		Until(() => OnScreen("UiGuildObjJoinOrCreat"));
		Tap("UiGuildObjJoinOrCreat/creatButton");
		Type("UiGuildObjJoinOrCreat/ObjCreat/InputGuildName", "Guild " + role.Id);
		Tap("UiGuildObjJoinOrCreat/ObjCreat/sureButton");
		// The name on the guild's main screen is what proves the server accepted the founding; the
		// wait ends only once that label reads it.
		Until(() => Label("UiGuildMainUiWidget/LabelGuildNameMU") == "Guild " + role.Id);
		return role;
	}

	/// <summary>
	/// Ops.SocialBotGuild is a guild on the server that another test joins; creating one under the
	/// same name must end in the taken-name popup.
	/// </summary>
	[Fact]
	public void Job26_AGuildIsNotFoundedUnderATakenName()
	{
		InCity("Yan Liang");
		Tap("SanguoHome/guildButton");
		Until(() => OnScreen("UiGuildObjJoinOrCreat"));
		Tap("UiGuildObjJoinOrCreat/creatButton");
		Type("UiGuildObjJoinOrCreat/ObjCreat/InputGuildName", Ops.SocialBotGuild);
		Tap("UiGuildObjJoinOrCreat/ObjCreat/sureButton");
		// The refusal is read from the city's popup label, not from the guild screen.
		Until(() => Label("SanguoHome/popupLayerCode/contentLabel") == "That name is already taken.");
		NoExceptions();
	}

	/// <summary>From the city: the guild screen, a search for the guild by name, its join button, its main screen.</summary>
	static void JoinGuild(string guild)
	{
		// Only the first GuildGridItem(Clone) is read and tapped, so the search must put the
		// wanted guild first.
		Tap("SanguoHome/guildButton");
		Until(() => OnScreen("UiGuildObjJoinOrCreat"));
		Type("UiGuildObjJoinOrCreat/InputSearch", guild);
		Tap("UiGuildObjJoinOrCreat/searchButton");
		Until(() => Label("UiGuildObjJoinOrCreat/GuildGridRoot/GuildGridItem(Clone)/LabelGuildName") == guild);
		Tap("UiGuildObjJoinOrCreat/GuildGridRoot/GuildGridItem(Clone)/btnSureToJoin");
		// Waiting for both the screen and the name makes sure the join landed in this guild, not
		// just on some guild screen.
		Until(() => OnScreen("UiGuildMainUiWidget") && Label("UiGuildMainUiWidget/LabelGuildNameMU") == guild);
	}

	/// <summary>
	/// The skill bar starts at 0/100 and 1000 gold adds 10 to it; the special build's 50
	/// contribution pays for one card level-up.
	/// </summary>
	[Fact]
	public void Job27_GuildSkillGainsExperienceAndCardLevelsUp()
	{
		PlayerState founder = FoundGuild("Zhou Yu");
		Tap("UiGuildMainUiWidget/skillButton");
		Until(() => OnScreen("UIGuildSkillWidget") && Label("UIGuildSkillWidget/rootNode/cellObject(Clone)/jinduValue") == "0/100");
		// 1000 gold (the popup's default) give the skill 10 experience.
		Tap("UIGuildSkillWidget/rootNode/cellObject(Clone)/button1");
		Tap("UIGuildSkillWidget/upPopup/upButton");
		// The gold label reading 9,000 after the 1000 spent means the role held 10,000 before; the
		// client and the bar are both awaited together.
		Until(() => Label("UIGuildSkillWidget/rootNode/cellObject(Clone)/jinduValue") == "10/100" && Label("SanguoHome/topMiddleWidget/jinbiLabel") == "9,000");
		// The server records the 1000 gold under TECH_BUILD_PT_VALUE in the role's daily table.
		Assert.Equal(1000, founder.Daily[DailyState.TECH_BUILD_PT_VALUE]);
		Tap("UIGuildSkillWidget/upPopup/backButton");
		Tap("UIGuildSkillWidget/backButton");

		// A special build gives 50 contribution; the first card's level-up takes 10 of it.
		Until(() => OnScreen("UiGuildMainUiWidget"));
		Tap("UiGuildMainUiWidget/levelButton");
		Tap("UIGuildLevelWidget/BtnSpecialBuild");
		// button2 of PopupLayer is tapped as the confirm of every popup in this file; Host.PathOf
		// turns the object into a path Tap can take.
		Tap(Host.PathOf(PopupLayer.instance.button2));
		// The key appears in the server's daily table once the special build is done; waiting for
		// it keeps the following steps from racing the build.
		Until(() => founder.Daily.ContainsKey(22));
		Tap("UIGuildLevelWidget/btnClose");
		// The contribution label reading 50 is the special build's gift, as the comment above
		// counts it.
		Until(() => Label("UiGuildMainUiWidget/LabelContributionMU") == "50");
		Tap("UiGuildMainUiWidget/cardButton");
		Until(() => OnScreen("UIGuildCardUpgradeWidget"));
		Tap("UIGuildCardUpgradeWidget/BtnCardLevelUp");
		// The card rows are built after the tab is tapped, so the wait comes before tapping a
		// row's level-up button.
		Until(() => Host.Find("UIGuildCardUpgradeWidget/ObjCardLevelUp/ObjCardRoot/ObjCardItem(Clone)/BtnLevelUp") != null);
		Tap("UIGuildCardUpgradeWidget/ObjCardLevelUp/ObjCardRoot/ObjCardItem(Clone)/BtnLevelUp");
		Tap("UIGuildCardUpgradeWidget/ObjSureLevelUp/BtnSureLevelUp");
		Until(() => Label("UIGuildCardUpgradeWidget/ObjSureLevelUp/LabelCardLevel") == "Lv.2");
		// 50 given by the build less the 10 the level-up cost leaves 40 under the same daily key.
		Assert.Equal(40, founder.Daily[22]);
		NoExceptions();
	}

	/// <summary>
	/// Two roles share one guild: the founder opens the feast; a second role joins, claims it,
	/// builds, buys and opens a mine cell.
	/// </summary>
	[Fact]
	public void Job27_GuildFeastBuildShopAndMines()
	{
		// The leader opens the feast (a plain member may not); a member joining later is its guest.
		PlayerState founder = FoundGuild("Sun Jian");
		int diamonds = founder.Diamond;
		Tap("UiGuildMainUiWidget/feastButton");
		Until(() => OnScreen("UIGuildFeastWidget"));
		Tap("UIGuildFeastWidget/openButton");
		// The prompt is read right after the tap, with no wait, so the popup opens on the client
		// before any server reply.
		Assert.Equal("Open the feast for 100 diamonds?", PopupLayer.instance.contentLabel.text);
		Tap(Host.PathOf(PopupLayer.instance.button2));
		Until(() => Label("UIGuildFeastWidget/openButtonLabel") == "Claim");
		// The feast costs the founder 100 diamonds on the server.
		Assert.Equal(diamonds - 100, founder.Diamond);

		// Gold is set to 50,000 so the 20,000 simple build leaves a known 30,000 on the label.
		PlayerState role = InCity("Lu Su", r => r.Gold = 50000);
		// SanguoPlayer.instance is now the client of this second login, so the count is this
		// role's own.
		int stones = SanguoPlayer.instance.getItemTotalOnSid(105);
		int stamina = role.Stamina;
		JoinGuild("Guild " + founder.Id);
		Tap("UiGuildMainUiWidget/feastButton");
		Until(() => OnScreen("UIGuildFeastWidget") && Label("UIGuildFeastWidget/openButtonLabel") == "Claim");
		Tap("UIGuildFeastWidget/openButton");
		Until(() => Label("UIGuildFeastWidget/openButtonLabel") == "Claimed");
		// A guest's claim adds 30 stamina on the server.
		Assert.Equal(stamina + 30, role.Stamina);
		Tap("UIGuildFeastWidget/backButton");
		Until(() => OnScreen("UiGuildMainUiWidget"));

		Tap("UiGuildMainUiWidget/levelButton");
		Until(() => OnScreen("UIGuildLevelWidget"));
		Assert.Equal("0/1000", Label("UIGuildLevelWidget/LabelLevelExpPercent"));
		Tap("UIGuildLevelWidget/BtnSimpleBuild");
		Assert.Equal("Spend 20000 gold on a simple build?", PopupLayer.instance.contentLabel.text);
		Tap(Host.PathOf(PopupLayer.instance.button2));
		// A simple build gives 100 of the 1000 guild experience and 10 contribution, and costs
		// 20,000 gold: 50,000 less 20,000 is the 30,000 awaited next.
		Until(() => Label("UIGuildLevelWidget/LabelLevelExpPercent") == "100/1000");
		Until(() => Label("SanguoHome/topMiddleWidget/jinbiLabel") == "30,000");
		Until(() => PopupLayer.instance.contentLabel.text == "Guild exp +100, contribution +10, cost 20000.");
		Assert.Equal(30000, role.Gold);
		// The client's flag shows the day's simple build is used.
		Assert.True(SanguoPlayer.instance.isGuildLevelBuildedSimple);
		Tap("UIGuildLevelWidget/btnClose");
		Until(() => OnScreen("UiGuildMainUiWidget") && Label("UiGuildMainUiWidget/LabelContributionMU") == "10");

		Tap("UiGuildMainUiWidget/storeButton");
		Until(() => OnScreen("UIGuildStoreWidget") && Host.Find("UIGuildStoreWidget/rootNode/guildShopCell(Clone)") != null);
		Assert.Equal("Enchant Stone", Label("UIGuildStoreWidget/rootNode/guildShopCell(Clone)/nameLabel"));
		Assert.Equal("10", Label("UIGuildStoreWidget/rootNode/guildShopCell(Clone)/moneyValue"));
		// The shop's honour label shows the 10 contribution; the stone costs exactly that, so one
		// buy empties it.
		Assert.Equal("10", Label("UIGuildStoreWidget/guildHonorLabel"));
		Tap("UIGuildStoreWidget/rootNode/guildShopCell(Clone)");
		Until(() => Label("ArenaShopPopup/nameLabel") == "Enchant Stone");
		Tap("ArenaShopPopup/buyButton");
		// One buy gives five of item 105; the client count is awaited before the labels.
		Until(() => SanguoPlayer.instance.getItemTotalOnSid(105) == stones + 5);
		// The main screen's contribution and the shop's honour label both drop from 10 to 0.
		Until(() => Label("UiGuildMainUiWidget/LabelContributionMU") == "0" && Label("UIGuildStoreWidget/guildHonorLabel") == "0");
		Assert.Equal("Sold Out", Label("UIGuildStoreWidget/rootNode/guildShopCell(Clone)/nameLabel"));
		// The server's item list holds the same count as the client.
		Assert.Equal(stones + 5, role.Items.Find(i => i.Sid == 105).Num);
		Tap("UIGuildStoreWidget/backButton");

		// The guild's minesweeper: a cell opened counts for the player.
		Tap("UiGuildMainUiWidget/cleanMineButton");
		// The mine grid is ready once its root holds 96 cells; tapping earlier could miss the
		// cell.
		Until(() => OnScreen("UIGuildCleanMineWidget") && UIGuildCleanMineWidget.instance.rootNode.transform.childCount == 96);
		Assert.Equal("0", Label("UIGuildCleanMineWidget/touchAllLabel"));
		Tap("UIGuildCleanMineWidget/rootNode/mineCell(Clone)");
		// Either counter may change, because the opened cell may or may not hold a mine.
		Until(() => Label("UIGuildCleanMineWidget/touchAllLabel") != "0" || Label("UIGuildCleanMineWidget/touchMineLabel") != "0");
		// Host.Screen lines read "path: text", so the text after ": " of each rank-list line is
		// matched against the role's name.
		Assert.Contains("Lu Su", Host.Screen().Where(l => l.StartsWith("UIGuildCleanMineWidget/rootNodeRank/")).Select(l => l.Substring(l.IndexOf(": ") + 2)));
		NoExceptions();
	}

	/// <summary>
	/// A rival at level 7 is registered as an account of its own before the role logs in, so the
	/// arena can list it.
	/// </summary>
	[Fact]
	public void Job28_ArenaWithTheArenaTeamWinsAndLosesForHonourRankReportAndGiftThenBuys()
	{
		PlayerState rival = PlayerState.Create("Dian Wei", server.Data, null);
		rival.Level = 7;
		// The "rival-" account key lets the server find the rival as a player; no device logs in
		// for it.
		server.Accounts["rival-" + rival.Id] = new Account { User = "rival-" + rival.Id, Role = rival };
		PlayerState role = InCity("Xu Chu");
		int gold = role.Gold;

		// The arena team is chosen on the team screen's arena tab.
		Tap("SanguoHome/main_Team");
		Tap("SanguoHeroPanel/TeamTagWidget/arenaButton");
		// Team index 4 is the one the arena tab fills; the tap on squad_1 opens the bag to pick a
		// hero.
		Tap("SanguoHeroPanel/squad_1");
		Until(() => Host.Find("RENRELIOBagPanel/rootNode/squad_hero_2") != null);
		Tap("RENRELIOBagPanel/rootNode/squad_hero_2");
		// The server's arena team holds one hero after the pick, the one with Sid 2.
		Until(() => role.Teams[4].Count == 1);
		Assert.Equal(role.Heroes.Find(h => h.Sid == 2).Id, role.Teams[4][0]);
		Host.Wait(1); // the equipment screen it opened settles

		Tap("SanguoHome/arenaButton");
		Until(() => Label("ArenaPanel/dareNumberLabel") == "5");
		// The role's own place is read from the screen; the rival is expected directly above it at
		// rank − 1.
		int rank = int.Parse(Label("ArenaPanel/myRankLabel"));
		Assert.Equal((rank - 1).ToString(), Rival("Dian Wei").rankLabel.text);
		Assert.Equal("Lv.7", Rival("Dian Wei").levelLabel.text);

		// A won challenge: the rival's place, honour, a report and the one-win gift.
		Challenge("Dian Wei");
		// Only the hero with Sid 2 fights, proving the arena team and not the main team was sent.
		Assert.Equal(new[] { 2 }, Field.instance.mes.Select(c => c.sid));
		// A copy of the enemy list is iterated, so the loop does not depend on the list staying
		// the same while enemies die.
		foreach (Character c in Field.instance.enemies.ToArray()) c.beattacked(Field.instance.mes[0], false, 1000000, false, false);
		BackToCity("winPanel");
		// A won challenge gives 50 honour.
		Assert.Equal(50, role.Honor);
		Tap("SanguoHome/arenaButton");
		// A win swaps places: the role now holds rank − 1.
		Until(() => Label("ArenaPanel/myRankLabel") == (rank - 1).ToString());
		Tap("ArenaPanel/oneWinButton");
		// The one-win gift adds 5000 gold on the server.
		Until(() => role.Gold == gold + 5000);
		Tap("ArenaPanel/combatLogButton");
		Until(() => Label("ArenaReportPanel/rootNode/arenaReport(Clone)/nameLabel") == "Dian Wei");
		Assert.Equal((rank - 1).ToString(), Label("ArenaReportPanel/rootNode/arenaReport(Clone)/rankLabel"));
		Tap("ArenaReportPanel/backButton");
		// The ranking and the daily gift of the place held (ArenaRankTemplate: less gold further down).
		Tap("ArenaPanel/rankingsButton");
		// The gift for place p = rank − 1 is 10000 − 500·(p − 1) within the top ten, else 5000:
		// place 1 gives 10,000, place 3 gives 9,000, place 12 gives 5,000.
		Until(() => Label("ArenaGiftPanel/giftValue0") == (rank - 1 <= 10 ? 10000 - 500 * (rank - 2) : 5000).ToString());
		Tap("ArenaGiftPanel/backButton");

		// A lost one (with whoever is shown now): a little honour, the place kept, a second report, the wait before the next.
		Challenge(UnityEngine.Object.FindObjectsOfType(typeof(EnemyHero)).Cast<EnemyHero>().First().nameLabel.text);
		GiveUp();
		// A lost challenge adds 10 honour: 50 + 10 = 60.
		Assert.Equal(60, role.Honor);
		Tap("SanguoHome/arenaButton");
		// The place is kept and a wait label appears before the next challenge.
		Until(() => Label("ArenaPanel/myRankLabel") == (rank - 1).ToString() && Host.Find("ArenaPanel/dareCdTimeLabel") != null);
		// The clear button is checked only after two seconds, once the timer has started.
		Host.Wait(2); // once the timer runs, VIP privilege 5 offers to clear the wait
		Assert.NotNull(Host.Find("ArenaPanel/clearCdButton"));
		Tap("ArenaPanel/combatLogButton");
		// Two report cards, one for each fight.
		Until(() => UnityEngine.Object.FindObjectsOfType(typeof(ReportPrefab)).Length == 2);
		Tap("ArenaReportPanel/backButton");

		// The honour buys in the arena shop.
		Tap("ArenaPanel/shopButton");
		Until(() => Host.Find("ArenaShopPanel/rootNode/arenaShopCell(Clone)") != null);
		Assert.Equal("60", Label("ArenaShopPanel/honorLabel"));
		Tap("ArenaShopPanel/rootNode/arenaShopCell(Clone)");
		Tap("ArenaShopPopup/buyButton");
		// The first shop item costs 50 honour: 60 − 50 = 10.
		Until(() => Label("ArenaShopPanel/honorLabel") == "10");
		Assert.Equal(10, role.Honor);
		NoExceptions();
	}

	/// <summary>
	/// The role is put first in the server's ranks by hand; after a rival takes that place, refresh
	/// must select the one rival above the role.
	/// </summary>
	[Fact]
	public void ArenaRefreshAfterTheRoleLostFirstPlaceShowsTheRivalAbove()
	{
		PlayerState role = InCity("Pang De");
		foreach (string name in new[] { "Yu Jin", "Yue Jin" })
		{
			PlayerState rival = PlayerState.Create(name, server.Data, null);
			server.Accounts["rival-" + rival.Id] = new Account { User = "rival-" + rival.Id, Role = rival };
		}
		// Inserting at index 0 makes the role rank 1 without a fight.
		server.Ops.arenaRanks.Insert(0, role);
		Tap("SanguoHome/arenaButton");
		Until(() => Label("ArenaPanel/myRankLabel") == "1");
		// The third of the rivals below is chosen.
		string third = server.Ops.arenaRanks[3].Nickname;
		UICamera.Tap(Rival(third).gameObject);
		// Two frames let the selection label update before it is read.
		Host.Frames(2);
		Assert.Equal(third, Label("ArenaPanel/duiwuNameLabel2"));

		// The second takes the first place meanwhile; the refresh shows the one rival now above.
		PlayerState first = server.Ops.arenaRanks[1];
		// Swapping the first two entries moves the role to rank 2, with the former second above
		// it.
		server.Ops.arenaRanks[1] = role;
		server.Ops.arenaRanks[0] = first;
		Tap("ArenaPanel/updateButton");
		Until(() => Label("ArenaPanel/myRankLabel") == "2");
		// The refresh replaces the chosen third with the one rival now above the role.
		Assert.Equal(first.Nickname, Label("ArenaPanel/duiwuNameLabel2"));
	}

	/// <summary>
	/// First throws when no shown card has that name, which fails the test at the lookup.
	/// </summary>
	static EnemyHero Rival(string name)
	{
		return UnityEngine.Object.FindObjectsOfType(typeof(EnemyHero)).Cast<EnemyHero>().First(e => e.nameLabel.text == name);
	}

	/// <summary>The result panel's back button to the city.</summary>
	static void BackToCity(string panel)
	{
		// The back button is tapped on every poll until the city scene and its activity button are
		// up, since one tap can come before the panel lets the player leave.
		SceneKit.Until(() =>
		{
			GameObject back = Host.Find("BattleUIRoot/" + panel + "/backButton");
			if (back != null) UICamera.Tap(back); // answered once the panel's entry allows leaving
			return Application.loadedLevelName == "sanguohome" && Host.Find("SanguoHome/DownRightWidget/gameActivity") != null;
		}, Failure);
		// One second for the city to finish building before the next tap.
		Host.Wait(1);
	}

	/// <summary>The rival's card picked and challenged: the battle scene with its fighters.</summary>
	static void Challenge(string name)
	{
		// The card is tapped by object, not by path, as several cards share the same path.
		UICamera.Tap(Rival(name).gameObject);
		// Two frames for the selection label to take the name.
		Host.Frames(2);
		Assert.Equal(name, Label("ArenaPanel/duiwuNameLabel2"));
		Tap("ArenaPanel/dareButton");
		// The battle counts as loaded only once the Field exists with at least one enemy.
		Until(() => Application.loadedLevelName == "sanguofx" && Field.instance != null && Field.instance.enemies != null && Field.instance.enemies.Count > 0);
		Assert.Equal(BattleInfo.BattleType.BT_竞技场, Field.battleInfo.battleType);
		// Two seconds let the battle start before any enemy is struck.
		Host.Wait(2);
	}

	/// <summary>
	/// The hero with Sid 2 is put in team 1 before login so the gold mine can be fought with the
	/// second team.
	/// </summary>
	[Fact]
	public void Job29_TrialsHubGoldMineAndLibraryFightsWithTheChosenTeamPayAndUseAnAttempt()
	{
		PlayerState role = InCity("Huang Zhong", r => r.Teams[1].Add(r.Heroes.Find(h => h.Sid == 2).Id));
		int gold = role.Gold;
		Tap("SanguoHome/DownRightWidget/gameActivity");
		Until(() => Host.Find("GameActivityPanel/rootNode/GameActivityGoldButton") != null);
		Assert.Equal("Experience Library", Label("GameActivityPanel/rootNode/GameActivityBookButton/nameLabel"));

		// The gold mine's first stage with the second team: its win pays gold and uses an attempt.
		Tap("GameActivityPanel/rootNode/GameActivityGoldButton");
		// The gold mine shows 3 attempts before the fight.
		Until(() => Label("GameActivityGoldEctype/batLabel") == "3");
		Assert.Contains("Opens at level 20", Host.Screen().Where(l => l.StartsWith("GameActivityGoldEctype/rootNode/")).Select(l => l.Substring(l.IndexOf(": ") + 2)));
		// Index [1] of the team buttons picks the second team, the one setUp filled.
		Tap("GameActivityGoldEctype/formationNode/goldTeams(Clone)/rootNode/teamButton(Clone)[1]");
		Tap("GameActivityGoldEctype/batButton");
		// Stage 601 is the gold mine's first stage; Fight checks that stageSID.
		Fight(601);
		Assert.Equal(new[] { 2 }, Field.instance.mes.Select(c => c.sid));
		BackToCity("winPanel");
		// The win pays 5000 gold, read after returning to the city.
		Assert.Equal(gold + 5000, role.Gold);
		Tap("SanguoHome/DownRightWidget/gameActivity");
		Until(() => Host.Find("GameActivityPanel/rootNode/GameActivityGoldButton") != null);
		Tap("GameActivityPanel/rootNode/GameActivityGoldButton");
		// The gold mine now shows 2 attempts left.
		Until(() => Label("GameActivityGoldEctype/batLabel") == "2");
		Tap("GameActivityGoldEctype/TopComPrefab/TopComBack");

		// The library's first stage: experience books.
		Until(() => Host.Find("GameActivityPanel/rootNode/GameActivityBookButton") != null);
		Tap("GameActivityPanel/rootNode/GameActivityBookButton");
		Until(() => Label("GameActivityExpEctype/batLabel") == "3");
		Assert.Equal("Library Hall", Label("GameActivityExpEctype/rootNode/expStage(Clone)/nameLabel"));
		// The count is taken before the fight so the +2 below is measured from it.
		int books = SanguoPlayer.instance.getItemTotalOnSid(23000);
		Tap("GameActivityExpEctype/batButton");
		Fight(611);
		// The library's win adds two of item 23000 before the result panel is left.
		Until(() => SanguoPlayer.instance.getItemTotalOnSid(23000) == books + 2);
		BackToCity("winPanel");
		Tap("SanguoHome/DownRightWidget/gameActivity");
		Until(() => Host.Find("GameActivityPanel/rootNode/GameActivityBookButton") != null);
		Tap("GameActivityPanel/rootNode/GameActivityBookButton");
		// The library's attempts drop from 3 to 2 as well.
		Until(() => Label("GameActivityExpEctype/batLabel") == "2");
		NoExceptions();
	}

	/// <summary>The stage's battle loaded and won: every enemy struck down.</summary>
	static void Fight(int stage)
	{
		// Waits for the battle with enemies, checks the stage SID, lets it run two seconds, then
		// kills every enemy; leaving the result panel is left to the caller.
		Until(() => Application.loadedLevelName == "sanguofx" && Field.instance != null && Field.instance.enemies != null && Field.instance.enemies.Count > 0);
		Assert.Equal(stage, Field.battleInfo.stageSID);
		Host.Wait(2);
		foreach (Character c in Field.instance.enemies.ToArray()) c.beattacked(Field.instance.mes[0], false, 1000000, false, false);
	}

	/// <summary>
	/// The first master has 700 blood; a paid change brings a 1100 master, whose win moves on to
	/// the 1500 master; a lost fight leaves that master at 1300.
	/// </summary>
	[Fact]
	public void Job30_TrainingGroundChangesTheMasterAWonFightMovesOnALostOneKeepsItsBlood()
	{
		PlayerState role = InCity("Zhang He");
		int diamonds = role.Diamond;
		OpenDrill("1/3");
		Assert.Equal("Boar Master", Label("GameActivityDrillEctype/nameLabel"));
		Assert.Equal("700/700", Label("GameActivityDrillEctype/bloodLabel"));
		// The attempt count is wrapped in colour markup, so the whole string is compared.
		Assert.Equal("[FFFFFF]1[-]", Label("GameActivityDrillEctype/batLabel"));

		// topButton shows the next stage's master; downButton goes back before the change.
		Tap("GameActivityDrillEctype/topButton");
		Assert.Equal("2/3", Label("GameActivityDrillEctype/stageLabel"));
		Assert.Equal("Treant Master", Label("GameActivityDrillEctype/nameLabel"));
		Tap("GameActivityDrillEctype/downButton");

		Tap("GameActivityDrillEctype/UpdateHeroButtonSprite");
		Assert.Equal("Change the master for 10 diamonds?", PopupLayer.instance.contentLabel.text);
		Tap(Host.PathOf(PopupLayer.instance.button2));
		// Changing the master costs 10 diamonds and shows a new master with its own full blood.
		Until(() => Label("GameActivityDrillEctype/nameLabel") == "Old Toad");
		Assert.Equal("1100/1100", Label("GameActivityDrillEctype/bloodLabel"));
		Assert.Equal(diamonds - 10, role.Diamond);

		// A won fight: the next master waits at full blood.
		Tap("GameActivityDrillEctype/batButton");
		// The two monsters' 800 + 300 make the 1100 blood the changed master showed.
		FightLoadsWith(800, 300); // a full master's monsters at their full hp
		Assert.Equal(BattleInfo.BattleType.BT_试炼, Field.battleInfo.battleType);
		// The right side holds heroes 103 and 101, in that order.
		Assert.Equal(new[] { 103, 101 }, Field.battleInfo.rightList.Cast<SanguoHero>().Select(h => h.sid));
		Host.Wait(2);
		foreach (Character c in Field.instance.enemies.ToArray()) c.beattacked(Field.instance.mes[0], false, 1000000, false, false);
		BackToCity("winPanel");
		OpenDrill("2/3");
		Assert.Equal("Treant Master", Label("GameActivityDrillEctype/nameLabel"));
		// After the win the next master waits at its full 1500.
		Assert.Equal("1500/1500", Label("GameActivityDrillEctype/bloodLabel"));

		// An attempt bought; a lost fight keeps the blood the master has left.
		Tap("GameActivityDrillEctype/addButton");
		// One attempt is bought through the popup; the label returns to 1 in its markup.
		Tap(Host.PathOf(PopupLayer.instance.button2));
		Until(() => Label("GameActivityDrillEctype/batLabel") == "[FFFFFF]1[-]");
		Tap("GameActivityDrillEctype/batButton");
		// Three monsters at 400 + 800 + 300 make the 1500.
		FightLoadsWith(400, 800, 300);
		Host.Wait(2);
		Character hit = Field.instance.enemies[0];
		// Half the first enemy's current hp is dealt: 400 / 2 = 200, so 1500 − 200 leaves the 1300
		// checked after the loss.
		hit.beattacked(Field.instance.mes[0], false, (int)(hit.getProperty(CharacterDataModel.PropertyType.PT_curhp) / 2), false, false);
		GiveUp();
		OpenDrill("2/3");
		Assert.Equal("Treant Master", Label("GameActivityDrillEctype/nameLabel"));
		Assert.Equal("1300/1500", Label("GameActivityDrillEctype/bloodLabel"));
		NoExceptions();
	}

	/// <summary>
	/// When every monster of the master is killed and the fight is then given up, the master counts
	/// as beaten, yet no gold is paid.
	/// </summary>
	[Fact]
	public void TrainingGroundMasterGivenUpAfterAllItsMonstersFellIsBeatenUnpaid()
	{
		PlayerState role = InCity("Xu Huang");
		OpenDrill("1/3");
		Tap("GameActivityDrillEctype/batButton");
		// Two monsters at 300 + 400 make the first master's 700.
		FightLoadsWith(300, 400);
		Host.Wait(2);
		// Gold is read after loading and before the kill, so any pay for the win would show.
		int gold = role.Gold;
		foreach (Character c in Field.instance.enemies.ToArray()) c.beattacked(Field.instance.mes[0], false, 1000000, false, false);
		GiveUp();
		// Gold is unchanged after giving up.
		Assert.Equal(gold, role.Gold);
		OpenDrill("2/3");
		Assert.Equal("Treant Master", Label("GameActivityDrillEctype/nameLabel"));
		// The stage still moves on to the next master at full blood.
		Assert.Equal("1500/1500", Label("GameActivityDrillEctype/bloodLabel"));
		NoExceptions();
	}

	/// <summary>The fight given up from the pause menu (a loss), back in the city.</summary>
	static void GiveUp()
	{
		// Pause, then exit, then the lose panel's back button to the city.
		Tap("BattleUIRoot/pauseButton");
		Tap("BattleUIRoot/pausePanel/exitButton");
		BackToCity("losePanel");
	}

	/// <summary>The battle scene loaded with as many enemies as given, each at that hp, in order.</summary>
	static void FightLoadsWith(params int[] hp)
	{
		// Waits for exactly as many enemies as hp values, so a fight with one more or one fewer
		// monster times out.
		Until(() => Application.loadedLevelName == "sanguofx" && Field.instance != null && Field.instance.enemies != null && Field.instance.enemies.Count == hp.Length);
		// Current hp is rounded to an int before the compare, since getProperty returns a
		// fractional value.
		Assert.Equal(hp, Field.instance.enemies.Select(c => (int)Math.Round(c.getProperty(CharacterDataModel.PropertyType.PT_curhp))));
	}

	static void OpenDrill(string stage)
	{
		// The drill opens from GameActivityExamButton; the wait on the stage label confirms which
		// master is up.
		Tap("SanguoHome/DownRightWidget/gameActivity");
		Until(() => Host.Find("GameActivityPanel/rootNode/GameActivityExamButton") != null);
		Tap("GameActivityPanel/rootNode/GameActivityExamButton");
		Until(() => Label("GameActivityDrillEctype/stageLabel") == stage);
	}

	/// <summary>
	/// A rival at level 40 and a role at level 40 holding 23 fragments: look, plunder, fuse ten,
	/// then use the starting token.
	/// </summary>
	[Fact]
	public void Job31_PlunderLooksAtARivalWinsFragmentsFusesThemAndUsesAProtectionToken()
	{
		PlayerState rival = PlayerState.Create("Pang De", server.Data, null);
		rival.Level = 40;
		server.Accounts["rival-" + rival.Id] = new Account { User = "rival-" + rival.Id, Role = rival };
		PlayerState role = InCity("Ma Chao", r =>
		{
			r.Level = 40;
			// 23 fragments so two won make 25 and a fuse of ten leaves 15.
			r.Fragment = 23;
		});
		OpenLoot();
		UICamera.Tap(LootRow("Pang De").transform.Find("lookButton").gameObject);
		// The look panel's label has two spaces between name and level.
		Until(() => Label("LookBattleMemberPanel/label1") == "Pang De  Lv.40");
		// One member shown for each hero in the rival's first team.
		Assert.Equal(rival.Teams[0].Count, LookBattleMemberPanel.instance.rootNode.transform.childCount);
		Tap("LookBattleMemberPanel/backButton");

		// A won plunder: two fragments.
		UICamera.Tap(LootRow("Pang De").lootBut01); // named Loot01But<row> by the row
		Until(() => Application.loadedLevelName == "sanguofx" && Field.instance != null && Field.instance.enemies != null && Field.instance.enemies.Count > 0);
		Assert.Equal(BattleInfo.BattleType.BT_夺宝, Field.battleInfo.battleType);
		// The first hero on the right side is the rival's first hero.
		Assert.Equal(rival.Heroes[0].Sid, ((SanguoHero)Field.battleInfo.rightList[0]).sid);
		Host.Wait(2);
		foreach (Character c in Field.instance.enemies.ToArray()) c.beattacked(Field.instance.mes[0], false, 1000000, false, false);
		BackToCity("winPanel");
		// Server and client both hold 23 + 2 = 25.
		Assert.Equal(25, role.Fragment);
		Assert.Equal(25, SanguoPlayer.instance.fragment);

		// Ten of them (five wins, a day's free attempts) make the equipment.
		OpenLoot();
		Tap("GameActivityLoot/fuseTab");
		Assert.Equal("10", Label("GameActivityLoot/numberLabel"));
		Tap("GameActivityLoot/fuseButton");
		Tap(Host.PathOf(PopupLayer.instance.button2));
		// Ten used: 25 − 10 = 15 on server and client.
		Until(() => role.Fragment == 15 && SanguoPlayer.instance.fragment == 15);
		// The fuse gives item 402 with RawType 3.
		Assert.Contains(role.Items, i => i.Sid == 402 && i.RawType == 3);

		// The protection token a new role starts with: two hours safe from plunder.
		Tap("GameActivityLoot/mianzhanButton");
		// Using the token empties item 106 on the client.
		Until(() => SanguoPlayer.instance.getItemSidInNumber(106) == 0);
		// The daily value under key 19 lies 7190 to 7200 seconds past the server clock; 7200 s is
		// two hours, with up to ten seconds allowed for the time taken.
		Assert.InRange(role.Daily[19] - Server.Clock.ToUnixTimeMilliseconds() / 1000, 7190, 7200);
		// The countdown label starts from 01:59, counting the minute already begun.
		Until(() => Label("GameActivityLoot/baohuTimeLabel").StartsWith("01:59:"));
		NoExceptions();
	}

	static void OpenLoot()
	{
		Tap("SanguoHome/DownRightWidget/gameActivity");
		Until(() => Host.Find("GameActivityPanel/rootNode/GameActivityLootButton") != null);
		Tap("GameActivityPanel/rootNode/GameActivityLootButton");
		// The wait needs a row named "Pang De" as well, so the loot list must show such a role.
		Until(() => Label("GameActivityLoot/batLabel") != null && LootRow("Pang De") != null);
	}

	static GameActivityLootLootPrefab LootRow(string name)
	{
		// Only rows active in the hierarchy count; FirstOrDefault gives null when none matches,
		// which OpenLoot's wait relies on.
		return UnityEngine.Object.FindObjectsOfType(typeof(GameActivityLootLootPrefab)).Cast<GameActivityLootLootPrefab>()
			.FirstOrDefault(r => r != null && r.gameObject.activeInHierarchy && r.nameLabel.text == name);
	}

	/// <summary>
	/// Opens the boss, checks the battle, then ends it by calling the stage end directly with −1234
	/// damage and checks the boss screen counts 1234.
	/// </summary>
	[Fact]
	public void Job33_WorldBossFightLoadsAndItsEndCountsTheDamage()
	{
		PlayerState role = InCity("Guan Yu");
		Tap("SanguoHome/DownRightWidget/gameActivity");
		Until(() => Host.Find("GameActivityPanel/rootNode/gameActivityTile(Clone)") != null);
		Assert.Equal("World Boss", Label("GameActivityPanel/rootNode/gameActivityTile(Clone)/nameLabel"));
		Tap("GameActivityPanel/rootNode/gameActivityTile(Clone)");
		Until(() => Label("UIBossBattlePanel/labelBossName") == "Toad Emperor");
		// The blood left is read from the screen so the battle and the later drop can be checked
		// against it.
		int blood = int.Parse(Label("UIBossBattlePanel/labelBloodLeft"));
		Assert.Equal("20000", Label("UIBossBattlePanel/labelBloodRight"));
		Assert.Equal("-", Label("UIBossBattlePanel/labelMyRank"));
		// The clear button exists but is inactive before any fight.
		Assert.False(SanguoPlayer.getObjByName(Host.Find("UIBossBattlePanel"), "btnBossBattleClearCdTime").activeInHierarchy); // no wait to clear

		Tap("UIBossBattlePanel/benFight");
		Until(() => Application.loadedLevelName == "sanguofx");
		Assert.Equal(BattleInfo.BattleType.BT_世界BOSS, Field.battleInfo.battleType);
		// The boss on the right side starts with the blood the panel showed.
		Assert.Equal(blood, Field.battleInfo.rightList.Cast<SanguoHero>().First().blood);
		Tap("BattleUIRoot/pauseButton");
		// The pause panel names the stage; resume keeps the battle running.
		Assert.Equal("World Boss", Label("BattleUIRoot/pausePanel/stageNameLabel"));
		Tap("BattleUIRoot/pausePanel/resumeButton");
		NoExceptions();

		// The battle ends as Field ends it: a loss with the damage dealt (negative, as Field counts it).
		bool answered = false;
		// The reply's first byte is read before the flag is set; the damage passes negative, as
		// the existing comment says.
		new SanguoNetStage().battleEndWorldBoss(false, -1234, m => { m.ReadByte(); answered = true; });
		Until(() => answered);
		// The city is loaded by hand, since no result panel is used here.
		Application.LoadLevel("sanguohome");
		Until(() => Application.loadedLevelName == "sanguohome" && Host.Find("SanguoHome/DownRightWidget/gameActivity") != null);
		Host.Wait(1);
		Tap("SanguoHome/DownRightWidget/gameActivity");
		Until(() => Host.Find("GameActivityPanel/rootNode/gameActivityTile(Clone)") != null);
		Tap("GameActivityPanel/rootNode/gameActivityTile(Clone)");
		// The panel shows 1234 without the sign.
		Until(() => Label("UIBossBattlePanel/labelMyHurt") == "1234");
		// Blood left drops by the same amount: a start of 20000 would show 18766.
		Assert.Equal((blood - 1234).ToString(), Label("UIBossBattlePanel/labelBloodLeft"));
		Assert.NotEqual("-", Label("UIBossBattlePanel/labelMyRank"));
		// After the fight the rest label holds a time, and the clear button sits under it.
		Assert.True(Label("UIBossBattlePanel/labelTiemRest").Contains(":"));
		Assert.NotNull(Host.Find("UIBossBattlePanel/labelTiemRest/btnBossBattleClearCdTime"));
		NoExceptions();
	}

	/// <summary>
	/// Opens the day's normal maze, walks four tiles from the start, and handles each as the tile's
	/// type comes.
	/// </summary>
	[Fact]
	public void Job34_MazeOpensANewMazeWhoseMapOpensAChestMeetsAnEventAndWinsItsFights()
	{
		PlayerState role = InCity("Zhou Yu");
		Tap("SanguoHome/DownRightWidget/gameActivity");
		Until(() => Host.Find("GameActivityPanel/rootNode/GameActivityMazeBtn") != null);
		Tap("GameActivityPanel/rootNode/GameActivityMazeBtn");
		Until(() => OnScreen("MazePanel") && Label("MazePanel/LabelRestNum") == "1");
		Tap("MazePanel/normal");
		Assert.Equal("Open a normal maze?", PopupLayer.instance.contentLabel.text);
		Tap(Host.PathOf(PopupLayer.instance.button2));
		// Five events in the new maze, all left.
		Until(() => Label("MazePanel/detailMaxEvent") == "5");
		Assert.Equal("5", Label("MazePanel/detailCurrentEvent")); // what is left: chest, event, two guards and the lord
		Assert.Equal("0", Label("MazePanel/LabelRestNum")); // the day's maze is used

		Tap("MazePanel/BtnEnter");
		Until(() => Application.loadedLevelName == "sanguofx");
		Assert.Equal(BattleInfo.BattleType.BT_迷宫界面, Field.battleInfo.battleType);
		// Maze 601 and the provider are this role.
		Assert.Equal(601, Field.battleInfo.mazeSID);
		Assert.Equal(role.Id, Field.battleInfo.mazeProviderID);

		// The map is a line from the start to the lord: each tile on the way is met as it comes.
		Until(() => BattleMaze.instance != null && BattleMaze.instance.tileRoot.transform.childCount >= 6 && BattleMaze.instance.allowClick);
		// Stones and gold are taken once; gold is re-read after each paid tile.
		int stones = SanguoPlayer.instance.getItemTotalOnSid(105), gold = role.Gold;
		for (int i = 1; i <= 4; i++)
		{
			// The tiles are taken by index [1] to [4] in the tile root.
			string path = "BattleMaze/tileRoot/tilePrefab(Clone)[" + i + "]";
			BattleMazeTile tile = Host.Find(path).GetComponent<BattleMazeTile>();
			// Each tile is read for its type before it is tapped; after its event the same object
			// must read BMTT_Normal.
			if (tile.type == BattleMazeTileType.BMTT_Box)
			{
				// A chest of three: the one picked holds the difficulty's item; a second tap closes them.
				Tap(path);
				Until(() => Host.Find("BattleMaze/boxUI/boxModel0") != null);
				Tap("BattleMaze/boxUI/boxModel0");
				// The chest gives one of item 105.
				Until(() => SanguoPlayer.instance.getItemTotalOnSid(105) == stones + 1);
				Host.Wait(2);
				// A second tap on the same box closes the chest UI.
				Tap("BattleMaze/boxUI/boxModel0");
				Until(() => Host.Find("BattleMaze/boxUI") == null);
			}
			else if (tile.type == BattleMazeTileType.BMTT_Monster)
			{
				// A guard: its fight (2015/5) won ends as Field ends it (2011/9), back on the map.
				Tap(path);
				Until(() => Field.battleInfo.battleType == BattleInfo.BattleType.BT_迷宫战斗 && Field.instance.enemies != null && Field.instance.enemies.Count > 0);
				Host.Wait(2);
				foreach (Character c in Field.instance.enemies.ToArray()) c.beattacked(Field.instance.mes[0], false, 1000000, false, false);
				// A won guard pays 2000 gold.
				Until(() => role.Gold == gold + 2000);
				gold = role.Gold;
				// The back button is tapped on every poll until the maze scene object is back.
				Until(() => { GameObject back = Host.Find("BattleUIRoot/winPanel/backButton"); if (back != null) UICamera.Tap(back); return Host.Find("BattleMaze") != null; });
			}
			else if (tile.type == BattleMazeTileType.BMTT_Event)
			{
				// An event: its talk, then its gold.
				Tap(path);
				// The talk panel is tapped each poll until the tile turns normal.
				Until(() => { UICamera.Tap(Host.Find("BattleUIRoot/talkPanel")); return tile.type == BattleMazeTileType.BMTT_Normal; });
				// The event pays 1000 gold.
				Assert.Equal(gold + 1000, role.Gold);
				gold = role.Gold;
			}
			Assert.Equal(BattleMazeTileType.BMTT_Normal, tile.type);
			Until(() => BattleMaze.instance.allowClick);
			// The tap on a normal tile moves the player there; the wait checks the position
			// matches the tile.
			Tap(path);
			Until(() => BattleMaze.instance.playerPosx == tile.x && BattleMaze.instance.playerPosy == tile.y && BattleMaze.instance.allowClick);
		}
		// One stone in total, so only one tile of the four was a chest.
		Assert.Equal(stones + 1, SanguoPlayer.instance.getItemTotalOnSid(105));
		// The map's event label reads "1/5" after the walk.
		Assert.Equal("1/5", Label("BattleMaze/shijianNumber"));
		NoExceptions();
	}

	/// <summary>
	/// The first stage is marked played with three stars before login, then swept; the sweep shows
	/// an invader, whose fight and loss are checked.
	/// </summary>
	[Fact]
	public void Job35_SweepFindsAnInvaderWhoseFightLoadsAndItsLostEndIsAnswered()
	{
		PlayerState role = InCity("Ma Chao", r => { r.Stages[0].Played = true; r.Stages[0].Stars = new int[] { 1, 1, 1 }; });
		Tap("SanguoHome/main_stage_open");
		Tap("SanguoHome/WorldPanel/rootNode/cellObject(Clone)/guide_map_1");
		Tap("SanguoHome/SanguoStageSelect/stageRoot/checkpoint1");
		Until(() => Label("SanguoHome/StageDetail/guankeNameLabel") == "Yellow Turban Camp");
		Tap("SanguoHome/StageDetail/saodang1Button");
		// The invasion dialog is found under the city's UI camera.
		const string dialog = "SanguoHome/UI_camera/UiInvasion(Clone)";
		Until(() => Host.Find(dialog + "/ObjUI") != null);
		Assert.Equal("Lv." + role.Level, Label(dialog + "/objLeft2/l2_labelLevel"));
		// The label ends with the markup closer, so EndsWith is used.
		Assert.EndsWith("1100/1100[-]", Label(dialog + "/objLeft2/l2_labelBlood"));
		// No wait to clear before the first fight.
		Assert.False(Host.Find(dialog).GetComponent<UiInvasion>().btn_clearCdTime.activeInHierarchy); // no wait to clear

		Tap(dialog + "/ObjUI/BtnChallenge");
		// Two monsters at 800 + 300 make the 1100 blood.
		FightLoadsWith(800, 300);
		Assert.Equal(BattleInfo.BattleType.BT_神秘入侵, Field.battleInfo.battleType);
		NoExceptions();

		// The lost battle ends as Field ends it: the monsters' blood left (2011/8), answered as a loss.
		bool ended = false;
		// The list pairs each monster with the blood it keeps: 103 at 500 and 101 at 0, so 500 is
		// left; the reply's bool is false.
		new SanguoNetStage().battleEndShenmiruqin(false, new System.Collections.Generic.List<int> { 103, 500, 101, 0 }, m => { m.ReadByte(); Assert.False(m.ReadBool()); ended = true; });
		Until(() => ended);
		// The loss's 5-minute wait is cleared for UiInvasion's price (2 diamonds); with none running, for nothing.
		int diamonds = role.Diamond, cleared = 0;
		// A loss sets a wait; the first clear costs 2 diamonds, the second with no wait costs
		// nothing.
		new SanguoNetGameInvasion().getClearInvasionCdTime(m => cleared++);
		Until(() => cleared == 1);
		Assert.Equal(diamonds - 2, role.Diamond);
		new SanguoNetGameInvasion().getClearInvasionCdTime(m => cleared++);
		Until(() => cleared == 2);
		Assert.Equal(diamonds - 2, role.Diamond);

		// The wounded invader shows again at the next stage start, in place of its fight; its second
		// fight starts from the blood it kept. Given up after its last monster fell, it is killed
		// unpaid, and the next sweep finds a new one.
		GiveUp();
		Tap("SanguoHome/main_stage_open");
		Tap("SanguoHome/WorldPanel/rootNode/cellObject(Clone)/guide_map_1");
		Tap("SanguoHome/SanguoStageSelect/stageRoot/checkpoint1");
		// The stage start with a direct entry; the invader's dialog shows instead of the stage
		// fight.
		Tap("SanguoHome/StageDetail/ChuangguanButton");
		Until(() => Host.Find("SanguoHome/StageDetail/haoyouPopupPanel/zhijiejinruButton") != null);
		Tap("SanguoHome/StageDetail/haoyouPopupPanel/zhijiejinruButton");
		Until(() => Host.Find(dialog + "/ObjUI") != null);
		// The blood it kept: 500 of 1100.
		Assert.EndsWith("500/1100[-]", Label(dialog + "/objLeft2/l2_labelBlood"));
		Tap(dialog + "/ObjUI/BtnChallenge");
		// One monster at 500, the one left alive.
		FightLoadsWith(500);
		Host.Wait(2);
		int gold = role.Gold;
		Field.instance.enemies[0].beattacked(Field.instance.mes[0], false, 1000000, false, false);
		GiveUp();
		// Killing it then giving up pays no gold.
		Assert.Equal(gold, role.Gold);
		Tap("SanguoHome/main_stage_open");
		Tap("SanguoHome/WorldPanel/rootNode/cellObject(Clone)/guide_map_1");
		Tap("SanguoHome/SanguoStageSelect/stageRoot/checkpoint1");
		Tap("SanguoHome/StageDetail/saodang1Button");
		Until(() => Host.Find(dialog + "/ObjUI") != null);
		// The next sweep finds a new invader at full blood.
		Assert.EndsWith("1100/1100[-]", Label(dialog + "/objLeft2/l2_labelBlood"));
		NoExceptions();
	}

	/// <summary>
	/// The pairing game pays 1000 plus 1000 for each right pair; the quiz pays 6000 for ten right,
	/// one more quiz is bought, and the timer continues across a relogin.
	/// </summary>
	[Fact]
	public void Job32_DailyPuzzleAndQuizRewardWhatWasRight()
	{
		PlayerState role = InCity("Xu Shu");
		int gold = role.Gold;
		Tap("SanguoHome/DownRightWidget/gameActivity");
		Until(() => Host.Find("GameActivityPanel/rootNode/GameActivityLinkBtn") != null);
		Tap("GameActivityPanel/rootNode/GameActivityLinkBtn");
		// Five attempts on the pairing game before start.
		Until(() => Label("GameActivityLink/batLbael1") == "5");
		Tap("GameActivityLink/beginButton");
		// beginLabel turns to "OK" and the touch blocker goes off when the hats may be tapped.
		Until(() => Label("GameActivityLink/beginLabel") == "OK" && !GameActivityLink.instance.touchObj.activeSelf);
		Vector3 first = Host.Find("GameActivityLink/hatWidget1").transform.localPosition;
		Tap("GameActivityLink/hatWidget1");
		Tap("GameActivityLink/hatWidget2");
		Until(() => !GameActivityLink.instance.touchObj.activeSelf);
		// Tapping two hats swaps them, so the first's position has changed.
		Assert.NotEqual(first, Host.Find("GameActivityLink/hatWidget1").transform.localPosition);

		Tap("GameActivityLink/beginButton");
		// The right pairs are counted from the result sprites just after the second tap.
		int right = GameActivityLink.instance.showSpr2.Count(m => m.spriteName == "lianliankanzhengque");
		Until(() => role.Daily.ContainsKey(14) && role.Daily[14] == 1);
		// Gold is 1000 plus 1000 for each right one: with three right, +4000.
		Assert.Equal(gold + 1000 + 1000 * right, role.Gold);
		Until(() => Label("GameActivityLink/beginLabel") == "Start");
		// Attempts drop from 5 to 4.
		Assert.Equal("4", Label("GameActivityLink/batLbael1")); // the daily state pushed

		// The quiz: ten questions, each answered right.
		Tap("GameActivityLink/topComPrefab/TopComBack");
		Until(() => Host.Find("GameActivityPanel/rootNode/GameActivityZhishiJSBtn") != null);
		gold = role.Gold;
		Tap("GameActivityPanel/rootNode/GameActivityZhishiJSBtn");
		const string quiz = "SanguoHome/gameActivityZhishiJS/";
		// Two quizzes today before the first.
		Until(() => Label(quiz + "TodayAnswerNumberLabel") == "[C69E6B]Quizzes today: [D6C7A5]2 [-][-]");
		Tap(quiz + "BeginButtonSprite");
		string[] options = { "A", "B", "C", "D" };
		for (int n = 1; n <= 10; n++)
		{
			// Each question is awaited by its counter before reading it.
			Until(() => Label(quiz + "PlanNumberLabel") == n + "/10");
			// The player knows the answers: the data's first answer is the right one.
			string question = Label(quiz + "IssueDetailsLabel");
			// The question's template is found by its text; its answer1 is the right one.
			AnswerTemplate at = AnswerTemplate.manager.Values.Cast<AnswerTemplate>().First(a => a.question == question);
			// The option whose text holds "." + answer1 + "[-]" is picked.
			string option = options.First(o => Label(quiz + "Option" + o + "DescLabel").Contains("." + at.answer1 + "[-]"));
			Tap(quiz + "Option" + option + "DBSprite");
			Tap(quiz + "ConfirmButtonSprite");
		}
		Until(() => Label(quiz + "EndDescLabel2") == "You answered 10 questions right and won:");
		Assert.Equal("Are you a sage or a god?", Label(quiz + "EndDescLabel1"));
		// Ten right pays 6000 gold, the same on server and client.
		Until(() => SanguoPlayer.instance.money == gold + 6000);
		Assert.Equal(gold + 6000, role.Gold);
		// The server counts ten right answers under daily key 18.
		Assert.Equal(10, role.Daily[18]);
		Until(() => SanguoPlayer.instance.getStageDictValue(DailyState.QUIZ_COUNT) == 1); // the daily state pushed

		// One more quiz bought (as many as VIP 0 allows: one); the next buy is refused by the counter pushed.
		Tap(quiz + "BuyAnswerNumButton");
		Tap(Host.PathOf(PopupLayer.instance.button2));
		Until(() => SanguoPlayer.instance.getStageDictValue(DailyState.QUIZ_BUY_COUNT) == 1);
		// The count stays 2: one used, one bought.
		Assert.Equal("[C69E6B]Quizzes today: [D6C7A5]2 [-][-]", Label(quiz + "TodayAnswerNumberLabel"));
		Tap(quiz + "BuyAnswerNumButton");
		// A second buy is refused with localized text 30307.
		Assert.Equal(LocalizationLoader.getNS(30307), PopupLayer.instance.contentLabel.text);

		// The quiz bought, left and taken up again after a new login: the question's timer goes on
		// from where it was.
		Tap(quiz + "BeginButtonSprite");
		Until(() => Label(quiz + "PlanNumberLabel") == "1/10");
		// Five real seconds pass on the question's timer before leaving.
		System.Threading.Thread.Sleep(5000);
		Tap(quiz + "BackButtonSprite");
		// Relogin makes a new session for the same role.
		Relogin(role, Until, Tap);
		Tap("SanguoHome/DownRightWidget/gameActivity");
		Until(() => Host.Find("GameActivityPanel/rootNode/GameActivityZhishiJSBtn") != null);
		Tap("GameActivityPanel/rootNode/GameActivityZhishiJSBtn");
		Until(() => Label(quiz + "PlanNumberLabel") == "1/10");
		// The two digits at offset 8 of the timer are at most 25, so the five seconds slept count
		// against it.
		Assert.True(int.Parse(Label(quiz + "DownTimeLabel").Substring(8, 2)) <= 25, Label(quiz + "DownTimeLabel"));
		NoExceptions();
	}

	/// <summary>
	/// Joins the shared guild, checks members, log, other guilds and leaving, then has the guild
	/// need approval and checks the request on the leader's side.
	/// </summary>
	[Fact]
	public void Job26_JoinSunQuansGuildSeeMembersLogOtherGuildsLeaveAndARequestWaits()
	{
		PlayerState member = InCity("Lu Meng");
		JoinGuild(Ops.SocialBotGuild);
		// The leader is found by the bot's account key.
		PlayerState leader = server.Accounts[Ops.SocialBotUser].Role;
		Assert.Equal(leader.GuildId, member.GuildId);
		// The client's guild id matches the server's.
		Assert.Equal(leader.GuildId, SanguoPlayer.instance.guildID);

		Tap("UiGuildMainUiWidget/memberButton");
		Until(() => OnScreen("UIGuildPlayerListWidget") && Host.Find("UIGuildPlayerListWidget/PlayerGridRoot/PlayerGridItem(Clone)") != null);
		string[] names = Host.Screen().Where(l => l.Contains("/PlayerGridItem(Clone)/LabelPlayerName: ")).Select(l => l.Substring(l.IndexOf(": ") + 2)).ToArray();
		// Names are sorted before the compare, since the screen order is not checked.
		Assert.Equal(new[] { "Lu Meng", "Sun Quan" }, names.OrderBy(n => n));
		Tap("UIGuildPlayerListWidget/btnClose");

		Until(() => OnScreen("UiGuildMainUiWidget"));
		Tap("UiGuildMainUiWidget/logButton");
		Until(() => OnScreen("UIGuildLogListWidget") && Host.Find("UIGuildLogListWidget/LogGridRoot/LogGridItem(Clone)") != null);
		Assert.Contains(Host.Screen(), l => l.Contains("/LabelLogDes: ") && l.Contains("Lu Meng"));
		Tap("UIGuildLogListWidget/btnClose");

		Until(() => OnScreen("UiGuildMainUiWidget"));
		Tap("UiGuildMainUiWidget/otherGuildButton");
		// The first item of the other-guild list is the bot's guild.
		Until(() => OnScreen("UIGuildOtherGuildWidget") && Shown("OtherGridItem0/LabelGuildName: " + Ops.SocialBotGuild));
		Tap("UIGuildOtherGuildWidget/BtnClose");

		Until(() => OnScreen("UiGuildMainUiWidget"));
		Tap("UiGuildMainUiWidget/exitButton");
		Until(() => OnScreen("UiGuildObjJoinOrCreat"));
		Assert.Equal(0, member.GuildId);
		// Leaving resets the guild id on server and client.
		Assert.Equal(0, SanguoPlayer.instance.guildID);

		// While requests wait for the leader, one shows on the leader's side.
		Guild wu = server.Ops.Guilds.Find(g => g.Id == leader.GuildId);
		// RequestType 0 makes joins wait for the leader.
		wu.RequestType = 0;
		Tap("UiGuildObjJoinOrCreat/searchButton");
		Until(() => Label("UiGuildObjJoinOrCreat/GuildGridRoot/GuildGridItem(Clone)/LabelGuildName") == Ops.SocialBotGuild);
		Tap("UiGuildObjJoinOrCreat/GuildGridRoot/GuildGridItem(Clone)/btnSureToJoin");
		// The server holds the member's request.
		Until(() => wu.Requests.Contains(member));
		// The leader logs in on a new device to see the request.
		SceneKit.InCity(server, "trial-", leader, Ops.SocialBotName, false, Until, Tap);
		Tap("SanguoHome/guildButton");
		Until(() => OnScreen("UiGuildMainUiWidget"));
		Tap("UiGuildMainUiWidget/BtnRequestList");
		Until(() => OnScreen("UIGuildJoinRequesListWidget") && Shown("/PlayerGridItem(Clone)/LabelPlayerName: Lu Meng"));
		// RequestType is set back to 1, since the guild is on the shared server and JoinGuild
		// waits for a join to land on the main screen.
		wu.RequestType = 1;
		NoExceptions();
	}

	/// <summary>
	/// True when any screen line holds the text, anywhere on screen.
	/// </summary>
	static bool Shown(string text) { return Host.Screen().Any(l => l.Contains(text)); }
}
