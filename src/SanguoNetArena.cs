/// <summary>
/// Wraps arena requests on the ARENA port. The first byte selects the action: 1 initial info, 2
/// fight, 3 buy attempts, 4 clear cooldown, 5 ranking, and 7 the kept reward. Only the fight
/// request carries data, the target id as a long. Every method stores its callback in _function
/// before sending, so only the latest request's callback is reachable when a reply is read.
/// </summary>
public class SanguoNetArena : BaseFPort
{
    Callback<NetMessageModel> _function;
    public SanguoNetArena()
	{
    }

    /// <summary>
    /// 请求初始信息 ：对手+其他
    /// </summary>
    /// <param name="callback"></param>
    public void getArenaInit(Callback<NetMessageModel> callback)
    {
        _function = callback;
        NetMessageModel model = new NetMessageModel();
        model.portId = NetConnetPort.ARENA;
        model.AddValue(new NetByte(1));
        // The sub-command byte is the whole payload.
        this.access(model, false);
    }

    /// <summary>
    /// 请求战斗
    /// </summary>
    /// <param name="targetID"></param>
    /// <param name="callback"></param>
    public void getCombat(long targetID, Callback<NetMessageModel> callback)
    {
        _function = callback;
        NetMessageModel model = new NetMessageModel();
        model.portId = NetConnetPort.ARENA;
        model.AddValue(new NetByte(2));
        // The target id is written as an eight-byte NetLong after the sub-command byte.
        model.AddValue(new NetLong(targetID));
        this.access(model, false);
    }

    /// <summary>
    /// 购买次数
    /// </summary>
    /// <param name="callback"></param>
    public void getGoumai(Callback<NetMessageModel> callback)
    {
        _function = callback;
        NetMessageModel model = new NetMessageModel();
        model.portId = NetConnetPort.ARENA;
        model.AddValue(new NetByte(3));
        this.access(model, false);
    }

    /// <summary>
    /// 请求清除冷却
    /// </summary>
    /// <param name="callback"></param>
    public void getClearDareCD(Callback<NetMessageModel> callback)
    {
        _function = callback;
        NetMessageModel model = new NetMessageModel();
        model.portId = NetConnetPort.ARENA;
        model.AddValue(new NetByte(4));
        this.access(model, false);
    }


    /// <summary>
    /// 请求排行榜
    /// </summary>
    /// <param name="callback"></param>
    public void getRankList(Callback<NetMessageModel> callback)
    {
        _function = callback;
        NetMessageModel model = new NetMessageModel();
        model.portId = NetConnetPort.ARENA;
        model.AddValue(new NetByte(5));
        this.access(model, false);
    }

    /// <summary>
    /// 领取被挑战留存奖
    /// </summary>
    /// <param name="callback"></param>
    public void getGetOneWinGift(Callback<NetMessageModel> callback)
    {
        _function = callback;
        NetMessageModel model = new NetMessageModel();
        model.portId = NetConnetPort.ARENA;
        // This request uses sub-command 7, not the next number after 5.
        model.AddValue(new NetByte(7));
        this.access(model, false);
    }



    /// <summary>
    /// The error code is read first, so the callback receives the message already past that int;
    /// non-zero codes go to handleErrorCode instead.
    /// </summary>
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
