// The main city's own screens, as the city scene holds them: the HUD's profile, power and
// currency buttons, the function rows with their red-dot hints, the campaign (chapter list,
// stage map, stage detail with its helper, rank and sweep screens) and the settings' language
// picker. Fields left unset become placeholder children named after them (the engine
// stand-in's rule); list row templates sit under a hidden holder, so that their copies are shown.
using UnityEngine;

public static class CityScenes
{
	static T Root<T>(string name) where T : Component
	{
		return new GameObject(name).AddComponent<T>();
	}

	static GameObject Child(GameObject parent, string name)
	{
		GameObject go = new GameObject(name);
		go.transform.parent = parent.transform;
		return go;
	}

	static T Child<T>(GameObject parent, string name) where T : Component
	{
		return Child(parent, name).AddComponent<T>();
	}

	/// <summary>A button under the parent that calls the method on target when tapped.</summary>
	static GameObject Button(GameObject parent, string name, MonoBehaviour target, string method)
	{
		GameObject go = Child(parent, name);
		go.AddComponent<UIButton>().onClick.Add(new EventDelegate(target, method));
		return go;
	}

	/// <summary>A button whose target is found when tapped (an object of another scene or a panel
	/// the city makes itself).</summary>
	static GameObject Button(GameObject parent, string name, EventDelegate.Callback call)
	{
		GameObject go = Child(parent, name);
		go.AddComponent<UIButton>().onClick.Add(new EventDelegate(call));
		return go;
	}

	/// <summary>Adds the city's own screens and their buttons to the city.</summary>
	public static void AddToHome(SanguoHome home)
	{
		GameObject prefabs = Child(home.gameObject, "prefabs");
		prefabs.SetActive(false);
		AddHud(home.gameObject);
		AddFunctionRows(home.gameObject);
		AddCampaign(home.gameObject, prefabs);
		Root<PlayerDetailsPanel>("PlayerDetailsPanel");
		Root<SystemLanguagePanel>("SystemLanguagePanel");
		// The reward popup closes with a tap on it.
		AwardPopupPanel award = Root<AwardPopupPanel>("AwardPopupPanel");
		award.gameObject.AddComponent<UIButton>().onClick.Add(new EventDelegate(award, "OnBackClicked"));
		// Job 44: the city's music, muted and unmuted by the settings' music switch.
		GameObject music = Child(home.gameObject, "bgMusic");
		music.AddComponent<AudioSource>();
		music.AddComponent<AudioSourceGather>().m_ast = AudioSourceManage.AudioSoureType.AST_Yinyue;
	}

	/// <summary>Job 5: the name bar opens the profile, the power label the team powers, the
	/// currencies' plus buttons the gold and stamina purchases.</summary>
	static void AddHud(GameObject home)
	{
		GameObject topLeft = Child(home, "topLeftWidget");
		Button(topLeft, "heroButton", () => TopLeftWidget.instance.OnHeroClicked());
		Child<RefreshPower>(topLeft, "powerLabel").IsCanClick = true;
		// The timed offers' buttons are off until TopLeftWidget.updateActivity has read the activity list.
		Child(topLeft, "XSActivity").SetActive(false);
		Child(topLeft, "XGActivity").SetActive(false);
		GameObject topMiddle = Child(home, "topMiddleWidget");
		Button(Child(topMiddle, "jinbiObj"), "addButton", () => SanguoPlayer.instance.ShowBuyGold());
		Button(Child(topMiddle, "tiliObj"), "addButton", () => SanguoPlayer.instance.ShowBuyTili());
	}

	/// <summary>Job 4: the bottom function rows (BtnFunManager lays them out, hiding the closed
	/// functions) and the red-dot hints for mail and friend requests.</summary>
	static void AddFunctionRows(GameObject home)
	{
		GameObject left = Child(home, BtnParentStr.bottomLeft);
		GameObject right = Child(home, BtnParentStr.bottomRight);
		BtnWeightAndSid trials = Child<BtnWeightAndSid>(right, "gameActivity"); // SanguoHome.Start binds it to the trials hub
		trials.sid = 101;
		trials.weight = 1;
		Child<FunctionHintPrefab>(left, "mailHint").m_fht = FunctionHintComn.FunctionHintType.FHT_Mail;
		Child<FunctionHintPrefab>(left, "friendHint").m_fht = FunctionHintComn.FunctionHintType.FHT_Friend;
	}

	/// <summary>Job 6: the chapter list, the stage map with its star gifts and the stage detail with its helper popup.</summary>
	static void AddCampaign(GameObject home, GameObject prefabs)
	{
		WorldPanel world = Child<WorldPanel>(home, "WorldPanel");
		world.cellObject = Child(world.gameObject, "cellObject");
		world.cellObject.AddComponent<WorldListCell>();
		world.cellObject.SetActive(false);
		Button(world.gameObject, "BackButton", world, "OnBackClicked");

		SanguoStageSelect select = Child<SanguoStageSelect>(home, "SanguoStageSelect");
		select.transform.localPosition = new Vector3(5000, 5000, 0);
		Button(select.gameObject, "BackButton", select, "OnBackClicked");
		Stage2DPrefab stage = Child<Stage2DPrefab>(prefabs, "stagePrefab");
		stage.starSprite = new UISprite[3];
		for (int i = 0; i < 3; i++) stage.starSprite[i] = Child<UISprite>(stage.gameObject, "star" + (i + 1));
		stage.gameObject.AddComponent<UIButton>().onClick.Add(new EventDelegate(stage, "OnButtonClicked"));
		select.stagePrefab = stage.gameObject;
		// The chapter's star gifts, opened from the stage map.
		StarGiftPanel gifts = Child<StarGiftPanel>(home, "StarGiftPanel");
		gifts.transform.localPosition = new Vector3(5000, 5000, 0);
		gifts.cellObject = Child<StarGiftPrefab>(prefabs, "starGiftCell").gameObject;
		Button(gifts.gameObject, "BackButton", gifts, "OnBackClicked");
		world.starGiftPanel = gifts;
		Button(select.gameObject, "starGiftButton", world, "OnStarGiftClicked");

		StageDetail detail = Child<StageDetail>(home, "StageDetail");
		select.detailPanel = detail;
		GameObject d = detail.gameObject;
		Button(d, "BackButton", detail, "OnBackClicked");
		Button(d, "ChuangguanButton", detail, "OnChuangguanClicked");
		detail.saodang1Button = Button(d, "saodang1Button", detail, "OnSaodang1Clicked");
		detail.saodang10Button = Button(d, "saodang10Button", detail, "OnSaodang10Clicked");
		Button(d, "HitRankButton", detail, "OnHitRankClicked");
		Button(d, "TimeRankButton", detail, "OnTimeRankClicked");

		HaoyouPopup helpers = Child<HaoyouPopup>(d, "haoyouPopupPanel");
		detail.haoyouPopupPanel = helpers.gameObject;
		helpers.friendCell = Child<FriendCell>(prefabs, "friendCell").gameObject;
		Button(helpers.gameObject, "zhijiejinruButton", helpers, "OnBattleClicked");
		Button(helpers.gameObject, "updateButton", helpers, "OnUpdateClicked");
		Button(helpers.gameObject, "BackButton", helpers, "OnBackClicked");

		StageRankPanel ranks = Child<StageRankPanel>(d, "stageRankPanel");
		detail.stageRankPanel = ranks;
		Root<StageErgodicPanel>("StageErgodicPanel");
	}
}
