/// <summary>
/// Plain record of attackName, attackSid, defalutName, defalutSid and a message, with no logic.
/// </summary>
public class RadioPlayerModel
{
	public string attackName;
	public long attackSid;
	public string defalutName;
	public long defalutSid;
	public string message;
	public RadioPlayerModel()
	{
		
	}
}
