using System;
using System.Linq;
using GameServer;
using UnityEngine;
using Xunit;
using static SceneKit;

/// <summary>
/// Jobs 10 and 4 of JOBS.md through the player's scene table and the server stand-in: the first
/// guide (GuideTemplate 1010) of a role back from the guide's two fights, its steps, the function it
/// opens, and what a new login keeps of it.
/// </summary>
public class GuideJobTests : ServerTest
{
	static string Failure() { return string.Join("\n", EngineHost.Exceptions); }
	static void Until(Func<bool> done) { SceneKit.Until(done, Failure); }
	static void Tap(string path) { SceneKit.Tap(path, Failure); }

	/// <summary>A role that has won the guide's fights (stages 102 and 103), in the city with the guide on.</summary>
	PlayerState Role(string name)
	{
		PlayerState role = PlayerState.Create(name, server.Data, null);
		foreach (int sid in new[] { 102, 103 }) role.GetStage(sid).Stars[0] = 3;
		return role;
	}

	/// <summary>Logout from the settings and the same account's login again on its device.</summary>
	void Relogin(PlayerState role)
	{
		Tap("SanguoHome/settingButton");
		Tap("SystemSetPanel/OutGameButtonSprite");
		Until(() => Host.Find("LoginPanel/loginButton") != null);
		Tap("LoginPanel/loginButton");
		Until(() => Application.loadedLevelName == "sanguohome" && Label("SanguoHome/topLeftWidget/nameLabel") == role.Nickname);
		Host.Wait(1);
	}

	/// <summary>The guide's talk: its line typed out, then a tap goes on.</summary>
	void Talk(string text)
	{
		Until(() => Label("GuideViewPanel/talkPanel/tasktalkR/detailsLabel") == "[FFF3D6]" + text + "[-]");
		Host.Wait(3);
		Tap("GuideViewPanel/talkPanel");
	}

	/// <summary>
	/// Job 10: the first guide starts by itself in the city: its talk, then the guide view lifts the
	/// trials button above its cover and points at it; a tap on the pointer presses the button. The
	/// guide is sent as begun (setKeyValue 2008/6, 0) and as done (1), and a new login keeps it done and the trials open.
	/// </summary>
	[Fact]
	public void Job10_FirstGuideTalksPointsAtItsTargetAndIsKeptDone()
	{
		PlayerState role = Role("Zhang Fei");
		SceneKit.InCity(server, "guide-", role, role.Nickname, true, Until, Tap, false);
		Talk("Well fought, Zhang Fei! The rebels are driven off.");
		Assert.Equal(0, role.Guide[GuideManage.stepOneGuideSid]);
		Talk("The trials are open. Tap the Trials button to take a look.");
		Until(() => Host.Find("GuideViewPanel/fatherNode/gameActivity") != null);
		Assert.NotNull(Host.Find("GuideViewPanel/shouzhiSprite"));
		Host.Wait(1);
		Assert.Equal(0, role.Guide[GuideManage.stepOneGuideSid]);
		Tap("GuideViewPanel/guideButton");
		Until(() => Host.Find("SanguoHome/DownRightWidget/gameActivity") != null && GameActivityPanel.instance.gameObject.activeSelf);
		Until(() => role.Guide[GuideManage.stepOneGuideSid] == 1);
		Assert.False(GuideManage.getInstance.isGuideRun);

		// A new login: the guide stays done and the function it opened stays open.
		Relogin(role);
		Assert.Equal(1, SanguoPlayer.instance.guideDict[GuideManage.stepOneGuideSid]);
		Assert.False(GuideManage.getInstance.isGuideRun);
		Assert.NotNull(Host.Find("SanguoHome/DownRightWidget/gameActivity"));
		Assert.Empty(EngineHost.Exceptions);
	}

	/// <summary>
	/// Job 4: with the guide on, the trials stay shut (their button hidden, a tap on a way in tells
	/// why) until the guide's function step opens them: the unlock banner, then the button; the
	/// unlock achievement is done (2018/3).
	/// </summary>
	[Fact]
	public void Job4_TheGuidesFunctionStepOpensTheTrialsWithTheirBanner()
	{
		PlayerState role = Role("Pang Tong");
		SceneKit.InCity(server, "guide-", role, role.Nickname, true, Until, Tap, false);
		Assert.Null(Host.Find("SanguoHome/DownRightWidget/gameActivity"));
		Assert.False(BtnFunManager.getInstance().CheckBtnIsOpenBySid(101));
		Until(() => Label("SanguoHome/UI_camera/UIxiala(Clone)/labelTitle") == "Trials open later in your journey.");

		Talk("Well fought, Pang Tong! The rebels are driven off.");
		Until(() => Label("SanguoHome/UI_camera/UiNewFunOpen(Clone)/label_funName") == "Trials");
		Until(() => Host.Find("SanguoHome/DownRightWidget/gameActivity") != null && Host.Find("SanguoHome/UI_camera/UiNewFunOpen(Clone)") == null);
		Until(() => role.DoneAchievements.Contains(101));
		Until(() => Label("SanguoHome/UI_camera/UIxiala(Clone)/labelTitle") == "Achievement done: Trials Unlocked!");
		Assert.Empty(EngineHost.Exceptions);
	}
}
