/// <summary>
/// Localisation ids by name: each constant nNNNNN is the id NNNNN of a text in LocalizationLoader.
/// </summary>
public static class ns
{
	public const int n30032 = 30032;
	public const int n40361 = 40361;
	public const int n40362 = 40362;
	public const int n40363 = 40363;
	public const int n40378 = 40378;
	public const int n40379 = 40379;
	public const int n40380 = 40380;
	public const int n40381 = 40381;
	public const int n40382 = 40382;
	public const int n40383 = 40383;
	public const int n40384 = 40384;
	public const int n40385 = 40385;
	public const int n40386 = 40386;
	public const int n40387 = 40387;
	public const int n40388 = 40388;
	public const int n40390 = 40390;
	public const int n40391 = 40391;
	public const int n40392 = 40392;
	public const int n40545 = 40545;
}
