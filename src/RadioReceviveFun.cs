/// <summary>
/// Handler for a server broadcast (port 4444), which comes without a pending request.
/// </summary>
public delegate void RadioReceviveFun(NetMessageModel message);
