/// <summary>
/// Sends recharge requests on GAME_CHARGE. Sub-command 1 fetches the list for a platform id sent as
/// an int, and sub-command 2 spends on the given sid, also sent as an int. The newest callback
/// replaces the stored one, and only replies with error code 0 reach it.
/// </summary>
public class SanguoNetCharge : BaseFPort
{
	Callback<NetMessageModel> _function;
	public SanguoNetCharge(){}
	/*
	 * 获取充值列表
	 */
		public void getChargeList(int _chargePlat,Callback<NetMessageModel> callback){
			_function = callback;
			NetMessageModel model = new NetMessageModel ();
			model.portId = NetConnetPort.GAME_CHARGE;
			model.AddValue (new NetByte(1));
		    model.AddValue (new NetInt32(_chargePlat));
			this.access (model, false);
		}
	
	/*
	 * 花费仙丹
	 */
	public void requestToCharge(int sid,Callback<NetMessageModel> callback){
		_function = callback;
		NetMessageModel model = new NetMessageModel ();
		model.portId = NetConnetPort.GAME_CHARGE;
		model.AddValue (new NetByte(2));
		model.AddValue (new NetInt32 (sid));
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
