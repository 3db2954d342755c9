/// <summary>
/// Plain data holder with three public integer fields, sid, num and type.
/// </summary>
public class RecruitNetData
{
    public int sid;
    public int num;
    public int type;
}
