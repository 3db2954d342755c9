using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class InterfaceTests : EngineTest
{
	/// <summary>
	/// A note template's desc holds a localization id as text, and its type picks which tip the
	/// loading screen shows.
	/// </summary>
	[Fact]
	public void LoadSceneShowsATipOfTheBattleKindThenLoadsTheNamedScene()
	{
		Dictionary<int, BaseTemplate> saved = NoteTemplate.manager;
		NoteTemplate.manager = new Dictionary<int, BaseTemplate>();
		try
		{
			NoteTemplate.manager[1] = new NoteTemplate { sid = 1, type = (int)NoteType.Type_stage, desc = "71001" };
			NoteTemplate.manager[2] = new NoteTemplate { sid = 2, type = (int)NoteType.Type_jinji, desc = "71002" };
			LocalizationLoader.manager[71001] = "stage tip";
			LocalizationLoader.manager[71002] = "arena tip";
			List<string> built = new List<string>();
			LoadScene loading = null;
			// Each registered builder records its scene name, so the assertions below can check
			// which scenes were built and in what order.
			EngineHost.RegisterScene("LoadScene", () => { built.Add("LoadScene"); loading = new GameObject("root").AddComponent<LoadScene>(); });
			EngineHost.RegisterScene("sanguohome", () => built.Add("sanguohome"));
			EngineHost.RegisterScene("sanguofx", () => built.Add("sanguofx"));

			LoadSceneData.loadSceneName = "sanguofx";
			// The jinji note type selects template 2, whose text id 71002 reads "arena tip".
			LoadScene.setNoteTypeAndStageID(NoteType.Type_jinji, 5);
			Application.LoadLevel("LoadScene");
			// After two frames only the loading screen exists; three more frames let it load the
			// scene named in LoadSceneData.
			Loop.Run(2);
			Assert.Equal(new[] { "LoadScene" }, built); // the loading screen is drawn first
			Assert.Equal("arena tip", loading.noteLabel.text);
			Loop.Run(3);
			Assert.Equal(new[] { "LoadScene", "sanguofx" }, built);
			Assert.Equal("sanguofx", Application.loadedLevelName);
		}
		finally
		{
			NoteTemplate.manager = saved;
		}
	}

	/// <summary>
	/// A function with a NewFunOpenTemplate is closed unless its sid is in the player's open
	/// functions or isAllFunOpen is set. When closed, its localized errorDes text is queued in
	/// SanguoHome.xialaList unless the second argument is false.
	/// </summary>
	[Fact]
	public void FunctionGateOpensByGuideOrSwitchAndTellsWhyWhenClosed()
	{
		Dictionary<int, BaseTemplate> saved = NewFunOpenTemplate.manager;
		NewFunOpenTemplate.manager = new Dictionary<int, BaseTemplate>();
		SanguoHome.xialaList.Clear();
		try
		{
			NewFunOpenTemplate.manager[10017] = new NewFunOpenTemplate { sid = 10017, errorDes = "72001" };
			LocalizationLoader.manager[72001] = "Shop opens at level 10";
			SanguoPlayer.instance = new SanguoPlayer();
			// The gate reads SanguoPlayer.instance, so a fresh player is installed just before it
			// is used.
			BtnFunManager gate = BtnFunManager.getInstance();

			// Passing false checks the gate quietly, and nothing is queued.
			Assert.False(gate.CheckBtnIsOpenBySid(10017, false));
			Assert.Empty(SanguoHome.xialaList);
			Assert.False(gate.CheckBtnIsOpenBySid(10017));
			Assert.Equal(new[] { "Shop opens at level 10" }, SanguoHome.xialaList);
			Assert.True(gate.CheckBtnIsOpenBySid(10099)); // no template: never gated

			SanguoPlayer.instance.openFunctionSids.Add(10017);
			Assert.True(gate.CheckBtnIsOpenBySid(10017));
			SanguoPlayer.instance.openFunctionSids.Clear();
			// isAllFunOpen is static and opens every function. The finally block clears it so
			// other tests are still gated.
			SanguoPlayer.isAllFunOpen = true;
			Assert.True(gate.CheckBtnIsOpenBySid(10017));
		}
		finally
		{
			SanguoPlayer.isAllFunOpen = false;
			SanguoHome.xialaList.Clear();
			NewFunOpenTemplate.manager = saved;
		}
	}

	/// <summary>
	/// button2 runs the first callback and button1 the second, and each tap hides the box.
	/// </summary>
	[Fact]
	public void PopupButtonsHideTheBoxAndCallTheirCallbacks()
	{
		PopupLayer popup = null;
		Loop.LoadScene("popup", () => popup = new GameObject("popup").AddComponent<PopupLayer>());
		Assert.False(popup.gameObject.activeSelf);
		int yes = 0, no = 0;

		popup.initWidget("Sure?", () => yes++, () => no++);
		Assert.True(popup.gameObject.activeSelf);
		Assert.Equal("Sure?", popup.contentLabel.text);
		UICamera.Tap(popup.button2);
		// The tap on button2 counted as "yes" and hid the box.
		Assert.Equal((1, 0), (yes, no));
		Assert.False(popup.gameObject.activeSelf);

		popup.initWidget("Again?", () => yes++, () => no++);
		UICamera.Tap(popup.button1);
		Assert.Equal((1, 1), (yes, no));

		// a callback may open the box again
		popup.initWidget("First", () => popup.initWidget("Second", null, null), null);
		popup.setShow2Button(false);
		UICamera.Tap(popup.button1); // hidden: reaches nothing
		Assert.Equal((1, 1), (yes, no));
		// The box is shown after this tap even though the tap hides it. That means the box is
		// hidden before the callback runs, so a callback can reopen it.
		UICamera.Tap(popup.button2);
		Assert.True(popup.gameObject.activeSelf);
		Assert.Equal("Second", popup.contentLabel.text);
		Assert.True(popup.button1.activeSelf); // each initWidget brings both buttons back
	}
}
