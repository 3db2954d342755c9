/// <summary>
/// Pairs a time value with a SanguoReward; it holds data only.
/// </summary>
public class SanguoOnline
{
    public int time;
    public SanguoReward reward;
}
