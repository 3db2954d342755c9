// The main city's item screens, as the city scene holds them: the bag with its detail and
// item-source panels (the city's main_bag button opens it), and the blacksmith room
// (QianghuaAndFumoPanel, a part of the city: its two NPCs open the equipment screens and the gem
// screens). Each screen is an object with its buttons wired to its handlers; fields left unset
// become placeholder children named after them (the engine stand-in's rule); arrays the screens
// index are filled here.
using UnityEngine;
using static SceneParts;

public static class ItemScenes
{
	/// <summary>Adds the item screens to the city and the bag button to it.</summary>
	public static void AddToHome(SanguoHome home)
	{
		WireItemBox();
		AddBag(home);
		AddSmith(home);
		AddGems();
	}

	/// <summary>Job 17: the bag (tabs, batch sell), the item detail with its three actions, the item source list.</summary>
	static void AddBag(SanguoHome home)
	{
		Child<UIButton>(home, "main_bag");

		RENRELIOBagPanel bag = Root<RENRELIOBagPanel>("RENRELIOBagPanel");
		string[] tabs = { "OnHeroClicked", "OnEquipClicked", "OnCapClicked", "OnToolClicked", "OnHeroFClicked", "OnEquipFClicked", "OnGemClicked" };
		string[] names = { "HeroPag", "EquipPag", "CapPag", "ToolPag", "HeroFPag", "EquipFPag", "GemPag" };
		bag.pagGameObject = new GameObject[tabs.Length];
		bag.pagHiSprite = new GameObject[tabs.Length];
		bag.pagHiLabel = new UILabel[tabs.Length];
		bag.pagNameLabel = new UILabel[tabs.Length];
		for (int i = 0; i < tabs.Length; i++)
		{
			GameObject tab = Button(bag, names[i], bag, tabs[i]);
			bag.pagGameObject[i] = tab;
			bag.pagHiSprite[i] = Child(tab.transform, "HiSprite");
			bag.pagHiLabel[i] = Child<UILabel>(bag.pagHiSprite[i].transform, "HiLabel");
			bag.pagNameLabel[i] = Child<UILabel>(tab.transform, "NameLabel");
		}
		bag.BatchSellButton = Button(bag, "BatchSellButton", bag, "OnBatchSellClicked");
		bag.BatchSellLabel = Child<UILabel>(bag.BatchSellButton.transform, "BatchSellLabel");
		Child<UIScrollView>(bag, "m_scrollView");

		RENRELIOBagDetailsPanel detail = Root<RENRELIOBagDetailsPanel>("RENRELIOBagDetailsPanel");
		string[] buttons = { "RENRELIOBagButton1", "squad_button1", "RENRELIOBagButton3" };
		for (int i = 0; i < buttons.Length; i++)
		{
			GameObject button = Button(detail, buttons[i], detail, "OnButton" + (i + 1) + "Clicked");
			Child<UILabel>(button.transform, "RENRELIOBagHiLabel" + (i + 1));
			Child<UISprite>(button.transform, "RENRELIOBagNoSprite" + (i + 1));
		}
		Child<UIScrollView>(detail, "RENRELIOBagScrollView");

		NewThingsDropPanel drop = Root<NewThingsDropPanel>("NewThingsDropPanel");
		drop.ItemObj = Child(drop, "ItemObj");
		Child<UILabel>(drop.ItemObj.transform, "Label");
		drop.ItemObj.SetActive(false);
		drop.scrollRoot = Child(drop, "scrollRoot");
		drop.scrollRoot.AddComponent<UIGrid>();
		foreach (string b in new string[] { "btn_shop", "btn_guanka", "btn_activity", "btn_pvp", "btn_other" })
		{
			Child<UISprite>(drop, b).spriteName = "anjian";
		}

		WireEquipSlots();

		NewIntensifySelectPanel select = Root<NewIntensifySelectPanel>("NewIntensifySelectPanel");
		Button(select, "sureButton", select, "OnSureClicked");
		Button(select, "backButton", select, "OnBackClicked");
	}

	/// <summary>
	/// A hero's equipment slots (weapon, jacket, cloak, belt, cap, treasure: EquipTemplate.position
	/// 0-5) open the bag in its dressing mode: each slot button carries its position as its tag,
	/// which HeroFunctionWidget.OnEquipClicked reads. Slots the hero screen already has are kept.
	/// </summary>
	static void WireEquipSlots()
	{
		GameObject root = GameObject.Find("HeroFunctionWidget");
		HeroFunctionWidget hero = root == null ? null : root.GetComponent<HeroFunctionWidget>();
		if (hero == null) return;
		// The team screen's model follows a change of equipment (equipItReturn).
		if (GameObject.Find("SanguoEquipPanel") == null) Root<SanguoEquipPanel>("SanguoEquipPanel");
		string[] names = { "weaponButton", "jackeButton", "cloakButton", "beltButton", "capButton", "gem1Button" };
		UIButton[] slots = { hero.weaponButton, hero.jackeButton, hero.cloakButton, hero.beltButton, hero.capButton, hero.gem1Button };
		for (int i = 0; i < names.Length; i++)
		{
			if (slots[i] != null) continue;
			UIButton slot = Child<UIButton>(hero, names[i]);
			slot.gameObject.tag = i.ToString();
			UIEventListener.Get(slot.gameObject).onClick = hero.OnEquipClicked;
			slots[i] = slot;
		}
		hero.weaponButton = slots[0];
		hero.jackeButton = slots[1];
		hero.cloakButton = slots[2];
		hero.beltButton = slots[3];
		hero.capButton = slots[4];
		hero.gem1Button = slots[5];
	}

	/// <summary>
	/// Job 18: the blacksmith room's entrance (in the city, so that SanguoHome.shortcut finds its
	/// NPCs) and the blacksmith screen with its four pages: upgrade, advance (NewIntensifyPanel),
	/// enchant and reroll (EquipDetailWidget's parts, UIEquipSLSubView for the result).
	/// </summary>
	static void AddSmith(SanguoHome home)
	{
		Child<QianghuaAndFumoPanel>(home, "QianghuaAndFumoPanel");

		QianghuaWidget smith = Root<QianghuaWidget>("QianghuaWidget");
		smith.pageHiSprites = new UISprite[4];
		string[] pages = { "OnEquipClicked", "OnDescClicked", "OnFumoClicked", "OnXilianClicked" };
		string[] names = { "equipPageButton", "descPageButton", "fumoPageButton", "xilianPageButton" };
		for (int i = 0; i < pages.Length; i++)
		{
			GameObject page = Button(smith, names[i], smith, pages[i]);
			smith.pageHiSprites[i] = Child<UISprite>(page.transform, "hiSprite");
		}

		EquipUpgradeWidget upgrade = Child<EquipUpgradeWidget>(smith, "EquipUpgradeWidget");
		EquipDetailWidget detail = Child<EquipDetailWidget>(upgrade, "equipDetail");
		upgrade.equipDetail = detail;
		detail.widget1 = Child<UIWidget>(detail, "widget1");
		detail.widget2 = Child<UIWidget>(detail, "widget2");
		detail.widget3 = Child<UIWidget>(detail, "widget3");
		detail.widget4 = Child<UIWidget>(detail, "widget4");
		detail.attrName = Children<UILabel>(detail.widget2, "attrName", 4);
		detail.attrValue1 = Children<UILabel>(detail.widget2, "attrValue", 4);
		detail.levelLabel = Child<UILabel>(detail.widget2, "levelLabel");
		detail.nameLabel = Child<UILabel>(detail.widget2, "nameLabel");
		detail.moneyLabel = Child<UILabel>(detail.widget2, "moneyLabel");
		detail.qianghauButton = Button(detail.widget2, "qianghauButton", upgrade, "OnQianghuaClicked").AddComponent<BoxCollider>();
		detail.autoQianghuaButton = Button(detail.widget2, "autoQianghuaButton", upgrade, "OnAutoQianghuaClicked").AddComponent<BoxCollider>();

		Child<UIEquipSLSubView>(smith, "UIEquipSLSubView");

		Child<NewIntensifyPanel>(smith, "NewIntensifyPanel");
	}

	/// <summary>Job 19: the gem screen with its inlay and merge pages.</summary>
	static void AddGems()
	{
		FumoWidget gems = Root<FumoWidget>("FumoWidget");
		Button(gems, "inlayButton", gems, "OnInlayButtonClicked");
		Button(gems, "compoundButton", gems, "OnCompoundButtonClicked");

		InlayWidget inlay = Child<InlayWidget>(gems, "InlayWidget");
		inlay.fxNode3 = new GameObject[3];
		for (int i = 0; i < 3; i++) inlay.fxNode3[i] = Child(inlay, "fxNode3_" + i);
		inlay.unloadButton = Button(inlay, "unloadButton", inlay, "OnUnloadButtonClicked").AddComponent<UISprite>();
		inlay.enterButton = Button(inlay, "enterButton", inlay, "OnEnterButtonClicked").AddComponent<UISprite>();
		EquipDetail sockets = Child<EquipDetail>(inlay, "EquipDetail");
		sockets.widget = new UIWidget[3];
		for (int i = 0; i < 3; i++)
		{
			UIWidget w = Child<UIWidget>(sockets, "gem" + i);
			GemWidget gw = w.gameObject.AddComponent<GemWidget>();
			gw.bgBut = Button(w, "bgBut", gw, "OnButtonClicked");
			sockets.widget[i] = w;
		}
		inlay.popupObject = Child<PopupScrollView>(inlay, "popupObject").gameObject;
		inlay.cellObject = Resources.Load("UI/Prefab/itembox") as GameObject;

		CompoundWidget merge = Child<CompoundWidget>(gems, "CompoundWidget");
		merge.comp1Button = Button(merge, "comp1Button", merge, "OnCompound1ButtonClicked").AddComponent<UISprite>();
		merge.comp10Button = Button(merge, "comp10Button", merge, "OnCompound10ButtonClicked").AddComponent<UISprite>();
		Child<GemCompLeftWidget>(merge, "GemCompLeftWidget");
	}
}
