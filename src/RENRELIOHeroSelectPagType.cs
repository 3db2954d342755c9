/// <summary>
/// Profession filter tab of the hero lists; the value is the index into its tab sprites.
/// </summary>
public enum RENRELIOHeroSelectPagType
{
	WQPHSPT_All,
	WQPHSPT_Zhanshi,
	WQPHSPT_Fashi,
	WQPHSPT_Shushi,
	WQPHSPT_Sheshou,
}
