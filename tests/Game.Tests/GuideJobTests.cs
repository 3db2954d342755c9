using System;
using System.Linq;
using GameServer;
using UnityEngine;
using Xunit;
using static SceneKit;

/// <summary>
/// Jobs 10 and 4 of JOBS.md through the player's scene table and the server stand-in: the guide's two
/// fights (stages 102 and 103, with BattleTutorial), then its first guide (GuideTemplate 1010), its steps,
/// the function it opens, and what a new login keeps of it.
/// </summary>
public class GuideJobTests : ServerTest
{
	static string Failure() { return string.Join("\n", EngineHost.Exceptions); }
	static void Until(Func<bool> done) { SceneKit.Until(done, Failure); }
	static void Tap(string path) { SceneKit.Tap(path, Failure); }

	/// <summary>The guide's talk on screen, its line typed out; then a tap goes on.</summary>
	void Talk(string text)
	{
		Until(() => Label("GuideViewPanel/talkPanel/tasktalkR/detailsLabel") == "[FFF3D6]" + text + "[-]");
		Host.Wait(3);
		Assert.Equal(-1000f, Host.Find("GuideViewPanel/talkPanel").transform.localPosition.z);
		Tap("GuideViewPanel/talkPanel");
	}

	/// <summary>Fights on as the battle guide asks: the card it points at (its slot the one left open) is
	/// played, until done.</summary>
	static void PlayPointedCards(Func<bool> done)
	{
		SceneKit.Until(() =>
		{
			BattleCardManager cards = BattleCardManager.instance;
			if (cards != null && cards.indicator.activeInHierarchy)
			{
				BattleCardSlot slot = cards.slotList.Find(sl => !sl.isSlotLocked() && sl.cardList.Count > 0);
				if (slot != null) UICamera.Tap(slot.cardList[0].gameObject);
			}
			Host.Wait(0.5f);
			return done();
		}, Failure, 3000);
	}

	/// <summary>
	/// Job 10: the guide sends a role with three heroes to stage 102, whose battle guide pauses the fight
	/// and points at the card to play, its second wave too, and on to 103 after the win (the only way the win
	/// panel offers), whose guide has the card played while the enemy winds up its opening skill;
	/// back in the city the first guide starts by itself: the function it opens, its talk, then the guide
	/// view lifts the trials button above its cover and points at it; a tap on the pointer presses the
	/// button. The guide is sent as begun (setKeyValue 2008/6, 0) and as done (1), and a new login keeps
	/// it done and the trials open.
	/// </summary>
	[Fact]
	public void Job10_GuidesFightsThenTheFirstGuidePointsAtItsTargetAndIsKeptDone()
	{
		PlayerState role = PlayerState.Create("Zhang Fei", server.Data, new[] { 1, 3 });
		foreach (GameServer.Hero h in role.Heroes) if (!role.Teams[0].Contains(h.Id)) role.Teams[0].Add(h.Id);
		SceneKit.InCity(server, "guide-", role, role.Nickname, true, Until, Tap, false);
		PlayPointedCards(() => BattleTutorial.instance.lastStep == 3);
		Assert.Equal(102, Field.battleInfo.stageSID);
		PlayPointedCards(() => Host.Find("BattleUIRoot/winPanel/nextButton") != null);
		Assert.Equal(203, BattleTutorial.instance.lastStep); // the second wave opened on its guided card
		Assert.Null(Host.Find("BattleUIRoot/winPanel/backButton"));
		Host.Wait(3); // (the panels still sliding when the scene is left would keep the city's entry from settling)
		Tap("BattleUIRoot/winPanel/nextButton");
		PlayPointedCards(() => Host.Find("BattleUIRoot/winPanel/starConditionRoot") != null);
		Assert.Equal(103, Field.battleInfo.stageSID);
		// 103's guide: the enemy's opening cast, the card played halfway through its wind-up, control back
		// once the cast is over.
		Assert.Equal(8, BattleTutorial.instance.lastStep);
		Assert.Equal(1, PlayerPrefs.GetInt(SanguoPlayer.instance.id + "103Passed", 0));
		Tap("BattleUIRoot/winPanel/starConditionRoot");
		Assert.True(role.GetStage(102).Stars[0] > 0 && role.GetStage(103).Stars[0] > 0);
		// The way back opens once the panel has counted the rewards.
		Until(() =>
		{
			if (Host.Find("BattleUIRoot/winPanel/backButton") != null) UICamera.Tap(Host.Find("BattleUIRoot/winPanel/backButton"));
			Host.Wait(1);
			return Application.loadedLevelName == "sanguohome";
		});
		Talk("Well fought, Zhang Fei! The trials are open now: tap the Trials button to take a look.");
		Until(() => Host.Find("GuideViewPanel/fatherNode/gameActivity") != null);
		Assert.NotNull(Host.Find("GuideViewPanel/shouzhiSprite"));
		Host.Wait(1);
		Assert.Equal(0, role.Guide[GuideManage.stepOneGuideSid]);
		Tap("GuideViewPanel/guideButton");
		Until(() => Host.Find("SanguoHome/DownRightWidget/gameActivity") != null && GameActivityPanel.instance.gameObject.activeSelf);
		Until(() => role.Guide[GuideManage.stepOneGuideSid] == 1);
		Assert.False(GuideManage.getInstance.isGuideRun);

		// A new login: the guide stays done and the function it opened stays open.
		Relogin(role, Until, Tap);
		Assert.Equal(1, SanguoPlayer.instance.guideDict[GuideManage.stepOneGuideSid]);
		Assert.False(GuideManage.getInstance.isGuideRun);
		Assert.NotNull(Host.Find("SanguoHome/DownRightWidget/gameActivity"));
		Assert.Empty(EngineHost.Exceptions);
	}

	/// <summary>
	/// Job 4: with the guide on, the trials' button is hidden until the guide's function step opens
	/// them: the unlock banner, then the button; the unlock achievement is done (2018/3).
	/// </summary>
	[Fact]
	public void Job4_TheGuidesFunctionStepOpensTheTrialsWithTheirBanner()
	{
		PlayerState role = PlayerState.Create("Pang Tong", server.Data, null);
		foreach (int sid in new[] { 102, 103 }) role.GetStage(sid).Stars[0] = 3; // the guide's fights won
		SceneKit.InCity(server, "guide-", role, role.Nickname, true, Until, Tap, false);
		Assert.Null(Host.Find("SanguoHome/DownRightWidget/gameActivity"));
		Until(() => Label("SanguoHome/UI_camera/UiNewFunOpen(Clone)/label_funName") == "Trials");
		Assert.Null(Host.Find("SanguoHome/DownRightWidget/gameActivity"));
		Until(() => Host.Find("SanguoHome/DownRightWidget/gameActivity") != null && Host.Find("SanguoHome/UI_camera/UiNewFunOpen(Clone)") == null);
		Until(() => role.DoneAchievements.Contains(101));
		Until(() => Label("SanguoHome/UI_camera/UIxiala(Clone)/labelTitle") == "Achievement done: Trials Unlocked!");
		Assert.Empty(EngineHost.Exceptions);
	}

	/// <summary>
	/// Job 4: with the guide on, a function opens by its own guide once the role's level reaches its
	/// condition (online rewards at 11: the banner), while one still closed answers with its tip.
	/// </summary>
	[Fact]
	public void Job4_AFunctionOpensAtItsLevelAndAClosedOneShowsItsTip()
	{
		PlayerState role = PlayerState.Create("Xu Shu", server.Data, null);
		role.Level = 11;
		foreach (int sid in new[] { 102, 103 }) role.GetStage(sid).Stars[0] = 3;
		role.Guide[GuideManage.stepOneGuideSid] = 1; // the guide's fights won, the trials opened
		SceneKit.InCity(server, "guide-", role, role.Nickname, true, Until, Tap, false);
		Until(() => Label("SanguoHome/UI_camera/UiNewFunOpen(Clone)/label_funName") == "Online Rewards");
		// the other three of level 11 follow (shop, tavern, level-up), then the trials' loot is still shut
		Until(() => SanguoPlayer.instance.openFunctionSids.Contains(10019) && Host.Find("SanguoHome/UI_camera/UiNewFunOpen(Clone)") == null);
		Assert.Equal(new[] { 101, 10004, 10017, 10018, 10019 }, SanguoPlayer.instance.openFunctionSids.OrderBy(f => f));
		Tap("SanguoHome/DownRightWidget/gameActivity");
		Until(() => Host.Find("GameActivityPanel/rootNode/GameActivityLootButton") != null);
		Tap("GameActivityPanel/rootNode/GameActivityLootButton");
		Until(() => Label("SanguoHome/UI_camera/UIxiala(Clone)/labelTitle") == "Loot opens at level 18.");
		Assert.Empty(EngineHost.Exceptions);
	}
}
