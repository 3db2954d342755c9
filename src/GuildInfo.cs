/// <summary>
/// A guild as NetMessageModel.ReadGuild reads it.
/// </summary>
public class GuildInfo
{
	public long m_guildId;
	public string m_guildName;
	public int m_guildLevel;
	public long m_currentExp;
	public long m_currentTotalExp;
	/// <summary>
	/// Member count and member cap are separate values; nothing here keeps the first within the
	/// second.
	/// </summary>
	public int m_memberSize;
	public int m_memberMaxSize;
	public int m_guildRank;
	public bool m_checkHaveApp;   //有入会申请
	public string m_guildNotice;
	public int m_requestType;     //0 已申请 / 1 可申请
	public string m_innerNotice;
	public int m_selfPosition;    //1 会长 2 副会长 3 成员
	public SanguoFriend m_leaderInfo;
	public int m_contribution;    //自己的贡献, read with the guild's own info
}
