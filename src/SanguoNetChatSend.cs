/// <summary>
/// Sends a chat message on SEND_MESSAGE: byte 1, the type narrowed to a short, the text, the target
/// name and the target id. read hands every reply straight to the callback without reading an error
/// code first.
/// </summary>
public class SanguoNetChatSend : BaseFPort
{
	Callback<NetMessageModel> _function;
	public	SanguoNetChatSend(){}
	public void send(int type,string text,string destname,long destid,Callback<NetMessageModel> fun){
		this._function = fun;
		NetMessageModel model = new NetMessageModel ();
		model.portId = NetConnetPort.SEND_MESSAGE;
		model.AddValue (new NetByte(1));
		model.AddValue (new NetShort((short)type));
		model.AddValue (new NetString(text));
		model.AddValue (new NetString(destname));
		model.AddValue (new NetLong(destid));

		this.access (model, false);
	
	}

	public override void read(NetMessageModel message){
		_function.Invoke (message);
	}
}
