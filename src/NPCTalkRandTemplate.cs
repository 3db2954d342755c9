using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// NPC随机对话模板 (ww.task.NPCTalkRand). talks is a comma list of localisation ids, one of which
/// the NPC says at random.
/// </summary>
[System.Serializable]
public class NPCTalkRandTemplate : BaseTemplate
{
	public static Dictionary<int, BaseTemplate> manager = new Dictionary<int, BaseTemplate>();

	public int npcsid;
	public string talks;

	public string[] talksStrings;

	public override void postProcess()
	{
		talksStrings = talks.Split(new char[]{','});
	}

	/// <summary>
	/// Logs and returns null on an unknown sid.
	/// </summary>
	public static NPCTalkRandTemplate getTemplate(int sid)
	{
		NPCTalkRandTemplate template = null;
		if(!manager.ContainsKey(sid))
		{
			Debug.Log("error NPCTalkRandTemplate sid = " + sid);
		}
		else
		{
			template = (NPCTalkRandTemplate)manager[sid];
		}
		return template;
	}
}
