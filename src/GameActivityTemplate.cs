/*
 * Activity entries: postProcess turns the comma list in timeconditions into timeconditionsInt, and
 * getTemplate fetches a row by sid, logging and returning null when the sid is missing.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class GameActivityTemplate : BaseTemplate
{
	public static Dictionary<int,BaseTemplate> manager=new Dictionary<int, BaseTemplate>();
	public string        sprite;
	
	public int			 openFunSid;
	
	public string timeconditions;
	/// <summary>
	/// 限制条件提示
	/// </summary>
	public int 			conditionDesc;
	/// <summary>
	/// 周几限制描述
	/// </summary>
	public int 			timeconditionDesc;
	/// <summary>
	/// 无用
	/// </summary>
	public int 			nameSpriteW;
	public int 			nameSpriteH;
	public int 			size;
	
	public int[]   timeconditionsInt;
	
	/// <summary>
	/// Both flags start true for every row, and postProcess leaves them unchanged.
	/// </summary>
	public bool isOpen = true;
	
	public bool isEnter = true;
	
	public override void postProcess()
	{
		// An empty timeconditions splits into one empty piece, which int.Parse rejects, so the
		// column needs at least one number. For example, "1,3,5" gives [1,3,5].
		string[] strTimeconditions=timeconditions.Split(',');
		timeconditionsInt = new int[strTimeconditions.Length];
		for(int i=0;i<strTimeconditions.Length;i++)
		{
			timeconditionsInt[i] = int.Parse(strTimeconditions[i]);
		}
	}
	
	public static GameActivityTemplate getTemplate(int sid)
	{
		GameActivityTemplate template = null;
		if(!manager.ContainsKey(sid))
		{
			Debug.Log("error GameActivityTemplate sid = " + sid);
		}
		else
		{
			template = (GameActivityTemplate)manager[sid];
		}
		return template;
	}
}
