/// <summary>
/// Server entry that adds a port and an IP address string to GameBaseModel.
/// </summary>
public class ServerModel : GameBaseModel
{
	public int port;
	public string ipAddress = string.Empty;
	public ServerModel()
	{
		
	}
}
