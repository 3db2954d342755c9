/// <summary>
/// A guild skill the player has learnt: template sid, level (1-based) and exp in that level.
/// </summary>
public class SanguoGuildSkill
{
	public int skillSid;
	public int skillLvl;
	public int skillExp;
}
