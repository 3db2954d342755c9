using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 奖励模板 (ww.award.Prize). Amount fields of 0 give nothing. pets is a comma list of hero sids;
/// props holds "sid,num" entries separated by ';'. Empty cells give empty lists.
/// </summary>
[System.Serializable]
public class PrizeTemplate : BaseTemplate
{
	public static Dictionary<int, BaseTemplate> manager = new Dictionary<int, BaseTemplate>();

	/// <summary>
	/// 金币
	/// </summary>
	public int money;
	/// <summary>
	/// 经验
	/// </summary>
	public int exp;
	/// <summary>
	/// 钻石
	/// </summary>
	public int gold;
	public int force;
	/// <summary>
	/// 荣誉
	/// </summary>
	public int honor;
	/// <summary>
	/// 宝石碎片
	/// </summary>
	public int jewelryPieces;
	/// <summary>
	/// 友情点
	/// </summary>
	public int friendPoints;
	/// <summary>
	/// 公会贡献
	/// </summary>
	public int contribute;
	/// <summary>
	/// VIP经验
	/// </summary>
	public int vipExp;

	public string pets;
	public string props;

	public List<int> m_petSids = new List<int>();
	public List<KeyValuePair<int, int>> m_propSidList = new List<KeyValuePair<int, int>>();

	public override void postProcess()
	{
		m_petSids.Clear();
		if(!string.IsNullOrEmpty(pets))
		{
			string[] strs = pets.Split(new char[]{','});
			for(int i = 0; i < strs.Length; i++)
			{
				m_petSids.Add(int.Parse(strs[i]));
			}
		}

		m_propSidList.Clear();
		if(!string.IsNullOrEmpty(props))
		{
			string[] entries = props.Split(new char[]{';'});
			for(int i = 0; i < entries.Length; i++)
			{
				string[] pair = entries[i].Split(new char[]{','});
				m_propSidList.Add(new KeyValuePair<int, int>(int.Parse(pair[0]), int.Parse(pair[1])));
			}
		}
	}

	/// <summary>
	/// Logs and returns null on an unknown sid.
	/// </summary>
	public static PrizeTemplate getPrizeTemplate(int sid)
	{
		PrizeTemplate template = null;
		if(!manager.ContainsKey(sid))
		{
			Debug.Log("error PrizeTemplate sid = " + sid);
		}
		else
		{
			template = (PrizeTemplate)manager[sid];
		}
		return template;
	}

	public static PrizeTemplate getTemplate(int sid)
	{
		return getPrizeTemplate(sid);
	}
}
