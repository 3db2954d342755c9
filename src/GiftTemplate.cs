using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 礼包模板
/// </summary>
[System.Serializable]
public class GiftTemplate : BaseEquipTemplate
{
    public static Dictionary<int,BaseTemplate> manager = new Dictionary<int, BaseTemplate>();
    
	/// <summary>
    /// 等级
    /// </summary>
    public int		level;
	
	/// <summary>
    /// 获取的金钱
    /// </summary>
    public int       prize;
		

	/// <summary>
	/// 后期处理
	/// </summary>
	public override void postProcess()
	{
	}
	
	/// <summary>
	/// 获取指定sid的礼包模板
	/// </summary>
	/// <returns>
	/// A <see cref="GiftTemplate"/>
	/// </returns>
	/// <param name='sid'>
	/// Sid.
	/// </param>
	public static GiftTemplate getTemplate(int sid)
	{
		GiftTemplate template = null;
		// Logs and returns null on an unknown sid.
		if(!manager.ContainsKey(sid))
		{
			Debug.Log("error gift sid = " + sid);
		}
		else
		{
			template = (GiftTemplate)manager[sid];
		}
		return template;
	}
}
