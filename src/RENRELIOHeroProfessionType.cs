/// <summary>
/// Hero professions as HeroTemplate.profession holds them; the hero bag filters by these values
/// (warrior tab: 1 and 4, mage 2, strategist 3, archer 5).
/// </summary>
public enum RENRELIOHeroProfessionType
{
	WQPHPT_Zhanshi = 1,
	WQPHPT_Fashi = 2,
	WQPHPT_Shushi = 3,
	WQPHPT_Wuyiyongshi = 4,
	WQPHPT_Sheshou = 5,
}
