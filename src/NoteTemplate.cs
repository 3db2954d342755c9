using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 加载提示模板 (ww.note.note): tips for the loading screen. The code reads only the base fields
/// (sid, name, desc, type).
/// </summary>
[System.Serializable]
public class NoteTemplate : BaseTemplate
{
	public static Dictionary<int, BaseTemplate> manager = new Dictionary<int, BaseTemplate>();

	public override void postProcess()
	{
	}

	/// <summary>
	/// Logs and returns null on an unknown sid.
	/// </summary>
	public static NoteTemplate getTemplate(int sid)
	{
		NoteTemplate template = null;
		if(!manager.ContainsKey(sid))
		{
			Debug.Log("error NoteTemplate sid = " + sid);
		}
		else
		{
			template = (NoteTemplate)manager[sid];
		}
		return template;
	}
}
