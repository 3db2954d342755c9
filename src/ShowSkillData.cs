/// <summary>
/// One skill cell's data: skill sid, upgrade cost sid, wake flag, and index.
/// </summary>
public class ShowSkillData
{
    public int skillSid;
    public int upMoneySid;
    public bool isWakeSkill;
    public int wakeSkillIndex;
}
