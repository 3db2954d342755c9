using System;

/// <summary>
/// Wall-clock time for the network layer (time-outs and ping stamps), independent of Time.timeScale.
/// </summary>
public class TimeKit
{
	/// <summary>
	/// Milliseconds since 1970-01-01 UTC.
	/// </summary>
	public static long getMillisTime()
	{
		return DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
	}
}
