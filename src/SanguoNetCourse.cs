/// <summary>
/// Sends one request on the FORMATION_ARRAY port with sub-command 10 and the sid narrowed to a
/// short, so sids above 32767 do not fit. Replies with a zero error code go to the stored callback.
/// </summary>
public class SanguoNetCourse : BaseFPort
{
	Callback<NetMessageModel> _function;
	public SanguoNetCourse(){}
	/*
	 * 冲榜数据
	 */
	public void levelup(int sid,Callback<NetMessageModel> callback){
		_function = callback;
		NetMessageModel model = new NetMessageModel ();
		model.portId = NetConnetPort.FORMATION_ARRAY;
		model.AddValue (new NetByte(10));
		model.AddValue (new NetShort((short)sid));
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
