/*
 * Sends mailbox and notice requests and hands each reply back through stored callbacks. Every
 * request method saves its callbacks in fields, builds a message whose first value is a
 * sub-command byte, and calls access. read later takes the leading error code off the reply and
 * routes the message to the saved success or error callback. Only one pair of callbacks is held,
 * so a request started before an earlier reply arrives replaces the earlier callbacks.
 */
using UnityEngine;

/// <summary>
/// 邮件端口
/// </summary>
public class SanguoNetMail : BaseFPort
{
	private Callback<NetMessageModel> _function;
	private Callback<NetMessageModel> _errorFunction;
	public SanguoNetMail()
	{

	}

    /// <summary>
    /// 初始化邮箱
    /// </summary>
	public void getMailInit(Callback<NetMessageModel> callback)
	{
		this._function = callback;
		NetMessageModel msgModel = new NetMessageModel();
		msgModel.portId = 2003;
		msgModel.AddValue(new NetByte(1));
		access(msgModel);
	}

    /// <summary>
    /// 获取邮件附件
    /// </summary>
	public void getMailGet(long id, Callback<NetMessageModel> callback, Callback<NetMessageModel> callback1)
	{
		this._function = callback;
        this._errorFunction = callback1;
		NetMessageModel msgModel = new NetMessageModel();
		msgModel.portId = 2003;
		msgModel.AddValue(new NetByte(2));
		// The mail id follows the sub-command byte as a long; the other two mail requests send
		// only the sub-command.
		msgModel.AddValue(new NetLong(id));
		access(msgModel);
	}

    /// <summary>
    /// 一键领取所有邮件
    /// </summary>
    public void getMailAllGet(Callback<NetMessageModel> callback, Callback<NetMessageModel> callback1)
    {
        this._function = callback;
        this._errorFunction = callback1;
        NetMessageModel msgModel = new NetMessageModel();
        msgModel.portId = 2003;
        msgModel.AddValue(new NetByte(3));
        access(msgModel);
    }

    /// <summary>
    /// 获取游戏公告
    /// </summary>
	public void getGameNotice(int type, Callback<NetMessageModel> callback)
	{
		this._function = callback;
        NetMessageModel msgModel = new NetMessageModel();
        msgModel.portId = 2012;
        // type is narrowed to a byte, so values outside 0–255 wrap, e.g. 258 is sent as 2.
        msgModel.AddValue(new NetByte((byte)type));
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
			// On a nonzero code the base handler runs first, then the error callback receives the
			// same message, already positioned after the code.
			handleErrorCode(errorCode);
            if (_errorFunction != null)
            {
                _errorFunction(message);
            }
		}
	}
}
