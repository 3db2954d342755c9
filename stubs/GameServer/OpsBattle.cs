// Stand-in game server: the requests of the battle ends (2011), cut scenes, the guide. Answers like Ops.Answer: the payload after
// the status, and the status; null where the request is not one of these.
namespace GameServer
{
	public partial class Ops
	{
		int? Battle(Session s, PlayerState role, int port, int sub, MsgReader r, MsgWriter w)
		{
			switch (port * 100 + sub)
			{
			}
			return null;
		}
	}
}
