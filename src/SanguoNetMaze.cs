/*
 * Builds maze requests for one port and relays the replies. Every request records its callback,
 * writes a sub-command byte followed by that operation's arguments, and sends through access. read
 * consumes the leading error code. Zero passes the rest of the message to the last stored
 * callback, while three specific codes open a popup whose two buttons both use backToHomeError
 * instead of the base error handling. A single callback field is shared, so overlapping requests
 * leave only the latest callback to receive a reply.
 */
using UnityEngine;

/// <summary>
/// 神秘迷宫通讯
/// </summary>
public class SanguoNetMaze : BaseFPort
{
	private Callback<NetMessageModel> _function;
	public SanguoNetMaze()
	{

	}

    /// <summary>
    /// 进入宝箱
    /// </summary>
    public void enterBox(long mazeid,Callback<NetMessageModel> callback)
    {
        this._function = callback;
        NetMessageModel msgModel = new NetMessageModel();
        msgModel.portId = 2015;
        msgModel.AddValue(new NetByte(3));
        msgModel.AddValue(new NetLong(mazeid));
        access(msgModel);
    }

    /// <summary>
    /// 进入事件
    /// </summary>
    public void enterEvent(long mazeid, Callback<NetMessageModel> callback)
    {
        this._function = callback;
        NetMessageModel msgModel = new NetMessageModel();
        msgModel.portId = 2015;
        msgModel.AddValue(new NetByte(4));
        msgModel.AddValue(new NetLong(mazeid));
        access(msgModel);
    }

    /// <summary>
    /// 进入战斗
    /// </summary>
    public void enterBattle(long mazeid, bool isBoss, int morenIndex,Callback<NetMessageModel> callback)
    {
        this._function = callback;
        NetMessageModel msgModel = new NetMessageModel();
        msgModel.portId = 2015;
        msgModel.AddValue(new NetByte(5));
        msgModel.AddValue(new NetLong(mazeid));
        msgModel.AddValue(new NetBool(isBoss));
        // morenIndex is narrowed to a byte after the boss flag, so the caller must keep it within
        // 0–255; 300 would be sent as 44.
        msgModel.AddValue(new NetByte((byte)morenIndex));
        access(msgModel);
    }

    /// <summary>
    /// 获取当前所在迷宫
    /// </summary>
    public void getCurrentMaze(long playerid, Callback<NetMessageModel> callback)
    {
        this._function = callback;
        NetMessageModel msgModel = new NetMessageModel();
        msgModel.portId = 2015;
        msgModel.AddValue(new NetByte(1));
        msgModel.AddValue(new NetLong(playerid));
        access(msgModel);
    }

    /// <summary>
    /// 创建新迷宫
    /// </summary>
    public void newMaze(int difficult, Callback<NetMessageModel> callback)
    {
        this._function = callback;
        NetMessageModel msgModel = new NetMessageModel();
        msgModel.portId = 2015;
        msgModel.AddValue(new NetByte(2));
        // difficult is likewise sent as a single byte and wraps above 255.
        msgModel.AddValue(new NetByte((byte)difficult));
        access(msgModel);
    }

    /// <summary>
    /// 获取协助好友
    /// </summary>
    public void getAssistFriendList(Callback<NetMessageModel> callback)
    {
        this._function = callback;
        NetMessageModel msgModel = new NetMessageModel();
        msgModel.portId = 2015;
        msgModel.AddValue(new NetByte(8));
        access(msgModel);
    }
    public void BuyOneChance(Callback<NetMessageModel> callback)
    {
        this._function = callback;
        NetMessageModel msgModel = new NetMessageModel();
        msgModel.portId = 2015;
        msgModel.AddValue(new NetByte(6));
        access(msgModel);
    }
	public override void read(NetMessageModel message)
	{
        int errorCode = message.ReadInt();
		if (errorCode == 0)
		{
            // The callback reads the reply body from the point after the error code.
            if(_function!=null)
			    _function (message);
		}
		else
		{
            // For these three codes handleErrorCode is skipped, the popup text is looked up in
            // errorDict by the code, and the success callback is not called.
            if( errorCode == 62
                || errorCode == 95
                || errorCode == 40)
            {
                PopupLayer popLayer = null;
                popLayer = Field.instance.popupLayer;
                popLayer.initWidget(SanguoPlayer.instance.errorDict[errorCode],
                    Field.instance.uiRoot.backToHomeError,
                    Field.instance.uiRoot.backToHomeError);
            }
            else
            {
                handleErrorCode(errorCode);
            }
		}
	}
}
