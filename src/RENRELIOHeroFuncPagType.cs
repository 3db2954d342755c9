/// <summary>
/// Function tab of the hero bag; the value is the index into its tab sprites.
/// </summary>
public enum RENRELIOHeroFuncPagType
{
	WQPHFPT_Desc,
	WQPHFPT_Wake,
	WQPHFPT_Upstar,
	WQPHFPT_Uplvl,
	WQPHFPT_Upskill,
	WQPHFPT_Attr,
}
