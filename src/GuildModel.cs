/// <summary>
/// Guild data type that adds nothing to GameBaseModel's fields and parsing helpers.
/// </summary>
public class GuildModel : GameBaseModel
{
	public GuildModel()
	{
		
	}	
}
