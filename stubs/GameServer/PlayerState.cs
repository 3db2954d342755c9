// Stand-in game server: the in-memory accounts and player state the game server keeps, and their
// wire forms in the layouts the client's readers take apart (SanguoPlayer.setState,
// NetMessageModel.ReadHero/ReadItem/ReadFormation/ReadTask/ReadReward).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace GameServer
{
	/// <summary>
	/// A sign-in account (SDK user or registered name); Role is null until a role is created.
	/// </summary>
	public class Account
	{
		public string User;
		public string Password = string.Empty;
		public PlayerState Role;
	}

	public class Hero
	{
		public int Sid;
		public long Id;
		public int Level = 1;
		public int Exp;
		public int Star = 1;
		public int Awaken;
		/// <summary>
		/// Skill sid and level pairs.
		/// </summary>
		public List<int[]> Skills = new List<int[]>();
		/// <summary>
		/// Worn equipment by slot (EquipTemplate.position 0-5); null is an empty slot. The
		/// pieces stay in the role's Items too.
		/// </summary>
		public Item[] Equip = new Item[6];
	}

	/// <summary>
	/// A bag item; RawType is the client's item kind (1 material, 2 gem, 3 equipment, 4 gift,
	/// 5 hero fragment, 6 equipment fragment, 7 exp material).
	/// </summary>
	public class Item
	{
		public int Sid;
		public long Id;
		public int Num = 1;
		public int RawType = 1;
		public int Level = 1;
		public int Exp;
		/// <summary>
		/// Equipment only: the gem sockets (null entry = empty socket), the random attributes
		/// (type, value) and an enchant/reroll result waiting to be saved.
		/// </summary>
		public Item[] Gems = new Item[0];
		public List<int[]> Attrs = new List<int[]>();
		public List<int[]> NewAttrs;
	}

	/// <summary>
	/// One online-time reward step: seconds to wait, then gold and diamonds.
	/// </summary>
	public class OnlineStep
	{
		public int Time;
		public int Gold;
		public int Diamond;
	}

	/// <summary>
	/// A campaign stage the role has opened: played flag, attacks today, bought resets, boss chest
	/// taken, the three stars (1 earned), and the role's best combo and clear time (ranks).
	/// </summary>
	public class StageState
	{
		public int Sid;
		public bool Played;
		public int Attacks;
		public int Resets;
		public bool BossGift;
		public int[] Stars = new int[3];
		public int Combo;
		public int Time;
	}

	/// <summary>
	/// The game data rows the server builds state on, read from Assets/Resources/Data/NAME.json.
	/// </summary>
	public class GameData
	{
		readonly string dir;
		readonly Dictionary<string, SortedDictionary<int, JsonElement>> cache = new Dictionary<string, SortedDictionary<int, JsonElement>>();

		public GameData(string dir) { this.dir = dir; }

		/// <summary>
		/// Rows of a template by sid, in sid order (empty when the file is missing).
		/// </summary>
		public SortedDictionary<int, JsonElement> Rows(string name)
		{
			SortedDictionary<int, JsonElement> rows;
			if (cache.TryGetValue(name, out rows)) return rows;
			rows = new SortedDictionary<int, JsonElement>();
			if (dir != null)
			{
				try
				{
					foreach (KeyValuePair<string, JsonElement> row in DataPack.ReadRows(Path.Combine(dir, name + ".json")))
					{
						int sid;
						if (IntField(row.Value, "sid", out sid) || int.TryParse(row.Key, out sid)) rows[sid] = row.Value;
					}
				}
				catch (Exception e)
				{
					Console.Error.WriteLine("[GameServer] data " + name + ": " + e.Message);
				}
			}
			cache[name] = rows;
			return rows;
		}

		public static bool IntField(JsonElement row, string field, out int value)
		{
			value = 0;
			JsonElement e;
			if (!row.TryGetProperty(field, out e)) return false;
			if (e.ValueKind == JsonValueKind.Number) return e.TryGetInt32(out value);
			return e.ValueKind == JsonValueKind.String && int.TryParse(e.GetString(), out value);
		}

		public int Int(JsonElement row, string field, int def)
		{
			int v;
			return IntField(row, field, out v) ? v : def;
		}
	}

	/// <summary>
	/// A role: the numbers, heroes, bag, teams, guide progress and quests of one player.
	/// </summary>
	public class PlayerState
	{
		static long nextId = 1000000;

		public static long NewId() { return System.Threading.Interlocked.Increment(ref nextId); }

		public long Id;
		public string Nickname;
		public int Level = 1, Exp, Gold = 10000, Stamina = 60, TiliMax = 60, TiliMaxMax = 999;
		/// <summary>
		/// Diamonds; every fall of them adds to Spent (what requests cost, for the spending milestones).
		/// </summary>
		public int Diamond
		{
			get { return diamond; }
			set { if (value < diamond) Spent += diamond - value; diamond = value; }
		}
		int diamond = 100;
		public int Spent;
		public int Vip, Honor, Fragment, FriendshipDot, SkillDot, ChargeCount;
		public int CreateTime;
		public long GuildId;
		public int BagCount = 100, EquipCount = 100;
		public int SigninCount, ContinueLoginDays = 1, ActivityValue;
		/// <summary>
		/// Mazes opened and bought today.
		/// </summary>
		public int MazeUsed, MazeBought;
		public bool TodaySignin, FirstChargeAward, YuekaAward;

		public List<Hero> Heroes = new List<Hero>();
		public List<Item> Items = new List<Item>();
		/// <summary>
		/// The normal teams and the arena team last (the client keeps 4 + 1); hero ids.
		/// </summary>
		public List<List<long>> Teams = new List<List<long>>();
		/// <summary>
		/// The teams' names, by team index (ChangeTeamName renames them).
		/// </summary>
		public List<string> TeamNames = new List<string>();
		public int DefaultTeam;
		/// <summary>
		/// The teams' strengths as the game last sent them with its heartbeat (-1 an empty slot).
		/// </summary>
		public int[] Powers = new int[0];
		/// <summary>
		/// The helpers (hbList) set for a team, by team index.
		/// </summary>
		public Dictionary<int, List<long>> Helpers = new Dictionary<int, List<long>>();
		public long CaptainId = -1;
		public Dictionary<int, int> Daily = new Dictionary<int, int>();
		public Dictionary<int, int> Guide = new Dictionary<int, int>();
		/// <summary>
		/// Quests in progress: sid and condition values.
		/// </summary>
		public List<int[]> Tasks = new List<int[]>();
		/// <summary>
		/// Quests that can be taken (their sids).
		/// </summary>
		public List<int> WaitingTasks = new List<int>();
		public List<int> OpenFunctions = new List<int>();
		/// <summary>
		/// Opened campaign stages, and per chapter the star counts whose gift is taken.
		/// </summary>
		public List<StageState> Stages = new List<StageState>();
		/// <summary>The stage of the battle started last (getZhandou) and its team, which the battle end (2011) reports on.</summary>
		public int BattleStage = -1, BattleTeam;
		public Dictionary<int, List<int>> MapAwards = new Dictionary<int, List<int>>();
		/// <summary>
		/// Gold and stamina bought with diamonds today (the price doubles every two buys).
		/// </summary>
		public int GoldBuys, TiliBuys;
		/// <summary>
		/// Achievements done (requestDoneAch).
		/// </summary>
		public List<int> DoneAchievements = new List<int>();
		/// <summary>
		/// Events (OpsEvents): today's daily missions (sid, progress, state 0 running / 1 done /
		/// 2 claimed; null until first listed), the activity chests taken (thresholds) and the
		/// achievements claimed.
		/// </summary>
		public List<int[]> DailyMissions;
		public List<int> ChestsTaken = new List<int>();
		public List<int> AchievementsClaimed = new List<int>();
		/// <summary>
		/// Recharge: the payment ids handed out and not yet paid (see Ops.PayNotice), the growth plan bought and
		/// the levels of it taken.
		/// </summary>
		public List<string> Payments = new List<string>();
		public bool GrowthBought;
		public List<int> GrowthTaken = new List<int>();
		/// <summary>
		/// Top-up and spending milestones taken: tier indexes by the activity's list request (2021 sub).
		/// </summary>
		public Dictionary<int, List<int>> MilestonesTaken = new Dictionary<int, List<int>>();
		/// <summary>
		/// Login streak rewards taken (days) and seven-day gifts taken (day indexes from 0).
		/// </summary>
		public List<int> StreakTaken = new List<int>();
		public List<int> SevenDayTaken = new List<int>();
		/// <summary>
		/// Stage progress gifts taken and star collection gifts taken (tier indexes).
		/// </summary>
		public List<int> StageGiftsTaken = new List<int>();
		public List<int> StarGiftsTaken = new List<int>();
		/// <summary>
		/// Shared goals taken (ZhongZhiTemplate sids) and lucky spins made today.
		/// </summary>
		public List<int> SharedGoalsTaken = new List<int>();
		public int Spins;
		/// <summary>
		/// Gift codes redeemed and share gifts taken (tier indexes).
		/// </summary>
		public List<string> CodesUsed = new List<string>();
		public List<int> ShareTaken = new List<int>();

		public StageState GetStage(int sid) { return Stages.Find(st => st.Sid == sid); }

		public List<OnlineStep> Online = new List<OnlineStep>
		{
			new OnlineStep { Time = 300, Gold = 1000 },
			new OnlineStep { Time = 600, Gold = 2000 },
			new OnlineStep { Time = 1800, Diamond = 20 },
		};
		public int OnlineIndex;
		/// <summary>
		/// Unix seconds at which the running online step began (0: not yet, set on the first listing).
		/// </summary>
		public long OnlineStart;
		/// <summary>
		/// Mail, friends, likes, recruit and shop state (OpsSocial).
		/// </summary>
		public SocialState Social = new SocialState();

		/// <summary>
		/// A new role: the starting heroes (given sids, else the first hero of HeroTemplate, else
		/// sid 1) in the first team as captain, the first quest of TaskTemplate to take, the first
		/// stage and the guide's stages 102 and 103.
		/// </summary>
		public static PlayerState Create(string nickname, GameData data, int[] startHeroSids)
		{
			PlayerState p = new PlayerState();
			p.Id = NewId();
			p.Nickname = nickname;
			p.CreateTime = (int)Server.Clock.ToUnixTimeSeconds();
			for (int i = 0; i < 5; i++)
			{
				p.Teams.Add(new List<long>());
				p.TeamNames.Add(i < 4 ? "Team " + (i + 1) : "Arena Team");
			}
			SortedDictionary<int, JsonElement> heroRows = data.Rows("HeroTemplate");
			int[] sids = startHeroSids;
			if (sids == null || sids.Length == 0)
			{
				sids = new int[] { 1 };
				foreach (int sid in heroRows.Keys) { sids[0] = sid; break; }
			}
			foreach (int sid in sids)
			{
				Hero h = new Hero { Sid = sid, Id = NewId() };
				JsonElement row;
				if (heroRows.TryGetValue(sid, out row))
				{
					h.Star = Math.Max(1, data.Int(row, "star", 1));
					foreach (string f in new string[] { "skillsid1", "skillsid2", "skillsid3" })
					{
						int skill = data.Int(row, f, -1);
						if (skill > 0) h.Skills.Add(new int[] { skill, 1 });
					}
				}
				p.Heroes.Add(h);
				p.Teams[0].Add(h.Id);
			}
			p.CaptainId = p.Heroes[0].Id;
			foreach (int sid in data.Rows("TaskTemplate").Keys) { p.WaitingTasks.Add(sid); break; }
			foreach (int sid in data.Rows("StageTemplate").Keys) { p.Stages.Add(new StageState { Sid = sid }); break; }
			// The two fights the guide sends a new role to first (GuideManage.getTriggerGuideSid).
			foreach (int sid in new int[] { 102, 103 }) if (data.Rows("StageTemplate").ContainsKey(sid)) p.Stages.Add(new StageState { Sid = sid });
			Ops.GiveStartItems(p, data);
			Ops.GiveHeroStart(p, data);
			return p;
		}

		/// <summary>
		/// The login reply after its status int, as SanguoPlayer.setState reads it.
		/// </summary>
		public void WriteState(MsgWriter w, IEnumerable<Account> accounts)
		{
			w.Byte(0);
			WriteNumbers(w);
			w.Long(Id).Str(Nickname).Int(CreateTime).Long(Server.Clock.ToUnixTimeMilliseconds()).Long(GuildId).Int(BagCount).Int(EquipCount);
			// recruit prices (PT1, PT10, GJ1, GJ10, CJ1, CJ10, YQ), then free max/used pairs
			w.Int(10000).Int(90000).Int(280).Int(2500).Int(500).Int(4500).Int(200);
			w.Int(5).Int(Social.FreeUsed[0]).Int(1).Int(Social.FreeUsed[1]).Int(1).Int(Social.FreeUsed[2]);
			w.Int(SigninCount).Bool(TodaySignin).Bool(FirstChargeAward).Bool(YuekaAward).Int(ChargeCount).Int(ContinueLoginDays).Int(ActivityValue);
			w.Int(MazeUsed).Int(MazeBought).Int(0);
			w.Byte(DefaultTeam).Long(CaptainId);
			w.Short(Heroes.Count);
			foreach (Hero h in Heroes) WriteHero(w, h);
			w.Short(Items.Count);
			foreach (Item it in Items) WriteItem(w, it);
			w.Byte(Teams.Count);
			for (int i = 0; i < Teams.Count; i++)
			{
				// The client keeps four slots a team and four helper slots (-1 an empty one).
				w.Str(TeamNames[i]).Byte(Math.Max(4, Teams[i].Count));
				foreach (long id in Teams[i]) w.Long(id);
				for (int k = Teams[i].Count; k < 4; k++) w.Long(-1);
				List<long> helpers;
				if (!Helpers.TryGetValue(i, out helpers)) helpers = new List<long>();
				w.Byte(Math.Max(4, helpers.Count));
				foreach (long id in helpers) w.Long(id);
				for (int k = helpers.Count; k < 4; k++) w.Long(-1);
			}
			w.Short(Stages.Count);
			foreach (StageState st in Stages) WriteRankedStage(w, st, accounts);
			w.Short(MapAwards.Count);
			foreach (KeyValuePair<int, List<int>> kv in MapAwards)
			{
				w.Short(kv.Key).Byte(kv.Value.Count);
				foreach (int star in kv.Value) w.Short(star);
			}
			w.Byte(Daily.Count);
			foreach (KeyValuePair<int, int> kv in Daily) w.Short(kv.Key).Int(kv.Value);
			w.Short(Guide.Count);
			foreach (KeyValuePair<int, int> kv in Guide) w.Short(kv.Key).Int(kv.Value);
			w.Byte(Tasks.Count);
			foreach (int[] t in Tasks) WriteTask(w, t);
			w.Byte(OpenFunctions.Count);
			foreach (int f in OpenFunctions) w.Short(f);
		}

		/// <summary>
		/// The numbers block of the login reply and of the state push: level, exp, gold,
		/// diamonds, stamina and its two caps, vip, honor, fragments, friendship and skill points.
		/// </summary>
		public void WriteNumbers(MsgWriter w)
		{
			w.Int(Level).Int(Exp).Int(Gold).Int(Diamond).Int(Stamina).Int(TiliMax).Int(TiliMaxMax)
				.Int(Vip).Int(Honor).Int(Fragment).Int(FriendshipDot).Int(SkillDot);
		}

		public static void WriteHero(MsgWriter w, Hero h)
		{
			w.Short(h.Sid).Long(h.Id).Short(h.Level).Int(h.Exp).Int(h.Star).Int(h.Awaken);
			w.Byte(h.Equip.Length); // worn equipment
			foreach (Item e in h.Equip) WriteItem(w, e);
			w.Byte(h.Skills.Count);
			foreach (int[] s in h.Skills) w.Short(s[0]).Int(s[1]);
		}

		public static void WriteItem(MsgWriter w, Item it)
		{
			if (it == null)
			{
				w.Short(-1);
				return;
			}
			w.Short(it.Sid).Long(it.Id).Short(it.Num).Int(it.RawType);
			if (it.RawType == 3)
			{
				w.Int(it.Level).Int(it.Exp).Byte(it.Gems.Length);
				foreach (Item g in it.Gems) WriteItem(w, g);
				w.Byte(it.Attrs.Count);
				foreach (int[] a in it.Attrs) w.Short(a[0]).Int(a[1]);
			}
		}

		/// <summary>
		/// NetMessageModel.ReadStage: sid, played, attacks, resets, boss chest taken, the stars,
		/// the two rank lists when given (by combo, by time), then the role's own two entries.
		/// </summary>
		public static void WriteStage(MsgWriter w, StageState st, string name, int level, List<PlayerState> byCombo, List<PlayerState> byTime)
		{
			w.Short(st.Sid).Bool(st.Played).Int(st.Attacks).Int(st.Resets).Bool(st.BossGift);
			w.Byte(st.Stars.Length);
			foreach (int star in st.Stars) w.Byte(star);
			w.Bool(byCombo != null);
			if (byCombo != null)
			{
				w.Byte(byCombo.Count);
				foreach (PlayerState p in byCombo) p.WriteStageRank(w, st.Sid, true);
				w.Byte(byTime.Count);
				foreach (PlayerState p in byTime) p.WriteStageRank(w, st.Sid, false);
			}
			WriteRank(w, name, level, st.Combo, 0);
			WriteRank(w, name, level, st.Time, 0);
		}

		/// <summary>
		/// One of this role's stages with its rank holders: the ten best of the roles that played it by combo and by time.
		/// </summary>
		public void WriteRankedStage(MsgWriter w, StageState st, IEnumerable<Account> accounts)
		{
			int sid = st.Sid;
			List<PlayerState> played = new List<PlayerState>();
			foreach (Account a in accounts)
			{
				StageState other = a.Role == null ? null : a.Role.GetStage(sid);
				if (other != null && other.Played) played.Add(a.Role);
			}
			List<PlayerState> byCombo = new List<PlayerState>(played);
			byCombo.Sort((a, b) => b.GetStage(sid).Combo.CompareTo(a.GetStage(sid).Combo));
			List<PlayerState> byTime = new List<PlayerState>(played);
			byTime.Sort((a, b) => a.GetStage(sid).Time.CompareTo(b.GetStage(sid).Time));
			if (byCombo.Count > 10) byCombo.RemoveRange(10, byCombo.Count - 10);
			if (byTime.Count > 10) byTime.RemoveRange(10, byTime.Count - 10);
			WriteStage(w, st, Nickname, Level, byCombo, byTime);
		}

		/// <summary>
		/// ReadStageRank of this role on a stage: name, level, best combo or time, captain sid and
		/// the sids of the first team.
		/// </summary>
		public void WriteStageRank(MsgWriter w, int sid, bool combo)
		{
			StageState st = GetStage(sid);
			Hero captain = Heroes.Find(h => h.Id == CaptainId);
			w.Str(Nickname).Int(Level).Int(st == null ? 0 : (combo ? st.Combo : st.Time)).Short(captain == null ? 0 : captain.Sid);
			List<long> team = Teams.Count > 0 ? Teams[0] : new List<long>();
			w.Byte(team.Count);
			foreach (long id in team)
			{
				Hero h = Heroes.Find(x => x.Id == id);
				w.Short(h == null ? 0 : h.Sid);
			}
		}

		static void WriteRank(MsgWriter w, string name, int level, int value, int captainSid)
		{
			w.Str(name).Int(level).Int(value).Short(captainSid).Byte(0);
		}

		public static void WriteTask(MsgWriter w, int[] t)
		{
			w.Short(t[0]).Byte(t.Length - 1);
			for (int i = 1; i < t.Length; i++) w.Short(t[i]);
		}

		/// <summary>
		/// A reward in ReadReward's layout: an unused int, gold, diamonds, honour, then the other
		/// amounts at 0, the items (sid, count pairs) and empty id lists.
		/// </summary>
		public static void WriteReward(MsgWriter w, int gold, int diamond, List<int> items = null, int honor = 0)
		{
			WriteReward(w, new int[] { gold, diamond, 0, 0, honor }, items);
		}

		/// <summary>
		/// A reward of amounts in ReadReward's order (gold, diamonds, exp, stamina, honour, starchen points,
		/// fragments, friendship, contribution, VIP exp; missing ones 0), the items (sid, count pairs) and heroes (sids).
		/// </summary>
		public static void WriteReward(MsgWriter w, int[] amounts, List<int> items, List<int> heroes = null)
		{
			w.Int(0);
			for (int i = 0; i < 10; i++) w.Int(i < amounts.Length ? amounts[i] : 0);
			w.Byte(0).Int(items == null ? 0 : items.Count);
			if (items != null) foreach (int v in items) w.Int(v);
			w.Byte(0).Byte(heroes == null ? 0 : heroes.Count);
			if (heroes != null) foreach (int sid in heroes) w.Short(sid);
		}
	}
}
