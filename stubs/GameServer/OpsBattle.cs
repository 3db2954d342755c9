// Stand-in game server: the requests of the battle ends (2011), cut scenes, the guide. Answers like Ops.Answer: the payload after
// the status, and the status; null where the request is not one of these.
using System.Collections.Generic;
using System.Text.Json;

namespace GameServer
{
	public partial class Ops
	{
		public const int ERR_BATTLE_NO_STAGE = 71;

		int? Battle(Session s, PlayerState role, int port, int sub, MsgReader r, MsgWriter w)
		{
			switch (port * 100 + sub)
			{
				case 200502: // getZhandou starts a stage battle (answered by the city area): the stage the battle end reports on
				case 200504:
					role.BattleStage = r.Copy().Short();
					return null;
				case 201101: // SanguoNetStage.battleEnd of a stage (type 1 normal, 2 hard): name, win, combo, seconds,
				case 201102: // byte n + n hp, aoyi, breaks -> Field.battleEndReturn: sub, win, [reward], the stage
				{
					r.Str();
					bool win = r.Bool();
					int combo = r.Int();
					int seconds = r.Int();
					int n = r.Byte();
					int fallen = 0;
					for (int i = 0; i < n; i++)
					{
						if (r.Int() < 0) fallen++;
					}
					StageState st = role.GetStage(role.BattleStage);
					if (st == null) return ERR_BATTLE_NO_STAGE;
					w.Byte(sub).Bool(win);
					if (win)
					{
						// The stage's gold (awarded through the win panel), stamina spent, stars by heroes kept.
						JsonElement row;
						server.Data.Rows("StageTemplate").TryGetValue(st.Sid, out row);
						int gold = row.ValueKind == JsonValueKind.Object ? 100 * server.Data.Int(row, "decrForce", 0) : 0;
						int force = row.ValueKind == JsonValueKind.Object ? server.Data.Int(row, "decrForce", 0) : 0;
						role.Gold += gold;
						role.Stamina = System.Math.Max(0, role.Stamina - force);
						PushCityNumbers(role); // the city shows the new gold and stamina
						st.Played = true;
						st.Attacks++;
						// Stars are slots set to 1 (SanguoStage.getStageStar, BattleWinPanel), one per hero kept up to 3.
						int stars = System.Math.Max(1, 3 - fallen);
						for (int i = 0; i < stars; i++) st.Stars[i] = 1;
						if (st.Combo < combo) st.Combo = combo;
						if (st.Time == 0 || seconds < st.Time) st.Time = seconds;
						// A won stage opens the next one, as SanguoPlayer.updateStage does on the client.
						int next = row.ValueKind == JsonValueKind.Object ? server.Data.Int(row, "nextSid", -1) : -1;
						if (next > 0 && role.GetStage(next) == null && server.Data.Rows("StageTemplate").ContainsKey(next)) role.Stages.Add(new StageState { Sid = next });
						PlayerState.WriteReward(w, gold, 0);
					}
					PlayerState.WriteStage(w, st, role.Nickname, role.Level, null, null);
					return OK;
				}
			}
			return null;
		}
	}
}
