/// <summary>
/// Handler for a server reply: the connection it came on and the reply (a NetMessageModel whose
/// buffer is placed after the reply header).
/// </summary>
public delegate void ReceiveFun(NetConnect connect, object message);
