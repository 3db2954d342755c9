/// <summary>
/// Notice data type with no members beyond those of GameBaseModel.
/// </summary>
public class NoticeModel : GameBaseModel
{
	public NoticeModel()
	{
		
	}
}
