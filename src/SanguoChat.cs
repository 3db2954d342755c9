/// <summary>
/// One chat line: filled by NetMessageModel.ReadChat.
/// </summary>
public class SanguoChat
{
	public int type;
	public string srcName;
	public long srcid;
	public string text;
	public string destName;
	public long destid;
	public int heroSid;
}
