// The main city's guild, arena and trial screens, as the city scene holds them: each screen is a
// root object with its buttons wired to its handlers; the city's buttons open them. Fields left
// unset become placeholder children named after them (the engine stand-in's rule).
using UnityEngine;

public static class TrialScenes
{
	static T Root<T>(string name) where T : Component
	{
		return new GameObject(name).AddComponent<T>();
	}

	static GameObject Child(Component parent, string name)
	{
		GameObject go = new GameObject(name);
		go.transform.parent = parent.transform;
		return go;
	}

	/// <summary>A button under the parent that calls the method on target when tapped.</summary>
	static GameObject Button(Component parent, string name, MonoBehaviour target, string method)
	{
		GameObject go = Child(parent, name);
		go.AddComponent<UIButton>().onClick.Add(new EventDelegate(target, method));
		return go;
	}

	/// <summary>A list row template, hidden as in the prefab; the screen shows its copies.</summary>
	static GameObject Template(Component parent, string name)
	{
		GameObject go = Child(parent, name);
		go.SetActive(false);
		return go;
	}

	/// <summary>A prefab the screen copies as it is (a placeholder asset, outside the scene).</summary>
	static GameObject Prefab(string name)
	{
		return Resources.Load<GameObject>("TrialPrefabs/" + name);
	}

	/// <summary>Adds the screens to the city and their buttons to it.</summary>
	public static void AddToHome(SanguoHome home)
	{
		AddGuild(home);
	}

	/// <summary>Job 26: the guild's join-or-create screen, its main screen and the member, request and log lists.</summary>
	static void AddGuild(SanguoHome home)
	{
		UiGuildMainUiWidget main = Root<UiGuildMainUiWidget>("UiGuildMainUiWidget");
		UiGuildObjJoinOrCreat join = Root<UiGuildObjJoinOrCreat>("UiGuildObjJoinOrCreat");
		Button(home, "guildButton", main, "enterGuild");

		join.GuildGridItem = Template(join, "GuildGridItem");
		join.ObjCreat = Child(join, "ObjCreat");
		join.InputGuildName = Child(join.ObjCreat.GetComponent<Transform>(), "InputGuildName").AddComponent<UIInput>();
		join.InputGuildDes = Child(join.ObjCreat.GetComponent<Transform>(), "InputGuildDes").AddComponent<UIInput>();
		Button(join.ObjCreat.transform, "sureButton", join, "OnSureCreatClicked");
		Button(join.ObjCreat.transform, "closeButton", join, "OnCreatCloseClicked");
		Button(join, "creatButton", join, "OnCreatClicked");
		Button(join, "searchButton", join, "OnSearchClicked");
		Button(join, "pageLeftButton", join, "OnPageLeftClicked");
		Button(join, "pageRightButton", join, "OnPageRightClicked");
		Button(join, "backButton", join, "OnBackClicked");

		main.BtnRequestList = Button(main, "BtnRequestList", main, "OnRequestListClicked");
		main.BtnEditNotice = Button(main, "BtnEditNotice", main, "OnEditNoticeClicked");
		Button(main, "memberButton", main, "OnMemberClicked");
		Button(main, "logButton", main, "OnLogClicked");
		Button(main, "otherGuildButton", main, "OnOtherGuildClicked");
		Button(main, "exitButton", main, "OnExitGuildClicked");
		Button(main, "backButton", main, "OnBackClicked");

		// Job 27: the guild's activities open from its main screen.
		Button(main, "levelButton", main, "OnLevelClicked");
		Button(main, "feastButton", main, "OnFeastClicked");
		Button(main, "cleanMineButton", main, "OnCleanMineClicked");
		Button(main, "storeButton", main, "OnStoreClicked");
		Button(main, "cardButton", main, "OnCardClicked");
		Root<UIGuildLevelWidget>("UIGuildLevelWidget");
		UIGuildStoreWidget store = Root<UIGuildStoreWidget>("UIGuildStoreWidget");
		store.cellObject = Prefab("guildShopCell");
		GuildShopPrefab cell = store.cellObject.AddComponent<GuildShopPrefab>();
		store.cellObject.AddComponent<UIButton>().onClick.Add(new EventDelegate(cell, "OnButtonClicked"));
		Button(store, "updateButton", store, "OnUpdateClicked");
		Button(store, "backButton", store, "OnClickBack");
		ArenaShopPopup shopPopup = Root<ArenaShopPopup>("ArenaShopPopup");
		Button(shopPopup, "buyButton", shopPopup, "OnBuyClicked");
		Button(shopPopup, "backButton", shopPopup, "OnBackClicked");

		Template(Root<UIGuildPlayerListWidget>("UIGuildPlayerListWidget"), "PlayerGridItem");
		Template(Root<UIGuildJoinRequesListWidget>("UIGuildJoinRequesListWidget"), "PlayerGridItem");
		Template(Root<UIGuildLogListWidget>("UIGuildLogListWidget"), "LogGridItem");
	}
}
