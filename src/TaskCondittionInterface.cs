/// <summary>
/// A task condition template (NPC talk, hero, stage, strengthen, skill, wake, trial) that can say
/// how many times its condition must be met.
/// </summary>
public interface TaskCondittionInterface
{
	int getConditionValue();
}
