/*
 * Builds enhancement, gem and equipment requests for a single port and delivers each reply to a
 * stored callback. Each method saves its callback in the shared field, writes a sub-command byte,
 * then writes its arguments in a fixed order, with lists preceded by a count. read takes the
 * leading error code off the reply. On zero the callback gets the message positioned at the body;
 * otherwise the base handler runs and the callback is skipped. A later request overwrites the
 * callback, so only the latest one receives a reply.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 强化端口
/// </summary>
public class SanguoNetQianghua : BaseFPort
{
	private Callback<NetMessageModel> _function;
	public SanguoNetQianghua()
	{

	}
    /// <summary>
    /// 普通强化
    /// </summary>
    public void getQianghua(long yingxiongId,long mubiaoId, Callback<NetMessageModel> callback)
    {
        this._function = callback;
        NetMessageModel msgModel = new NetMessageModel();
        msgModel.portId = 2002;
        msgModel.AddValue(new NetByte(1));
        msgModel.AddValue(new NetLong(yingxiongId));
        msgModel.AddValue(new NetLong(mubiaoId));
        access(msgModel);
    }

    /// <summary>
    /// 自动强化
    /// </summary>
    public void getAutoQianghua(long yingxiongId, long mubiaoId, Callback<NetMessageModel> callback)
    {
        this._function = callback;
        NetMessageModel msgModel = new NetMessageModel();
        msgModel.portId = 2002;
        msgModel.AddValue(new NetByte(2));
        msgModel.AddValue(new NetLong(yingxiongId));
        msgModel.AddValue(new NetLong(mubiaoId));
        access(msgModel);
    }

    /// <summary>
    /// 镶嵌宝石
    /// </summary>
    public void getInaly(long yingxiongId, long equipId,long[] list, Callback<NetMessageModel> callback)
    {
        this._function = callback;
        NetMessageModel msgModel = new NetMessageModel();
        msgModel.portId = 2002;
        msgModel.AddValue(new NetByte(3));
        msgModel.AddValue(new NetLong(yingxiongId));
        msgModel.AddValue(new NetLong(equipId));
        // The gem list length is sent as one byte ahead of the ids, so list must hold at most 255
        // entries for the count to match the ids that follow; a null list throws at Length.
        msgModel.AddValue(new NetByte((byte)list.Length));
        for (int i = 0; i < list.Length;i++ )
        {
            msgModel.AddValue(new NetLong(list[i]));
        }
        access(msgModel);
    }

    /// <summary>
    /// 卸载宝石
    /// </summary>
    public void getUnload(long yingxiongId, long equipId,int gemIndex, Callback<NetMessageModel> callback)
    {
        this._function = callback;
        NetMessageModel msgModel = new NetMessageModel();
        msgModel.portId = 2002;
        msgModel.AddValue(new NetByte(4));
        msgModel.AddValue(new NetLong(yingxiongId));
        msgModel.AddValue(new NetLong(equipId));
        msgModel.AddValue(new NetByte((byte)gemIndex));
        access(msgModel);
    }

     /// <summary>
    /// 一键卸载宝石
     /// </summary>
    public void getAllUnload(long yingxiongId, long equipId, Callback<NetMessageModel> callback)
    {
         this._function = callback;
         NetMessageModel msgModel = new NetMessageModel();
         msgModel.portId = 2002;
         msgModel.AddValue(new NetByte(6));
         msgModel.AddValue(new NetLong(yingxiongId));
         msgModel.AddValue(new NetLong(equipId));
         access(msgModel);
     }

     /// <summary>
     /// 合成
     /// </summary>
     public void getCompound(long gemId, int num,Callback<NetMessageModel> callback)
     {
         this._function = callback;
         NetMessageModel msgModel = new NetMessageModel();
         msgModel.portId = 2002;
         msgModel.AddValue(new NetByte(5));
         msgModel.AddValue(new NetLong(gemId));
         // Unlike the byte-sized counts elsewhere, num goes out as a 32-bit int after the gem id.
         msgModel.AddValue(new NetInt32(num));
         access(msgModel);
     }

     /// <summary>
     /// 分解
     /// </summary>
    public void getFenjie(ArrayList list, Callback<NetMessageModel> callback)
    {
        this._function = callback;
        NetMessageModel msgModel = new NetMessageModel();
        msgModel.portId = 2002;
        msgModel.AddValue(new NetByte(8));
        // Here the count is a 32-bit int rather than a byte, followed by one long per element.
        msgModel.AddValue(new NetInt32(list.Count));
        for (int i = 0; i < list.Count; i++)
        {
            // Each ArrayList element is unboxed as long, so it must be a boxed long; a boxed int
            // throws InvalidCastException.
            msgModel.AddValue(new NetLong((long)list[i]));
            Debug.Log("分解 id = "+(long)list[i]);
        }
        access(msgModel);
    }

    /// <summary>
    /// 合成装备
    /// </summary>
    public void getCompEquip(long id, int num, Callback<NetMessageModel> callback)
    {
        this._function = callback;
        NetMessageModel msgModel = new NetMessageModel();
        msgModel.portId = 2002;
        msgModel.AddValue(new NetByte(7));
        msgModel.AddValue(new NetLong(id));
        msgModel.AddValue(new NetInt32(num));
        access(msgModel);
    }

    /// <summary>
    /// length is written as the count and also bounds the loop. ltype therefore needs at least
    /// length entries, or indexing throws ArgumentOutOfRangeException, and any entries beyond
    /// length are not sent.
    /// </summary>
    public void requestFuMo(long heroID, long equipID,byte length, List<short> ltype, Callback<NetMessageModel> callback)
    {
        this._function = callback;
        NetMessageModel msgModel = new NetMessageModel();
        msgModel.portId = 2002;
        msgModel.AddValue(new NetByte(9));
        msgModel.AddValue(new NetLong(heroID));
        msgModel.AddValue(new NetLong(equipID));
        msgModel.AddValue(new NetByte(length));
        for (int i = 0; i < length;i++ )
        {
            msgModel.AddValue(new NetShort(ltype[i]));
        }
        access(msgModel);
    }

    /// <summary>
    /// Sends the same hero and target ids as plain enhancement, plus a byte-counted list of longs,
    /// so list must stay at or under 255 entries.
    /// </summary>
    public void getQianghuaSP(long yingxiongId, long mubiaoId, List<long> list, Callback<NetMessageModel> callback)
    {
        this._function = callback;
        NetMessageModel msgModel = new NetMessageModel();
        msgModel.portId = 2002;
        msgModel.AddValue(new NetByte(10));
        msgModel.AddValue(new NetLong(yingxiongId));
        msgModel.AddValue(new NetLong(mubiaoId));
        msgModel.AddValue(new NetByte((byte)list.Count));
        for (int i = 0; i < list.Count; i++)
        {
            msgModel.AddValue(new NetLong(list[i]));
        }
        access(msgModel);
    }

    /// <summary>
    /// Uses the same layout as requestFuMo under a different sub-command: the two ids, a byte
    /// count, then that many shorts taken from ltype.
    /// </summary>
    public void requestXiLian(long heroID, long equipID, byte length, List<short> ltype, Callback<NetMessageModel> callback)
    {
        this._function = callback;
        NetMessageModel msgModel = new NetMessageModel();
        msgModel.portId = 2002;
        msgModel.AddValue(new NetByte(11));
        msgModel.AddValue(new NetLong(heroID));
        msgModel.AddValue(new NetLong(equipID));
        msgModel.AddValue(new NetByte(length));
        for (int i = 0; i < length; i++)
        {
            msgModel.AddValue(new NetShort(ltype[i]));
        }
        access(msgModel);
    }

    /// <summary>
    /// Sends only the hero and equipment ids; SaveFuMo below uses the same layout with the next
    /// sub-command.
    /// </summary>
    public void SaveXiLian(long heroID, long equipID, Callback<NetMessageModel> callback)
    {
        this._function = callback;
        NetMessageModel msgModel = new NetMessageModel();
        msgModel.portId = 2002;
        msgModel.AddValue(new NetByte(12));
        msgModel.AddValue(new NetLong(heroID));
        msgModel.AddValue(new NetLong(equipID));
        access(msgModel);
    }

    public void SaveFuMo(long heroID, long equipID, Callback<NetMessageModel> callback)
    {
        this._function = callback;
        NetMessageModel msgModel = new NetMessageModel();
        msgModel.portId = 2002;
        msgModel.AddValue(new NetByte(13));
        msgModel.AddValue(new NetLong(heroID));
        msgModel.AddValue(new NetLong(equipID));
        access(msgModel);
    }

	public override void read(NetMessageModel message)
	{
        int errorCode = message.ReadInt();
		// Zero means success, and the callback reads the body from the point after the error code.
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
