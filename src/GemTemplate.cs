using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 宝石模板
/// </summary>
[System.Serializable]
public class GemTemplate : BaseEquipTemplate
{
    public static Dictionary<int,BaseTemplate> manager = new Dictionary<int, BaseTemplate>();
	
	/// <summary>
	/// 下一级宝石的sid
	/// </summary>
	public int 		nextSid;
	
	/// <summary>
	/// 合成下一级宝石需要当前宝石数量
	/// </summary>
	public int		fuseNum;
	
	/// <summary>
	/// 合成下一级需要的金钱
	/// </summary>
	public int		fuseMoney;
	
	public int        types;
	public int         values;

	public override void postProcess()
	{
	}
	
	/// <summary>
	/// 获取指定sid的宝石模板
	/// </summary>
	/// <returns>
	/// A <see cref="GemTemplate"/>
	/// </returns>
	/// <param name='sid'>
	/// Sid.
	/// </param>
	public static GemTemplate getTemplate(int sid)
	{
		GemTemplate template = null;
		if(!manager.ContainsKey(sid))
		{
			// Logs and returns null on an unknown sid; the cast throws if the sid is stored as
			// another type.
			Debug.Log("error gem sid = " + sid);
		}
		else
		{
			template = (GemTemplate)manager[sid];
		}
		return template;
	}
}
