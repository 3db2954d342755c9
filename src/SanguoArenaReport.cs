/// <summary>
/// One arena battle report: filled by NetMessageModel.readArenaReport.
/// </summary>
public class SanguoArenaReport
{
	public int battleType;
	public string attackerName;
	public string defenderName;
	public long attackerID;
	public long defenderID;
	public int attackerRank;
	public int defenderRank;
	public bool attackerWin;
	public long battleTime;
	public string resourcePath;  //战报回放
	public int attackerSid;
}
