/*
 * Guild card rows: postProcess parses needExp into a list of ints and cardBuff into pairs, and the
 * statics fetch one row by sid or copy out all rows.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// cardBuff值
/// </summary>
[System.Serializable]
public class cardBuffValue
{
	/// <summary>
	/// One pair taken from cardBuff, first number in value1 and second in value2.
	/// </summary>
	public int value1;
	public int value2;
}

[System.Serializable]
public class GuildCardTemplate : BaseTemplate
{
	public static Dictionary<int, BaseTemplate> manager = new Dictionary<int, BaseTemplate>();
	public string sprite;
	public int openLevel;
	public string	needExp;
	public string	cardBuff;
	/// <summary>
	/// 该龙符升级需要的经验
	/// </summary>
	public List<int> needExpList = new List<int>();
	public List<cardBuffValue> cardBuffList = new List<cardBuffValue>();
	public override void postProcess()
	{
		// Empty pieces are skipped, so "100,,250" gives [100,250]. Entries are appended, so a
		// second postProcess call repeats them.
		if(!needExp.Equals(string.Empty))
		{
			string[] expstr = needExp.Split(',');
			for(int i = 0;i<expstr.Length;i++)
			{
				if(!expstr[i].Equals(string.Empty))
				{
					needExpList.Add(int.Parse(expstr[i]));		
				}
			}
		}
		if(!cardBuff.Equals(string.Empty))
		{
			// For example, "1,20;2,35" gives two entries, (1,20) and (2,35). A group that does not
			// hold exactly two numbers is skipped without any message.
			string[] cards = cardBuff.Split(';');
			for(int i = 0;i<cards.Length;i++)
			{
				if(!cards[i].Equals(string.Empty))
				{
					string[] card = cards[i].Split(',');
					if(card.Length == 2)
					{
						cardBuffValue tempcard = new cardBuffValue();
						tempcard.value1 = int.Parse(card[0]);
						tempcard.value2 = int.Parse(card[1]);
						cardBuffList.Add(tempcard);
					}
				}
			}
		}
	}
	
	public static GuildCardTemplate getGuildCardBySid(int sid)
	{
		GuildCardTemplate template = null;
		if(!manager.ContainsKey(sid))
		{
			Debug.Log("error gem sid = " + sid);
		}
		else
		{
			template = (GuildCardTemplate)manager[sid];
		}
		return template;
	}
	
	/// <summary>
	/// Returns a new list, in Dictionary enumeration order. The loop variable's cast throws if
	/// manager holds any other template type.
	/// </summary>
	public static List<GuildCardTemplate> getGuildCards()
	{
		List<GuildCardTemplate> list = new List<GuildCardTemplate>();
		foreach(GuildCardTemplate gctemp in manager.Values)
		{
			list.Add(gctemp);
		}	
		return list;
	}
}
