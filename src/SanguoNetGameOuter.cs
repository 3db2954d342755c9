/*
 * Sends login (port 3104) and registration (port 3105) requests as plain string sequences with no
 * leading code byte, and uses accessNew rather than access.
 */
using UnityEngine;

public class SanguoNetGameOuter : BaseFPort {

	private Callback<NetMessageModel> _function;

	/**
	 * 用户登录
	 */
	public void userLoginVerify(string name, string password, Callback<NetMessageModel> callback) {
		this._function = callback;

		NetMessageModel mm = new NetMessageModel();
		mm.portId = 3104;
		mm.AddValue<NetString>(new NetString (name));
		mm.AddValue<NetString>(new NetString(password));
		accessNew(mm);
	}
	public void userZhuce(string name, string password, string email, string phone, Callback<NetMessageModel> callback) {
		this._function = callback;
		
		NetMessageModel mm = new NetMessageModel();
		mm.portId = 3105;
		mm.AddValue<NetString>(new NetString(name));
		mm.AddValue<NetString>(new NetString(password));
		mm.AddValue<NetString>(new NetString(email));
		mm.AddValue<NetString>(new NetString(phone));

		accessNew(mm);
	}

	public override void read(NetMessageModel message) {
		int errorCode = message.ReadInt();
		if (errorCode == 0) {
			if (_function != null) {
				_function(message);
			}
		} else {
			handleErrorCode(errorCode);
			// After the error is handled, NetConnectThreadManager is told to disconnect, so any
			// nonzero status is followed by a disconnect and the stored callback is not called.
			NetConnectThreadManager.disconnect ();
		}
	}
}
