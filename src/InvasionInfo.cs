/// <summary>
/// One invader (盗贼) found in a stage; read in StageDetail. The two flags are set on the client
/// once the invader has fled or been killed.
/// </summary>
public class InvasionInfo
{
	public long m_id;
	public int m_type;
	public int m_level;
	public long m_finderId;
	public int m_monsterHead;
	public int m_monsterSid;
	public string m_finderName;
	public int m_finderHead;
	public string m_lastHurtName;
	public int m_totalBlood;
	public int m_fightTotalNum;
	public int m_findTime;       //发现时间 (unix seconds)
	public int m_cdTime;

	public bool isRunAway = false;
	public bool iskilled = false;
}
