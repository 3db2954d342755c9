using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 招募列表模板 (ww.prop.RecruitList): what a recruit kind can give, one row per RecruitListType.
/// recruitList holds flat "itemType,sid" pairs separated by ',' (item type 99 is a hero, as in
/// SanguoPlayer.getFlaseSanguoItem).
/// </summary>
[System.Serializable]
public class RecruitListTemplate : BaseTemplate
{
	public static Dictionary<int, BaseTemplate> manager = new Dictionary<int, BaseTemplate>();

	public string recruitList;

	public int[] recruitListSids;

	public override void postProcess()
	{
		if(string.IsNullOrEmpty(recruitList))
		{
			recruitListSids = new int[0];
			return;
		}
		string[] strs = recruitList.Split(new char[]{','});
		recruitListSids = new int[strs.Length];
		for(int i = 0; i < strs.Length; i++)
		{
			recruitListSids[i] = int.Parse(strs[i]);
		}
	}

	/// <summary>
	/// Logs and returns null on an unknown sid.
	/// </summary>
	public static RecruitListTemplate getTemplate(int sid)
	{
		RecruitListTemplate template = null;
		if(!manager.ContainsKey(sid))
		{
			Debug.Log("error RecruitListTemplate sid = " + sid);
		}
		else
		{
			template = (RecruitListTemplate)manager[sid];
		}
		return template;
	}
}
