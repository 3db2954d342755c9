/// <summary>
/// Radio data type with no members beyond those of GameBaseModel.
/// </summary>
public class RadioModel: GameBaseModel
{
	public RadioModel()
	{
		
	}
}
