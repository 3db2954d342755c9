/*
 * Guide step rows: postProcess copies isWake into isWait, and getTemplate fetches a row by sid,
 * logging and returning null when the sid is missing.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class GuideOperationTemplate : BaseTemplate
{
	public static Dictionary<int,BaseTemplate> manager=new Dictionary<int, BaseTemplate>();
	/// <summary>
	/// 操作按钮，-1 表示全部按钮可以用
	/// </summary>
	public string actionButtons;
	public int isWake;
	public int isWait;
	public int talkSid=-1;
	public override void postProcess()
	{
		// Whatever isWait held before is replaced.
		isWait = isWake;
	}
	
	public static GuideOperationTemplate getTemplate(int sid)
	{
		GuideOperationTemplate template = null;
		if(!manager.ContainsKey(sid))
		{
			Debug.Log("error GuideOperation sid = " + sid);
		}
		else
		{
			template = (GuideOperationTemplate)manager[sid];
		}
		return template;
	}
}
