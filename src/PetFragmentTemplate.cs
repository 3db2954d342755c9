/*
 * Hero fragment rows are kept by sid in a static table, and getTemplate looks one up, returning
 * null and logging when the sid is absent.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 武将碎片模板 (ww.prop.PetFragment)
/// </summary>
[System.Serializable]
public class PetFragmentTemplate : BaseEquipTemplate
{
	public static Dictionary<int, BaseTemplate> manager = new Dictionary<int, BaseTemplate>();

	/// <summary>
	/// 合成武将需要的碎片数量
	/// </summary>
	public int fuseNum;

	/// <summary>
	/// 合成出的武将模板sid
	/// </summary>
	public int fusePetSid;

	public override void postProcess()
	{
	}

	public static PetFragmentTemplate getTemplate(int sid)
	{
		PetFragmentTemplate template = null;
		// A missing sid is logged rather than thrown, so callers must handle the null result.
		if(!manager.ContainsKey(sid))
		{
			Debug.Log("error PetFragment sid = " + sid);
		}
		else
		{
			template = (PetFragmentTemplate)manager[sid];
		}
		return template;
	}
}
