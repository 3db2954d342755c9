/*
 * Sends stage and battle-result requests and relays each reply to the last stored callback. Stage
 * operations use one port, battle-end reports another, and the helper detail request a third. Each
 * message starts with a byte: a sub-command for stage operations, or the battle type for
 * battle-end reports. Its arguments follow. Every battle-end message continues with an empty
 * string and the win flag before any type-specific data. read logs and strips the error code and
 * passes the message on success; for three codes it shows a popup in place of the base error
 * handling.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 关卡端口
/// </summary>
public class SanguoNetStage : BaseFPort
{
	private Callback<NetMessageModel> _function;

	public SanguoNetStage()
	{

	}

    /// <summary>
    /// 获取全部关卡数据
    /// </summary>
	public void getAllStages(Callback<NetMessageModel> callback)
	{
		this._function = callback;
		NetMessageModel msgModel = new NetMessageModel();
		msgModel.portId = 2005;
        msgModel.AddValue(new NetByte(1));
		access(msgModel);
    }

    /// <summary>
    /// 获取主公好友
    /// </summary>
    public void getZhuzhengHaoyou(Callback<NetMessageModel> callback)
    {
        
    }

    /// <summary>
    /// 获取战斗数据
    /// </summary>
	public void getZhandou(bool retryOrNext,int sid, long helperLeaderID,int formIndex, Callback<NetMessageModel> callback)
	{
		this._function = callback;
		NetMessageModel msgModel = new NetMessageModel();
		msgModel.portId = 2005;

        // retryOrNext picks sub-command 4 when true and 2 when false; the rest of the layout is
        // identical.
        if (retryOrNext)
            msgModel.AddValue(new NetByte(4));
        else
		    msgModel.AddValue(new NetByte(2));

        // sid goes out as a short and formIndex as a byte, so each must fit in 16 and 8 bits
        // respectively; formIndex 256 would be sent as 0.
        msgModel.AddValue(new NetShort((short)sid));
        msgModel.AddValue(new NetLong(helperLeaderID));
        msgModel.AddValue(new NetByte((byte)formIndex));
		access(msgModel);
	}

    /// <summary>
    /// 通关星级奖励
    /// </summary>
    public void getStarGift(int sid, int star, Callback<NetMessageModel> callback)
    {
        this._function = callback;
        NetMessageModel msgModel = new NetMessageModel();
        msgModel.portId = 2005;
        msgModel.AddValue(new NetByte(6));
        msgModel.AddValue(new NetShort((short)sid));
        // star is narrowed to a byte after the stage sid.
        msgModel.AddValue(new NetByte((byte)star));
        access(msgModel);
    }

    /// <summary>
    /// boss奖励
    /// </summary>
    public void getBossGift(int sid, Callback<NetMessageModel> callback)
    {
        this._function = callback;
        NetMessageModel msgModel = new NetMessageModel();
        msgModel.portId = 2005;
        msgModel.AddValue(new NetByte(7));
        msgModel.AddValue(new NetShort((short)sid));
        access(msgModel);
    }

    /// <summary>
    /// 重置
    /// </summary>
    public void getStageReset(int sid, Callback<NetMessageModel> callback)
    {
        this._function = callback;
        NetMessageModel msgModel = new NetMessageModel();
        msgModel.portId = 2005;
        msgModel.AddValue(new NetByte(9));
        msgModel.AddValue(new NetShort((short)sid));
        access(msgModel);
    }

    #region 战斗结束

    /// <summary>
    /// 战斗结束(神秘迷宫)
    /// </summary>
    /// <param name="isWin">是否胜利</param>
    public void battleEndMaze(bool isWin, Callback<NetMessageModel> callback)
    {
        this._function = callback;
        NetMessageModel msgModel = new NetMessageModel();
        msgModel.portId = 2011;
        msgModel.AddValue(new NetByte(9));
        // The empty string is a fixed field in every battle-end message, placed between the type
        // byte and the win flag.
        msgModel.AddValue(new NetString(string.Empty));
        msgModel.AddValue(new NetBool(isWin));

        access(msgModel);
    }

    /// <summary>
    /// 战斗结束(副本战斗)
    /// </summary>
    /// <param name="type">0=副本 1=无极试炼 2=勇者功勋 3=竞技场挑战 4=竞技场历史 5获取排行榜前10名 6=勇者试炼 7=世界BOSS 8=神秘入侵</param>
    /// <param name="isWin">是否胜利</param>
    /// <param name="comboCount">连击</param>
    /// <param name="timeInSecond">时间</param>
    /// <param name="hpList">血量情况</param>
    /// <param name="aoyiCount">奥义使用次数</param>
    /// <param name="breakCount">破击使用次数</param>
    public void battleEnd(int type, bool isWin, int comboCount, int timeInSecond, List<int> hpList, int aoyiCount, int breakCount,Callback<NetMessageModel> callback)
    {
        this._function = callback;
        NetMessageModel msgModel = new NetMessageModel();
        msgModel.portId = 2011;
        // type is the battle kind from the list above, narrowed to a byte.
        msgModel.AddValue(new NetByte((byte)type));
        msgModel.AddValue(new NetString(string.Empty));
        msgModel.AddValue(new NetBool(isWin));
        msgModel.AddValue(new NetInt32(comboCount));
        msgModel.AddValue(new NetInt32(timeInSecond));
        // The hp count is a byte, so hpList must hold at most 255 values; each value follows as a
        // 32-bit int, ahead of the two usage counters.
        msgModel.AddValue(new NetByte((byte)hpList.Count));
        for (int i = 0; i < hpList.Count; i++)
        {
            msgModel.AddValue(new NetInt32(hpList[i]));
        }
        msgModel.AddValue(new NetInt32(aoyiCount));
        msgModel.AddValue(new NetInt32(breakCount));
        access(msgModel);
    }

    /// <summary>
    /// 战斗结束(活动战斗)
    /// </summary>
    /// <param name="type">0=副本 1=无极试炼 2=勇者功勋 3=竞技场挑战 4=竞技场历史 5获取排行榜前10名 6=勇者试炼 7=世界BOSS 8=神秘入侵 </param>
    /// <param name="isWin">是否胜利</param>
    public void battleEndActive(int type, bool isWin, Callback<NetMessageModel> callback)
    {
        this._function = callback;
        NetMessageModel msgModel = new NetMessageModel();
        msgModel.portId = 2011;
        msgModel.AddValue(new NetByte((byte)type));
        msgModel.AddValue(new NetString(string.Empty));
        msgModel.AddValue(new NetBool(isWin));

        access(msgModel);
    }

    /// <summary>
    /// 战斗结束(无极试炼)
    /// </summary>
    public void battleEndDrill(int type, bool isWin, List<int> infoList, Callback<NetMessageModel> callback)
    {
        this._function = callback;
        NetMessageModel msgModel = new NetMessageModel();
        msgModel.portId = 2011;
        msgModel.AddValue(new NetByte((byte)type));
        msgModel.AddValue(new NetString(string.Empty));
        msgModel.AddValue(new NetBool(isWin));
        // Only a loss carries monster info. infoList is flat pairs of monster id and star, so the
        // byte count is the number of pairs, not ints. Six ints give a count of 3 followed by all
        // six values, so infoList must have an even length.
        if (!isWin)
        {
            msgModel.AddValue(new NetByte((byte)(infoList.Count / 2)));
            for (int i = 0; i < infoList.Count; i++)
            {
                msgModel.AddValue(new NetInt32(infoList[i]));  //0=怪物id 1=怪物星级
            }
        }
        else
        {
            // A win still sends an explicit zero count, unlike battleEndShenmiruqin and
            // battleEndShilian, which send nothing after the flag on a win.
            msgModel.AddValue(new NetByte(0));
        }
        access(msgModel);
    }

    /// <summary>
    /// 战斗退出
    /// </summary>
    public void battleEndPVPAreba(int type, bool isWin, Callback<NetMessageModel> callback)
    {
        this._function = callback;
        NetMessageModel msgModel = new NetMessageModel();
        msgModel.portId = 2011;
        msgModel.AddValue(new NetByte((byte)type));
        msgModel.AddValue(new NetString(string.Empty));
        msgModel.AddValue(new NetBool(isWin));
        // A fixed trailing byte of 1 follows the win flag; no other battle-end method here sends
        // it.
        msgModel.AddValue(new NetByte(1));

        access(msgModel);
    }

    /// <summary>
    /// 战斗结束(pvp强夺)
    /// </summary>
    /// <param name="type"> 9=pvp 10=强夺 </param>
    public void battleEndPVPQiangduo(int type, bool isWin, Callback<NetMessageModel> callback)
    {
        this._function = callback;
        NetMessageModel msgModel = new NetMessageModel();
        msgModel.portId = 2011;
        msgModel.AddValue(new NetByte((byte)type));
        msgModel.AddValue(new NetString(string.Empty));
        msgModel.AddValue(new NetBool(isWin));
        access(msgModel);
    }
    #endregion


    /// <summary>
    /// 获取主公好友列表
    /// </summary>
    public void getHelperList(Callback<NetMessageModel> callback)
    {
        this._function = callback;
        NetMessageModel msgModel = new NetMessageModel();
        msgModel.portId = 2005;
        msgModel.AddValue(new NetByte(5));
        access(msgModel);
    }

    /// <summary>
    /// 获取主公好友详细信息
    /// </summary>
    public void getHelperInfo(long id, Callback<NetMessageModel> callback)
    {
        this._function = callback;
        NetMessageModel msgModel = new NetMessageModel();
        // The helper detail is requested on a different port from the helper list, with the helper
        // id sent as a long.
        msgModel.portId = 2008;
        msgModel.AddValue(new NetByte(15));
        msgModel.AddValue(new NetLong(id));
        access(msgModel);
    }

    /// <summary>
    /// 一键通关
    /// </summary>
    public void getErgodic(int sid, int count, int formIndex, Callback<NetMessageModel> callback)
    {
        this._function = callback;
        NetMessageModel msgModel = new NetMessageModel();
        msgModel.portId = 2005;
        msgModel.AddValue(new NetByte(3));
        msgModel.AddValue(new NetShort((short)sid));
        // count is sent as a short between the stage sid and the formation byte.
        msgModel.AddValue(new NetShort((short)count));
        msgModel.AddValue(new NetByte((byte)formIndex));
        access(msgModel);
    }

    public void getStageRank(int sid, Callback<NetMessageModel> callback)
    {
        this._function = callback;
        NetMessageModel msgModel = new NetMessageModel();
        msgModel.portId = 2005;
        msgModel.AddValue(new NetByte(8));
        msgModel.AddValue(new NetShort((short)sid));
        access(msgModel);
    }

    public void battleEndWorldBoss(bool isWin, int damage, Callback<NetMessageModel> callback)
    {
        Debug.Log("world boss " + isWin + " " + damage);

        this._function = callback;
        NetMessageModel msgModel = new NetMessageModel();
        msgModel.portId = 2011;
        msgModel.AddValue(new NetByte(7));
        msgModel.AddValue(new NetString(string.Empty));
        msgModel.AddValue(new NetBool(isWin));
        // Damage is sent only on a loss; a win message ends at the flag.
        if (isWin == false)
        {
            msgModel.AddValue(new NetInt32(damage));
        }
        access(msgModel);
    }

    /// <summary>
    /// 神秘入侵战斗结束
    /// </summary>
    public void battleEndShenmiruqin(bool isWin, List<int> infoList, Callback<NetMessageModel> callback)
    {
        this._function = callback;
        NetMessageModel msgModel = new NetMessageModel();
        msgModel.portId = 2011;
        msgModel.AddValue(new NetByte(8));
        msgModel.AddValue(new NetString(string.Empty));
        msgModel.AddValue(new NetBool(isWin));
        if (!isWin)
        {
            // Uses the same loss-only pair layout as battleEndDrill, so the byte count is
            // infoList.Count / 2.
            msgModel.AddValue(new NetByte((byte)(infoList.Count / 2)));
            for (int i = 0; i < infoList.Count; i++)
            {
                msgModel.AddValue(new NetInt32(infoList[i]));  //0=怪物id 1=怪物星级
            }
        }
        access(msgModel);
    }

    /// <summary>
    /// 战斗结束(勇者试炼)
    /// </summary>
    public void battleEndShilian(bool isWin, List<int> infoList, Callback<NetMessageModel> callback)
    {
        this._function = callback;
        NetMessageModel msgModel = new NetMessageModel();
        msgModel.portId = 2011;
        msgModel.AddValue(new NetByte(6));
        msgModel.AddValue(new NetString(string.Empty));
        msgModel.AddValue(new NetBool(isWin));
        // Uses battle type 6; on a loss it sends the same pair data as the other trial reports,
        // and on a win nothing follows the flag.
        if (!isWin)
        {
            msgModel.AddValue(new NetByte((byte)(infoList.Count / 2)));
            for (int i = 0; i < infoList.Count; i++)
            {
                msgModel.AddValue(new NetInt32(infoList[i]));  //0=怪物id 1=怪物星级
            }
        }
        access(msgModel);
    }

	public override void read(NetMessageModel message)
	{
		int errorCode = message.ReadInt();
        // Every reply's error code is logged before it is checked.
        Debug.Log("code " + errorCode);
		if (errorCode == 0)
		{
            if (_function != null)
            {
			    _function(message);
            }
		}
		else
		{
            // These three codes show a popup with text from errorDict and both buttons wired to
            // backToHomeError. handleErrorCode is skipped and the callback is not called.
            if (errorCode == 62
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
