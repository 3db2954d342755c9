using System;
using System.Collections.Generic;

[System.Serializable]
public class BuffTemplate : BaseTemplate
{
    public static Dictionary<int,BaseTemplate> manager=new Dictionary<int, BaseTemplate>();
	
	/// <summary>
	/// 效果类型 ：  0 持续 ； 1 瞬间 ; 2 触发
	/// </summary>
	public int     effectType;
	
	/// <summary>
	/// 属性类型
	/// </summary>
	public int     propertytype;
	
	/// <summary>
	/// 加成类型
	/// 1  倍数
	/// 2  差
	/// </summary>
	public int     valuetype;
	
	/// <summary>
	/// 加成系数
	/// </summary>
	public float    value;
	public float 	coefcoefvalue;
	public float 	coefvalue;
	
	/// <summary>
	/// 持续时间
	/// </summary>
	public float    duration;
	
	/// <summary>
	/// interval不为-1的时候就是有间隔的，interval的时间间隔执行buff效果
	/// 降血buff的间隔.请注意，如果是降血buff的话，时间应该是duration/interval.
	/// </summary>
	public float    interval = -1;
	
	/// 抗性类型 ：0 物理；1 魔法 
	public int    	resist = -1;
	
	/// <summary>
	/// 添加buff的效果
	/// </summary>
	public string addeffect;
	
	/// <summary>
	/// 触发的效果
	/// </summary>
	public string triggereffect;
	public override void postProcess()
	{
	}


}
