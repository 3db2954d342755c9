/*
 * Holds one achievement row's fields and does no parsing after loading. getAchievementTemplate
 * returns the row registered under a sid in the static manager, or logs the sid and returns null
 * when it is absent.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class AchievementTemplate : BaseTemplate
{
	public string style;

	public int eventType;

	public int count;

	public int prizeSid;

	public int finishLevel;

	public int carnival;

	public static Dictionary<int, BaseTemplate> manager = new Dictionary<int, BaseTemplate>();

	public override void postProcess()
	{
	}

	public static AchievementTemplate getAchievementTemplate(int sid)
	{
		AchievementTemplate result = null;
		if (!AchievementTemplate.manager.ContainsKey(sid))
		{
			Debug.Log("AchievementTemplate sid = " + sid);
		}
		else
		{
			result = (AchievementTemplate)AchievementTemplate.manager[sid];
		}
		return result;
	}
}
