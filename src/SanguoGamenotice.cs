/// <summary>
/// Holds the sprite name, link, title and text of one notice.
/// </summary>
public class SanguoGamenotice
{
	public string spriteName;
	public string hyperlink;
	public string title;
	public string details;
}
