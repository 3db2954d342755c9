/// <summary>
/// How far a team meets a jiban (bond): all of its heroes, or only some of them.
/// </summary>
public enum JibanSatisfyType
{
	JST_OK,
	JST_PARTIAL,
}
