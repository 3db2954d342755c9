/// <summary>
/// Theme entry that adds a type, an open flag, a description and a sprite name to GameBaseModel.
/// </summary>
public class ThemeModel : GameBaseModel
{
	public ThemeType themeType;
	public bool isOpen;
	public string desc = string.Empty;
	public string sprite = string.Empty;
	public ThemeModel()
	{
		
	}
	
}
