/// <summary>
/// Pairs a title string with a SanguoReward.
/// </summary>
public class SanguoToolUse
{
	public string title;

	public SanguoReward reward;
}
