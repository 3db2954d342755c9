/// <summary>
/// Callback with one int, e.g. the seconds left on a countdown.
/// </summary>
public delegate void DeleFun_Int(int value);
