/// <summary>
/// Kind of a ThemeModel entry. Nothing in the game names a member.
/// </summary>
public enum ThemeType
{
}
