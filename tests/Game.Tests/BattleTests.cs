/*
 * Tests for battle code: cards stacking and casting from hero slots, buffs changing properties and
 * holding the AI, the damage formula, a stage lost and won against a loopback server, and energy
 * orbs filling the rage bar. Most tests build their objects in Loop.LoadScene and move time with
 * Loop.Run or Host.RunUntil. Static state (template tables, Field.instance, Field.battleInfo,
 * CharacterDataModel.nuqiLeft) is shared by every test, so each test that sets it restores it in a
 * finally block. Off, Fighter, Until and Fell are helpers that build inert fighters, wait on the
 * host and knock down a whole side.
 */
using System.Collections.Generic;
using System.Reflection;
using GameServer;
using UnityEngine;
using Xunit;

public class BattleTests : EngineTest
{
	/// <summary>
	/// The GameObject is deactivated before the component is added, so Unity holds back Awake,
	/// OnEnable and Start; the component keeps only the fields the test sets.
	/// </summary>
	static T Off<T>(string name) where T : Component
	{
		GameObject go = new GameObject(name);
		go.SetActive(false);
		return go.AddComponent<T>();
	}

	[Fact]
	public void CardsStackInTheirHerosSlotAndAStackIsSpentInOneCastOfItsSize()
	{
		// The template tables are static and shared, so they are swapped for empty ones here and
		// put back in finally; otherwise the entries 801, 802, 11 and 12 would stay behind for
		// later tests.
		Dictionary<int, BaseTemplate> savedSkills = SkillTemplate.manager;
		Dictionary<int, BaseTemplate> savedHeroes = HeroTemplate.manager;
		SkillTemplate.manager = new Dictionary<int, BaseTemplate>();
		HeroTemplate.manager = new Dictionary<int, BaseTemplate>();
		try
		{
			SkillTemplate.manager[801] = new SkillTemplate { sid = 801, priorityLevel = 50 };
			SkillTemplate.manager[802] = new SkillTemplate { sid = 802, priorityLevel = 10 };
			HeroTemplate.manager[11] = new HeroTemplate { sid = 11, asset1 = "liubei" };
			HeroTemplate.manager[12] = new HeroTemplate { sid = 12, asset1 = "zhangfei" };
			BattleCardManager manager = null;
			BattleCardSlot fixedSlot = null, freeSlot = null;
			Character liubei = null, zhangfei = null;
			Skill small = null, big = null;
			List<BattleCard> cards = new List<BattleCard>();
			Loop.LoadScene("cards", () =>
			{
				new GameObject("cam").AddComponent<Camera>().tag = "MainCamera";
				liubei = Off<Character>("liubei");
				liubei.sid = 11;
				small = liubei.gameObject.AddComponent<Skill>();
				small.sid = 801;
				liubei.skills.Add(small);
				liubei.ai = liubei.gameObject.AddComponent<AIStill>();
				zhangfei = Off<Character>("zhangfei");
				zhangfei.sid = 12;
				big = zhangfei.gameObject.AddComponent<Skill>();
				big.sid = 802;
				manager = new GameObject("cards").AddComponent<BattleCardManager>();
				manager.enabled = false; // the conveyor is not driven here
				fixedSlot = new GameObject("slot0").AddComponent<BattleCardSlot>();
				freeSlot = new GameObject("slot1").AddComponent<BattleCardSlot>();
				manager.slotList = new List<BattleCardSlot> { fixedSlot, freeSlot };
				// references the prefabs hold, so that no placeholder fighters are made for them
				fixedSlot.setData(liubei, small, true);
				freeSlot.setData(zhangfei, big, false);
				for (int i = 0; i < 5; i++)
				{
					BattleCard card = new GameObject("card" + i).AddComponent<BattleCard>();
					card.hero = liubei;
					card.skill = small;
					cards.Add(card);
				}
			});
			foreach (BattleCard card in cards)
			{
				// a card prefab comes with no slot (the player's scene table leaves it empty too)
				if (card.slot != null) Object.DestroyImmediate(card.slot.gameObject);
				card.slot = null;
			}
			Field.instance = Off<Field>("field"); // only its cast entry is reached
			Field.instance.dingSource = Field.instance.gameObject.AddComponent<AudioSource>();
			manager.moveSpeedToOp = 6000f; // as init sets it
			manager.cardDisappearTime = 1f;

			// as init binds the slots
			fixedSlot.setData(liubei, small, true);
			freeSlot.setData(null, null, false);
			// Cards 0, 1, 2 and 4 belong to liubei's fixed slot; card 3 carries zhangfei's skill
			// 802 and must be a big-skill card that goes to the free slot.
			foreach (int i in new[] { 0, 1, 2, 4 }) cards[i].setData(liubei, small);
			cards[3].setData(zhangfei, big);
			Assert.Equal(BattleCardType.BCT_BigSkill, cards[3].type);

			// dispatched from the pool as the conveyor does
			manager.opZoneCards.Add(cards[0]);
			cards[0].moveToSlot(fixedSlot);
			// Ten steps let the card's move to the slot play out before the slot's stack state is
			// checked.
			Loop.Run(10);
			Assert.False(fixedSlot.isSuper);
			Assert.False(fixedSlot.countLabel.gameObject.activeSelf);

			manager.opZoneCards.Add(cards[1]);
			cards[1].moveToSlot(fixedSlot);
			Loop.Run(10);
			Assert.True(fixedSlot.isSuper); // two make a stack
			Assert.Equal("*2", fixedSlot.countLabel.text);
			manager.opZoneCards.Add(cards[2]);
			cards[2].moveToSlot(fixedSlot);
			manager.opZoneCards.Add(cards[3]);
			cards[3].moveToSlot(freeSlot);
			Loop.Run(10);
			Assert.True(cards[3].isReady);
			Assert.Equal(3, fixedSlot.getCardCount());
			Assert.True(fixedSlot.isSuper);
			Assert.True(fixedSlot.countLabel.gameObject.activeSelf);
			Assert.Equal("*3", fixedSlot.countLabel.text);
			Assert.Same(zhangfei, freeSlot.c); // a free slot is bound to its card's hero

			// Using any one card of the stack spends all three: the slot empties and locks, only
			// the free slot's card stays in the op zone, and the AI's private factor is set to the
			// stack size, 3.
			manager.useACard(cards[1]);
			Assert.Equal(0, fixedSlot.getCardCount());
			Assert.True(fixedSlot.isSlotLocked());
			Assert.Equal(new[] { cards[3] }, manager.opZoneCards);
			Assert.Equal(3, (int)typeof(AI).GetField("nextSmallSkillFactor", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(liubei.ai));
			Loop.Run(60);
			// Unity's overloaded == is true for destroyed objects, so it shows that the spent
			// cards were removed once their one-second disappear time passed.
			Assert.True(cards[0] == null && cards[1] == null && cards[2] == null);
			manager.opZoneCards.Add(cards[4]);
			cards[4].moveToSlot(fixedSlot); // the next card starts a new stack
			Loop.Run(10);
			Assert.False(fixedSlot.isSuper);
			Assert.False(fixedSlot.countLabel.gameObject.activeSelf);

			// Only the free slot loses its hero binding; the fixed slot stays bound to liubei.
			manager.removeAllCardFor(zhangfei); // his hero fell
			Assert.Null(freeSlot.c);
			Assert.Equal(0, freeSlot.getCardCount());
			Assert.Same(liubei, fixedSlot.c);
		}
		finally
		{
			// Restored even when an assertion throws, so other tests see the real tables.
			SkillTemplate.manager = savedSkills;
			HeroTemplate.manager = savedHeroes;
			Field.instance = null;
		}
	}

	[Fact]
	public void BuffsChangeAPropertyForTheirTimeAndAStunHoldsTheAIUntilRemoved()
	{
		Dictionary<int, BaseTemplate> saved = BuffTemplate.manager;
		BuffTemplate.manager = new Dictionary<int, BaseTemplate>();
		try
		{
			BuffTemplate.manager[9301] = new BuffTemplate { sid = 9301, effectType = 300, propertytype = (int)CharacterDataModel.PropertyType.PT_patk, value = 10, coefvalue = 2, duration = 5 };
			BuffTemplate.manager[9100] = new BuffTemplate { sid = 9100, effectType = 100, duration = 3 };
			BuffTemplate.manager[9306] = new BuffTemplate { sid = 9306, effectType = 300, propertytype = (int)CharacterDataModel.PropertyType.PT_pcrit, value = 500, duration = 5 };
			CharacterDataModel caster = new GameObject("caster").AddComponent<CharacterDataModel>();
			CharacterDataModel target = new GameObject("target").AddComponent<CharacterDataModel>();
			MonsterTemplate mt = new MonsterTemplate { sid = 1, level = 5, hp = 1000 };
			caster.init(null, mt);
			target.init(null, mt);
			float patk = target.getValue(CharacterDataModel.PropertyType.PT_patk);

			// The arguments 3 and 2 give the worked sum (value 10 + coef 2 × 3) × 2 = 32, checked
			// after execute.
			Buff buff = target.addBuff(caster, 9301, 3, 2);
			Assert.Equal(patk, target.getValue(CharacterDataModel.PropertyType.PT_patk)); // not before execute
			buff.execute();
			Assert.Equal(patk + (10 + 2 * 3) * 2, target.getValue(CharacterDataModel.PropertyType.PT_patk));
			// 95 steps of 0.1 s is 9.5 s, still inside 10 s; ten more steps reach 10.5 s, past the
			// end, and the property returns to its base.
			Loop.Run(95, 0.1f); // a stat buff lasts its duration times the factor: 10 s
			Assert.Equal(patk + 32, target.getValue(CharacterDataModel.PropertyType.PT_patk));
			Loop.Run(10, 0.1f);
			Assert.Equal(patk, target.getValue(CharacterDataModel.PropertyType.PT_patk));
			// The expired buff is destroyed, which Unity's == reports as null.
			Assert.True(buff == null);

			Assert.True(target.allowWakeAI());
			// Effect type 100 is the stun: allowWakeAI turns false while it is on and true again
			// once removeAllBuffs clears it.
			target.addBuff(caster, 9100, 1, 1);
			// At level 1 and factor 1 this adds (10 + 2) × 1 = 12 to patk; removeAllBuffs must
			// take it off as well.
			target.addBuff(caster, 9301, 1, 1).execute();
			// A rate is kept in ten-thousandths, as the buff's sum is: 500 with factor 2 adds 1000.
			float pcrit = target.getValue(CharacterDataModel.PropertyType.PT_pcrit);
			target.addBuff(caster, 9306, 1, 2).execute();
			Assert.Equal(pcrit + 1000, target.getValue(CharacterDataModel.PropertyType.PT_pcrit));
			Assert.False(target.allowWakeAI());
			target.removeAllBuffs();
			Assert.True(target.allowWakeAI());
			Assert.Equal(patk, target.getValue(CharacterDataModel.PropertyType.PT_patk));
			Assert.Equal(pcrit, target.getValue(CharacterDataModel.PropertyType.PT_pcrit));
		}
		finally
		{
			BuffTemplate.manager = saved;
		}
	}

	/// <summary>A fighter with a monster's properties, as Character.init gives it its data model.</summary>
	static Character Fighter(string name, int kind)
	{
		Character c = Off<Character>(name);
		CharacterDataModel model = c.gameObject.AddComponent<CharacterDataModel>();
		model.init(c, new MonsterTemplate { sid = 1, level = 5, hp = 5000, kindtype = kind });
		// dataModel is private, so the model is set by reflection in place of Character.init.
		typeof(Character).GetField("dataModel", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(c, model);
		c.hurtBone = c.gameObject;
		return c;
	}

	[Fact]
	public void AHitDealsAttackTimesSkillShareAndLevelLessDefenceWithCritAndTypeAdvantageAndLowersHealth()
	{
		Character attacker = null, receiver = null;
		Loop.LoadScene("hit", () =>
		{
			new GameObject("cam").AddComponent<Camera>().tag = "MainCamera";
			new GameObject("bloodLabels").AddComponent<BloodLabelManage>();
			// Kinds 1, 3 and 2 decide type advantage: the kind-2 fighter below comes out countered
			// (kezhi) and the kind-3 receiver does not.
			attacker = Fighter("attacker", 1);
			receiver = Fighter("receiver", 3);
		});
		Field.instance = Off<Field>("field");
		Field.battleInfo = BattleInfo.createTUITU(null, -1, null, 2, 1, 0, 0);
		try
		{
			// 150% of the physical attack, +5% a skill level
			SkillEffectTemplate hit = new SkillEffectTemplate { damageType = 1, coefvalue = 500, bombrange = "-1", projectilevalue = "15000", bombvalue = "-1" };
			// postProcess runs on the template before calDamage uses it.
			hit.postProcess();
			attacker.setProperty(CharacterDataModel.PropertyType.PT_patk, 1000);
			attacker.setProperty(CharacterDataModel.PropertyType.PT_phit, 10000);
			attacker.setProperty(CharacterDataModel.PropertyType.PT_pcrit, 0);
			receiver.setProperty(CharacterDataModel.PropertyType.PT_pdef, 2000); // lets half through
			receiver.setProperty(CharacterDataModel.PropertyType.PT_pdodge, 0);
			bool shown, crit, kezhi, miss;

			// 1000 * 1.5 * 1.2 * 0.5 = 900, spread by 5% either way
			int damage = hit.calDamage(attacker, receiver, 4, false, 0, out shown, 1, out crit, out kezhi, out miss);
			Assert.True(shown && !crit && !kezhi && !miss);
			// 900 ± 5% is 855 to 945; the bounds are one wider on each side to allow for rounding.
			Assert.InRange(damage, 854, 946);
			receiver.beattacked(attacker, false, damage, crit, miss);
			// Current health starts at the template's 5000 and drops by exactly the damage passed
			// to beattacked.
			Assert.Equal(5000 - damage, receiver.getProperty(CharacterDataModel.PropertyType.PT_curhp));

			// a sure crit (x1.5) at factor 2, against the kind the attacker counters (x1.2)
			Character countered = Fighter("countered", 2);
			countered.setProperty(CharacterDataModel.PropertyType.PT_pdef, 2000);
			countered.setProperty(CharacterDataModel.PropertyType.PT_pdodge, 0);
			attacker.setProperty(CharacterDataModel.PropertyType.PT_pcrit, 10000);
			damage = hit.calDamage(attacker, countered, 4, false, 0, out shown, 2, out crit, out kezhi, out miss);
			Assert.True(crit && kezhi && !miss);
			// 3240 ± 5% is 3078 to 3402, again widened by one on each side.
			Assert.InRange(damage, 3077, 3403); // 900 * 1.5 * 1.2 * 2 = 3240

			// dodge above the attacker's hit: every hit misses
			receiver.setProperty(CharacterDataModel.PropertyType.PT_pdodge, 12000);
			// A miss deals 0 damage and sets the miss flag.
			Assert.Equal(0, hit.calDamage(attacker, receiver, 4, false, 0, out shown, 1, out crit, out kezhi, out miss));
			Assert.True(miss);
		}
		finally
		{
			// Both statics are cleared so later tests do not see this test's field or battle.
			Field.instance = null;
			Field.battleInfo = null;
		}
	}

	static void Until(System.Func<bool> done)
	{
		// Waits up to 1200 host steps; on a timeout the message lists every exception the engine
		// host logged.
		Assert.True(Host.RunUntil(done, 1200), "timed out; " + string.Join("\n", EngineHost.Exceptions));
	}

	static void Fell(List<Character> side, Character by)
	{
		// The loop runs over a copy, so a fall that changes the list cannot break it; the damage
		// is far above the health set in these tests.
		foreach (Character c in side.ToArray()) c.beattacked(by, false, 1000000, false, false);
	}

	[Fact]
	public void AStageIsLostWhenAllHeroesFallAndWonWhenItsLastWaveFalls()
	{
		// The loopback server runs for the whole test and is stopped in finally.
		Server server = TestServer.Start();
		try
		{
			// A fresh user name on each run keeps accounts from clashing between runs.
			string user = "fight-" + System.Guid.NewGuid().ToString("N").Substring(0, 8);
			PlayerState role = PlayerState.Create("Sun Quan", server.Data, null);
			role.Stages.Add(new StageState { Sid = 2, Played = false }); // one wave: 101 and 102
			server.Accounts[user] = new Account { User = user, Role = role };
			// The account string is the user and a token joined by ';'.
			EngineHost.SdkAccount = user + ";token";
			Scenes.PointAt(server.BaseUrl);
			Scenes.Register();
			Application.LoadLevel(Scenes.First);
			// The boot flow: confirm the data update, log in once the server's name shows, then
			// wait for the home scene.
			Until(() => Host.Find("ResUpdateManager/dataUpdateWidget/confirmButton") != null);
			UICamera.Tap(Host.Find("ResUpdateManager/dataUpdateWidget/confirmButton"));
			Until(() => Host.Find("LoginPanel/serverNameUI") != null && Host.Find("LoginPanel/serverNameUI").GetComponent<UILabel>().text == server.ServerName);
			UICamera.Tap(Host.Find("LoginPanel/loginButton"));
			Until(() => Application.loadedLevelName == "sanguohome");

			// as the stage screen opens a battle
			bool answered = false;
			// The stage request has to be answered before the battle scene is loaded.
			new SanguoNetStage().getZhandou(false, 2, -1, SanguoPlayer.instance.morenIndex, m => answered = true);
			Until(() => answered);
			Field.battleInfo = BattleInfo.createTUITU(null, -1, null, 2, 1, 0, SanguoPlayer.instance.morenIndex);
			LoadSceneData.loadSceneName = "sanguofx";
			LoadScene.setNoteTypeAndStageID(NoteType.Type_stage, 2);
			Application.LoadLevel("LoadScene");
			// Waits until the battle scene has both sides populated, so Fell has fighters to knock
			// down.
			Until(() => Application.loadedLevelName == "sanguofx" && Field.instance != null && Field.instance.mes != null && Field.instance.enemies.Count > 0);
			Host.Wait(2);

			// When every hero on our side falls, the lose panel shows and the stage stays unplayed
			// on the server.
			Fell(Field.instance.mes, Field.instance.enemies[0]);
			Until(() => Host.Find("BattleUIRoot/losePanel/retryButton") != null);
			Assert.Null(Host.Find("BattleUIRoot/winPanel"));
			Assert.False(role.GetStage(2).Played);

			// Retry reloads the battle; the wait needs a living hero again before the enemies can
			// be felled.
			UICamera.Tap(Host.Find("BattleUIRoot/losePanel/retryButton"));
			Until(() => Field.instance != null && Field.instance.mes != null && Field.instance.mes.Count > 0 && !Field.instance.mes[0].isDead && Field.instance.enemies.Count > 0);
			Host.Wait(2);
			// The enemies fall with no hero lost, so the stage is won and recorded as played.
			Fell(Field.instance.enemies, Field.instance.mes[0]);
			Until(() => Host.Find("BattleUIRoot/winPanel") != null);
			Assert.Null(Host.Find("BattleUIRoot/losePanel"));
			Assert.True(role.GetStage(2).Played);
			Assert.Equal(new[] { 1, 1, 1 }, role.GetStage(2).Stars); // no hero fell: three stars
		}
		finally
		{
			// The client connection is closed before the server stops.
			NetConnectThreadManager.disconnect();
			server.Stop();
		}
	}

	[Fact]
	public void EnergyOrbsAddRageOnArrivalUpToTheBarsMaximum()
	{
		// nuqiLeft is static, so it is saved here and put back in finally.
		float savedLeft = CharacterDataModel.nuqiLeft;
		try
		{
			BattleCardManager cards = null;
			BattleEnergyManager energy = null;
			Loop.LoadScene("energy", () =>
			{
				new GameObject("cam").AddComponent<Camera>().tag = "MainCamera";
				cards = new GameObject("cards").AddComponent<BattleCardManager>();
				cards.slotList = new List<BattleCardSlot>();
				cards.enabled = false;
				energy = new GameObject("energy").AddComponent<BattleEnergyManager>();
			});
			Field.instance = Off<Field>("field");
			Field.instance.uiRoot = Off<BattleUIRoot>("uiRoot");
			CharacterDataModel.nuqiLeft = 100;

			// Two orbs worth 20 and 40; the timing below shows the first arriving between 1.1 s
			// and 1.26 s, and 55 steps for 1.1 s means 0.02 s a step.
			energy.make(new Vector3(2, 1, 5), 20, 0.2f);
			energy.make(new Vector3(-2, 1, 5), 40, 0.4f);
			Loop.Run(55); // 1.1 s: both orbs still flying
			Assert.Equal(100, CharacterDataModel.nuqiLeft);
			Loop.Run(8);  // 1.26 s: the first has arrived
			Assert.Equal(120, CharacterDataModel.nuqiLeft);
			// After the second orb arrives, the bar is expected to sit exactly at maxNuqi, the cap
			// on the sum.
			Loop.Run(10);
			Assert.Equal(CharacterDataModel.maxNuqi, CharacterDataModel.nuqiLeft);
			// Each arrival leaves a floating label; the second one shows the 40 it added.
			Assert.Equal(2, cards.nuqiAddRoot.transform.childCount);
			Assert.Equal("+40", cards.nuqiAddRoot.transform.GetChild(1).GetComponent<UILabel>().text);
			Loop.Run(40);
			Assert.Equal(0, Field.instance.uiRoot.transform.childCount); // the orbs are gone
			Assert.Equal(0, cards.nuqiAddRoot.transform.childCount);

			CharacterDataModel.increaseNuqi(-200, true); // a big skill spends the bar
			// Spending more than the bar holds stops at 0 and never goes negative.
			Assert.Equal(0, CharacterDataModel.nuqiLeft);
		}
		finally
		{
			// Field.instance is cleared along with the restored bar, so no later test sees this
			// field.
			CharacterDataModel.nuqiLeft = savedLeft;
			Field.instance = null;
		}
	}
}
