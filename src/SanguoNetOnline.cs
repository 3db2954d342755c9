/*
 * Sends idle-reward requests on one port and passes successful replies to the most recently stored
 * callback; any nonzero leading error code goes to the base class handler and no callback runs.
 */
using UnityEngine;

/// <summary>
/// 挂机端口
/// </summary>
public class SanguoNetOnline : BaseFPort
{
	private Callback<NetMessageModel> _function;
	public SanguoNetOnline()
	{

	}

    /// <summary>
    /// 获取挂机界面
    /// </summary>
	public void getOnlineInit(Callback<NetMessageModel> callback)
	{
		this._function = callback;
		NetMessageModel msgModel = new NetMessageModel();
		msgModel.portId = 2006;
		msgModel.AddValue(new NetByte(1));
		// Only this request passes true as access's second argument; the other two use the
		// one-argument form.
		access(msgModel, true);
	}

    /// <summary>
    /// 获取挂机奖励
    /// </summary>
	public void getOnlineGet(Callback<NetMessageModel> callback)
	{
		this._function = callback;
		NetMessageModel msgModel = new NetMessageModel();
		msgModel.portId = 2006;
		msgModel.AddValue(new NetByte(2));
		access(msgModel);
    }

    public void getLQtili(Callback<NetMessageModel> callback)
    {
        this._function = callback;
        NetMessageModel msgModel = new NetMessageModel();
        msgModel.portId = 2006;
        msgModel.AddValue(new NetByte(3));
        access(msgModel);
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
			handleErrorCode(errorCode);
		}
	}
}
