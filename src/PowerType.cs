/// <summary>
/// What a RefreshPower label shows: a formation's power or one hero's power.
/// </summary>
public enum PowerType
{
	FORMATION,
	PERSON,
}
