/*
 * Sends friend-list requests on port 2019, each a leading byte code followed by any ids, name or
 * search key, and passes successful replies to the single stored callback. Each request method
 * overwrites _function before calling access, so read dispatches to the callback of the latest
 * request. On failure read also takes a byte from the reply, so that one case can be shown locally
 * instead of going through the shared error handling.
 */
using UnityEngine;
using System.Collections.Generic;

public class SanguoNetFriend : BaseFPort  {
	
	/// <summary>
	/// Handler for the most recent request; it is not cleared after a reply.
	/// </summary>
	private Callback<NetMessageModel> _function;

	/**
	 * 获得好友界面信息
	 */ 
	public void getFriendInit(Callback<NetMessageModel> callback){
		_function = callback;

		NetMessageModel mm = new NetMessageModel ();
		mm.portId = 2019;
		mm.AddValue<NetByte>(new NetByte((byte)1));
		access (mm, false);
	}

	/**
	 * 获得加好友
	 */ 
	public void getFriendAddList(Callback<NetMessageModel> callback){
		_function = callback;

		NetMessageModel mm = new NetMessageModel ();
		mm.portId = 2019;
		mm.AddValue<NetByte>(new NetByte((byte)2));
		access (mm, false);
	}

	/**
	 * 把谁加为好友
	 */ 
	public void getFriendSelList(string key, Callback<NetMessageModel> callback){
		_function = callback;

		NetMessageModel mm = new NetMessageModel ();
		mm.portId = 2019;
		mm.AddValue<NetByte>(new NetByte((byte)8));
		mm.AddValue<NetString> (new NetString (key));
		access (mm, false);
	}

	/**
	 * 发送好友请求
	 */
	public void getFriendReq(long id, string name, Callback<NetMessageModel> callback){
		_function = callback;

		NetMessageModel mm = new NetMessageModel ();
		mm.portId = 2019;
		mm.AddValue<NetByte>(new NetByte((byte)3));
		mm.AddValue<NetLong>(new NetLong(id));
		mm.AddValue<NetString>(new NetString(name));
		access (mm, false);
	}

	/**
	 * 删除好友
	 */
	public void getFriendDel(long id, Callback<NetMessageModel> callback){
		_function = callback;

		NetMessageModel mm = new NetMessageModel ();
		mm.portId = 2019;
		mm.AddValue<NetByte>(new NetByte((byte)4));
		mm.AddValue<NetLong>(new NetLong(id));
		access (mm, false);
	}

	/**
	 * 成为好友
	 */
	public void getFriendAdd(long id, Callback<NetMessageModel> callback){
		_function = callback;

		NetMessageModel mm = new NetMessageModel ();
		mm.portId = 2019;
		mm.AddValue<NetByte>(new NetByte((byte)5));
		mm.AddValue<NetLong>(new NetLong(id));
		access (mm, false);
	}

	/**
	 * 删除好友请求
	 */ 
	public void getFriendDelreq(long id, Callback<NetMessageModel> callback){
		_function = callback;

		NetMessageModel mm = new NetMessageModel ();
		mm.portId = 2019;
		mm.AddValue<NetByte>(new NetByte((byte)6));
		mm.AddValue<NetLong>(new NetLong(id));
		access (mm, false);
	}

	/**
	 * 刷新推荐好友
	 */
	public void getRecommend(Callback<NetMessageModel> callback){
		_function = callback;

		NetMessageModel mm = new NetMessageModel ();
		mm.portId = 2019;
		mm.AddValue<NetByte>( new NetByte((byte)9));
		access (mm, false);
	}

	/**
	 * 赠送
	 */ 
	public void getZengsong(List<long> idList, Callback<NetMessageModel> callback){
		_function = callback;

		NetMessageModel mm = new NetMessageModel ();
		mm.portId = 2019;
		mm.AddValue<NetByte>( new NetByte((byte)11));
		// The count goes as one byte, so more than 255 ids wrap (256 ids announce 0) while every
		// id is still appended.
		mm.AddValue<NetByte>(new NetByte ((byte)idList.Count));
		for (int i = 0; i < idList.Count; i++) {
			mm.AddValue<NetLong> (new NetLong (idList[i]));
		}
		access (mm, false);
	}

	/**
	 * 领取
	 */ 
	public void getLingqu(List<long> idList, Callback<NetMessageModel> callback){
		_function = callback;

		NetMessageModel mm = new NetMessageModel ();
		mm.portId = 2019;
		mm.AddValue<NetByte>( new NetByte((byte)12));
		// Same layout as getZengsong, with code 12 in place of 11.
		mm.AddValue<NetByte>(new NetByte ((byte)idList.Count));
		for (int i = 0; i < idList.Count; i++) {
			mm.AddValue<NetLong> (new NetLong (idList[i]));
		}
		access (mm, false);
	}

	public override void read(NetMessageModel message) {
		int errorCode = message.ReadInt();
		// Logs every status, zero included, before dispatching.
		Debug.Log ("好友 " + errorCode);
		if (errorCode == 0) {
			if(_function!=null){
				_function(message);
			}
		} else {
			//检索玩家错误的时候有好多处需要客户端处理
			int para = message.ReadByte();
			// Status 43 with byte 3 shows localized text 40450 in a popup and returns early,
			// skipping handleErrorCode. Status 43 with any other byte, or byte 3 with another
			// status, goes to handleErrorCode.
			if (para == 3 && errorCode == 43) {
				PopupLayer.instance.initWidget(LocalizationLoader.getNS(40450), null, null);
				return;
			}
			handleErrorCode(errorCode);
		}
	}
}
