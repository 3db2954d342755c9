using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 迷宫地图模板 (ww.maze.maze). maze lays out the tiles as "x,y,type" entries separated by ';'.
/// </summary>
[System.Serializable]
public class MazeTemplate : BaseTemplate
{
	public static Dictionary<int, BaseTemplate> manager = new Dictionary<int, BaseTemplate>();

	/// <summary>
	/// 地块布局
	/// </summary>
	public string maze;
	/// <summary>
	/// 难度
	/// </summary>
	public int difficult;
	/// <summary>
	/// 宝箱、事件、怪物数量
	/// </summary>
	public int box;
	public int mazeevent;
	public int monster;

	public override void postProcess()
	{
	}

	/// <summary>
	/// Logs and returns null on an unknown sid.
	/// </summary>
	public static MazeTemplate getTemplate(int sid)
	{
		MazeTemplate template = null;
		if(!manager.ContainsKey(sid))
		{
			Debug.Log("error MazeTemplate sid = " + sid);
		}
		else
		{
			template = (MazeTemplate)manager[sid];
		}
		return template;
	}
}
