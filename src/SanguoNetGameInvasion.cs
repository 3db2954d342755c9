/*
 * Sends three invasion requests on port 2014, each led by a byte code, and passes successful
 * replies to the callback of the latest request; failures go to handleErrorCode instead.
 */
using UnityEngine;

public class SanguoNetGameInvasion : BaseFPort {

	private Callback<NetMessageModel> _function;

	public void getInvasionList(Callback<NetMessageModel> callback) {
		_function = callback;

		NetMessageModel mm = new NetMessageModel ();
		mm.portId = 2014;
		mm.AddValue<NetByte> (new NetByte ((byte)2));
		access (mm, false);
	}

	public void getIntoInvasion(long pid, byte teamIndex, Callback<NetMessageModel> callback) {
		_function = callback;
		
		NetMessageModel mm = new NetMessageModel ();
		mm.portId = 2014;
		mm.AddValue<NetByte> (new NetByte ((byte)1));
		mm.AddValue<NetLong> (new NetLong (pid));
		// teamIndex is already a byte, so the cast changes nothing; pid precedes it as a long.
		mm.AddValue<NetByte> (new NetByte ((byte)teamIndex));
		access (mm, false);
	}
	/// <summary>
	/// Gets the clear invasion cd time.
	/// </summary>
	/// <param name="callback">Callback.</param>
	public void getClearInvasionCdTime(Callback<NetMessageModel> callback)
	{
		_function = callback;	
		NetMessageModel mm = new NetMessageModel ();
		mm.portId = 2014;
		mm.AddValue<NetByte> (new NetByte ((byte)3));
		access (mm, false);	
	}
	public override void read(NetMessageModel message) {
		int errorCode = message.ReadInt();
		if (errorCode == 0) {
			// _function is never cleared, so it is reused until the next request replaces it.
			if(_function!=null){
				_function(message);
			}
		} else {
			handleErrorCode(errorCode);
		}
	}
}
