using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 武将模板 (ww.prop.Hero). List cells are comma lists of ints; wakeConsumeSidNumbers has one
/// "stoneSid,stoneNum,money" row per awakening, rows separated by ';'. An empty cell gives an
/// empty array.
/// </summary>
[System.Serializable]
public class HeroTemplate : BaseTemplate
{
	public static Dictionary<int, BaseTemplate> manager = new Dictionary<int, BaseTemplate>();

	/// <summary>
	/// 头像图标
	/// </summary>
	public string headSprite;
	/// <summary>
	/// 战斗卡牌头像与模型名
	/// </summary>
	public string asset1;
	/// <summary>
	/// 界面展示用模型名
	/// </summary>
	public string uiAssetPath;

	public int quality;
	public int star;
	/// <summary>
	/// 职业 (RENRELIOHeroProfessionType)
	/// </summary>
	public int profession;
	/// <summary>
	/// 属性类型
	/// </summary>
	public int kindtype;
	/// <summary>
	/// 阵营
	/// </summary>
	public int camp;

	/// <summary>
	/// 攻击、防御、辅助评级
	/// </summary>
	public int atkAbility;
	public int defAbility;
	public int supAbility;

	public int aisid;

	/// <summary>
	/// 三个技能sid, -1 为无
	/// </summary>
	public int skillsid1 = -1;
	public int skillsid2 = -1;
	public int skillsid3 = -1;

	/// <summary>
	/// 全部技能sid
	/// </summary>
	public string skillSids;
	/// <summary>
	/// 每个技能升级花费表(PlayerTemplate sid), 与skillSids一一对应
	/// </summary>
	public string skillmoneySids;
	/// <summary>
	/// 每次觉醒消耗: 碎片sid,碎片数量,金钱
	/// </summary>
	public string wakeConsumeSidNumbers;
	/// <summary>
	/// 每次大觉醒获得的技能sid, -1 为无
	/// </summary>
	public string wakeSkills;

	/// <summary>
	/// 武将碎片sid、合成需要数量、重复获得时转换的碎片数量
	/// </summary>
	public int stoneSid;
	public int stoneNum;
	public int stoneConvertNum;

	public int[] skillSidsInt;
	public int[] skillmoneySidsInt;
	public int[][] wakeConsumeSidNumbersInt;
	public int[] wakeSkillsInts;

	public override void postProcess()
	{
		skillSidsInt = parseInts(skillSids);
		skillmoneySidsInt = parseInts(skillmoneySids);
		wakeSkillsInts = parseInts(wakeSkills);

		if(string.IsNullOrEmpty(wakeConsumeSidNumbers))
		{
			wakeConsumeSidNumbersInt = new int[0][];
		}
		else
		{
			string[] rows = wakeConsumeSidNumbers.Split(new char[]{';'});
			wakeConsumeSidNumbersInt = new int[rows.Length][];
			for(int i = 0; i < rows.Length; i++)
			{
				wakeConsumeSidNumbersInt[i] = parseInts(rows[i]);
			}
		}
	}

	static int[] parseInts(string str)
	{
		if(string.IsNullOrEmpty(str))
		{
			return new int[0];
		}
		string[] strs = str.Split(new char[]{','});
		int[] result = new int[strs.Length];
		for(int i = 0; i < strs.Length; i++)
		{
			result[i] = int.Parse(strs[i]);
		}
		return result;
	}

	/// <summary>
	/// Logs and returns null on an unknown sid.
	/// </summary>
	public static HeroTemplate getTemplate(int sid)
	{
		HeroTemplate template = null;
		if(!manager.ContainsKey(sid))
		{
			Debug.Log("error HeroTemplate sid = " + sid);
		}
		else
		{
			template = (HeroTemplate)manager[sid];
		}
		return template;
	}
}
