/*
 * Keeps material templates by sid in a static table; getTemplate returns the entry cast to this
 * type, or logs the sid and returns null when absent.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 材料道具模板 (ww.prop.Stuff)
/// </summary>
[System.Serializable]
public class MaterialTemplate : BaseEquipTemplate
{
	public static Dictionary<int,BaseTemplate> manager = new Dictionary<int, BaseTemplate>();

	/// <summary>
	/// Nothing is parsed after loading, because this class declares no text fields of its own.
	/// </summary>
	public override void postProcess()
	{
	}

	public static MaterialTemplate getTemplate(int sid)
	{
		MaterialTemplate template = null;
		if(!manager.ContainsKey(sid))
		{
			Debug.Log("error Material sid = " + sid);
		}
		else
		{
			template = (MaterialTemplate)manager[sid];
		}
		return template;
	}
}
