/// <summary>
/// Values of SkillEffectTemplate.target, an int read from the data: 1 aims at the opposing side
/// (SkillEffectTemplate.selectTarget takes 2 as the attacker's own side).
/// </summary>
public static class SkillTargetType
{
	public const int SkillTargetType_敌人 = 1;
}
