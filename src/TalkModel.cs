/// <summary>
/// Chat message kinds with fixed values 0 to 2; TalkModel holds one message's sender, recipient,
/// text, rank and time.
/// </summary>
public enum TalkMessageType
{
	ToPlayerToMessage = 0,
	ToFriendListenerMessage = 1,
	ToPlayerconnector = 2
}

public class TalkModel
{
	public TalkMessageType type;
	public long messageTime;
	public string sendMessageName;
	public long sendMessageId;
	public string message;
	public string getMessageName;
	public long getMessageId;
	public int rankId;
	public TalkModel()
	{
		
	}
}
