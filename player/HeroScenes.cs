// The main city's hero screens, as the city scene holds them: the hero bag, a hero's functions
// (level-up, star-up, awakening, skills, attributes), the team and equipment screens and the
// decompose/synthesize screen, each a root object with its buttons wired to its handlers; the
// city's buttons open them. Fields left unset become placeholder children named after them (the
// engine stand-in's rule); arrays the screens index are filled here.
using UnityEngine;
using static SceneParts;

public static class HeroScenes
{
	/// <summary>Adds the hero screens to the city.</summary>
	public static void AddToHome(SanguoHome home)
	{
		WireItemBox();
		AddHeroBag();
		AddHeroFunction();
		AddSkills();
		Root<HeroAttrWidget>("HeroAttrWidget");
		AddFenjie(home);
		AddTeam(home);
	}

	/// <summary>
	/// The team screen: four hero slots (tapping one opens its equipment), the team tabs (a second
	/// tap renames the team), the team's bonds and its helpers; the equipment screen it opens.
	/// </summary>
	static void AddTeam(SanguoHome home)
	{
		SanguoHeroPanel team = Root<SanguoHeroPanel>("SanguoHeroPanel");
		UIEventListener.Get(Child(home, "main_Team")).onClick = go => SanguoHeroPanel.instance.onEnter(true);
		team.heroModels = new SanguoHeroPanelModel[4];
		team.nameObject = new FormationNamePrefab[4];
		for (int i = 0; i < 4; i++)
		{
			team.heroModels[i] = Child<SanguoHeroPanelModel>(team, "squad_" + (i + 1));
			team.heroModels[i].gameObject.tag = i.ToString();
			team.heroModels[i].gameObject.AddComponent<UIEventListener>().onClick = team.onHeroClicked;
			team.nameObject[i] = Child<FormationNamePrefab>(team, "nameObject" + i);
		}
		TeamTagWidget tags = Child<TeamTagWidget>(team, "TeamTagWidget");
		tags.teamObjects = new GameObject[4];
		for (int i = 0; i < 4; i++) tags.teamObjects[i] = TeamTab(tags, "team" + (i + 1));
		ChangeTeamName rename = Root<ChangeTeamName>("ChangeTeamName");
		Button(rename, "sureButton", rename, "OnSureClicked");
		Button(rename, "backButton", rename, "OnBackClicked");
		tags.arenaButton = Button(tags, "arenaButton", tags, "OnTeamArenaButtonClicked").GetComponent<UIButton>();
		HelperWidgetScript helpers = Root<HelperWidgetScript>("HelperWidgetScript");
		UIEventListener.Get(Child(team, "helperButton")).onClick = go => helpers.initWidget(TeamTagWidget.instance.getTramIndex(), null);
		SanguoEquipPanel equip = Root<SanguoEquipPanel>("SanguoEquipPanel");
		equip.unloadButton = Button(equip, "unloadButton", equip, "OnUnloadButtonClick").AddComponent<UISprite>();
		equip.detailButton = Button(equip, "detailButton", equip, "OnDetailButtonClick").AddComponent<UISprite>();
		equip.leftSprite = Button(equip, "leftSprite", equip, "OnLeftClicked");
		equip.rightSprite = Button(equip, "rightSprite", equip, "OnRightClicked");
	}

	/// <summary>
	/// The decompose and synthesize screen (the city's fenjiePanel) and the city button that
	/// opens it.
	/// </summary>
	static void AddFenjie(SanguoHome home)
	{
		FenjiePanel fenjie = Child<FenjiePanel>(home, "fenjiePanel");
		home.fenjiePanel = fenjie;
		Button(home, "main_Fenjie", fenjie, "initWidget");
		fenjie.addBoxCollider = Children<BoxCollider>(fenjie, "addBox", 6);
		fenjie.itemBox = new GameObject[6];
		for (int i = 0; i < 6; i++)
		{
			fenjie.itemBox[i] = Object.Instantiate(Resources.Load("UI/Prefab/itembox")) as GameObject;
			fenjie.itemBox[i].name = "itemBox" + i;
			fenjie.itemBox[i].transform.parent = fenjie.addBoxCollider[i].transform;
		}
		fenjie.addBoxFx = Children(fenjie, "addBoxFx", 6);
		fenjie.pageLabel = Children<UILabel>(fenjie, "pageLabel", 3);
		fenjie.pageHiSprite = Children<UISprite>(fenjie, "pageHiSprite", 3);
		fenjie.pageHiFont = Children<UISprite>(fenjie, "pageHiFont", 3);
		fenjie.autoAddBoxCollider = Button(fenjie, "autoAddButton", fenjie, "OnAutoaddClicked").GetComponent<UIButton>();
		fenjie.fenjieBoxCollider = Button(fenjie, "fenjieButton", fenjie, "OnFenjieClicked").GetComponent<UIButton>();
		Button(fenjie, "heroPageButton", fenjie, "OnHeroClicked");
		Button(fenjie, "equipPageButton", fenjie, "OnEquipClicked");
		Button(fenjie, "hechengPageButton", fenjie, "OnHcClick");
		Button(fenjie, "backButton", fenjie, "OnBackClicked");
		GameObject hc = Child(fenjie, "objHeCheng");
		fenjie.objHeCheng = hc;
		Child(hc.transform, "HCScrollRoot").AddComponent<UIGrid>();
		Child(hc.transform, "HcItem").SetActive(false);
	}

	/// <summary>The hero bag (the city's main_HeroBag): its function tabs and class filters.</summary>
	static void AddHeroBag()
	{
		RENRELIOHeroBagPanel bag = Root<RENRELIOHeroBagPanel>("RENRELIOHeroBagPanel");
		// A hero card's fragment count sits on its part for an unowned hero (obj2).
		GameObject card = Resources.Load("UI/Prefab/HeroBagPrefab") as GameObject;
		Child<UILabel>(Child(card.transform, "obj2").transform, "JinduLabel");
		Button(bag, "HeroDescButton", bag, "OnDescClicked");
		Button(bag, "HeroWakeButton", bag, "OnWakeClicked");
		Button(bag, "HeroUpstarButton", bag, "OnUpstarClicked");
		Button(bag, "HeroUplvlButton", bag, "OnUplvlClicked");
		Button(bag, "HeroUpskillButton", bag, "OnUpSkillClicked");
		Button(bag, "HeroAttrButton", bag, "OnAttrClicked");
		Button(bag, "HeroAllButton", bag, "OnAllClicked");
		Button(bag, "HeroZhanshiButton", bag, "OnZhanshiClicked");
		Button(bag, "HeroFashiButton", bag, "OnFashiClicked");
		Button(bag, "HeroShushiButton", bag, "OnShushiClicked");
		Button(bag, "HeroSheshouButton", bag, "OnSheshouClicked");
	}

	/// <summary>One hero's page with its level-up, star-up and awakening panels.</summary>
	static void AddHeroFunction()
	{
		HeroFunctionWidget hero = Root<HeroFunctionWidget>("HeroFunctionWidget");
		hero.captainButton = Button(hero, "captainButton", hero, "OnCaptainSetClicked").AddComponent<UISprite>();
		// The captain's lock, shown on the captain alone, carries its "Captain" label.
		hero.captainLock = Child<UISprite>(hero, "captainLock");
		hero.duizhangLockLabel = Child<UILabel>(hero.captainLock, "duizhangLockLabel");
		hero.yijianCDButton = Button(hero, "yijianCDButton", hero, "OnLoadClicked").AddComponent<UISprite>();
		hero.yijianXXButton = Button(hero, "yijianXXButton", hero, "OnUnloadClicked").AddComponent<UISprite>();
		hero.uplvlButton = Button(hero, "uplvlButton", hero, "OnUpexpClicked").GetComponent<UIButton>();
		hero.upstarButton = Button(hero, "upstarButton", hero, "OnUpstarClicked").GetComponent<UIButton>();
		hero.wakeButton = Button(hero, "wakeButton", hero, "OnWakeClicked").GetComponent<UIButton>();
		Button(hero, "skillButton", hero, "OnSkillClicked");
		Button(hero, "attrButton", hero, "OnAttrClicked");
		hero.leftSprite = Button(hero, "leftSprite", hero, "OnLeftClicked");
		hero.rightSprite = Button(hero, "rightSprite", hero, "OnRightClicked");
		// The model and its quality effect sit on a node of their own, which hideWidgetUI turns off.
		hero.hero3DModel = Child(Child(hero, "modelNode").transform, "hero3DModel");
		hero.equipPosPbject = Children(hero, "equipPos", 6);
		hero.autoEuqipAnim = Children(hero, "autoEquipAnim", 6);

		UpLvlWidget lvl = Child<UpLvlWidget>(hero, "upLvlWidget");
		hero.upLvlWidget = lvl;
		lvl.expItemNode = Children(lvl, "expItemNode", 4);
		lvl.hiItemSprite = Children(lvl, "hiItemSprite", 4);
		lvl.uplvlButton = Button(lvl, "uplvlButton", lvl, "OnUplvlClicked").GetComponent<UIButton>();
		Button(lvl, "leftButton", lvl, "OnLeftClicked");
		Button(lvl, "rightButton", lvl, "OnRightClicked");
		Button(lvl, "backButton", lvl, "OnBackClicked");

		UpStarWidget star = Child<UpStarWidget>(hero, "upSatrWidget");
		hero.upSatrWidget = star;
		GameObject starButton = Button(star, "starButton", star, "OnUpStarClicked");
		star.starButton = starButton.AddComponent<BoxCollider>();
		// The most-stars hint sits on the view shown for a hero at the top star.
		star.maxstarWidget = Child<UIWidget>(star, "maxstarWidget");
		Child<UILabel>(star.maxstarWidget, "UpstarMaxHintLabel");
		Button(star, "backButton", star, "OnBackClicked");

		UpWakePanel wake = Child<UpWakePanel>(hero, "upWakeWidget");
		hero.upWakeWidget = wake;
		wake.attrNameLabel = Children<UILabel>(wake, "attrNameLabel", 4);
		wake.attrValueLabel = Children<UILabel>(wake, "attrValueLabel", 4);
		wake.wakeButton = Button(wake, "wakeButton", wake, "OnWakeClicked");
		Button(wake, "backButton", wake, "OnBackClicked");
	}

	/// <summary>The skill list of a hero, with the skill point purchase.</summary>
	static void AddSkills()
	{
		HeroSkillPanel skills = Root<HeroSkillPanel>("HeroSkillPanel");
		Button(skills, "buyButton", skills, "OnBuyClicked");
		Button(skills, "backButton", skills, "OnBackClicked");
	}
}
