using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 公会技能模板 (ww.skill.GuildSkill). exps and values are comma lists with one entry per skill
/// level (level n reads index n - 1).
/// </summary>
[System.Serializable]
public class GuildSkillTemplate : BaseTemplate
{
	public static Dictionary<int, BaseTemplate> manager = new Dictionary<int, BaseTemplate>();

	/// <summary>
	/// 效果类型, 1 为数值, 其它为百分比
	/// </summary>
	public int effectType;
	/// <summary>
	/// 最高等级
	/// </summary>
	public int maxLevel;
	/// <summary>
	/// 需要的公会等级
	/// </summary>
	public int openLevel;
	/// <summary>
	/// 每级升级经验
	/// </summary>
	public string exps;
	/// <summary>
	/// 每级效果值
	/// </summary>
	public string values;

	public int[] expsInt;
	public int[] valuesInt;

	public override void postProcess()
	{
		expsInt = parseInts(exps);
		valuesInt = parseInts(values);
	}

	static int[] parseInts(string str)
	{
		if(string.IsNullOrEmpty(str))
		{
			return new int[0];
		}
		string[] strs = str.Split(new char[]{','});
		int[] result = new int[strs.Length];
		for(int i = 0; i < strs.Length; i++)
		{
			result[i] = int.Parse(strs[i]);
		}
		return result;
	}

	/// <summary>
	/// Logs and returns null on an unknown sid.
	/// </summary>
	public static GuildSkillTemplate getTemplate(int sid)
	{
		GuildSkillTemplate template = null;
		if(!manager.ContainsKey(sid))
		{
			Debug.Log("error GuildSkillTemplate sid = " + sid);
		}
		else
		{
			template = (GuildSkillTemplate)manager[sid];
		}
		return template;
	}
}
