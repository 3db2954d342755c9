/*
 * Builds bag requests on the PACK_INFO port: 1 lists the bag, 2 uses an item on a hero, 3 sells a
 * list of items and 4 combines items. System.Collections.Generic supplies the List<long> for the
 * sell request. Each call replaces the single stored callback, and read filters replies on the
 * leading int error code.
 */
using System;
using System.Collections.Generic;

public class SanguoNetEquipBag : BaseFPort
{
	Callback<NetMessageModel> _function;
	public SanguoNetEquipBag(){}
	//装备背包
	public void getEquipBag(Callback<NetMessageModel> callback){
		_function = callback;
		NetMessageModel model = new NetMessageModel ();
		model.portId = NetConnetPort.PACK_INFO;
		model.AddValue (new NetByte(1));
		this.access (model, false);
	}
	//使用物品(需扣除) 
	public void useItem(long heroid,int sid,int num,Callback<NetMessageModel> callback){
		_function = callback;
		NetMessageModel model = new NetMessageModel ();
		model.portId = NetConnetPort.PACK_INFO;
		model.AddValue (new NetByte(2));
		model.AddValue (new NetLong (heroid));
		// sid and num are narrowed to shorts, so values outside the short range do not survive the
		// cast intact.
		model.AddValue (new NetShort((short)sid));
		model.AddValue (new NetShort((short)num));
		this.access (model, false);
	}

	//出售装备 
	public void getSellItem(List<long> idList,Callback<NetMessageModel> callback){
		_function = callback;
		NetMessageModel model = new NetMessageModel ();
		model.portId = NetConnetPort.PACK_INFO;
		model.AddValue (new NetByte(3));
		// The count goes first as an int, then every id as a long; an empty list sends a count of
		// 0 and no ids.
		model.AddValue (new NetInt32 (idList.Count));
		for (int i = 0; i < idList.Count; i++) {
			model.AddValue((new NetLong((long)idList[i])));
		}
		this.access (model, false);
	}

	//合成 num 请求合成的数量;
	public void requestHeCheng(short sid, short num,Callback<NetMessageModel> callback){
		_function = callback;
		NetMessageModel model = new NetMessageModel ();
		model.portId = NetConnetPort.PACK_INFO;
		model.AddValue (new NetByte(4));
		model.AddValue (new NetShort(sid));
		// The requested quantity follows the sid, both as shorts.
		model.AddValue (new NetShort(num));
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
