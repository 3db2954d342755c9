// Stand-in game server: the requests of the guild, arena, trials, world boss, maze, invasion. Answers like Ops.Answer: the payload after
// the status, and the status; null where the request is not one of these.
namespace GameServer
{
	public partial class Ops
	{
		int? Trials(Session s, PlayerState role, int port, int sub, MsgReader r, MsgWriter w)
		{
			switch (port * 100 + sub)
			{
			}
			return null;
		}
	}
}
