/// <summary>
/// What a RefreshPower widget shows: the fighting power or the figures.
/// </summary>
public enum PowerUIType
{
	Type_ZhanLi,
	Type_ShuLi,
}
