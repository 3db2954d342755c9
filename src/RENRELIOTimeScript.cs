/*
 * Counts a whole-second countdown down in steps from Update, invoking the callback with the
 * remaining time once at init and after each step boundary is crossed. When m_isUpPauseTime is
 * set, time spent with the app paused is measured with TickCount and added back on return. The
 * isPause and isFocus pair keeps a doubled pause notification from restamping the start of the
 * pause.
 */
using UnityEngine;

public class RENRELIOTimeScript : MonoBehaviour
{
	/// <summary>
	/// 回调函数
	/// </summary>
	DeleFun_Int m_Call;
	/// <summary>
	/// 执行时间
	/// </summary>
	int m_Time;
	/// <summary>
	/// 暂停后是否计时
	/// </summary>
	bool m_isUpPauseTime;

	/// <summary>
	/// 倒计时步进
	/// </summary>
	int step = 1;

	/// <summary>
	/// 计时状态
	/// </summary>
	bool isBegin;
	/// <summary>
	/// 缓存时间
	/// </summary>
	float buffer;

	/// <summary>
	/// //pauce的时候保持时间戳
	/// </summary>
	long TickTime;

	//切换场景的原因java层回调c#默认调用两次pauc这边加开关进行限制
	bool isPause;
	/// <summary>
	/// isFocus marks that the next focus call should close the pause interval.
	/// </summary>
	bool isFocus;
	//=================================mono=========================
	void OnEnable(){

		isPause = false;
		isFocus = false;
	}
	//锁屏调用这个
	void OnApplicationPause(bool pauseStatus){
		Debug.Log("OnApplicationPause  " + isPause + "  "+ isFocus);
		if(!pauseStatus){
			return;
		}
		// Only the first pause stamps TickCount; a repeated pause while still paused just arms
		// isFocus.
		if(!isPause){
			SanguoPlayer.RENRELIODebug("1");
			TickTime = System.Environment.TickCount;
		}else{
			SanguoPlayer.RENRELIODebug("2");

			isFocus = true;
		}
		isPause = true;

	}
	//从锁屏融回来这个会调用
	void OnApplicationFocus(){
		Debug.Log("OnApplicationFocus  " + isPause + "  "+ isFocus);

		// Closes the interval only if armed; otherwise a focus call that follows a single pause
		// arms it for the next call.
		if(isFocus){
			SanguoPlayer.RENRELIODebug("3");
			isPause = false;
			isFocus = false;
			// Example: a stamp of 50000 and now 53500 give 3500 ms, so buffer gains 3.5 and the
			// next Update drops m_Time by 3.
			TickTime = System.Environment.TickCount - TickTime;
			if (isBegin && m_isUpPauseTime) {
				SanguoPlayer.RENRELIODebug("TickTime = " + TickTime);
				buffer += TickTime / 1000f;
			}
		}
		if(isPause){
			SanguoPlayer.RENRELIODebug("4");
			isFocus = true;
		}
	}

	//=================================mono=========================
	void Awake ()
	{
	}

	// Update is called once per frame
	void Update ()
	{
		if (isBegin) {
			buffer += Time.deltaTime;
			if (buffer >= step) {
				// Catch-up loop: a buffer of 2.3 with step 1 lowers m_Time by 2 and leaves 0.3,
				// with only one callback.
				do {
					buffer -= step;
					m_Time -= step;
				} while (buffer >= step);
				// The countdown is clamped at 0 and stops; the callback still fires with 0.
				if (m_Time <= 0) {
					m_Time = 0;
					isBegin = false;
				}
		
				TimeCall ();
			}
		}
	}

	public void InitData (int t, DeleFun_Int call, bool isUpPauseTime)
	{
		m_Time = t;
		m_Call = call;
		m_isUpPauseTime = isUpPauseTime;
		buffer = 0;
		isBegin = false;
		if (m_Time <= 0) {
            //如果初始时间为负数即不进行回调
			Debug.Log ("初始时间不能为负数 = " + m_Time);
			return;
		}
			
		//默认开始执行一和
		TimeCall ();
	}

	/// <summary>
	/// 开始执行
	/// </summary>
	public void Play ()
	{
		// buffer is not reset, so a partial second carries over across Pause and Play.
		isBegin = true;
	}

	/// <summary>
	/// 暂停执行
	/// </summary>
	public void Pause ()
	{
		isBegin = false;
	}

	void TimeCall ()
	{
		m_Call (m_Time);
	}
}
