/// <summary>
/// Kinds of limited-time activities the server lists (DoubleXSActivityInfo.type). The number in a
/// member's name is the type the server sends.
/// </summary>
public enum DailyActivity
{
	/// <summary>
	/// Shop discount; the activity's param is the price factor.
	/// </summary>
	DA_24 = 24,
}
