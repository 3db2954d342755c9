/// <summary>
/// Pairs a monster sid with its restBlood value, as plain public fields.
/// </summary>
public class MonsterSidAndBlood
{
    public int sid;
    public int restBlood;
}
