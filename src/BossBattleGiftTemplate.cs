/*
 * Reward rows for the boss battle: postProcess turns the gifts text into number triples, and the
 * static lookups fetch a row by sid, or by rank range, from manager.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class BossBattleGiftTemplate : BaseTemplate
{
	public static Dictionary<int,BaseTemplate> manager=new Dictionary<int, BaseTemplate>();
	public int minRank;
	public int maxRank;
	public string gifts;
	public int[][] giftsInts;
	public override void postProcess()
	{
		// For example, "1,100,5;2,50,1" gives {{1,100,5},{2,50,1}}. Each group needs at least
		// three numbers or the index throws, and any number past the third is dropped.
		string[] strs=gifts.Split(';');
		giftsInts=new int[strs.Length][];
		for(int i=0;i<strs.Length;i++)
		{
			string[] strss=strs[i].Split(',');
			giftsInts[i]=new int[3];
			giftsInts[i][0]=int.Parse(strss[0]);
			giftsInts[i][1]=int.Parse(strss[1]);
			giftsInts[i][2]=int.Parse(strss[2]);
		}
	}
	
	public static BossBattleGiftTemplate getBossBattleGiftTemplateByID(int sid)
	{
		BossBattleGiftTemplate template = null;
		if(!manager.ContainsKey(sid))
		{
			Debug.Log("error BossBattleGiftTemplate sid = " + sid);
		}
		else
		{
			template = (BossBattleGiftTemplate)manager[sid];
		}
		return template;
	}
	
	/// <summary>
	/// Rows are checked in Dictionary enumeration order. A row whose maxRank is -1 is returned for
	/// any rank as soon as it is reached, so the rows before it decide which ranges can still win.
	/// The bounds are inclusive, and the method returns null when nothing matches.
	/// </summary>
	public static BossBattleGiftTemplate getBossBattleGiftTemplateByRank(int rank)
	{
		foreach(KeyValuePair<int,BaseTemplate> item in manager)
		{
			BossBattleGiftTemplate temp=(BossBattleGiftTemplate)item.Value;
			if(temp.maxRank==-1)
				return temp;
			if(rank>=temp.minRank && rank<=temp.maxRank)
				return temp;
		}
		return null;
	}
}
