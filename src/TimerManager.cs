using System.Collections.Generic;

/// <summary>
/// Keeps the network timers (request time-out sweep, ping) and runs them from the frame loop:
/// NetConnectThreadManager.Update calls update once a frame. getTimer may be called from a socket
/// thread, so the list is locked.
/// </summary>
public class TimerManager
{
	private static TimerManager _manager;
	private List<Timer> _timers = new List<Timer>();

	public static TimerManager manager()
	{
		if (_manager == null)
		{
			_manager = new TimerManager();
		}
		return _manager;
	}

	/// <summary>
	/// A new timer with the given delay in milliseconds; it runs once start is called.
	/// </summary>
	public Timer getTimer(long delay)
	{
		Timer timer = new Timer(delay);
		lock (_timers)
		{
			_timers.Add(timer);
		}
		return timer;
	}

	public void update()
	{
		Timer[] timers;
		lock (_timers)
		{
			timers = _timers.ToArray();
		}
		long now = TimeKit.getMillisTime();
		for (int i = 0; i < timers.Length; i++)
		{
			timers[i].update(now);
		}
	}
}
