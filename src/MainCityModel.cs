/// <summary>
/// Main city data type with no members beyond those of GameBaseModel.
/// </summary>
public class MainCityModel : GameBaseModel
{
	public MainCityModel()
	{
		
	}
}
