using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 剧情模板
/// </summary>
[System.Serializable]
public class CutSceneTemplate : BaseTemplate
{
    public static Dictionary<int, BaseTemplate> manager = new Dictionary<int, BaseTemplate>();
	
	/// <summary>
	/// 剧情触发方式
	/// 1 jihad
	/// </summary>
	public int     trigger;
	public float     triggerParam;
	
	/// <summary>
	/// 剧情所包含的小的剧情
	/// </summary>
	public string  sids;
	public string  positions;
	public string  series;
	public float   camerapose;
	
	public override void postProcess()
	{
	}
	
	/// <summary>
	/// 获取指定sid的剧情模板
	/// </summary>
	/// <returns>
	/// A <see cref="CutSceneTemplate"/>
	/// </returns>
	/// <param name='sid'>
	/// Sid.
	/// </param>
	public static CutSceneTemplate getTemplate(int sid)
	{
		CutSceneTemplate template = null;
		// Lookup by sid logs and returns null on a miss instead of throwing, so every caller has
		// to handle null. The same pattern is repeated in every getTemplate-style method here.
		if(!manager.ContainsKey(sid))
		{
			Debug.Log("error cut scene sid = " + sid);
		}
		else
		{
			template = (CutSceneTemplate)manager[sid];
		}
		return template;
	}
}

/// <summary>
/// 剧情的小的剧情的类型
/// </summary>
public class CutSceneActionType
{
	/// <summary>
	/// 说话 人
	/// </summary>
	public static int CSAT_说话_人       = 41;
	
	/// <summary>
	/// 说话 我方	
	/// </summary>
	public static int CSAT_说话_我方     = 42;
	
	/// <summary>
	/// 说话 敌方
	/// </summary>
	public static int CSAT_说话_敌方     = 43;
	
	/// <summary>
	/// 说话 环境
	/// </summary>
	public static int CSAT_说话_环境     = 44;
	
	/// <summary>
	/// 说话 特写
	/// </summary>
	public static int CSAT_说话_特写     = 45;
	
	/// <summary>
	/// 摄像机 跟随
	/// </summary>
	public static int CSAT_摄像机_跟随   = 31;
	
	/// <summary>
	/// 摄像机 取消跟随
	/// </summary>
	public static int CSAT_摄像机_取消跟随  = 32;
	
	/// <summary>
	/// 移动
	/// </summary>
	public static int CSAT_移动       = 21;
	
	/// <summary>
	/// 移动 镜头跟随
	/// </summary>
	public static int CSAT_移动_镜头跟随=22;
	/// <summary>
	/// Action codes are grouped by tens: 1x effects, 2x movement, 3x camera, 4x speech, 5x NPC, 6x
	/// skill.
	/// </summary>
	public static int CSAT_移动_空中落下= 23;
	
	/// <summary>
	/// 特效 动作
	/// </summary>
	public static int CSAT_特效动作      = 11;
	
	/// <summary>
	/// 特效 生成
	/// </summary>
	public static int CSAT_生成特效      = 12;
	
	/// <summary>
	/// 特效 销毁
	/// </summary>
	public static int CSAT_销毁特效      = 13;

	public static int CSAT_生成NPC = 51;
	public static int CSAT_销毁NPC = 52;
	
	public static int CSAT_释放技能  = 61;
	
}
/// <summary>
/// 剧情小动作的模板
/// </summary>
[System.Serializable]
public class CutSceneActionTemplate : BaseTemplate
{
    public static Dictionary<int, BaseTemplate> manager = new Dictionary<int, BaseTemplate>();
    public string param1;
	public string param2;
	public string param3;
	public string param4;
	public string param5;

	public override void postProcess()
	{
	}
}
