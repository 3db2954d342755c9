/*
 * Tests the game's data loading against files and a reply the tests build themselves: template
 * dictionaries read back from their serialized files, stage coordinates read the same under a
 * comma-decimal culture, language files chosen by the player's language type that fill texts and
 * error texts, a login reply read into the player's state, and stage unlocking. Tests that change
 * static state (data path, culture, managers, language, resources root) put it back in a finally
 * block.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;
using Xunit;

public class DataTests : EngineTest
{
	/// <summary>
	/// Each call makes a new folder named by a 32-digit GUID under the temp path, so tests never
	/// share files; nothing here deletes it.
	/// </summary>
	static string TempDir()
	{
		string dir = Path.Combine(Path.GetTempPath(), "game-tests-data", Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(dir);
		return dir;
	}

	[Fact]
	public void LoaderReadsEveryTemplateDictionaryFromItsSerialFile()
	{
		string oldPath = EngineHost.PersistentDataPath;
		EngineHost.PersistentDataPath = TempDir();
		Directory.CreateDirectory(Application.persistentDataPath + "/data");
		SanguoXmlLoader.SetReadLanguageFileName();
		// Keyed by each type's manager field and filled just before that type is touched, so the
		// finally block restores only the managers that were reached, even if an assertion stops
		// the loop early.
		Dictionary<FieldInfo, object> saved = new Dictionary<FieldInfo, object>();
		try
		{
			foreach (Type type in SanguoXmlLoader.getAllType())
			{
				// Every type from getAllType must have a public static field named manager;
				// otherwise GetField gives null and the next line throws.
				FieldInfo manager = type.GetField("manager");
				saved[manager] = manager.GetValue(null);
				BaseTemplate row = (BaseTemplate)Activator.CreateInstance(type);
				// The row's sid matches its key 7, and its name is its type's name, so the check
				// on the name shows each type read its own file and not another type's.
				row.sid = 7;
				row.name = type.Name;
				Dictionary<int, BaseTemplate> data = new Dictionary<int, BaseTemplate>();
				data[7] = row;
				// The dictionary goes to the same path the loader reads for this type, written
				// with BinaryFormatter.
				using (FileStream f = File.Create(SanguoXmlLoader.getSerialFilePathInUserFolder(type)))
				{
					new BinaryFormatter().Serialize(f, data);
				}

				// The type's name is the failure message, so a failing type can be told apart from
				// the rest.
				Assert.True(SanguoXmlLoader.load(type), type.Name);
				Dictionary<int, BaseTemplate> loaded = (Dictionary<int, BaseTemplate>)manager.GetValue(null);
				Assert.True(loaded.ContainsKey(7), type.Name + " was not read");
				Assert.IsType(type, loaded[7]);
				Assert.Equal(type.Name, loaded[7].name);
			}
		}
		finally
		{
			// This runs on failure too, so later tests get the original managers and data path.
			foreach (KeyValuePair<FieldInfo, object> kv in saved) kv.Key.SetValue(null, kv.Value);
			EngineHost.PersistentDataPath = oldPath;
		}
	}

	[Fact]
	public void StagePositionWithDecimalsIsReadAlikeUnderACommaDecimalLocale()
	{
		CultureInfo saved = CultureInfo.CurrentCulture;
		// InvariantCulture is read-only, so a clone is changed instead. With '.' as the group
		// separator, a current-culture float parse would read "1.5" as 15.
		CultureInfo comma = (CultureInfo)CultureInfo.InvariantCulture.Clone();
		comma.NumberFormat.NumberDecimalSeparator = ",";
		comma.NumberFormat.NumberGroupSeparator = ".";
		CultureInfo.CurrentCulture = comma;
		try
		{
			// "1.5,-2.25" has two numbers split at the comma. The expected {1.5, -2.25} holds only
			// if both the split and the parse ignore the current culture, whose decimal separator
			// is also a comma.
			StageTemplate st = new StageTemplate { enemyList = "1", awardList = "1", starAssess = "1", monsters = "1", showMonster = "1", showAward = "1", coor = "1.5,-2.25" };
			st.postProcess();
			Assert.Equal(new[] { 1.5f, -2.25f }, st.senarioBattlePos);
		}
		finally
		{
			CultureInfo.CurrentCulture = saved;
		}
	}

	[Fact]
	public void LanguageFileOfThePlayersLanguageGivesTextsAndErrorTexts()
	{
		string root = TempDir();
		Directory.CreateDirectory(Path.Combine(root, "Localization"));
		// Each line is an id, a tab and a text. The asserts show the text is everything after the
		// first tab ("a\tb" for 7), blank lines and CRLF endings are skipped, and ids 60000+n give
		// error text n (60033 gives errorDict[33]).
		File.WriteAllText(Path.Combine(root, "Localization", "lang2.txt"), "40347\tLogin\r\n\r\n60033\tNo mail\r\n7\ta\tb\r\n");
		// This file has LF endings and no 60033, so after the switch to type 3 that id must be
		// empty: the earlier language's entries must not remain.
		File.WriteAllText(Path.Combine(root, "Localization", "lang3.txt"), "40347\tเข้าสู่ระบบ\n");
		int oldLanguage = SanguoPlayer.getPlayerLanguageType;
		EngineHost.ResourcesRoot = root;
		try
		{
			// Type 2 selects lang2.txt under the Localization folder and type 3 selects lang3.txt.
			SanguoPlayer.getPlayerLanguageType = 2;
			SanguoXmlLoader.loadLanguage();
			Assert.Equal("Login", LocalizationLoader.getNS(40347));
			Assert.Equal("Login", LocalizationLoader.manager[40347]);
			Assert.Equal("a\tb", LocalizationLoader.getNS(7));
			// A missing id gives an empty string both through getNS and through the manager's
			// indexer, and a missing error text does the same.
			Assert.Equal(string.Empty, LocalizationLoader.getNS(40348));
			Assert.Equal(string.Empty, LocalizationLoader.manager[12345]);
			SanguoPlayer player = new SanguoPlayer();
			Assert.Equal("No mail", player.errorDict[33]);
			Assert.Equal(string.Empty, player.errorDict[34]);

			SanguoPlayer.getPlayerLanguageType = 3;
			SanguoXmlLoader.loadLanguage();
			Assert.Equal("เข้าสู่ระบบ", LocalizationLoader.getNS(40347));
			Assert.Equal(string.Empty, LocalizationLoader.getNS(60033));
		}
		finally
		{
			SanguoPlayer.getPlayerLanguageType = oldLanguage;
			EngineHost.ResourcesRoot = null;
			// loaded and the manager are reset so the next load reads files again and starts from
			// an empty table.
			LocalizationLoader.loaded = false;
			LocalizationLoader.manager.Clear();
		}
	}

	[Fact]
	public void EachLanguageHasTheErrorTextOfEveryServerRefusal()
	{
		// Language types 1 to 4 are loaded from the default resources root, which this test leaves
		// unset.
		for (int type = 1; type <= 4; type++)
		{
			SanguoPlayer.getPlayerLanguageType = type;
			SanguoXmlLoader.loadLanguage();
			SanguoPlayer player = new SanguoPlayer();
			foreach (FieldInfo f in typeof(GameServer.Ops).GetFields())
			{
				// Every literal ERR_ constant of the server's Ops must be an int and have
				// non-empty error text in each language; the message names the language and the
				// constant.
				if (f.IsLiteral && f.Name.StartsWith("ERR_")) Assert.True(player.errorDict[(int)f.GetValue(null)].Length > 0, "lang" + type + " " + f.Name);
			}
		}
	}

	[Fact]
	public void LoginReplyReplacesThePlayersState()
	{
		GuideManage.isOpenGuide = false; // else the finished guides decide the open functions (GuideManage.updateData)
		SanguoPlayer player = SanguoPlayer.instance = new SanguoPlayer();
		player.heroList[99] = new SanguoHero(); // from before: replaced
		int stateCalls = 0;
		// setState ends by calling the state callbacks, so this count tells the test when the
		// reply has been fully read.
		player.stateCallbackList.Add(() => stateCalls++);

		// the login reply in setState's layout, every value distinct so a misread shows
		WireBytes reply = WireBytes.Reply(1996).Int(0).Byte(0);
		// level, exp, gold, diamonds, stamina, its caps, vip, honor, fragments, friendship, skill points
		foreach (int v in new[] { 12, 340, 5000, 300, 60, 100, 200, 3, 4, 5, 6, 77 }) reply.Int(v);
		reply.Long(1001).Str("Liu Bei").Int(1400000000).Long(1804672800000L).Long(0).Int(100).Int(100); // ..., the server's time (2027-03-10 10:00 UTC), ...
		for (int i = 1; i <= 13; i++) reply.Int(i * 10); // recruit prices and free counts
		reply.Int(3).Bool(true).Bool(false).Bool(true).Int(250).Int(4).Int(7); // sign-in, top-up, login days
		reply.Int(1).Int(2).Int(8).Byte(0).Long(501);                          // maze counts, team, captain
		reply.Short(1).Short(11).Long(501).Short(12).Int(0).Int(2).Int(0);     // one hero...
		reply.Byte(1).Short(3001).Long(601).Short(1).Int(3).Int(5).Int(0).Byte(0).Byte(0); // ...wearing a weapon
		reply.Byte(0);                                                         // ...no skills
		reply.Short(1).Short(4001).Long(701).Short(9).Int(1);                  // one material
		reply.Byte(1).Str("team").Byte(1).Long(501).Byte(0);                   // one team
		reply.Short(2);                                                        // stages 101 and 102
		foreach (int sid in new[] { 101, 102 })
		{
			// The stage's star count (3) is followed by one byte for each star. Stage 101 gets
			// 1,1,0, which makes 2 stars, and stage 102 gets 1,0,0, which makes 1 star, as
			// asserted below.
			reply.Short(sid).Bool(true).Int(0).Int(0).Bool(false).Byte(3).Byte(1).Byte(sid == 101 ? 1 : 0).Byte(0).Bool(false);
			for (int r = 0; r < 2; r++) reply.Str("me").Int(1).Int(0).Short(0).Byte(0);
		}
		reply.Short(0);                     // map awards
		reply.Byte(1).Short(5).Int(2);      // daily states
		reply.Short(0);                     // guide steps
		reply.Byte(0);                      // tasks
		reply.Byte(2).Short(101).Short(205); // open functions

		using (ServerPeer peer = new ServerPeer())
		{
			// setState is passed as the login's reply handler. The peer reads the request first,
			// so the reply it then sends answers that request.
			new SanguoUserLogin().userYanzheng("player1", "token1", "1", SanguoPlayer.instance.setState);
			peer.ReadRequest();
			peer.Send(reply.Framed());
			Assert.True(Loop.Until(() => stateCalls > 0));
		}
		Assert.Empty(EngineHost.Exceptions);
		Assert.Equal(12, player.level);
		Assert.Equal(340, player.exp);
		Assert.Equal(5000, player.money);
		Assert.Equal(300, player.diamond);
		Assert.Equal(77, player.skillDot);
		Assert.Equal(1001, player.id);
		Assert.Equal(20, player.PT10money);
		Assert.Equal(130, player.freeBuyCJCount);
		Assert.Equal(3, player.signinCount);
		Assert.True(player.todaySigninCount);
		Assert.True(player.isGetedYueKaAward);
		Assert.Equal(250, player.chargeCount);
		Assert.Equal(4, player.ContinueLoginDays);
		Assert.Equal(8, player.MazeAssitNum);
		Assert.Equal("Liu Bei", player.nickname);
		Assert.Equal(501, player.duizhangId);
		// Hero 99 from before the login is gone, so the reply replaces the hero list and does not
		// merge into it.
		Assert.Equal(new long[] { 501 }, player.heroList.Keys);
		Assert.Equal(601L, player.heroList[501].equipList[0]);
		Assert.Equal(5, player.getEquip(601).level);
		Assert.Equal(9, player.getItem(701).num);
		Assert.True(player.getHeroOnFormatio(501));
		Assert.Equal(2, player.getStageStar(101));
		Assert.Equal(1, player.getStageStar(102));
		Assert.Equal(102, player.maxStageSid);
		Assert.Equal(2, player.getStageDictValue(5));
		Assert.Equal(new[] { 101, 205 }, player.openFunctionSids);
		// the client's now is the server's time from the reply, running on
		Assert.InRange(SanguoPlayer.getCurrentTimestamp() - 1804672800000L, 0L, 60000L);
	}

	[Fact]
	public void WinningAStageOpensTheNextOne()
	{
		Dictionary<int, BaseTemplate> saved = StageTemplate.manager;
		// Three templates are chained 101→102→103→104, and 104 is absent, which exercises the end
		// of the chain.
		StageTemplate.manager = new Dictionary<int, BaseTemplate>();
		try
		{
			foreach (int sid in new[] { 101, 102, 103 })
			{
				StageTemplate st = new StageTemplate();
				st.sid = sid;
				st.nextSid = sid + 1;
				StageTemplate.manager[sid] = st;
			}
			SanguoPlayer player = new SanguoPlayer();
			// Zero stars means a lost stage: the stage itself is recorded as opened, but the next
			// one is not.
			player.updateStage(Stage(101, 0, 0, 0), false);
			Assert.True(player.isStageOpened(101));
			Assert.False(player.isStageOpened(102)); // lost: nothing opens

			// One star is a win: 102 opens with 0 stars and becomes the highest stage.
			player.updateStage(Stage(101, 1, 1, 0), false);
			Assert.True(player.isStageOpened(102));
			Assert.Equal(0, player.getStageStar(102));
			Assert.Equal(102, player.maxStageSid);

			player.updateStage(Stage(102, 1, 0, 0), false);
			player.updateStage(Stage(103, 1, 1, 1), false); // no stage 104 in the data
			Assert.False(player.isStageOpened(104));
			// The highest stage stays at the last one that exists in the data.
			Assert.Equal(103, player.maxStageSid);
		}
		finally
		{
			StageTemplate.manager = saved;
		}
	}

	/// <summary>
	/// Each star value is 1 for a star earned and 0 for one missed; the array is stored as given.
	/// </summary>
	static SanguoStage Stage(int sid, params int[] stars)
	{
		SanguoStage s = new SanguoStage();
		s.sid = sid;
		s.stars = stars;
		return s;
	}
}
