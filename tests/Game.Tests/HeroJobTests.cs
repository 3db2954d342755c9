using System;
using System.Linq;
using GameServer;
using UnityEngine;
using Xunit;
using static SceneKit;
using ServerHero = GameServer.Hero;

/// <summary>
/// Jobs 11-16 of JOBS.md through the player's scene table and the server stand-in on loopback:
/// each starts in the main city with a new role's starting heroes and bag, opens the hero screens
/// from the city's buttons and checks what the server's replies and pushes change.
/// </summary>
public class HeroJobTests : ServerTest
{
	/// <summary>A fresh device whose account has a new role, logged in to the main city with the
	/// guide switched off.</summary>
	PlayerState InCity(string name)
	{
		PlayerState role = PlayerState.Create(name, server.Data, null);
		SceneKit.InCity(server, "hero-", role, name, false, Until, Tap);
		return role;
	}

	/// <summary>The hero bag from the city's button, then one hero's page from its cell.</summary>
	static void OpenHero(int sid)
	{
		Tap("SanguoHome/main_HeroBag");
		Until(() => Host.Find("RENRELIOHeroBagPanel/HeroRootNode/squad_hero_" + sid + "/XXX") != null);
		Tap("RENRELIOHeroBagPanel/HeroRootNode/squad_hero_" + sid + "/XXX");
		Until(() => (Label("HeroFunctionWidget/heroName") ?? string.Empty).Contains(LocalizationLoader.getNS(50500 + sid)));
	}

	static string Failure() { return string.Join("\n", Exceptions()); }
	static void Until(Func<bool> done) { SceneKit.Until(done, () => Failure() + "\nscreen:\n" + string.Join("\n", Host.Screen().Where(l => (l.StartsWith("Hero") && !l.StartsWith("HeroAttr")) || l.Contains("fenjie") || l.Contains("popup")))); }
	static void Tap(string path) { SceneKit.Tap(path, Failure); }

	/// <summary>The exceptions of the run, but those of the other areas' city screens being built.</summary>
	static string[] Exceptions()
	{
		return EngineHost.Exceptions.Select(e => e.ToString())
			.Where(e => !e.Contains("Scenes.BuildHome") || e.Contains("HeroScenes")).ToArray();
	}

	static ServerHero HeroOf(PlayerState role, int sid)
	{
		return role.Heroes.First(h => h.Sid == sid);
	}

	static int Count(PlayerState role, int sid)
	{
		return role.Items.Where(i => i.Sid == sid).Sum(i => i.Num);
	}

	[Fact]
	public void Job11_ComposeFromFragmentsMakeCaptainAndQuickEquip()
	{
		PlayerState role = InCity("Liu Bei");
		Tap("SanguoHome/main_HeroBag");
		Until(() => Label("RENRELIOHeroBagPanel/HeroRootNode/squad_hero_3/obj2/JinduLabel") == "10/10");
		Assert.Equal("0/10", Label("RENRELIOHeroBagPanel/HeroRootNode/squad_hero_10405/obj2/JinduLabel")); // Zhao Yun, to collect too
		Tap("RENRELIOHeroBagPanel/HeroRootNode/squad_hero_3/XXX");
		Assert.Equal("Make [94E134]Zhang Fei[-] from fragments?", Label("SanguoHome/popupLayerCode/contentLabel"));
		Tap("SanguoHome/popupLayerCode/button2");
		Until(() => Label("RENRELIOHeroBagPanel/HeroRootNode/squad_hero_3/XXX/levelLabel") == "Lv.1");
		Assert.Equal(0, Count(role, 303));
		Assert.Contains(SanguoPlayer.instance.heroList.Values, h => h.sid == 3);

		Tap("RENRELIOHeroBagPanel/HeroRootNode/squad_hero_2/XXX");
		Until(() => Label("HeroFunctionWidget/heroName") == "[FFFFFF]Guan Yu[-]");
		Assert.False(HeroFunctionWidget.instance.duizhangLockLabel.gameObject.activeInHierarchy); // not the captain yet
		Tap("HeroFunctionWidget/captainButton");
		Tap("SanguoHome/popupLayerCode/button2");
		ServerHero guanYu = HeroOf(role, 2);
		Until(() => SanguoPlayer.instance.duizhangId == guanYu.Id);
		Assert.Equal(guanYu.Id, role.CaptainId);
		// Only the captain's box shows "Captain"; the composed hero's cell no longer shows its fragments.
		string cell = "RENRELIOHeroBagPanel/HeroRootNode/squad_hero_";
		Until(() => Label(cell + "2/XXX/duizhangSprite/DuizhangLabel") == "Captain");
		Assert.Null(Label(cell + "1/XXX/duizhangSprite/DuizhangLabel"));
		Assert.Null(Label(cell + "3/obj2/JinduLabel"));

		Tap("HeroFunctionWidget/yijianCDButton");
		Until(() => Label("HeroFunctionWidget/weaponButton/weaponObject/nameLabel") != null);
		Assert.NotNull(guanYu.Equip[EquipPosition(Label("HeroFunctionWidget/weaponButton/weaponObject/nameLabel"), guanYu)]);
		Assert.Empty(Exceptions());
	}

	/// <summary>The slot of the worn piece whose name the label shows.</summary>
	static int EquipPosition(string label, ServerHero hero)
	{
		for (int i = 0; i < hero.Equip.Length; i++)
		{
			if (hero.Equip[i] != null && label.Contains(LocalizationLoader.getNS(int.Parse(EquipTemplate.getTemplate(hero.Equip[i].Sid).name)))) return i;
		}
		return -1;
	}

	[Fact]
	public void Job12_ExpBooksLevelUpAndFragmentsRaiseAStar()
	{
		PlayerState role = InCity("Liu Bei");
		OpenHero(1);
		// 25 of the 20 shards his next star needs: his card and his page hint at it from the city's start.
		Assert.NotNull(Host.Find("RENRELIOHeroBagPanel/HeroRootNode/squad_hero_1/RedSprite"));
		Assert.NotNull(Host.Find("HeroFunctionWidget/starTishiObject"));
		Tap("HeroFunctionWidget/uplvlButton");
		Until(() => Label("HeroFunctionWidget/upLvlWidget/numberLabel") == "1");
		Tap("HeroFunctionWidget/upLvlWidget/rightButton");
		Assert.Equal("2", Label("HeroFunctionWidget/upLvlWidget/numberLabel"));
		string hp = Label("HeroFunctionWidget/hpValue");
		Tap("HeroFunctionWidget/upLvlWidget/uplvlButton");
		// 2 books of 100 exp: 50 to level 2, 100 to level 3, 50 of 200 into level 3.
		long liuBei = HeroOf(role, 1).Id;
		Until(() => SanguoPlayer.instance.getHero(liuBei).level == 3);
		// The open hero page shows the new level and HP at once.
		Until(() => Label("HeroFunctionWidget/lvlNumber") == "Lv 3[-]");
		Assert.NotEqual(hp, Label("HeroFunctionWidget/hpValue"));
		Assert.Equal("Lv.3", Label("HeroFunctionWidget/upLvlWidget/lvlLabel"));
		Assert.Equal("1", Label("HeroFunctionWidget/upLvlWidget/numberLabel"));
		Assert.Equal(3, HeroOf(role, 1).Level);
		Assert.Equal(50, HeroOf(role, 1).Exp);
		Assert.Equal(3, Count(role, 23000));
		Tap("HeroFunctionWidget/upLvlWidget/backButton");

		Tap("HeroFunctionWidget/upstarButton");
		Until(() => Label("HeroFunctionWidget/upSatrWidget/expendNumber") == "[C69E6B]25[-][C69E6B]/20");
		Assert.False(SanguoPlayer.getObjByName(Host.Find("HeroFunctionWidget/upSatrWidget"), "UpstarMaxHintLabel").activeInHierarchy);
		Tap("HeroFunctionWidget/upSatrWidget/starButton");
		Until(() => Label("HeroFunctionWidget/upSatrWidget/expendNumber") == "[F4471C]5[-][C69E6B]/30");
		Assert.Equal(2, HeroOf(role, 1).Star);
		Assert.Equal(8000, role.Gold);
		Until(() => Label("SanguoHome/topMiddleWidget/jinbiLabel") == "8,000");
		Assert.Empty(Exceptions());
	}

	[Fact]
	public void Job13_AwakeningSpendsItsStones()
	{
		PlayerState role = InCity("Liu Bei");
		OpenHero(2);
		Tap("HeroFunctionWidget/wakeButton");
		Until(() => Host.Find("HeroFunctionWidget/upWakeWidget/wakeButton") != null);
		Tap("HeroFunctionWidget/upWakeWidget/wakeButton");
		SanguoHero guanYu = SanguoPlayer.instance.getHero(HeroOf(role, 2).Id);
		Until(() => guanYu.awakenCount == 1);
		Assert.Equal(1, HeroOf(role, 2).Awaken);
		Assert.Equal(3, Count(role, 311));
		Assert.Equal(2, SanguoPlayer.instance.getItemSidInNumber(312));
		Assert.True(Exceptions().Length == 0, string.Join("\n", Exceptions()));
	}

	[Fact]
	public void Job14_SkillLevelsUpWithAPointAndPointsAreBought()
	{
		PlayerState role = InCity("Liu Bei");
		OpenHero(2);
		Tap("HeroFunctionWidget/skillButton");
		Until(() => Host.Find("HeroSkillPanel/rootNode/cellObject(Clone)/upskillButton0") != null);
		Assert.Equal("1/20", Label("HeroSkillPanel/skillDotLabel"));
		Tap("HeroSkillPanel/rootNode/cellObject(Clone)/upskillButton0");
		Until(() => Label("HeroSkillPanel/rootNode/cellObject(Clone)/levelLabel") == "Lv.2");
		Assert.Equal(2, HeroOf(role, 2).Skills.First(s => s[0] == 3)[1]);
		Assert.Equal(0, role.SkillDot);
		Assert.Equal(9800, role.Gold);

		Tap("HeroSkillPanel/buyButton");
		Assert.Equal("Buy skill points for 50 diamonds? (1 left today)", Label("SanguoHome/popupLayerCode/contentLabel"));
		Tap("SanguoHome/popupLayerCode/button2");
		Until(() => Label("HeroSkillPanel/skillDotLabel") == "10/20");
		Assert.Equal(50, role.Diamond);
		Assert.Empty(Exceptions());
	}

	[Fact]
	public void Job15_TeamSlotTakesAHeroBondLightsAndAHelperJoins()
	{
		PlayerState role = InCity("Liu Bei");
		Tap("SanguoHome/main_Team");
		Until(() => Label("SanguoHeroPanel/nameObject0/nameLabel") == "[94E134]Liu Bei[-]");
		string bond = "SanguoHeroPanel/duiwuJiban/rootNode/DuiwuJibanPrefab(Clone)/";
		Assert.Equal("Peach Garden Oath", Label(bond + "nameLabel"));
		Assert.StartsWith("[646464]", Label(bond + "attrLabel"));
		Tap("SanguoHeroPanel/squad_2");
		Until(() => Host.Find("RENRELIOBagPanel/rootNode/squad_hero_2") != null);
		Tap("RENRELIOBagPanel/rootNode/squad_hero_2");
		long guanYu = HeroOf(role, 2).Id;
		Until(() => Label("SanguoHeroPanel/nameObject1/nameLabel") == "[94E134]Guan Yu[-]");
		Assert.Equal(new long[] { HeroOf(role, 1).Id, guanYu }, role.Teams[0]);
		Assert.Equal("[FFFFFF]Guan Yu[-]", Label("SanguoEquipPanel/nameLabel"));
		// Both heroes of the bond are in the team now: the team screen shown again lights it up.
		Tap("SanguoHome/main_Team");
		Assert.StartsWith("[94E134]", Label(bond + "attrLabel"));

		Tap("SanguoEquipPanel/unloadButton");
		Until(() => Label("SanguoEquipPanel/lvlLabel") == "Lv.0");
		Assert.Equal(new long[] { HeroOf(role, 1).Id }, role.Teams[0]);
		Assert.Equal(-1L, (long)((SanguoFormation)SanguoPlayer.instance.formatioList[0]).memList[1]);

		// Out of the team, Guan Yu can help it: the first helper slot is open at level 10.
		Tap("SanguoHeroPanel/helperButton");
		Until(() => Host.Find("HelperWidgetScript/HeroRootNode/squad_hero_2") != null);
		Tap("HelperWidgetScript/HeroRootNode/squad_hero_2");
		Until(() => role.Helpers.ContainsKey(0));
		Assert.Equal(new long[] { guanYu }, role.Helpers[0]);
		Until(() => ((SanguoFormation)SanguoPlayer.instance.formatioList[0]).hbList[0] == guanYu);

		// A second tap on the team's tab renames it (2008/12).
		Tap("SanguoHeroPanel/TeamTagWidget/team1");
		Type("ChangeTeamName/nameInput", "Vanguard");
		Tap("ChangeTeamName/sureButton");
		Until(() => Label("SanguoHeroPanel/TeamTagWidget/team1/nameLabel") == "Vanguard");
		Assert.Equal("Vanguard", role.TeamNames[0]);
		Assert.Empty(Exceptions());
	}

	[Fact]
	public void Job16_DecomposeAHeroAndSynthesizeMaterial()
	{
		PlayerState role = InCity("Liu Bei");
		ServerHero guanYu = HeroOf(role, 2);
		int stones = Count(role, 111) + guanYu.Star, books = Count(role, 23001) + guanYu.Level;
		Tap("SanguoHome/main_Fenjie");
		Tap("SanguoHome/fenjiePanel/autoAddButton");
		Until(() => Host.Find("SanguoHome/fenjiePanel/addBox0/squad_hero_2") != null);
		Tap("SanguoHome/fenjiePanel/fenjieButton");
		Until(() => role.Heroes.Count == 1);
		Until(() => !SanguoPlayer.instance.heroList.Values.Any(h => h.sid == 2));
		Assert.Equal(12000, role.Gold);
		// The previewed items come too: an awakening stone a star, an exp book a level.
		Until(() => SanguoPlayer.instance.getItemTotalOnSid(111) == stones && SanguoPlayer.instance.getItemTotalOnSid(23001) == books);
		Assert.Equal(stones, Count(role, 111));

		Tap("SanguoHome/fenjiePanel/hechengPageButton");
		Until(() => Host.Find("SanguoHome/fenjiePanel/objHeCheng/HCScrollRoot/HcItem(Clone)/btnOneClickHc") != null);
		Tap("SanguoHome/fenjiePanel/objHeCheng/HCScrollRoot/HcItem(Clone)/btnOneClickHc");
		Until(() => SanguoPlayer.instance.getItemSidInNumber(314) == 2);
		Assert.Equal(0, Count(role, 313));
		Assert.Empty(Exceptions());
	}
}
