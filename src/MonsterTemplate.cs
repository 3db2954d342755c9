using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 怪物模板 (ww.prop.Monster). skills is a comma list of skill sids; an empty cell gives no
/// skills.
/// </summary>
[System.Serializable]
public class MonsterTemplate : BaseTemplate
{
	public static Dictionary<int, BaseTemplate> manager = new Dictionary<int, BaseTemplate>();

	/// <summary>
	/// 头像图标
	/// </summary>
	public string sprite;
	/// <summary>
	/// 模型名
	/// </summary>
	public string asset1;
	/// <summary>
	/// 大招镜头动画名, 也作帽子sid
	/// </summary>
	public string bigskillcamera;

	public int level;
	public int quality;
	public int hp;
	public int kindtype;
	/// <summary>
	/// 怪物类型, 300 为boss
	/// </summary>
	public int monstertype;
	/// <summary>
	/// 阵营, 1 为左方
	/// </summary>
	public int side;
	public int aisid;
	public float movespeed = 1f;
	/// <summary>
	/// 模型缩放
	/// </summary>
	public float scale = 1f;

	public string skills;
	public int[] skillsids;

	public override void postProcess()
	{
		if(string.IsNullOrEmpty(skills))
		{
			skillsids = new int[0];
			return;
		}
		string[] strs = skills.Split(new char[]{','});
		skillsids = new int[strs.Length];
		for(int i = 0; i < strs.Length; i++)
		{
			skillsids[i] = int.Parse(strs[i]);
		}
	}

	/// <summary>
	/// Logs and returns null on an unknown sid.
	/// </summary>
	public static MonsterTemplate getTemplate(int sid)
	{
		MonsterTemplate template = null;
		if(!manager.ContainsKey(sid))
		{
			Debug.Log("error MonsterTemplate sid = " + sid);
		}
		else
		{
			template = (MonsterTemplate)manager[sid];
		}
		return template;
	}
}
