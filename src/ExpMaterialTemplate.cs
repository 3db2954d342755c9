using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 经验道具模板
/// </summary>
[System.Serializable]
public class ExpMaterialTemplate : BaseEquipTemplate
{
    public static Dictionary<int,BaseTemplate> manager = new Dictionary<int, BaseTemplate>();
	
	/// <summary>
	/// 本道具可增加英雄经验的值
	/// </summary>
	public int 		value;
	
	/// <summary>
	/// 后期处理
	/// </summary>
	public override void postProcess()
	{
	}
	
	/// <summary>
	/// 获取指定sid的经验道具模板
	/// </summary>
	/// <returns>
	/// A <see cref="ExpMaterialTemplate"/>
	/// </returns>
	/// <param name='sid'>
	/// Sid.
	/// </param>
	public static ExpMaterialTemplate getTemplate(int sid)
	{
		ExpMaterialTemplate template = null;
		// Logs and returns null on an unknown sid.
		if(!manager.ContainsKey(sid))
		{
			Debug.Log("error ExpMaterial sid = " + sid);
		}
		else
		{
			template = (ExpMaterialTemplate)manager[sid];
		}
		return template;
	}
}
