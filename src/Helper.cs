/// <summary>
/// A helper (助战) offered for a stage: filled by NetMessageModel.ReadHelper.
/// </summary>
public class Helper
{
	public long playerID;
	public string playerNickname;
	public int heroSid;
	public int heroLvl;
	public int leaderSID;
	public long leaderID;
	public int leaderLevel;
}
