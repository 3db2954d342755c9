/*
 * Base for game data records: identity fields, JSON fragments built by string concatenation, and
 * parsers for delimited config strings. The JSON overloads nest through each other, so vectors and
 * colors become objects of floats rounded to four decimals. Every parser returns null for null,
 * empty or "0" input and ignores one trailing delimiter. Clone copies shallowly, while DeepClone
 * is virtual so subclasses can replace it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class GameBaseModel:ICloneable
{
	public long id;
	public long sid;
	public int myUID;
	
	public string uid = string.Empty;
	public string name = string.Empty;

	public string FormatJson(string key,string val)
	{
		return "\""+key+"\":\""+val+"\"";
	}
	/// <summary>
	/// Widens the float to double and rounds to four decimals, so 1.23456f is written as 1.2346.
	/// </summary>
	public string FormatJson(string key,float val)
	{
		return "\""+key+"\":"+Math.Round(val,4);
	}
	public string FormatJson(string key,int val)
	{
		return "\""+key+"\":"+val;
	}
	public string FormatJson(string key,Vector3 v3)
	{
		return "\""+key+"\":{"+FormatJson("x",v3.x)+","
			+FormatJson("y",v3.y)+","
				+FormatJson("z",v3.z)+"}";
	}
	public string FormatJson(Vector3 v3)
	{
		return "{"+FormatJson("x",v3.x)+","
			+FormatJson("y",v3.y)+","
				+FormatJson("z",v3.z)+"}";
	}
	public string FormatJson(string key,Color color)
	{
		return "\""+key+"\":{"+FormatJson("r",color.r)+","
			+FormatJson("g",color.g)+","
				+FormatJson("b",color.b)+","
					+FormatJson("a",color.a)+"}";
	}
	/// <summary>
	/// Elements go through the keyless vector overload, so the array holds bare {x,y,z} objects; a
	/// null array throws in the foreach.
	/// </summary>
	public string FormatJson(string key,Vector3[] array)
	{
		string js = "\""+key+"\":[";
		foreach(Vector3 v3 in array)
		{
			js += FormatJson(v3)+",";
		}
		js += "]";
		return js;
	}
	public string FormatJson(string key,int[] array)
	{
		string js = "\""+key+"\":[";
		foreach(int i in array)
		{
			js += i+",";
		}
		js += "]";
		return js;
	}
	
	/// <summary>
	/// Splits on commas and parses each piece: "3,5,7," gives four pieces, the empty last one is
	/// dropped, and the result is [3,5,7]. Any other piece that is not an integer makes int.Parse
	/// throw.
	/// </summary>
	protected int[] ParseString(string mess)
	{
		if(string.IsNullOrEmpty(mess)||mess.Equals("0")){return null;}
		
		string[] datas = mess.Split(',');
		if(datas==null||datas.Length==0){return null;}
		int len = datas.Length;
		if(string.IsNullOrEmpty(datas[len-1])){len--;}
		
		int[] intDatas = new int[len];
		for(int i=0;i<len;i++)
		{
			intDatas[i] = int.Parse(datas[i].ToString());
		}
		
		return intDatas;
	}
	
	/// <summary>
	/// Same rules as ParseString, with float.Parse applied to each piece.
	/// </summary>
	protected float[] ParseStringToFloat(string mess)
	{
		if(string.IsNullOrEmpty(mess)||mess.Equals("0")){return null;}
		
		string[] datas = mess.Split(',');
		if(datas==null||datas.Length==0){return null;}
		int len = datas.Length;
		if(string.IsNullOrEmpty(datas[len-1])){len--;}
		
		float[] intDatas = new float[len];
		for(int i=0;i<len;i++)
		{
			intDatas[i] = float.Parse(datas[i].ToString());
		}
		
		return intDatas;
	}
	
	/// <summary>
	/// Same rules as ParseString, with long.Parse applied to each piece.
	/// </summary>
	protected long[] ParseStringToLong(string mess)
	{
		if(string.IsNullOrEmpty(mess)||mess.Equals("0")){return null;}
		
		string[] datas = mess.Split(',');
		if(datas==null||datas.Length==0){return null;}
		int len = datas.Length;
		if(string.IsNullOrEmpty(datas[len-1])){len--;}
		
		long[] intDatas = new long[len];
		for(int i=0;i<len;i++)
		{
			intDatas[i] = long.Parse(datas[i].ToString());
		}
		
		return intDatas;
	}
	//格式，｝{（key1，value1）；(key2,value2)；（key3,value3）｝
	public Dictionary<int,float> ParseStringDouble(string mess)
	{
		// Splits pairs on ';' and each pair on ',', with the first field as key: "1,0.5;2,1.5;"
		// gives {1:0.5, 2:1.5}. A repeated key makes Dictionary.Add throw, and a pair without a
		// comma throws IndexOutOfRangeException.
		if(string.IsNullOrEmpty(mess)||mess.Equals("0")){return null;}
		string[] datas = mess.Split(';');
		
		if(datas==null||datas.Length==0){return null;}
		int len = datas.Length;
		if(string.IsNullOrEmpty(datas[len-1])){len--;}
		
		Dictionary<int,float> intDatas = new Dictionary<int, float>();
		for(int i=0;i<len;i++)
		{
			string[] inData = datas[i].Split(',');
			int id = int.Parse(inData[0]);
			float value = float.Parse(inData[1]);
			intDatas.Add(id,value);
		}
		
		return intDatas;
	}
	//格式，｝{（key1，value1）；(key2,value2)；（key3,value3）｝
	public Dictionary<long,float> ParseStringLongDouble(string mess)
	{
		// Long-keyed form of ParseStringDouble, with the same splitting and duplicate-key rules.
		if(string.IsNullOrEmpty(mess)||mess.Equals("0")){return null;}
		string[] datas = mess.Split(';');
		
		if(datas==null||datas.Length==0){return null;}
		int len = datas.Length;
		if(string.IsNullOrEmpty(datas[len-1])){len--;}
		
		Dictionary<long,float> intDatas = new Dictionary<long, float>();
		for(int i=0;i<len;i++)
		{
			string[] inData = datas[i].Split(',');
			long id = long.Parse(inData[0]);
			float value = float.Parse(inData[1]);
			intDatas.Add(id,value);
		}
		
		return intDatas;
	}
	
	/// <summary>
	/// Int values: "10,3;11,4" gives {10:3, 11:4}.
	/// </summary>
	public Dictionary<int,int> ParseStringInt(string mess)
	{
		if(string.IsNullOrEmpty(mess)||mess.Equals("0")){return null;}
		string[] datas = mess.Split(';');
		
		if(datas==null||datas.Length==0){return null;}
		int len = datas.Length;
		if(string.IsNullOrEmpty(datas[len-1])){len--;}
		
		Dictionary<int,int> intDatas = new Dictionary<int, int>();
		for(int i=0;i<len;i++)
		{
			string[] inData = datas[i].Split(',');
			int id = int.Parse(inData[0]);
			int value = int.Parse(inData[1]);
			intDatas.Add(id,value);
		}
		
		return intDatas;
	}
	
	/// <summary>
	/// Long keys and int values; otherwise the same as ParseStringInt.
	/// </summary>
	public Dictionary<long,int> ParseStringLong(string mess)
	{
		if(string.IsNullOrEmpty(mess)||mess.Equals("0")){return null;}
		string[] datas = mess.Split(';');
		
		if(datas==null||datas.Length==0){return null;}
		int len = datas.Length;
		if(string.IsNullOrEmpty(datas[len-1])){len--;}
		
		Dictionary<long,int> intDatas = new Dictionary<long, int>();
		for(int i=0;i<len;i++)
		{
			string[] inData = datas[i].Split(',');
			long id = long.Parse(inData[0]);
			int value = int.Parse(inData[1]);
			intDatas.Add(id,value);
		}
		
		return intDatas;
	}
	
	/// <summary>
	/// MemberwiseClone copies fields one level deep, so referenced objects stay shared with the
	/// original.
	/// </summary>
	public object Clone()
	{
		return this.MemberwiseClone();
	}
	/// <summary>
	/// Returns a new GameBaseModel with default values, not a copy of this one; subclasses override
	/// it.
	/// </summary>
	public virtual object DeepClone()
	{
		return new GameBaseModel();
	}
}
