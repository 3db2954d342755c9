/// <summary>
/// Sends ranking requests on the EVERAY_DAY_SIGN port. Sub-command 1 carries the ranking type as an
/// int; sub-command 2 carries the type, the liker's name and a sid. The order of the AddValue calls
/// is the order on the wire. The newest callback replaces the stored one, and read forwards only
/// replies whose leading int error code is zero.
/// </summary>
public class SanguoNetAllRank : BaseFPort
{
    Callback<NetMessageModel> _function;
    public SanguoNetAllRank()
	{
    }

    /// <summary>
    /// 排行榜全部数据
    /// </summary>
    /// <param name="type">1太学院/2体力/3夺宝/4试炼/5武力/6智力/7统率</param>
    /// <param name="callback"></param>
    public void getAllRank(int type,Callback<NetMessageModel> callback)
    {
        _function = callback;
        NetMessageModel model = new NetMessageModel();
        model.portId = NetConnetPort.EVERAY_DAY_SIGN;
        model.AddValue(new NetByte(1));
        model.AddValue(new NetInt32(type));
        this.access(model, false);
    }

    /// <summary>
    /// 点赞
    /// </summary>
    /// <param name="callback"></param>
    public void getDianzan(int type, string name, int sid, Callback<NetMessageModel> callback)
    {
        _function = callback;
        NetMessageModel model = new NetMessageModel();
        model.portId = NetConnetPort.EVERAY_DAY_SIGN;
        model.AddValue(new NetByte(2));

        model.AddValue(new NetInt32(type));
        model.AddValue(new NetString(name));    //点赞者名字
        model.AddValue(new NetInt32(sid));
        this.access(model, false);
    }

    /// <summary>
    /// Non-zero codes go to handleErrorCode and never reach the callback.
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
