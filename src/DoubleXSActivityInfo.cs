using System;

/// <summary>
/// A timed server activity (double drop, discount, top-up...): filled by
/// NetMessageModel.ReadDoubleXSActivityInfo. param is the activity's own setting text.
/// </summary>
public class DoubleXSActivityInfo
{
	public int id;
	public string name;
	public string des;
	public int state;
	public DateTime time_start;
	public DateTime time_end;
	public DateTime time_hide;
	public string param;
	public int type;
}
