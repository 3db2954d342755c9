/*
 * Describes a rank band and its gifts. postProcess splits gifts on ';' into entries and each entry
 * on ',' into three ints stored in giftsInts. getRankGiftTemplate scans the manager for the first
 * band that covers a given rank.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class ArenaRankTemplate : BaseTemplate
{
	public int minRank;

	public int maxRank;

	public string gifts;

	public int[][] giftsInts;

	public static Dictionary<int, BaseTemplate> manager = new Dictionary<int, BaseTemplate>();

	public override void postProcess()
	{
		string[] array = this.gifts.Split(new char[]
		{
			';'
		});
		this.giftsInts = new int[array.Length][];
		for (int i = 0; i < array.Length; i++)
		{
			string[] array2 = array[i].Split(new char[]
			{
				','
			});
			// Each entry needs at least three values, and only the first three are kept;
			// "1,2,3;4,5,6" gives two rows of three.
			this.giftsInts[i] = new int[3];
			this.giftsInts[i][0] = int.Parse(array2[0]);
			this.giftsInts[i][1] = int.Parse(array2[1]);
			this.giftsInts[i][2] = int.Parse(array2[2]);
		}
	}

	public static ArenaRankTemplate getArenaRankTemplate(int sid)
	{
		ArenaRankTemplate result = null;
		if (!ArenaRankTemplate.manager.ContainsKey(sid))
		{
			Debug.Log("error equip sid = " + sid);
		}
		else
		{
			result = (ArenaRankTemplate)ArenaRankTemplate.manager[sid];
		}
		return result;
	}

	public static ArenaRankTemplate getRankGiftTemplate(int rank)
	{
		foreach (KeyValuePair<int, BaseTemplate> current in ArenaRankTemplate.manager)
		{
			ArenaRankTemplate arenaRankTemplate = (ArenaRankTemplate)current.Value;
			// A band whose maxRank is -1 matches every rank. Bands are tested in the manager's
			// enumeration order and the first match wins.
			if (arenaRankTemplate.maxRank == -1 || (arenaRankTemplate.minRank <= rank && rank <= arenaRankTemplate.maxRank))
			{
				return arenaRankTemplate;
			}
		}
		return null;
	}
}
