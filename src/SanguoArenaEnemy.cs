/// <summary>
/// An arena opponent (or the player's own arena entry): filled by NetMessageModel.readArenaEnemy.
/// heroSid, capSid and memlevel are parallel, one index per team member.
/// </summary>
public class SanguoArenaEnemy
{
	public long id;
	public string name;
	public int rank;
	public int liansheng;   //连胜
	public int sid;         //头像
	public int level;
	public int zhanli;      //战斗力
	public int[] heroSid = new int[0];
	public int[] capSid = new int[0];
	public int[] memlevel = new int[0];
}
