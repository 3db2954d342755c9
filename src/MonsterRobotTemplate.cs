using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 怪物机器人模板 (ww.fight.MonsterRobot): a boss team of monsters. pets holds flat
/// "monsterSid,hp" pairs separated by ','.
/// </summary>
[System.Serializable]
public class MonsterRobotTemplate : BaseTemplate
{
	public static Dictionary<int, BaseTemplate> manager = new Dictionary<int, BaseTemplate>();

	/// <summary>
	/// 展示用的怪物模板sid
	/// </summary>
	public int head;
	public int level;
	public string pets;

	public int[] petsInts;

	public override void postProcess()
	{
		if(string.IsNullOrEmpty(pets))
		{
			petsInts = new int[0];
			return;
		}
		string[] strs = pets.Split(new char[]{','});
		petsInts = new int[strs.Length];
		for(int i = 0; i < strs.Length; i++)
		{
			petsInts[i] = int.Parse(strs[i]);
		}
	}

	/// <summary>
	/// Full blood of the team: the sum of the hp of every pair in pets.
	/// </summary>
	public int getTotalBlood()
	{
		int total = 0;
		for(int i = 1; i < petsInts.Length; i += 2)
		{
			total += petsInts[i];
		}
		return total;
	}

	/// <summary>
	/// Logs and returns null on an unknown sid.
	/// </summary>
	public static MonsterRobotTemplate getTemplate(int sid)
	{
		MonsterRobotTemplate template = null;
		if(!manager.ContainsKey(sid))
		{
			Debug.Log("error MonsterRobotTemplate sid = " + sid);
		}
		else
		{
			template = (MonsterRobotTemplate)manager[sid];
		}
		return template;
	}
}
