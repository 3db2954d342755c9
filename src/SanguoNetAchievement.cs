/// <summary>
/// Builds achievement requests on the ACHIEVEMENT port and forwards the replies. Each request
/// starts with a sub-command byte: 1 for the list, 2 to claim an award, 3 to complete an
/// achievement. Sub-commands 2 and 3 are followed by the sid as a short, and every request is sent
/// through access. All three methods overwrite the single _function field, so a reply reaches
/// whichever callback was stored last. read consumes a leading int error code. Zero passes the
/// message, now positioned after that code, to the callback; any other code goes to
/// handleErrorCode.
/// </summary>
public class SanguoNetAchievement : BaseFPort
{
    Callback<NetMessageModel> _function;
    public SanguoNetAchievement()
	{

    }
    /// <summary>
    /// 请求成就列表
    /// </summary>
    /// <param name="callback"></param>
    public void getAchievementList(Callback<NetMessageModel> callback)
	{
        _function = callback;
        NetMessageModel model = new NetMessageModel ();
        model.portId = NetConnetPort.ACHIEVEMENT;
        model.AddValue (new NetByte(1));
        this.access (model, false);
	}
    /// <summary>
    /// 领取成就奖励
    /// </summary>
    /// <param name="sid">奖励Sid</param>
    /// <param name="callback">回调</param>
    public void getAchievementAward(short sid, Callback<NetMessageModel> callback)
	{
        _function = callback;
        NetMessageModel model = new NetMessageModel();
        model.portId = NetConnetPort.ACHIEVEMENT;
        model.AddValue(new NetByte(2));
        model.AddValue(new NetShort(sid));
        this.access(model, false);
	}
    /// <summary>
    /// 完成成就
    /// </summary>
    /// <param name="sid">成就Sid</param>
    /// <param name="callback">回调</param>
    public void requestDoneAch(short sid, Callback<NetMessageModel> callback)
	{
        _function = callback;
        NetMessageModel model = new NetMessageModel();
        model.portId = NetConnetPort.ACHIEVEMENT;
        model.AddValue(new NetByte(3));
        model.AddValue(new NetShort(sid));
        this.access(model, false);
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
