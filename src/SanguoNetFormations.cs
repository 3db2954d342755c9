/*
 * Builds requests for one server port, each a leading byte code followed by that request's
 * arguments, and routes the reply back to the caller. Every request method stores its callback in
 * one of the two fields and nulls the other, then hands the message to the inherited access.
 * Later, read takes the status int from the reply and, when it is zero, invokes whichever field is
 * set. Each request overwrites both fields, so only the most recently stored callback is
 * reachable.
 */
using UnityEngine;
using System.Collections.Generic;

public class SanguoNetFormations : BaseFPort {
	
	/// <summary>
	/// Reply handler for requests that need the message body; null after setFormationsInit.
	/// </summary>
	private Callback<NetMessageModel> _function;
	/// <summary>
	/// No-argument handler, set only by setFormationsInit, whose caller learns of success but never
	/// sees the reply.
	/// </summary>
	private Callback _function2;

	public void setOpenSignIN(Callback<NetMessageModel> callback) {
		_function = callback;
		_function2 = null;

		NetMessageModel mm = new NetMessageModel ();
		mm.portId = 2008;
		mm.AddValue<NetByte> (new NetByte ((byte)7));
		access (mm, false);
	}

	public void getChangeName(byte index, string name, Callback<NetMessageModel> callback){
		_function = callback;
		_function2 = null;

		NetMessageModel mm = new NetMessageModel
		{
			portId = 2008
		};
		mm.AddValue(new NetByte((byte)12));
		mm.AddValue(new NetByte(index));
		mm.AddValue(new NetString(name));
		access(mm, false);
	}

	public void getFormationsInit(Callback<NetMessageModel> callback) {
		_function = callback;
		_function2 = null;

		NetMessageModel mm = new NetMessageModel ();
		mm.portId = 2008;
		mm.AddValue<NetByte> (new NetByte ((byte)2));
		access (mm, false);
	}

	public void setFormationsInit(int type, int teamIndex, SanguoFormation formation, Callback callback) {
		_function = null;
		_function2 = callback;

		NetMessageModel mm = new NetMessageModel ();
		mm.portId = 2008;
		mm.AddValue<NetByte> (new NetByte((byte)1));
		// teamIndex is cast to byte, so values outside 0 to 255 wrap (256 becomes 0).
		mm.AddValue<NetByte> (new NetByte ((byte)teamIndex));
		// Only type 1 sends memList with a trailing false; any other type, including 0 or 2, sends
		// hbList with a trailing true. Example: type 1, teamIndex 2 and a memList of two ids give
		// byte 1, byte 2, byte 2, two longs, then false.
		if (type == 1) {
			// The count byte is the list size modulo 256, so a list of 300 would announce 44 while
			// all 300 longs are still written.
			mm.AddValue<NetByte> (new NetByte ((byte)formation.memList.Count));
			for (int i = 0; i < formation.memList.Count; i++) {
				mm.AddValue<NetLong> (new NetLong (formation.memList [i]));
			}
			mm.AddValue<NetBool> (new NetBool (false));
		} else {
			mm.AddValue<NetByte> (new NetByte ((byte)formation.hbList.Count));
			for (int i = 0; i < formation.hbList.Count; i++) {
				mm.AddValue<NetLong> (new NetLong (formation.hbList [i]));
			}
			mm.AddValue<NetBool> (new NetBool (true));
		}

		access (mm, false);
	}

	public void setCaptain(long heroId, Callback<NetMessageModel> callback){
		_function = callback;
		_function2 = null;

		NetMessageModel mm = new NetMessageModel ();
		mm.portId = 2008;
		mm.AddValue<NetByte> (new NetByte ((byte)11));
		mm.AddValue<NetLong> (new NetLong (heroId));
		access (mm, false);
	}

	public void getGiftSignin(Callback<NetMessageModel> callback){
		_function = callback;
		_function2 = null;

		NetMessageModel mm = new NetMessageModel ();
		mm.portId = 2008;
		mm.AddValue<NetByte> (new NetByte ((byte)16));
		access (mm, false); 
	}

	public void getKeyValue(Callback<NetMessageModel> callback) {
		_function = callback;
		_function2 = null;

		NetMessageModel mm = new NetMessageModel ();
		mm.portId = 2008;
		mm.AddValue<NetByte> (new NetByte ((byte)5));
		access (mm, false);
	}

	public void setKeyValue(Dictionary<int,int> list, Callback<NetMessageModel> callback, bool silent = false) {
		_function = callback;
		_function2 = null;

		NetMessageModel mm = new NetMessageModel ();
		mm.portId = 2008;
		mm.AddValue<NetByte> (new NetByte ((byte)6));
		// Pairs follow in the dictionary's enumeration order, each as two ints; an empty
		// dictionary sends only the bytes 6 and 0.
		mm.AddValue<NetByte> (new NetByte ((byte)list.Count));
		foreach (KeyValuePair<int,int> pair in list) {
			mm.AddValue<NetInt32> (new NetInt32 (pair.Key));
			mm.AddValue<NetInt32> (new NetInt32 (pair.Value));
		}
		// setKeyValue is the only method here that passes the caller's silent flag to access
		// instead of false.
		access (mm, silent);
	}
	public void setAtlasInit(Callback<NetMessageModel> callback) {
		_function = callback;
		_function2 = null;

		NetMessageModel mm = new NetMessageModel ();
		mm.portId = 2008;
		mm.AddValue<NetByte> (new NetByte ((byte)4));
		access (mm, false);
	}

	public void setFormation(int index, Callback<NetMessageModel> callback) {
		_function = callback;
		_function2 = null;

		NetMessageModel mm = new NetMessageModel ();
		mm.portId = 2008;
		mm.AddValue<NetByte> (new NetByte ((byte)3));
		// index is narrowed to a short, so only -32768 to 32767 arrive unchanged.
		mm.AddValue<NetShort> (new NetShort ((short)index));
		access (mm, false);
	}

	public void setFriendLiuyan(Callback<NetMessageModel> callback) {
		_function = callback;
		_function2 = null;

		NetMessageModel mm = new NetMessageModel ();
		mm.portId = 2008;
		mm.AddValue<NetByte> (new NetByte ((byte)8));
		access (mm, false);
	}

	public void getCodeAward(string awardCode, Callback<NetMessageModel> callback) {
		_function = callback;
		_function2 = null;

		NetMessageModel mm = new NetMessageModel ();
		// getCodeAward and getYueKaAward send on port 2021 rather than 2008, with codes 55 and 56,
		// which SanguoNetGameActivity's builders leave unused on that port.
		mm.portId = 2021;
		mm.AddValue<NetByte> (new NetByte ((byte)55));
		mm.AddValue<NetString> (new NetString (awardCode));
		access (mm, false);
	}

	public void getYueKaAward(Callback<NetMessageModel> callback) {
		_function = callback;
		_function2 = null;
		NetMessageModel mm = new NetMessageModel();
		mm.portId = 2021;
		mm.AddValue<NetByte>(new NetByte((byte)56));
		access (mm, false);
	}
	public void setAcFacebookValue(int key, int value, Callback<NetMessageModel> callback)
	{
		_function = callback;
		_function2 = null;
		NetMessageModel mm = new NetMessageModel();
		mm.portId = 2008;
		mm.AddValue(new NetByte(14));
		mm.AddValue(new NetInt32(key));
		mm.AddValue(new NetInt32(value));
		access(mm, false);
	}

	public override void read(NetMessageModel message) {
		int errorCode = message.ReadInt();
		// Callbacks run only on a zero status and receive the message after its leading int has
		// been read.
		if (errorCode == 0) {
			if(_function!=null){
				_function(message);
			}
			if (_function2 != null) {
				_function2 ();
			}
		} else {
			// On a nonzero status neither callback is called, and both fields stay set until the
			// next request replaces them.
			handleErrorCode(errorCode);
		}
	}
}
