/// <summary>
/// Item and hero quality levels as the templates hold them; 1 is the lowest (white).
/// </summary>
public static class Quality
{
	public const int SZ_QUALITY_WHITE = 1;
}
