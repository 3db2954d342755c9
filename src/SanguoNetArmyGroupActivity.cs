/*
 * Builds guild-activity requests on the ARMYGROUPACTIVITY port, with sub-commands 1 to 11 in
 * method order. System.Collections.Generic and System.Collections supply the List<int> and
 * ArrayList arguments. Most requests carry nothing or a few fixed fields. The formation and mining
 * requests write a count followed by that many entries. Each method replaces the one stored
 * callback, and read forwards only replies whose leading int error code is zero, passing the rest
 * to handleErrorCode.
 */
using System;
using System.Collections.Generic;
using System.Collections;

public class SanguoNetArmyGroupActivity : BaseFPort
{
	Callback<NetMessageModel> _function;
	public SanguoNetArmyGroupActivity(){}
	/*
	 * 军团升级
	 */
	public void requestGuildLevelUp(byte type,Callback<NetMessageModel> callback){
		_function = callback;
		NetMessageModel model = new NetMessageModel ();
		model.portId = NetConnetPort.ARMYGROUPACTIVITY;
		model.AddValue (new NetByte(1));
		// The level-up type is sent as one byte.
		model.AddValue (new NetByte (type));
		this.access (model, false);
	}
	/*
	 * 领取聚宴
	 */
	public void getOpenFeast(Callback<NetMessageModel> callback){
		_function = callback;
		NetMessageModel model = new NetMessageModel ();
		model.portId = NetConnetPort.ARMYGROUPACTIVITY;
		model.AddValue (new NetByte(2));
		this.access (model, false);
	}
	/*
	 * 领取抽奖
	 */
	public void getGetFeast(Callback<NetMessageModel> callback){
		_function = callback;
		NetMessageModel model = new NetMessageModel ();
		model.portId = NetConnetPort.ARMYGROUPACTIVITY;
		model.AddValue (new NetByte(3));
		this.access (model, false);
	}
	/*
	 * 获取军团技能
	 */
	public void getGuildSkill(Callback<NetMessageModel> callback){
		_function = callback;
		NetMessageModel model = new NetMessageModel ();
		model.portId = NetConnetPort.ARMYGROUPACTIVITY;
		model.AddValue (new NetByte(4));
		this.access (model, false);
	}
	/*
	 * 军团技能升级
	 */
	public void getGuildSkillUp(short sid,byte type,int num,Callback<NetMessageModel> callback){
		_function = callback;
		NetMessageModel model = new NetMessageModel ();
		model.portId = NetConnetPort.ARMYGROUPACTIVITY;
		model.AddValue (new NetByte(5));
		// Fields go out as short sid, then byte type, then int num, in that order.
		model.AddValue (new NetShort(sid));
		model.AddValue (new NetByte(type));
		model.AddValue (new NetInt32(num));
		this.access (model, false);
	}
	/*
	 * 获取军团信息
	 */
	public void getGuildCardListInfo(Callback<NetMessageModel> callback){
		_function = callback;
		NetMessageModel model = new NetMessageModel ();
		model.portId = NetConnetPort.ARMYGROUPACTIVITY;
		model.AddValue (new NetByte(6));
		this.access (model, false);
	}
	/*
	 * 军团卡牌升级
	 */
	public void requestCardLevelUp(short sid,Callback<NetMessageModel> callback){
		_function = callback;
		NetMessageModel model = new NetMessageModel ();
		model.portId = NetConnetPort.ARMYGROUPACTIVITY;
		model.AddValue (new NetByte(7));
		// The card sid is sent as a short.
		model.AddValue (new NetShort (sid));
		this.access (model, false);
	}
	/*
	 * 军团布阵接口
	 */
	public void requestSetUpCard(byte len,List<int> sid, Callback<NetMessageModel> callback){
		_function = callback;
		NetMessageModel model = new NetMessageModel ();
		model.portId = NetConnetPort.ARMYGROUPACTIVITY;
		model.AddValue (new NetByte(8));
		// The count comes from len, not sid.Count. With len 3 and sid [10,20,30,40], the request
		// sends 3, then 10, 20 and 30. A list shorter than len throws ArgumentOutOfRangeException
		// before anything is sent.
		model.AddValue (new NetByte (len));
		for (int i = 0; i < len; i++) {
			model.AddValue (new NetInt32(sid[i]));
		}
		this.access (model, false);
	}
	/*
	 * 获取战报
	 */
	public void getGuildLog(Callback<NetMessageModel> callback){
		_function = callback;
		NetMessageModel model = new NetMessageModel ();
		model.portId = NetConnetPort.ARMYGROUPACTIVITY;
		model.AddValue (new NetByte(9));
		this.access (model, false);
	}
	/*
	 * 获取挖矿初始信息
	 */
	public void getCleanMineInit(Callback<NetMessageModel> callback){
		_function = callback;
		NetMessageModel model = new NetMessageModel ();
		model.portId = NetConnetPort.ARMYGROUPACTIVITY;
		model.AddValue (new NetByte(10));
		this.access (model, false);
	}
	/*
	 * 请求点击挖矿
	 */
	public void getCleanMineTouch(ArrayList list,Callback<NetMessageModel> callback){
		_function = callback;
		NetMessageModel model = new NetMessageModel ();
		model.portId = NetConnetPort.ARMYGROUPACTIVITY;
		model.AddValue (new NetByte(11));
		// The count and each entry are narrowed to one byte. Every entry must be a boxed byte,
		// since unboxing any other boxed type to byte throws InvalidCastException.
		model.AddValue (new NetByte((byte)list.Count));
		for (int i = 0; i < list.Count; i++) {
			model.AddValue (new NetByte((byte)list[i]));
		}
		this.access (model, false);
	}

	public override void read(NetMessageModel message)
	{
		// Zero means success; the callback then reads the rest of the message from just past this
		// int.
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
