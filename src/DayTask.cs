using System;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class DayTask : BaseTemplate
{
	public static Dictionary<int, BaseTemplate> manager = new Dictionary<int, BaseTemplate>();
	/// <summary>
	/// 显示的图片
	/// </summary>
	public string       sprite;
	/// <summary>
	/// 任务需完成的次数
	/// </summary>
	public int			count;
	/// <summary>
	/// 关卡mapMonster
	/// </summary>
	public int			jihadSid;
	/// <summary>
	/// 对全局任务开放的等级
	/// </summary>
	public int			level;
	/// <summary>
	/// 任务奖励
	/// </summary>
	public int			prizeSid;
	
	public string		jumpTypeAndValue;
	/// <summary>
	/// 跳转类型
	/// 1 - 单人关卡
	/// 2 - 通天塔
	/// 3 - 问答
	/// 4 - 活动副本 x 个字段 ; 如果是将副本id-表示要跳转到该副本
	/// 5 - 跳转到Boss战
	/// 6 - 竞技场
	/// 7 - 需WIFI - 炸服任务跳转
	/// </summary>
	public int			jumpType;
	/// <summary>
	/// 跳转的次数,只有通天塔才用
	/// </summary>
	public int			jumpValue;
	/// <summary>
	/// 每完成一次活动用时积累的活跃度
	/// </summary>
	public int			ActiveValue;
	/// <summary>
	/// 类型
	/// </summary>
	public int			title;
	/// <summary>
	/// 权重
	/// </summary>
	public int 			weight;
	public override void postProcess()
	{
		// jumpType and jumpValue are only filled when the field holds exactly two values, e.g.
		// "2,3" gives type 2 and value 3. Any other count leaves both at 0 without error.
		if(!jumpTypeAndValue.Equals(string.Empty))
		{
			string[] strs=jumpTypeAndValue.Split(',');
			if(strs.Length==2)
			{
				jumpType=int.Parse(strs[0]);
				jumpValue=int.Parse(strs[1]);
			}
		}
	}
	
	public static DayTask getDayTaskBySid(int sid)
	{
		DayTask template = null;
		if(!manager.ContainsKey(sid))
		{
			// The log text names gem although this looks up day tasks.
			Debug.Log("error gem sid = " + sid);
		}
		else
		{
			template = (DayTask)manager[sid];
		}
		return template;
	}
}
