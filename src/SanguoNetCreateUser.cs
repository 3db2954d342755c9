/// <summary>
/// Sends CREATE_HERO with no sub-command byte: first the account name from
/// SanguoPlayer.instance.userName, then the requested nickname. Replies are forwarded only when
/// their leading error code is zero.
/// </summary>
public class SanguoNetCreateUser : BaseFPort
{
	Callback<NetMessageModel> _function;
	public SanguoNetCreateUser(){}
	//创建用户
	public void createUser(string nickname,Callback<NetMessageModel> callback){
		_function = callback;
		NetMessageModel model = new NetMessageModel ();
		model.portId = NetConnetPort.CREATE_HERO;
		model.AddValue (new NetString(SanguoPlayer.instance.userName));
		model.AddValue (new NetString(nickname));
		this.access (model, false);
	}

	public override void read(NetMessageModel message)
	{
		int errorCode = message.ReadInt();
		if (errorCode == 0)
		{
			if (_function != null)
			{
				_function(message);
			}
		}
		else
		{
			this.handleErrorCode(errorCode);
		}
	}
}
