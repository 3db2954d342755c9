// Stand-in game server: the requests of the inventory, blacksmith, gems. Answers like Ops.Answer: the payload after
// the status, and the status; null where the request is not one of these.
namespace GameServer
{
	public partial class Ops
	{
		int? Items(Session s, PlayerState role, int port, int sub, MsgReader r, MsgWriter w)
		{
			switch (port * 100 + sub)
			{
			}
			return null;
		}
	}
}
