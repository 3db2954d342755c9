/// <summary>
/// Values of SanguoPlayer.getPlayerLanguageType. 1 is simplified Chinese; 2 English, 3 Thai and 4
/// Korean are the other types the code selects, so traditional Chinese takes the next value.
/// </summary>
public static class PLAYER_LANGUAGE_TYPE
{
	public const int PLT_ZH_CN = 1;
	public const int PLT_TAIWAN = 5;
}
