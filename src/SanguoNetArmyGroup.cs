/// <summary>
/// Builds guild requests on the ARMYGROUP port, numbered 1 to 19 by the sub-command byte each
/// method adds first, in the order the methods appear. Arguments follow in parameter order with
/// fixed wire types: ids as NetLong, pages as NetShort, texts as NetString, the request type as
/// NetInt32 and the position as NetByte. Each call overwrites _function, so the next reply is
/// handed to the most recently stored callback. read takes the leading int error code and passes
/// only zero-coded replies on.
/// </summary>
public class SanguoNetArmyGroup : BaseFPort
{
    Callback<NetMessageModel> _function;
    public SanguoNetArmyGroup(){}
    /*
     * 获取军团列表页
     * @param page
     */
    public void getUserGuildListInfo(short page, Callback<NetMessageModel> callback)
    {
        // Stored before sending so the reply can reach it; a callback still waiting from an
        // earlier request is replaced.
        _function = callback;
        NetMessageModel model = new NetMessageModel();
        model.portId = NetConnetPort.ARMYGROUP;
        model.AddValue(new NetByte(1));
        // The page number is sent as a two-byte short.
        model.AddValue(new NetShort(page));
        this.access(model, false);
    }

    /*
	 * 获取军团成员列表
	 * @param guildId
	 */
    public void getGuildMemberList(long guildId, Callback<NetMessageModel> callback)
    {
        _function = callback;
        NetMessageModel model = new NetMessageModel();
        model.portId = NetConnetPort.ARMYGROUP;
        model.AddValue(new NetByte(2));
        // The guild id follows the sub-command as a NetLong.
        model.AddValue(new NetLong(guildId));
        this.access(model, false);
    }

    /*
	 * 创建军团
	 * @param guildName
	 * @param guildDes
	 */
    public void creatGuild(string guildName, string guildDes, Callback<NetMessageModel> callback)
    {
        _function = callback;
        NetMessageModel model = new NetMessageModel();
        model.portId = NetConnetPort.ARMYGROUP;
        model.AddValue(new NetByte(3));
        // The name is written before the description; swapping these two lines would swap the
        // fields on the wire.
        model.AddValue(new NetString(guildName));
        model.AddValue(new NetString(guildDes));
        this.access(model, false);
    }

    /*
     * 提交申请加入军团
     * @param guildID
     */
    public void joinGuild(long guildID, Callback<NetMessageModel> callback)
    {
        _function = callback;
        NetMessageModel model = new NetMessageModel();
        model.portId = NetConnetPort.ARMYGROUP;
        model.AddValue(new NetByte(4));
        // Sub-command 4 submits an application; joinCancelGuild withdraws it with sub-command 5
        // and the same kind of id.
        model.AddValue(new NetLong(guildID));
        this.access(model, false);
    }

    /*
	 * 取消加入军团
	 * @param guildID
	 */
    public void joinCancelGuild(long guildID, Callback<NetMessageModel> callback)
    {
        _function = callback;
        NetMessageModel model = new NetMessageModel();
        model.portId = NetConnetPort.ARMYGROUP;
        model.AddValue(new NetByte(5));
        model.AddValue(new NetLong(guildID));
        this.access(model, false);
    }

    /*
     * 获取用户军团信息
     * @param guildID
     */
    public void getUserGuildInfo(long guildID, Callback<NetMessageModel> callback)
    {
        _function = callback;
        NetMessageModel model = new NetMessageModel();
        model.portId = NetConnetPort.ARMYGROUP;
        model.AddValue(new NetByte(6));
        // The id is sent exactly as the caller passes it.
        model.AddValue(new NetLong(guildID));
        this.access(model, false);
    }

    /*
     * 接受申请
     * @param playerID
     */
    public void acceptJoinRequest(long playerID, Callback<NetMessageModel> callback) {
        _function = callback;
        NetMessageModel model = new NetMessageModel();
        model.portId = NetConnetPort.ARMYGROUP;
        model.AddValue(new NetByte(7));
        // Sub-commands 7 and 8 take the applicant's player id as a long.
        model.AddValue(new NetLong(playerID));
        this.access(model, false);
    }

    /*
	 * 拒绝申请
	 * @param playerID
	 */
    public void refuseJoinRequest(long playerID, Callback<NetMessageModel> callback)
    {
        _function = callback;
        NetMessageModel model = new NetMessageModel();
        model.portId = NetConnetPort.ARMYGROUP;
        model.AddValue(new NetByte(8));
        model.AddValue(new NetLong(playerID));
        this.access(model, false);
    }

    /*
	 * 全部接受
	 */
    public void acceptAllJoinRequest(Callback<NetMessageModel> callback)
    {
        _function = callback;
        NetMessageModel model = new NetMessageModel();
        model.portId = NetConnetPort.ARMYGROUP;
        // No payload, because the request covers every pending application at once.
        model.AddValue(new NetByte(9));
        this.access(model, false);
    }

    /*
	 * 全部拒绝
	 */
    public void refuseAllJoinRequest(Callback<NetMessageModel> callback)
    {
        _function = callback;
        NetMessageModel model = new NetMessageModel();
        model.portId = NetConnetPort.ARMYGROUP;
        // Also has no payload; it rejects every pending application.
        model.AddValue(new NetByte(10));
        this.access(model, false);
    }

    /*
	 * 退出军团
	 */
    public void exitGuild(Callback<NetMessageModel> callback)
    {
        _function = callback;
        NetMessageModel model = new NetMessageModel();
        model.portId = NetConnetPort.ARMYGROUP;
        // Sends no guild id; only the sub-command byte.
        model.AddValue(new NetByte(11));
        this.access(model, false);
    }

    /*
	 * 设置告示栏
	 * @param notice
	 */
    public void setOutNotice(string notice, Callback<NetMessageModel> callback)
    {
        _function = callback;
        NetMessageModel model = new NetMessageModel();
        model.portId = NetConnetPort.ARMYGROUP;
        model.AddValue(new NetByte(12));
        // Sub-commands 12 and 13 each send a single string, the public and the internal notice.
        model.AddValue(new NetString(notice));
        this.access(model, false);
    }

    /*
	 * 设置军团内部公告
	 * @param notice
	 */
    public void setInnerNotice(string notice, Callback<NetMessageModel> callback)
    {
        _function = callback;
        NetMessageModel model = new NetMessageModel();
        model.portId = NetConnetPort.ARMYGROUP;
        model.AddValue(new NetByte(13));
        model.AddValue(new NetString(notice));
        this.access(model, false);
    }

    /*
	 * 设置军团名称
	 * @param name
	 */
    public void setGuildName(string name, Callback<NetMessageModel> callback)
    {
        _function = callback;
        NetMessageModel model = new NetMessageModel();
        model.portId = NetConnetPort.ARMYGROUP;
        model.AddValue(new NetByte(14));
        // The new name is the only field after sub-command 14.
        model.AddValue(new NetString(name));
        this.access(model, false);
    }

    /*
	 * 踢出军团，免除职务
	 * @param playerID
	 */
    public void deletPlayerById(long playerID, Callback<NetMessageModel> callback)
    {
        _function = callback;
        NetMessageModel model = new NetMessageModel();
        model.portId = NetConnetPort.ARMYGROUP;
        model.AddValue(new NetByte(15));
        // A single sub-command, 15, serves both removing a member and removing an office, as the
        // method's comment describes.
        model.AddValue(new NetLong(playerID));
        this.access(model, false);
    }

    /*
	 * 获取申请状态
	 * @param type
	 */
    public void setRequestType(int type, Callback<NetMessageModel> callback)
    {
        _function = callback;
        NetMessageModel model = new NetMessageModel();
        model.portId = NetConnetPort.ARMYGROUP;
        model.AddValue(new NetByte(16));
        // The type goes out as a four-byte int, unlike the one-byte selector before it.
        model.AddValue(new NetInt32(type));
        this.access(model, false);
    }

    /*
     * 获取军团申请列表
     */
    public void getRequestList(Callback<NetMessageModel> callback)
    {
        _function = callback;
        NetMessageModel model = new NetMessageModel();
        model.portId = NetConnetPort.ARMYGROUP;
        // Lists applications, so it needs nothing beyond the sub-command.
        model.AddValue(new NetByte(17));
        this.access(model, false);
    }

    /*
     * 查询军团
     * @param str
     * @param page
     */
    public void searchGuild(string str, short page, Callback<NetMessageModel> callback)
    {
        _function = callback;
        NetMessageModel model = new NetMessageModel();
        model.portId = NetConnetPort.ARMYGROUP;
        // The search text comes before the page number.
        model.AddValue(new NetByte(18));
        model.AddValue(new NetString(str));
        model.AddValue(new NetShort(page));
        this.access(model, false);
    }

    /*
	 * 设置职位
	 * @param playerID
	 * @param position
	 */
    public void setPlyaerPosition(long playerID, byte position, Callback<NetMessageModel> callback)
    {
        _function = callback;
        NetMessageModel model = new NetMessageModel();
        model.portId = NetConnetPort.ARMYGROUP;
        model.AddValue(new NetByte(19));
        // The player id is written first, then the position as a single byte, so positions must
        // fit in 0 to 255.
        model.AddValue(new NetLong(playerID));
        model.AddValue(new NetByte(position));
        this.access(model, false);
    } 
    
    public override void read(NetMessageModel message)
    {
        // Read before anything else; the callback sees the message positioned after this int.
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
