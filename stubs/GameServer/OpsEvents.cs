// Stand-in game server: the requests of the tasks, daily missions, sign-in, online rewards, recharge and events. Answers like Ops.Answer: the payload after
// the status, and the status; null where the request is not one of these.
using System.Collections.Generic;
using System.Text.Json;

namespace GameServer
{
	public partial class Ops
	{
		public const int ERR_EVENT = 70;

		int? Events(Session s, PlayerState role, int port, int sub, MsgReader r, MsgWriter w)
		{
			switch (port * 100 + sub)
			{
				case 200910: // SanguoNetTask.getDalyMissionList -> SanguoHome.returnDalyMissionList
				{
					w.Byte(sub).Byte(Missions(role).Count);
					foreach (int[] m in role.DailyMissions) w.Short(m[0]).Int(m[1]).Byte(m[2]);
					w.Byte(role.ChestsTaken.Count);
					foreach (int key in role.ChestsTaken) w.Int(key);
					return OK;
				}
				case 200911: // getDalyMissionAward(short sid) -> RenwuChengjiuPanel.HandleMsgOfGetdalyAward: sub, reward
				{
					int sid = r.Short();
					int[] m = Missions(role).Find(x => x[0] == sid);
					JsonElement row;
					if (m == null || m[2] != 1 || !server.Data.Rows("DayTask").TryGetValue(sid, out row)) return ERR_EVENT;
					m[2] = 2;
					role.ActivityValue += server.Data.Int(row, "ActiveValue", 0);
					w.Byte(sub);
					GivePrize(role, server.Data.Int(row, "prizeSid", 0), w);
					return OK;
				}
				case 200906: // getActivityReward(byte chest index from 1) -> RenwuChengjiuPanel.HandleActivityRMsg: sub, reward
				{
					int index = r.Byte();
					JsonElement row;
					if (!server.Data.Rows("AcRewardTemplate").TryGetValue(3001, out row)) return ERR_EVENT;
					string[] keys = Text(row, "AcValue").Split(',');
					string[] prizes = Text(row, "award").Split(',');
					if (index < 1 || index > keys.Length || index > prizes.Length) return ERR_EVENT;
					int key = int.Parse(keys[index - 1]);
					if (role.ActivityValue < key || role.ChestsTaken.Contains(key)) return ERR_EVENT;
					role.ChestsTaken.Add(key);
					w.Byte(sub);
					GivePrize(role, int.Parse(prizes[index - 1]), w);
					return OK;
				}
				case 201801: // SanguoNetAchievement.getAchievementList -> SanguoHome.returnAchievementList
				{
					List<int[]> list = Achievements(role);
					w.Byte(sub).Short(list.Count);
					foreach (int[] a in list) w.Short(a[0]).Long(a[1]).Byte(a[2]);
					return OK;
				}
				case 201802: // getAchievementAward(short sid) -> RenwuChengjiuPanel.HandMsgOfAchievementAward: sub, reward
				{
					int sid = r.Short();
					int[] a = Achievements(role).Find(x => x[0] == sid);
					if (a == null || a[2] != 1) return ERR_EVENT;
					role.AchievementsClaimed.Add(sid);
					w.Byte(sub);
					GivePrize(role, server.Data.Int(server.Data.Rows("AchievementTemplate")[sid], "prizeSid", 0), w);
					return OK;
				}
			}
			return null;
		}

		/// <summary>
		/// Today's daily missions (DayTask): logging in (type 701) is done on the first listing,
		/// the others start at 0.
		/// </summary>
		List<int[]> Missions(PlayerState role)
		{
			if (role.DailyMissions == null)
			{
				role.DailyMissions = new List<int[]>();
				foreach (KeyValuePair<int, JsonElement> kv in server.Data.Rows("DayTask"))
				{
					int count = server.Data.Int(kv.Value, "count", 0);
					int done = server.Data.Int(kv.Value, "type", 0) == 701 ? count : 0;
					role.DailyMissions.Add(new int[] { kv.Key, done, done >= count ? 1 : 0 });
				}
			}
			return role.DailyMissions;
		}

		/// <summary>
		/// The achievements with progress and state (0 running, 1 done, 2 claimed): event type 700
		/// counts the heroes led; the others are done once reported done (requestDoneAch).
		/// </summary>
		List<int[]> Achievements(PlayerState role)
		{
			List<int[]> list = new List<int[]>();
			foreach (KeyValuePair<int, JsonElement> kv in server.Data.Rows("AchievementTemplate"))
			{
				int count = server.Data.Int(kv.Value, "count", 0);
				bool heroes = server.Data.Int(kv.Value, "eventType", 0) == 700;
				int num = heroes ? role.Heroes.Count : role.DoneAchievements.Contains(kv.Key) ? count : 0;
				bool done = heroes ? num >= count : role.DoneAchievements.Contains(kv.Key);
				list.Add(new int[] { kv.Key, num, role.AchievementsClaimed.Contains(kv.Key) ? 2 : done ? 1 : 0 });
			}
			return list;
		}

		/// <summary>
		/// Gives a PrizeTemplate's gold (money) and diamonds (gold) to the role, writes them as the
		/// reply's reward and pushes the new numbers.
		/// </summary>
		void GivePrize(PlayerState role, int prizeSid, MsgWriter w)
		{
			JsonElement row;
			int gold = 0, diamond = 0;
			if (server.Data.Rows("PrizeTemplate").TryGetValue(prizeSid, out row))
			{
				gold = server.Data.Int(row, "money", 0);
				diamond = server.Data.Int(row, "gold", 0);
			}
			role.Gold += gold;
			role.Diamond += diamond;
			PlayerState.WriteReward(w, gold, diamond);
			MsgWriter p = new MsgWriter().Short(1);
			role.WriteNumbers(p);
			server.Broadcast(role, p.ToArray());
		}

		static string Text(JsonElement row, string field)
		{
			JsonElement e;
			if (!row.TryGetProperty(field, out e)) return string.Empty;
			return e.ValueKind == JsonValueKind.String ? e.GetString() : e.GetRawText();
		}
	}
}
