/// <summary>
/// Record of one boss-battle ranking row: rank, name, hurt and headSid.
/// </summary>
public class BossBattleRankData
{
    public int rank;
    public string name;
    public int hurt;
    public int headSid;
}
