using System;
using System.Collections.Generic;

[System.Serializable]
public class CourseTemplate : BaseTemplate
{
	 /// <summary>
	 /// Only holds data; no lookup method exists, so callers read manager directly and cast.
	 /// </summary>
	 public static Dictionary<int, BaseTemplate> manager = new Dictionary<int, BaseTemplate>();
	
	/// <summary>
	/// 类型
	/// 0物攻 2物防 4血量 6闪避 8暴击ID
	/// 1魔攻 3魔防 5命中 7抗暴击 9素质点ID
	/// </summary>
	public int    		cource;
	
	
	/// <summary>
	/// 属性
	/// </summary>
	public int    		subType;
	
	
	/// <summary>
	/// 增值类型
	/// 1 普通基本值（+）
	/// 2 总值万分比（+n/10000）
	/// </summary>
	public int    	attType;  
	
	
	/// <summary>
	/// 增值
	/// </summary>
	public int    		value;
	
	public override void postProcess()
	{
	}

}
