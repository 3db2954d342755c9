using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 迷宫难度模板 (ww.maze.mazeMonster), one row per difficulty. mazemonster and boss are comma
/// lists of stage sids to pick monsters from; rewardItem is a comma list of item sids shown as
/// rewards (empty for none).
/// </summary>
[System.Serializable]
public class MazeMonsterTemplate : BaseTemplate
{
	public static Dictionary<int, BaseTemplate> manager = new Dictionary<int, BaseTemplate>();

	/// <summary>
	/// 小怪关卡sid
	/// </summary>
	public string mazemonster;
	/// <summary>
	/// boss关卡sid
	/// </summary>
	public string boss;
	/// <summary>
	/// 开放等级
	/// </summary>
	public int openLv;

	public string rewardItem;

	public List<int> rewardItemList = new List<int>();

	public override void postProcess()
	{
		rewardItemList.Clear();
		if(string.IsNullOrEmpty(rewardItem))
		{
			return;
		}
		string[] strs = rewardItem.Split(new char[]{','});
		for(int i = 0; i < strs.Length; i++)
		{
			rewardItemList.Add(int.Parse(strs[i]));
		}
	}

	/// <summary>
	/// Logs and returns null on an unknown sid.
	/// </summary>
	public static MazeMonsterTemplate getTemplate(int sid)
	{
		MazeMonsterTemplate template = null;
		if(!manager.ContainsKey(sid))
		{
			Debug.Log("error MazeMonsterTemplate sid = " + sid);
		}
		else
		{
			template = (MazeMonsterTemplate)manager[sid];
		}
		return template;
	}
}
