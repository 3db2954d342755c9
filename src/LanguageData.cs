/// <summary>
/// One entry of the language picker: the language type and its shown name.
/// </summary>
public class LanguageData
{
	public int LanguageType;
	public string LanguageName;
}
