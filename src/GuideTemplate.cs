/*
 * Guide flow rows: postProcess resets isFinish and parses four comma lists (condition values,
 * operation sids, complete values, start point) into int arrays. getTemplate then fetches a row by
 * sid, logging and returning null when the sid is missing.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class GuideTemplate : BaseTemplate
{
	public static Dictionary<int,BaseTemplate> manager=new Dictionary<int, BaseTemplate>();	
	/// <summary>
	/// 触发条件的值
	/// </summary>
	public string conditionValues;
	public string operationSids;
	public int[] conditionValuesInts;
	public int[] operationSidsInts;
	public int gotoSceneSid;
	public string startPoint;
	public int[] startPointInts;
	/// <summary>
	/// 完成条件的值，有可能是多个，"-1"就表示不需要任何值
	/// </summary>
	public string completeValues="-1";
	public int[] completeValuesInts;
	/// <summary>
	/// 完成条件定位点
	/// </summary>
	public int completePoint;
	/// <summary>
	/// 下一个指导Sid
	/// </summary>
	public int next;
	/// <summary>
	/// 该指导流程是否完成，判断完成后会更新PlayInfo
	/// </summary>
	public bool isFinish;
	/// <summary>
	/// 指导流程类型
	/// </summary>
	public int kind;
	/// <summary>
	/// 指导流程是否可反复执行
	/// </summary>
	public int isRepetition=1;
	
	public override void postProcess()
	{
		// Running postProcess again on a row clears any finished mark it had.
		isFinish = false;
		
		// Each of the four lists must hold at least one number. An empty text splits into one
		// empty piece, which int.Parse rejects. For example, "3,5" gives [3,5].
		string[] strConditionValues = conditionValues.Split(',');
        conditionValuesInts = new int[strConditionValues.Length];
		for(int i=0;i<strConditionValues.Length;i++)
		{
			conditionValuesInts[i] = int.Parse(strConditionValues[i]);
		}
		
		string[] strOperationSids = operationSids.Split(',');
        operationSidsInts = new int[strOperationSids.Length];
		for(int i=0;i<strOperationSids.Length;i++)
		{
			operationSidsInts[i] = int.Parse(strOperationSids[i]);
		}

		string[] strCompleteValues = completeValues.Split(',');
        completeValuesInts = new int[strCompleteValues.Length];
		for(int i=0;i<strCompleteValues.Length;i++)
		{
			completeValuesInts[i] = int.Parse(strCompleteValues[i]);
		}
		
		string[] strStartPoint = startPoint.Split(',');
        startPointInts=new int[strStartPoint.Length];
		for(int i=0; i<strStartPoint.Length; i++)
		{
			startPointInts[i] = int.Parse(strStartPoint[i]);
		}
	}
	
	public static GuideTemplate getTemplate(int sid)
	{
		GuideTemplate template = null;
		if(!manager.ContainsKey(sid))
		{
			Debug.Log("error guide sid = " + sid);
		}
		else
		{
			template = (GuideTemplate)manager[sid];
		}
		return template;
	}
}
