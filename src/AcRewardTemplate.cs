/*
 * Parses an activity reward row after loading. AcValue and award are parallel comma lists merged
 * into AcValueAndAward, and the last AcValue becomes maxValue. des is parsed into desList,
 * skipping empty pieces. getAcRewardTemplate looks the sid up in the static manager and logs it
 * and returns null when it is missing.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class AcRewardTemplate : BaseTemplate
{
	public string AcValue;

	public string award;

	public string des;

	public int maxValue;

	public List<int> desList = new List<int>();

	public Dictionary<int, int> AcValueAndAward = new Dictionary<int, int>();

	public static Dictionary<int, BaseTemplate> manager = new Dictionary<int, BaseTemplate>();

	public override void postProcess()
	{
		if (!this.AcValue.Equals(",") && !this.award.Equals(","))
		{
			string[] array = this.AcValue.Split(new char[]
			{
				','
			});
			this.maxValue = int.Parse(array[array.Length - 1]);
			string[] array2 = this.award.Split(new char[]
			{
				','
			});
			// Pairs are added only when both lists have the same count; otherwise the map stays
			// empty even though maxValue was set.
			if (array.Length == array2.Length)
			{
				for (int i = 0; i < array.Length; i++)
				{
					// Dictionary.Add throws on a repeated AcValue, so each threshold must be
					// unique.
					this.AcValueAndAward.Add(int.Parse(array[i]), int.Parse(array2[i]));
				}
			}
		}
		if (!this.des.Equals(string.Empty))
		{
			string[] array3 = this.des.Split(new char[]
			{
				','
			});
			for (int i = 0; i < array3.Length; i++)
			{
				// Skipping empty pieces makes "3,5," give [3, 5].
				if (!array3[i].Equals(string.Empty))
				{
					this.desList.Add(int.Parse(array3[i]));
				}
			}
		}
	}

	public static AcRewardTemplate getAcRewardTemplate(int sid)
	{
		AcRewardTemplate result = null;
		if (!AcRewardTemplate.manager.ContainsKey(sid))
		{
			Debug.Log("AcRewardTemplate sid = " + sid);
		}
		else
		{
			result = (AcRewardTemplate)AcRewardTemplate.manager[sid];
		}
		return result;
	}
}
