/// <summary>
/// Gender as reported to the ReYun analytics SDK, which receives the member name.
/// </summary>
public enum Gender
{
	reyun_m,
}
