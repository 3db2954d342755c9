using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 可使用道具模板. The code reads only the base fields (sid, name, desc, type).
/// </summary>
[System.Serializable]
public class UsableItemTemplate : BaseTemplate
{
	public static Dictionary<int, BaseTemplate> manager = new Dictionary<int, BaseTemplate>();

	public override void postProcess()
	{
	}

	/// <summary>
	/// Logs and returns null on an unknown sid.
	/// </summary>
	public static UsableItemTemplate getTemplate(int sid)
	{
		UsableItemTemplate template = null;
		if(!manager.ContainsKey(sid))
		{
			Debug.Log("error UsableItemTemplate sid = " + sid);
		}
		else
		{
			template = (UsableItemTemplate)manager[sid];
		}
		return template;
	}
}
