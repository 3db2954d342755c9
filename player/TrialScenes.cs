// The main city's guild, arena and trial screens, as the city scene holds them: each screen is a
// root object with its buttons wired to its handlers; the city's buttons open them. Fields left
// unset become placeholder children named after them (the engine stand-in's rule).
using UnityEngine;
using static SceneParts;

public static class TrialScenes
{
	/// <summary>A list row template, hidden as in the prefab; the screen shows its copies.</summary>
	static GameObject Template(Component parent, string name)
	{
		GameObject go = Child(parent, name);
		go.SetActive(false);
		return go;
	}

	/// <summary>A prefab the screen copies as it is (an asset outside the scene), made once by build.</summary>
	static GameObject Prefab(string name, System.Action<GameObject> build = null)
	{
		EngineHost.RegisterPrefab("TrialPrefabs/" + name, build ?? (prefab => { }));
		return Resources.Load<GameObject>("TrialPrefabs/" + name);
	}

	/// <summary>Adds the screens to the city and their buttons to it.</summary>
	public static void AddToHome(SanguoHome home)
	{
		AddGuild(home);
		AddGuildSkillsAndCards(GameObject.Find("UiGuildMainUiWidget").GetComponent<UiGuildMainUiWidget>());
		AddArena(home);
		AddTrials(home);
	}

	/// <summary>Job 29: the trials hub (its tiles come from GameActivityTemplate), the gold mine and the experience library.</summary>
	static void AddTrials(SanguoHome home)
	{
		GameActivityPanel hub = Root<GameActivityPanel>("GameActivityPanel");
		hub.cellObject = Prefab("gameActivityTile", prefab =>
		{
			GameActivityPrefab tile = prefab.AddComponent<GameActivityPrefab>();
			tile.button = prefab.AddComponent<UIButton>();
			tile.button.onClick.Add(new EventDelegate(tile, "OnClicked"));
		});

		GameActivityGoldEctype gold = Root<GameActivityGoldEctype>("GameActivityGoldEctype");
		gold.cellObject = StageCell("goldStage");
		gold.formationObject = Formation("goldTeams");
		Button(gold, "batButton", gold, "OnBatClicked");
		GameActivityExpEctype exp = Root<GameActivityExpEctype>("GameActivityExpEctype");
		exp.cellObject = StageCell("expStage");
		exp.formationObject = Formation("expTeams");
		Button(exp, "batButton", exp, "OnBatClicked");

		// Job 30: the training ground.
		GameActivityDrillEctype drill = Root<GameActivityDrillEctype>("GameActivityDrillEctype");
		drill.formationObject = Formation("drillTeams");
		drill.batButton = Button(drill, "batButton", drill, "OnBatClicked");
		drill.topButton = Button(drill, "topButton", drill, "OnTopClicked");
		drill.downButton = Button(drill, "downButton", drill, "OnDownClicked");
		Button(drill, "addButton", drill, "OnAddClicked");

		// Job 31: plunder and fuse, and the look at a rival's team.
		GameActivityLoot loot = Root<GameActivityLoot>("GameActivityLoot");
		loot.lootObject = Prefab("lootRow", prefab =>
		{
			GameActivityLootLootPrefab row = prefab.AddComponent<GameActivityLootLootPrefab>();
			row.lootBut01 = Button(row, "lootBut01", row, "OnLootClicked");
			row.lootBut10 = Button(row, "lootBut10", row, "OnLoot10Clicked");
			Button(row, "lookButton", row, "OnLookClicked");
		});
		loot.fuseObject = Prefab("fuseRow", prefab =>
		{
			GameActivityLootFusePrefab fuseRow = prefab.AddComponent<GameActivityLootFusePrefab>();
			prefab.AddComponent<UIButton>().onClick.Add(new EventDelegate(fuseRow, "OnClicked"));
		});
		loot.formationPre = Teams(Child<FormationPrefab>(loot, "formationPre"));
		loot.attrLabel = new UILabel[6];
		for (int i = 0; i < loot.attrLabel.Length; i++) loot.attrLabel[i] = Child(loot, "attrLabel" + i).AddComponent<UILabel>();
		loot.fuseButton = Button(loot, "fuseButton", loot, "OnFuseClicked").GetComponent<UIButton>();
		Button(loot, "lootTab", loot, "OnBut1Clicked");
		Button(loot, "fuseTab", loot, "OnBut2Clicked");
		Button(loot, "AddButton", loot, "OnAddBatClicked");
		Button(loot, "mianzhanButton", loot, "OnMianzhanClicked");
		Button(loot, "updateButton", loot, "OnUpdateClicked");
		// Job 34: the maze (its map is in the battle scene, BattleMaze).
		Root<MazePanel>("MazePanel");

		// Job 32: the daily puzzle (the quiz is SanguoHome's own gameActivityZhishiJS): three
		// rows of hero, helmet and calling; a tap on two pieces of a column swaps them.
		GameActivityLink link = Root<GameActivityLink>("GameActivityLink");
		link.heroObj = Pieces(link, "heroWidget");
		link.hatObj = Pieces(link, "hatWidget");
		link.attrObj = Pieces(link, "attrWidget");
		link.heroObjHi = new GameObject[3];
		link.hatObjHi = new GameObject[3];
		link.attrObjHi = new GameObject[3];
		link.heroSpr = new GameObject[3];
		link.hatSpr = new GameObject[3];
		link.attrSpr = new UISprite[3];
		link.showSpr1 = new UISprite[3];
		link.showSpr2 = new UISprite[3];
		for (int i = 0; i < 3; i++)
		{
			link.heroObjHi[i] = Child(link.heroObj[i].transform, "hi");
			link.hatObjHi[i] = Child(link.hatObj[i].transform, "hi");
			link.attrObjHi[i] = Child(link.attrObj[i].transform, "hi");
			link.heroSpr[i] = Child(link.heroObj[i].transform, "model");
			link.hatSpr[i] = Child(link.hatObj[i].transform, "model");
			link.attrSpr[i] = Child(link.attrObj[i].transform, "icon").AddComponent<UISprite>();
			link.showSpr1[i] = Child(link, "rowShade" + i).AddComponent<UISprite>();
			link.showSpr2[i] = Child(link, "rowMark" + i).AddComponent<UISprite>();
		}
		Button(link, "beginButton", link, "OnBeginClicked");
		Button(link, "rankButton", link, "OnRankclicked");
		foreach (GameObject[] column in new[] { link.heroObj, link.hatObj, link.attrObj })
		{
			foreach (GameObject piece in column) UIEventListener.Get(piece).onClick = link.OnTouchClicked;
		}

		// Job 33: the world boss. Its clear button sits on the wait's countdown, which
		// UIBossBattlePanel shows only while a wait runs.
		Child(Child<UILabel>(Root<UIBossBattlePanel>("UIBossBattlePanel"), "labelTiemRest"), "btnBossBattleClearCdTime");
		// Job 35: the invasion screen, a dialog the sweep opens.
		EngineHost.RegisterPrefab("UI/Prefab/UiInvasion", BuildInvasion);

		LookBattleMemberPanel look = Root<LookBattleMemberPanel>("LookBattleMemberPanel");
		look.cellObject = Prefab("itembox");
		look.butSprite = Button(look, "butSprite", look, "OnButClicked");
		Button(look, "backButton", look, "OnBackClicked");
	}

	/// <summary>
	/// Job 34: the maze map of the battle scene: its tiles (a tap goes to BattleMazeTile.onClicked),
	/// the team picker and the chest dialog with its three chests (a tap picks one, by its tag 1-3);
	/// an event's talk and its reward.
	/// </summary>
	public static void AddMaze(BattleUIRoot ui)
	{
		ui.talkPanel = Talk(ui);
		Root<AwardPopupPanel>("AwardPopupPanel");
		BattleMaze maze = Root<BattleMaze>("BattleMaze");
		maze.tilePrefab = Prefab("tilePrefab", prefab =>
		{
			BattleMazeTile tile = prefab.AddComponent<BattleMazeTile>();
			prefab.AddComponent<UIButton>().onClick.Add(new EventDelegate(tile, "onClicked"));
		});
		maze.formationPre = Teams(Child<FormationPrefab>(maze, "formationPre"));
		maze.boxUI = Child(maze, "boxUI");
		Transform chests = maze.boxUI.transform;
		maze.boxNode = Children(chests, "boxNode", 3);
		maze.boxModels = Children(chests, "boxModel", 3);
		maze.rootNode = new GameObject[3];
		maze.itemNameNode = new GameObject[3];
		maze.itembox = new ItemBox[3];
		maze.boxNameLabel = new UILabel[3];
		for (int i = 0; i < 3; i++)
		{
			maze.boxModels[i].tag = (i + 1).ToString();
			UIEventListener.Get(maze.boxModels[i]).onClick = maze.boxSelected;
			maze.rootNode[i] = Child(maze.boxNode[i].transform, "rootNode");
			maze.itemNameNode[i] = Child(maze.rootNode[i].transform, "itemNameNode");
			maze.itembox[i] = Child<ItemBox>(maze.itemNameNode[i].transform, "itembox");
			maze.boxNameLabel[i] = Child<UILabel>(maze.itemNameNode[i].transform, "boxNameLabel");
		}
	}

	/// <summary>The invasion dialog: the invader (its model, level and blood), a team picker, the challenge button.</summary>
	static void BuildInvasion(GameObject prefab)
	{
		UiInvasion inv = prefab.AddComponent<UiInvasion>();
		TopCom(inv, "TopComPrefab");
		Teams(Child<FormationPrefab>(inv, "FormationPrefab"));
		inv.objLeft2 = Child(inv, "objLeft2");
		Child(inv.objLeft2.transform, "BossModelRoot").AddComponent<HomeCharacter>();
		foreach (string name in new[] { "l2_labelTitle", "l2_labelLevel", "l2_labelBlood" }) Child(inv.objLeft2.transform, name).AddComponent<UILabel>();
		GameObject effect = Child(inv, "objEffect");
		effect.SetActive(false);
		foreach (string name in new[] { "smrq_zhongwen", "smrq_hanwen", "smrq_yingwen", "smrq_taiwen" }) Child(effect.transform, name);
		inv.ObjUI = Child(inv, "ObjUI");
		inv.ObjUI.SetActive(false);
		inv.scrollRoot = Child(inv.ObjUI.transform, "scrollRoot");
		inv.scrollRoot.AddComponent<UIGrid>();
		inv.BtnChallenge = Child(inv.ObjUI.transform, "BtnChallenge");
		// The clear button sits on the wait's countdown, which UiInvasion shows only while a wait runs.
		inv.btn_clearCdTime = Child(Child<UILabel>(inv.ObjUI.transform, "labelCdTime").transform, "btn_clearCdTime");
		inv.BtnBack = Child(inv.ObjUI.transform, "BtnBack");
	}

	/// <summary>The bar on top of a screen: its title, back button and the player's stamina, gold and diamonds.</summary>
	static TopComPrefab TopCom(Component parent, string name)
	{
		TopComPrefab top = Child(parent, name).AddComponent<TopComPrefab>();
		Child(top, "TopComBack").AddComponent<UISprite>().gameObject.AddComponent<BoxCollider>();
		foreach (string part in new[] { "Widget1", "Widget2", "Widget3", "Widget4", "TipsWidget" }) Child(top, part);
		foreach (string kind in new[] { "Tili", "Gold", "Diamond", "Else" })
		{
			foreach (string part in new[] { "Bg", "Icon", "AddBut" }) Child(top, kind + part).AddComponent<UISprite>();
			Child(top, kind + "Number").AddComponent<UILabel>();
		}
		Child(top, "TopComNameLabel").AddComponent<UILabel>();
		Child(top, "TipsLabel").AddComponent<UILabel>();
		return top;
	}

	/// <summary>A trial stage row: taps choose it; its rewards are item boxes.</summary>
	static GameObject StageCell(string name)
	{
		return Prefab(name, prefab =>
		{
			GameActivityEctypePrefab row = prefab.AddComponent<GameActivityEctypePrefab>();
			prefab.AddComponent<UIButton>().onClick.Add(new EventDelegate(row, "OnClicked"));
			row.cellObject = Prefab("itembox");
		});
	}

	/// <summary>The team picker a trial screen copies: one tab per team.</summary>
	static GameObject Formation(string name)
	{
		return Prefab(name, prefab => Teams(prefab.AddComponent<FormationPrefab>()));
	}

	/// <summary>Job 28: the arena with its opponents, reports, ranking rewards and honour shop.</summary>
	static void AddArena(SanguoHome home)
	{
		ArenaPanel arena = Root<ArenaPanel>("ArenaPanel");
		Button(home, "arenaButton", arena, "initWidget");
		arena.my3dModel = Slots(arena, "my3dModel");
		arena.enemy3dModel = Slots(arena, "enemy3dModel");
		arena.my3dModelBg = Slots(arena, "my3dModelBg");
		arena.enemy3dModelBg = Slots(arena, "enemy3dModelBg");
		arena.enemyHero = Prefab("enemyHero", prefab => prefab.AddComponent<EnemyHero>());
		arena.addButton = Button(arena, "addButton", arena, "OnAddDareNumberClicked").AddComponent<BoxCollider>();
		arena.clearCdButton = Button(arena, "clearCdButton", arena, "OnClearDareCDTimeClicked");
		Button(arena, "dareButton", arena, "OnDareClicked");
		Button(arena, "rankingsButton", arena, "OnRankingsClicked");
		Button(arena, "combatLogButton", arena, "OnCombatLogClicked");
		Button(arena, "shopButton", arena, "OnArenaShopClicked");
		Button(arena, "oneWinButton", arena, "OnOneWinClicked");
		Button(arena, "updateButton", arena, "OnUpdateClicked");
		Button(arena, "backButton", arena, "OnBackClicked");

		arena.arenaReportPanel = Root<ArenaReportPanel>("ArenaReportPanel");
		arena.arenaReportPanel.reportPrefab = Prefab("arenaReport");
		Button(arena.arenaReportPanel, "backButton", arena.arenaReportPanel, "OnBackClicked");
		arena.arenaGiftPanel = Root<ArenaGiftPanel>("ArenaGiftPanel");
		arena.arenaGiftPanel.rankPrefab = Prefab("arenaRank");
		arena.arenaGiftPanel.giftIcon = new GameObject[3];
		arena.arenaGiftPanel.giftValue = new UILabel[3];
		for (int i = 0; i < 3; i++)
		{
			arena.arenaGiftPanel.giftIcon[i] = Child(arena.arenaGiftPanel.giftNode == null ? (Component)arena.arenaGiftPanel : arena.arenaGiftPanel.giftNode.transform, "giftIcon" + i);
			arena.arenaGiftPanel.giftValue[i] = Child(arena.arenaGiftPanel, "giftValue" + i).AddComponent<UILabel>();
		}
		Button(arena.arenaGiftPanel, "backButton", arena.arenaGiftPanel, "OnBackClicked");

		ArenaShopPanel shop = Root<ArenaShopPanel>("ArenaShopPanel");
		shop.cellObject = Prefab("arenaShopCell", prefab =>
		{
			ArenaShopPrefab cell = prefab.AddComponent<ArenaShopPrefab>();
			prefab.AddComponent<UIButton>().onClick.Add(new EventDelegate(cell, "OnButtonClicked"));
		});
		Button(shop, "updateButton", shop, "OnUpdateClicked");
		Button(shop, "backButton", shop, "OnBackClicked");
	}

	/// <summary>The three pieces of a puzzle column, named as GameActivityLink knows them (heroWidget1...).</summary>
	static GameObject[] Pieces(Component parent, string name)
	{
		GameObject[] pieces = new GameObject[3];
		for (int i = 0; i < pieces.Length; i++) pieces[i] = Child(parent, name + (i + 1));
		return pieces;
	}

	/// <summary>The four team places of a side (the arena shows a team of four).</summary>
	static GameObject[] Slots(Component parent, string name)
	{
		GameObject[] slots = new GameObject[4];
		for (int i = 0; i < slots.Length; i++) slots[i] = Child(parent, name + i);
		return slots;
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
		UIGuildFeastWidget feast = Root<UIGuildFeastWidget>("UIGuildFeastWidget");
		feast.openButton = Button(feast, "openButton", feast, "OnOpenFeastClicked");
		feast.openButton.AddComponent<BoxCollider>();
		Button(feast, "backButton", feast, "OnClickBack");
		UIGuildCleanMineWidget mine = Root<UIGuildCleanMineWidget>("UIGuildCleanMineWidget");
		mine.cellObject = Prefab("mineCell", prefab => prefab.AddComponent<CleanMinePrefab>());
		mine.cellObjectRank = Prefab("mineRank", prefab => prefab.AddComponent<CleanMineRankPrefab>());
		Button(mine, "backButton", mine, "OnClickBack");
		UIGuildStoreWidget store = Root<UIGuildStoreWidget>("UIGuildStoreWidget");
		store.cellObject = Prefab("guildShopCell", prefab =>
		{
			GuildShopPrefab cell = prefab.AddComponent<GuildShopPrefab>();
			prefab.AddComponent<UIButton>().onClick.Add(new EventDelegate(cell, "OnButtonClicked"));
		});
		Button(store, "updateButton", store, "OnUpdateClicked");
		Button(store, "backButton", store, "OnClickBack");
		ArenaShopPopup shopPopup = Root<ArenaShopPopup>("ArenaShopPopup");
		Button(shopPopup, "buyButton", shopPopup, "OnBuyClicked");
		Button(shopPopup, "backButton", shopPopup, "OnBackClicked");

		Template(Root<UIGuildPlayerListWidget>("UIGuildPlayerListWidget"), "PlayerGridItem");
		Template(Root<UIGuildJoinRequesListWidget>("UIGuildJoinRequesListWidget"), "PlayerGridItem");
		Template(Root<UIGuildLogListWidget>("UIGuildLogListWidget"), "LogGridItem");
		// The other guilds: a page (10 guilds) of slots that the screen fills.
		UIGuildOtherGuildWidget other = Root<UIGuildOtherGuildWidget>("UIGuildOtherGuildWidget");
		other.OtherGridRoot = Child(other, "OtherGridRoot");
		Children<GuildJoinItemInfo>(other.OtherGridRoot.transform, "OtherGridItem", 10);
	}

	/// <summary>Job 27: the guild's skill list (a cell per skill, its two buttons opening the gold
	/// or diamond popup) and the card screen (the set-up slots, the card lists, the card prefab),
	/// opened from the guild's main screen.</summary>
	static void AddGuildSkillsAndCards(UiGuildMainUiWidget main)
	{
		Button(main, "skillButton", main, "OnSkillClicked");
		UIGuildSkillWidget skills = Root<UIGuildSkillWidget>("UIGuildSkillWidget");
		skills.cellObject = Template(skills, "cellObject");
		GuildSkillPrefab cell = skills.cellObject.AddComponent<GuildSkillPrefab>();
		cell.button1 = Button(cell, "button1", cell, "OnButton1Clicked");
		cell.button2 = Button(cell, "button2", cell, "OnButton2Clicked");
		Button(skills, "backButton", skills, "OnClickBack");
		GuildSkillUpPopup popup = Child<GuildSkillUpPopup>(skills, "upPopup");
		skills.upPopup = popup;
		popup.input = Child<UIInput>(popup, "input");
		popup.input.label = Child<UILabel>(popup.input, "Label");
		Button(popup, "upButton", popup, "OnUpClicked");
		Button(popup, "qinglingButton", popup, "OnQinglingClicked");
		Button(popup, "backButton", popup, "OnBackClicked");

		EngineHost.RegisterPrefab("UI/Prefab/GuildCard", prefab => Child(prefab.transform, "UI_newfunopen_trail").SetActive(false));
		UIGuildCardUpgradeWidget cards = Root<UIGuildCardUpgradeWidget>("UIGuildCardUpgradeWidget");
		GameObject support = Child(cards, "ObjCardSupport");
		Child<UIGrid>(support.transform, "ObjCardRoot");
		GameObject top = Child(support.transform, "ObjOnTopRoot");
		for (int i = 1; i <= 3; i++) Child<GuildCardTopItem>(top.transform, "topItme" + i);
		GameObject levelUp = Child(cards, "ObjCardLevelUp");
		Child<UIGrid>(levelUp.transform, "ObjCardRoot");
		Template(levelUp.transform, "ObjCardItem");
	}
}
