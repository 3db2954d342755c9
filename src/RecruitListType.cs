/// <summary>
/// Recruit kinds of the tavern. The value is also the sid of the RecruitListTemplate row that lists
/// what the kind can give.
/// </summary>
public enum RecruitListType
{
	RT_Gold = 1,
	RT_Diamond = 2,
	RT_Chaoji = 3,
	RT_Youqing = 4,
}
