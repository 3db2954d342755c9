using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 新功能开放模板 (ww.world.NewFunOpenTemplate), one row per function button. type 1 is an
/// activity icon that moves into the button bar; type 2 shows the opening picture and closes.
/// name and errorDes are localisation ids; spriteName may be empty.
/// </summary>
[System.Serializable]
public class NewFunOpenTemplate : BaseTemplate
{
	public static Dictionary<int, BaseTemplate> manager = new Dictionary<int, BaseTemplate>();

	/// <summary>
	/// 图标
	/// </summary>
	public string spriteName = string.Empty;
	/// <summary>
	/// 未开放时的提示
	/// </summary>
	public string errorDes;

	public override void postProcess()
	{
	}

	/// <summary>
	/// Logs and returns null on an unknown sid.
	/// </summary>
	public static NewFunOpenTemplate getNewFunTemplateBySid(int sid)
	{
		NewFunOpenTemplate template = null;
		if(!manager.ContainsKey(sid))
		{
			Debug.Log("error NewFunOpenTemplate sid = " + sid);
		}
		else
		{
			template = (NewFunOpenTemplate)manager[sid];
		}
		return template;
	}

	public static NewFunOpenTemplate getTemplate(int sid)
	{
		return getNewFunTemplateBySid(sid);
	}
}
