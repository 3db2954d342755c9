using System;
using System.Linq;
using GameServer;
using UnityEngine;
using Xunit;
using static SceneKit;

/// <summary>
/// Jobs 17-19 of JOBS.md (the bag, the blacksmith, the gems) through the player's scene table and
/// the server stand-in on loopback: each starts in the main city with the new role's starting
/// stock, works the screens as the player does and checks the screens and the role's state.
/// </summary>
public class ItemJobTests : ServerTest
{
	public override void Dispose()
	{
		SanguoHome.xialaList.Clear(); // the merge and advance notices still queued
		base.Dispose();
	}

	/// <summary>A fresh device whose account has a new role (level 10), logged in to the main city.</summary>
	PlayerState InCity(string name)
	{
		PlayerState role = PlayerState.Create(name, server.Data, null);
		role.Level = 10;
		// No quest: its talk, closed by the first screen opened, would finish it and pay gold meanwhile.
		role.WaitingTasks.Clear();
		SceneKit.InCity(server, "items-", role, name, false, Until, Tap);
		return role;
	}

	static string Failure() { return string.Join("\n", Exceptions()); }
	static void Until(Func<bool> done) { SceneKit.Until(done, Failure); }
	static void Tap(string path) { SceneKit.Tap(path, Failure); }

	/// <summary>Taps the active item box of that sid among the cells under the path.</summary>
	static void TapCell(string parent, int sid)
	{
		GameObject root = Host.Find(parent);
		Assert.True(root != null, "no active " + parent);
		ItemBox box = root.GetComponentsInChildren<ItemBox>().FirstOrDefault(b => b.gameObject.activeInHierarchy && b.item != null && b.item.sid == sid);
		Assert.True(box != null, "no cell of " + sid + " under " + parent);
		UICamera.Tap(box.gameObject);
		Host.Frames(2);
	}

	/// <summary>The yes button of the message box.</summary>
	static void Confirm()
	{
		Until(() => PopupLayer.instance != null && PopupLayer.instance.gameObject.activeInHierarchy);
		UICamera.Tap(PopupLayer.instance.button2);
		Host.Frames(2);
	}

	static bool Shown(string text)
	{
		return Host.Screen().Any(l => l.EndsWith(": " + text));
	}

	/// <summary>The exceptions of the run, but those of the other areas' city screens being built.</summary>
	static string[] Exceptions()
	{
		return EngineHost.Exceptions.Select(e => e.ToString())
			.Where(e => !e.Contains("Scenes.BuildHome") || e.Contains("ItemScenes")).ToArray();
	}

	static int Count(PlayerState role, int sid)
	{
		return role.Items.Where(it => it.Sid == sid).Sum(it => it.Num);
	}

	[Fact]
	public void Job17_BagViewUseSellComposeSourceAndEquip()
	{
		PlayerState role = InCity("Liu Bei");

		// The bag opens on the equipment, the best piece shown in the detail.
		Tap("SanguoHome/main_bag");
		Until(() => Label("RENRELIOBagDetailsPanel/RENRELIOBagNameLabel") == "[3FA9F5]Iron Sword[-]  [9FC846]+0[-]");
		Assert.Equal("Sell", Label("RENRELIOBagDetailsPanel/squad_button1/RENRELIOBagHiLabel2"));

		// Use: a gold pouch gives 500 gold.
		Tap("RENRELIOBagPanel/ToolPag");
		Until(() => Label("RENRELIOBagDetailsPanel/RENRELIOBagNameLabel") == "Gold Pouch");
		Tap("RENRELIOBagDetailsPanel/squad_button1");
		Until(() => Label("SanguoHome/topMiddleWidget/jinbiLabel") == "10,500");
		Assert.Equal(2, Count(role, 410));
		Host.Wait(1.5f); // the award popup's cells settle

		// Sell: the leather armour, after the price is confirmed.
		Tap("RENRELIOBagPanel/EquipPag");
		TapCell("RENRELIOBagPanel/rootNode", 401);
		Tap("RENRELIOBagDetailsPanel/squad_button1");
		Assert.Equal("Sell 1 [FFFFFF]Leather Armour[-] for 100 gold?", PopupLayer.instance.contentLabel.text);
		Confirm();
		// The gold comes with the first push; the reply (the 100 gold shown in the award popup) comes last.
		Until(() => Label("SanguoHome/topMiddleWidget/jinbiLabel") == "10,600" && Host.Screen().Contains("AwardPopupPanel/midNode/awardCellPrefab(Clone)/numberLabel: 100"));
		Assert.Equal(0, Count(role, 401));
		// The bag is redrawn by the reply, after the push that took the armour out.
		Assert.DoesNotContain(Host.Find("RENRELIOBagPanel/rootNode").GetComponentsInChildren<ItemBox>(), b => b.item != null && b.item.sid == 401);
		Host.Wait(1.5f);

		// Compose: five cloak pieces make a cloak.
		Tap("RENRELIOBagPanel/EquipFPag");
		Until(() => Label("RENRELIOBagDetailsPanel/RENRELIOBagNameLabel") == "Cloak Piece");
		Tap("RENRELIOBagDetailsPanel/squad_button1");
		Until(() => Count(role, 403) == 1 && SanguoPlayer.instance.equipList.Values.Any(e => e.sid == 403));
		Assert.Equal(0, Count(role, 430));

		// Find a source: the gem drops in the first stage.
		Tap("RENRELIOBagPanel/GemPag");
		Until(() => Label("RENRELIOBagDetailsPanel/RENRELIOBagNameLabel") == "Ruby");
		Tap("RENRELIOBagDetailsPanel/RENRELIOBagButton1");
		Assert.Equal("Ruby", Label("NewThingsDropPanel/labelName"));
		Assert.Equal("Stages", Label("NewThingsDropPanel/labelTitle"));
		Until(() => Shown("Yellow Turban Camp"));
		Tap("NewThingsDropPanel/BackButton");
		Tap("RENRELIOBagPanel/TopComPrefab/TopComBack");

		// Equip: the hero's weapon slot opens the bag on the weapons; the sword goes on.
		Tap("SanguoHome/main_HeroBag");
		Tap("RENRELIOHeroBagPanel/HeroRootNode/squad_hero_1/XXX");
		Tap("HeroFunctionWidget/weaponButton");
		Until(() => Label("RENRELIOBagDetailsPanel/squad_button1/RENRELIOBagHiLabel2") == "Equip");
		Tap("RENRELIOBagDetailsPanel/squad_button1");
		Until(() => Label("HeroFunctionWidget/weaponButton/weaponObject/nameLabel") == "[3FA9F5]Iron Sword[-]");
		Assert.Equal(402, role.Heroes[0].Equip[0].Sid);

		// The bag opened from the city after a hero's page builds its hats page too.
		Tap("SanguoHome/main_bag");
		Tap("RENRELIOBagPanel/CapPag");
		Assert.True(Exceptions().Length == 0, string.Join("\n", Exceptions()));
	}

	[Fact]
	public void Job18_BlacksmithEnhanceAdvanceEnchantAndReroll()
	{
		PlayerState role = InCity("Guan Yu");
		GameServer.Item sword = role.Items.First(it => it.Sid == 402);

		// Enhance: from the sword's detail in the bag to the blacksmith's upgrade page.
		Tap("SanguoHome/main_bag");
		Until(() => Label("RENRELIOBagDetailsPanel/RENRELIOBagButton3/RENRELIOBagHiLabel3") == "Enhance");
		Tap("RENRELIOBagDetailsPanel/RENRELIOBagButton3");
		Until(() => Label("QianghuaWidget/EquipUpgradeWidget/equipDetail/widget2/levelLabel") == "0/10");
		Tap("QianghuaWidget/EquipUpgradeWidget/equipDetail/widget2/qianghauButton");
		Until(() => Label("QianghuaWidget/EquipUpgradeWidget/equipDetail/widget2/levelLabel") == "1/10");
		Assert.Equal("9,900", Label("SanguoHome/topMiddleWidget/jinbiLabel"));
		Assert.Equal(1, sword.Level);

		// Enchant: new attribute types, kept with save.
		Tap("QianghuaWidget/fumoPageButton");
		TapCell("QianghuaWidget/EquipUpgradeWidget/rootNode", 402);
		Tap("QianghuaWidget/EquipUpgradeWidget/equipDetail/widget3/btnFuMo");
		Until(() => Label("QianghuaWidget/UIEquipSLSubView/LabelTitle") == "Enchant" && sword.NewAttrs != null);
		Tap("QianghuaWidget/UIEquipSLSubView/BtnSaveAttNow");
		Until(() => sword.NewAttrs == null);
		Assert.DoesNotContain(sword.Attrs, a => a[0] == 1 || a[0] == 2);
		Assert.Equal(8, Count(role, 105));

		// Reroll: new values of the same types.
		int[] types = sword.Attrs.Select(a => a[0]).ToArray();
		Tap("QianghuaWidget/xilianPageButton");
		TapCell("QianghuaWidget/EquipUpgradeWidget/rootNode", 402);
		Tap("QianghuaWidget/EquipUpgradeWidget/equipDetail/widget4/btnXiLian");
		Until(() => Label("QianghuaWidget/UIEquipSLSubView/LabelTitle") == "Reroll" && sword.NewAttrs != null);
		Tap("QianghuaWidget/UIEquipSLSubView/BtnSaveAttNow");
		Until(() => sword.NewAttrs == null);
		Assert.Equal(types, sword.Attrs.Select(a => a[0]).ToArray());
		Until(() => SanguoPlayer.instance.getEquip(sword.Id).randomAttr[0][1] == sword.Attrs[0][1]);

		// Advance: the jade seal swallows the bronze seal.
		Tap("QianghuaWidget/TopComPrefab/QianghuaBackButton");
		Tap("SanguoHome/main_bag");
		TapCell("RENRELIOBagPanel/rootNode", 404);
		Tap("RENRELIOBagDetailsPanel/RENRELIOBagButton3");
		Tap("QianghuaWidget/NewIntensifyPanel/AutoSelectMateButton");
		Until(() => Label("QianghuaWidget/NewIntensifyPanel/MoneyNumberLabel") == "30");
		Tap("QianghuaWidget/NewIntensifyPanel/IntensifyButton");
		Until(() => Label("QianghuaWidget/NewIntensifyPanel/IntensifyObjBoxNode/squad_equip_404/levelLabel") == "+1");
		Assert.Equal(0, Count(role, 405));
		Assert.True(Exceptions().Length == 0, string.Join("\n", Exceptions()));
	}

	[Fact]
	public void Job19_GemsInlayAndMerge()
	{
		PlayerState role = InCity("Zhang Fei");
		GameServer.Item sword = role.Items.First(it => it.Sid == 402);

		// Inlay: the enchanter's screen, the sword, its first socket, a ruby, then confirm.
		Tap("SanguoHome/QianghuaAndFumoPanel/checkNPC_FumoButton");
		TapCell("FumoWidget/InlayWidget/popupObject/rootNode", 402);
		Tap("FumoWidget/InlayWidget/EquipDetail/gem0/bgBut");
		TapCell("FumoWidget/InlayWidget/rootNode", 420);
		Assert.Equal("Ruby", Label("FumoWidget/InlayWidget/EquipDetail/gem0/label1"));
		Tap("FumoWidget/InlayWidget/enterButton");
		Until(() => sword.Gems[0] != null && ((SanguoEquip)SanguoPlayer.instance.getEquip(sword.Id)).drillGems[0] != null);
		Assert.Equal(420, sword.Gems[0].Sid);
		Assert.Equal(5, Count(role, 420));

		// Merge: three rubies and 100 gold make a fine ruby.
		Tap("FumoWidget/compoundButton");
		TapCell("FumoWidget/CompoundWidget/rootNode", 420);
		Assert.Equal("Fine Ruby", Label("FumoWidget/CompoundWidget/GemCompLeftWidget/mubiaoName"));
		Tap("FumoWidget/CompoundWidget/comp1Button");
		Until(() => Label("SanguoHome/topMiddleWidget/jinbiLabel") == "9,900" && SanguoPlayer.instance.getItemSidInNumber(421) == 1);
		Assert.Equal(2, Count(role, 420));
		Assert.Equal(1, Count(role, 421));

		// The sword with its ruby, not worn, is not sold while it holds a gem.
		Tap("SanguoHome/main_bag");
		Tap("RENRELIOBagPanel/EquipPag");
		TapCell("RENRELIOBagPanel/rootNode", 402);
		Tap("RENRELIOBagDetailsPanel/squad_button1");
		Assert.Equal("Equipment set with gems cannot be sold. Take its gems out first.", PopupLayer.instance.contentLabel.text);
		Assert.True(Exceptions().Length == 0, string.Join("\n", Exceptions()));
	}

	[Fact]
	public void GemMergeLeftWhileItsEffectPlaysMergesAgainOnReturn()
	{
		PlayerState role = InCity("Ma Chao");
		Tap("SanguoHome/QianghuaAndFumoPanel/checkNPC_FumoButton");
		Tap("FumoWidget/compoundButton");
		TapCell("FumoWidget/CompoundWidget/rootNode", 420);
		Tap("FumoWidget/CompoundWidget/comp1Button");
		Until(() => SanguoPlayer.instance.getItemSidInNumber(421) == 1);

		// The inlay tab and back before the merge's effect ends: the next merge runs.
		Tap("FumoWidget/inlayButton");
		Tap("FumoWidget/compoundButton");
		TapCell("FumoWidget/CompoundWidget/rootNode", 420);
		Tap("FumoWidget/CompoundWidget/comp1Button");
		Until(() => SanguoPlayer.instance.getItemSidInNumber(421) == 2);
		Assert.Equal(0, Count(role, 420));
	}
}
