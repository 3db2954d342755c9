/// <summary>
/// Pairs an index with a SanguoReward; it holds data only.
/// </summary>
public class SanguoErgodic
{
    public int index;
    public SanguoReward reward;
}
