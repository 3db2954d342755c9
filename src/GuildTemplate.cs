using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 公会模板 (ww.guild.GuildTemplate). The code reads only the base fields (sid, name, desc, type).
/// </summary>
[System.Serializable]
public class GuildTemplate : BaseTemplate
{
	public static Dictionary<int, BaseTemplate> manager = new Dictionary<int, BaseTemplate>();

	public override void postProcess()
	{
	}

	/// <summary>
	/// Logs and returns null on an unknown sid.
	/// </summary>
	public static GuildTemplate getTemplate(int sid)
	{
		GuildTemplate template = null;
		if(!manager.ContainsKey(sid))
		{
			Debug.Log("error GuildTemplate sid = " + sid);
		}
		else
		{
			template = (GuildTemplate)manager[sid];
		}
		return template;
	}
}
