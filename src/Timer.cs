/// <summary>
/// Repeating wall-clock timer: once started, its callbacks run every delay milliseconds. It is
/// made by TimerManager.getTimer and driven by TimerManager.update on the main thread.
/// </summary>
public class Timer
{
	private long _delay;
	private Callback _onTimer;
	private bool _running;
	private long _nextTime;

	public Timer(long delay)
	{
		_delay = delay;
	}

	public void addOnTimer(Callback callback)
	{
		_onTimer += callback;
	}

	/// <summary>
	/// The first call comes one delay after start.
	/// </summary>
	public void start()
	{
		_nextTime = TimeKit.getMillisTime() + _delay;
		_running = true;
	}

	/// <summary>
	/// Fires at most once per call; the next time is counted from now, so a late frame does not
	/// cause a burst of calls.
	/// </summary>
	public void update(long now)
	{
		if (!_running || now < _nextTime)
		{
			return;
		}
		_nextTime = now + _delay;
		if (_onTimer != null)
		{
			_onTimer();
		}
	}
}
