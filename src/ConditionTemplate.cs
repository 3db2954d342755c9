using System;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class ConditionTemplate : BaseTemplate
{
	public static Dictionary<int,BaseTemplate> manager=new Dictionary<int, BaseTemplate>();
	
	/// <summary>
	/// 该条件的值，有可能是coin，dimaond
	/// </summary>
	public string values;
	
	public override void postProcess()
	{
	}
	
	/// <summary>
	/// Logs the missing sid and returns null instead of throwing, so callers must check the result.
	/// </summary>
	public static ConditionTemplate getTemplate(int sid)
	{
		ConditionTemplate template = null;
		if(!manager.ContainsKey(sid))
		{
			Debug.Log("error ConditionTemplate sid = " + sid);
		}
		else
		{
			template = (ConditionTemplate)manager[sid];
		}
		return template;
	}
}
