/*
 * Drives the stamina claim panel. It uses a configured list of time slots to decide whether the
 * player can claim stamina now, and otherwise counts down to the next slot. updateUI does the slot
 * check and sets timeNumber, the remaining seconds. Update ticks that counter once per elapsed
 * second and calls updateTime to redraw the HH:MM:SS label, or calls updateUI again when it
 * reaches zero. Claiming goes from OnLQClicked through an optional confirmation to callLQtili,
 * which sends the request, and returnLQtili then refreshes this panel and the activity panel.
 */
using System;
using UnityEngine;

public class ActivityQMZJWidget : MonoBehaviour
{
	public static ActivityQMZJWidget instance = null;
	
	public GameObject timeBg;
	public GameObject lqButton;
	
	public GameObject tiliBg;
	
	public UILabel timeLabel;
	public UILabel lqLabel;
	public UILabel tiliLabel;
	
	public UILabel LabelQMdes;
	public UILabel LabelQMdes02;
	
	/// <summary>
	/// Seconds left in the countdown; zero means no countdown is running.
	/// </summary>
	private int timeNumber;
	/// <summary>
	/// Fractional seconds gathered from frame times until a whole second has passed.
	/// </summary>
	private float bufferTime;
	
	#region  ----------------------------------------------
	
	void Awake()
	{
		instance = this;
		gameObject.transform.localPosition=new Vector3(5000,5000,0);	
	}

	#endregion
	
	void Update ()
	{
		if(timeNumber > 0)
		{
			bufferTime += Time.deltaTime;
			if(bufferTime >= 1.0f)
			{
				// The loop removes every whole second that built up, so a long frame does not slow
				// the clock; bufferTime 2.3 takes two seconds off and leaves 0.3.
				while (bufferTime >= 1.0f && timeNumber > 0)
				{
					bufferTime --;
					timeNumber --;
				}
				if (timeNumber > 0)
				{
					updateTime();
				}
				else
				{
					updateUI();
				}
			}
		}
	}
	
	public void initWidget()
	{
		// The 50 shown here matches the amount OnLQClicked checks against the stamina cap.
		tiliLabel.text = "50";
		
		updateUI();
		
		gameObject.transform.localPosition=new Vector3(0,0,0);	
	}

	private void updateUI()
	{
		timeNumber = 0;
		bufferTime = 0;
		
		LabelQMdes.text = LocalizationLoader.getNS(30255);//30255	精力将于每日{0}{1}点准时发放充足的精力
		LabelQMdes02.text = LocalizationLoader.getNS(30262);//30262	时间前请务必先按上方时间上限补充您的精力，否则将被之回复
		
		// Hour value kept in the daily state; comparing it with the current hour tells whether the
		// current slot was already claimed.
		int nowOnlineHour = SanguoPlayer.instance.getStageDictValue(DailyState.ONLINE_HOUR_FORCE); //已领取
		DateTime nowTime = SanguoPlayer.getConvertFromUnixTimestamp();
		
		bool isAll;
		
		PlayerTemplate temTemplatestime = PlayerTemplate.getTemplate(PlayerTemplate.sanguoLQTiliCondSid);
		// Each ';'-separated entry is a comma list. Fields 0 and 1 go to the type 6 condition
		// check, field 2 is a required player level, and field 0 also holds the slot's H:M start
		// time.
		string [] timearr = temTemplatestime.levelUpExps.Split(';');
		int bufferIndex = 0;
		while (bufferIndex < timearr.Length)
		{
			string [] temarr = timearr[bufferIndex].Split(',');		
			// Takes the first entry whose time condition holds and whose level requirement is met;
			// a VIP qmzj privilege value of 1 skips the level check.
			if (SanguoPlayer.getConditionTypeAndValues(6,temarr[0]+","+temarr[1],false)
				&& (VipConfigTemplate.getPriviValueByType(VipPriviType.VPT_qmzj) == 1 || int.Parse(temarr[2])<=SanguoPlayer.instance.level))
			{
				break;//开启时间符合
			}
			
			bufferIndex ++;
		}
		
		if (bufferIndex < timearr.Length)
		{
			lqButton.SetActive(true);
			tiliBg.SetActive(true);
			//判断当前时间
			if (nowTime.Hour <= nowOnlineHour)
			{
				lqButton.SetActive(false);
				tiliBg.SetActive(false);
				isAll = true;
				lqLabel.text = LocalizationLoader.getNS(40388);
			}else{
				isAll = false;
				lqLabel.text = LocalizationLoader.getNS(30032);//30032	领取
			}
		}else{
			isAll = true;
			
			tiliBg.SetActive(false);
			lqButton.SetActive(false);
		}
		
		// isAll means nothing can be claimed now, so a countdown to the next slot start is
		// computed.
		if (isAll)
		{
			int day =0;
			int nowLQtimeHour = 0;
			int nowLQtimeMinut = 0;
			
			bufferIndex = 0;
			while (bufferIndex < timearr.Length)
			{
				string [] temarr = timearr[bufferIndex].Split(',');		
				nowLQtimeHour = int.Parse(temarr[0].Split(':')[0]);		
				nowLQtimeMinut = int.Parse(temarr[0].Split(':')[1]);			
				// Picks the first entry, in list order, whose start time is later than the current
				// minute of the day.
				if (nowTime.Hour*60+nowTime.Minute <nowLQtimeHour*60+nowLQtimeMinut)
				{
					break;//大于当前时间
				}
				
				bufferIndex ++;
			}	
			
			// When no later slot exists today, the countdown wraps to the first entry's time
			// tomorrow. With slots at 12:00 and 18:00 at 19:30, the target is tomorrow 12:00,
			// which is 16.5 hours or 59400 seconds away.
			if (bufferIndex >= timearr.Length)
			{
				String [] temarr = timearr[0].Split(',');
				nowLQtimeHour = int.Parse(temarr[0].Split(':')[0]);		
				nowLQtimeMinut = int.Parse(temarr[0].Split(':')[1]);		
				day =1;
			}
			
			
			
			DateTime time = new DateTime(nowTime.Year,nowTime.Month,nowTime.Day,nowLQtimeHour,nowLQtimeMinut,0,0);
			time = time.AddDays(day);		
			TimeSpan timespan = time.Subtract(nowTime);
			timeNumber = (int)(timespan.TotalSeconds);
		}
		
		// When no countdown was set, updateTime shows the claim button.
		updateTime();
	}
	
	
	private void updateTime()
	{
		if(timeNumber > 0)
		{
			timeBg.SetActive(true);
			// Hours are not wrapped at 24; 59400 seconds shows as 16:30:00.
			timeLabel.text = (timeNumber / 3600).ToString("D2") + ":" + 
								(timeNumber / 60 % 60).ToString("D2") + ":" +
								(timeNumber % 60).ToString("D2");
		}
		else
		{
			timeLabel.text = string.Empty;
			timeBg.SetActive(false);
			// When the countdown reaches zero, Update re-runs updateUI, which re-checks the
			// conditions before the button is shown here.
			lqButton.SetActive(true);
			tiliBg.SetActive(true);
			lqLabel.text = LocalizationLoader.getNS(30032);//30032	领取
		}
	}
	//是否可领取精力	
	 public bool getIsTili()
	{
		// Repeats updateUI's slot lookup without the VIP privilege bypass, and returns true only
		// when a slot matches and the current hour is past the stored hour.
		int nowOnlineHour = SanguoPlayer.instance.getStageDictValue(DailyState.ONLINE_HOUR_FORCE); //已领取
		DateTime nowTime = SanguoPlayer.getConvertFromUnixTimestamp();
				
		PlayerTemplate temTemplatestime = PlayerTemplate.getTemplate(PlayerTemplate.sanguoLQTiliCondSid);
		string [] timearr = temTemplatestime.levelUpExps.Split(';');
		int bufferIndex = 0;
		while (bufferIndex < timearr.Length)
		{
			string [] temarr = timearr[bufferIndex].Split(',');
			if (SanguoPlayer.getConditionTypeAndValues(6,temarr[0]+","+temarr[1],false)
				&& int.Parse(temarr[2])<=SanguoPlayer.instance.level)
			{
				break;//开启时间符合
			}
			
			bufferIndex ++;
		}
		
		if (bufferIndex < timearr.Length&& nowTime.Hour >nowOnlineHour)
		{
			return true;
		}
		return false;
	}
	//返回按钮回调
	public void OnBackClicked()
	{	
  		gameObject.transform.localPosition=new Vector3(5000,5000,0);
	}
	
	public void OnLQClicked()
	{
		Debug.Log("领取");
		// A full stamina bar gets a popup instead of a claim; when adding 50 would pass
		// TiliMaxMax, the player confirms first.
		if(SanguoPlayer.instance.stamina < SanguoPlayer.instance.TiliMaxMax)
		{
			if(SanguoPlayer.instance.stamina + 50 > SanguoPlayer.instance.TiliMaxMax)
			{
				PopupLayer.instance.initWidget(LocalizationLoader.getNS(40601),callLQtili);//精力接近上限，是否确定领取
			}
			else
			{
				callLQtili();
			}
		}
		else
		{
			PopupLayer.instance.initWidget(LocalizationLoader.getNS(40445));//体力已满
		}
	}
	
	void callLQtili()
	{
		// Refreshes the panel before sending the claim request; the reply handler refreshes it
		// again.
		updateUI();
		SanguoNetOnline requestnet = new SanguoNetOnline();
		requestnet.getLQtili(returnLQtili);
	}
	
	void returnLQtili(NetMessageModel message)
	{
		// The leading response byte is read but not checked.
		message.ReadByte();
		updateUI();
		RunActivityPanel.instance.RefreshActivityDia();	
	}
}
