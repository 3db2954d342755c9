/// <summary>
/// Quest progress as reported to the ReYun analytics SDK, which receives the member name.
/// </summary>
public enum QuestStatus
{
	reyun_start,
	reyun_done,
	reyun_fail,
}
