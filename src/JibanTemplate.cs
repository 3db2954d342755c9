using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 羁绊模板 (ww.jiban.jiban): a bond between heroes. sids is a comma list of the bond's hero sids;
/// jibanAttrs has one entry per hero of sids, in the same order and separated by ';', each a flat
/// "propertyType,value" list separated by ','.
/// </summary>
[System.Serializable]
public class JibanTemplate : BaseTemplate
{
	public static Dictionary<int, BaseTemplate> manager = new Dictionary<int, BaseTemplate>();

	public string sids;
	public string jibanAttrs;

	public List<int> sidlist = new List<int>();
	public int[][] jibanAttrsInts;

	public override void postProcess()
	{
		sidlist.Clear();
		string[] strs = sids.Split(new char[]{','});
		for(int i = 0; i < strs.Length; i++)
		{
			sidlist.Add(int.Parse(strs[i]));
		}

		string[] rows = jibanAttrs.Split(new char[]{';'});
		jibanAttrsInts = new int[rows.Length][];
		for(int i = 0; i < rows.Length; i++)
		{
			if(rows[i].Equals(string.Empty))
			{
				jibanAttrsInts[i] = new int[0];
				continue;
			}
			string[] cells = rows[i].Split(new char[]{','});
			jibanAttrsInts[i] = new int[cells.Length];
			for(int j = 0; j < cells.Length; j++)
			{
				jibanAttrsInts[i][j] = int.Parse(cells[j]);
			}
		}
	}

	/// <summary>
	/// Logs and returns null on an unknown sid.
	/// </summary>
	public static JibanTemplate getTemplate(int sid)
	{
		JibanTemplate template = null;
		if(!manager.ContainsKey(sid))
		{
			Debug.Log("error JibanTemplate sid = " + sid);
		}
		else
		{
			template = (JibanTemplate)manager[sid];
		}
		return template;
	}

	/// <summary>
	/// Every bond the hero belongs to, in table order. okList holds all heroes the bond needs; the
	/// type is JST_OK only for a bond of this hero alone, JST_PARTIAL otherwise.
	/// </summary>
	public static List<KeyValuePair<int, JibanSatisfyResult>> getHeroAllJiban(int heroSid)
	{
		List<KeyValuePair<int, JibanSatisfyResult>> result = new List<KeyValuePair<int, JibanSatisfyResult>>();
		foreach(KeyValuePair<int, BaseTemplate> pair in manager)
		{
			JibanTemplate jt = (JibanTemplate)pair.Value;
			if(!jt.sidlist.Contains(heroSid))
			{
				continue;
			}
			JibanSatisfyResult jsr = new JibanSatisfyResult();
			jsr.okList = new List<int>(jt.sidlist);
			jsr.type = jt.sidlist.Count == 1 ? JibanSatisfyType.JST_OK : JibanSatisfyType.JST_PARTIAL;
			result.Add(new KeyValuePair<int, JibanSatisfyResult>(jt.sid, jsr));
		}
		return result;
	}

	/// <summary>
	/// The bonds that a team of these hero sids touches, by bond sid: JST_OK when the team holds
	/// every hero of the bond, JST_PARTIAL when it holds some. okList holds the bond's heroes that
	/// are in the team. Bonds with none of the heroes are left out.
	/// </summary>
	public static Dictionary<int, JibanSatisfyResult> getDictSatisfyForList(List<int> heroSidList)
	{
		Dictionary<int, JibanSatisfyResult> result = new Dictionary<int, JibanSatisfyResult>();
		foreach(KeyValuePair<int, BaseTemplate> pair in manager)
		{
			JibanTemplate jt = (JibanTemplate)pair.Value;
			List<int> okList = new List<int>();
			for(int i = 0; i < jt.sidlist.Count; i++)
			{
				if(heroSidList.Contains(jt.sidlist[i]))
				{
					okList.Add(jt.sidlist[i]);
				}
			}
			if(okList.Count == 0)
			{
				continue;
			}
			JibanSatisfyResult jsr = new JibanSatisfyResult();
			jsr.okList = okList;
			jsr.type = okList.Count == jt.sidlist.Count ? JibanSatisfyType.JST_OK : JibanSatisfyType.JST_PARTIAL;
			result.Add(jt.sid, jsr);
		}
		return result;
	}
}
