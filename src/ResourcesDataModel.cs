/*
 * Describes one loaded resource. The side setter stores the value divided by 1024, so 2048 becomes
 * 2. LoadAll fills MemoryData from ResourcesBundle except for normalRes entries.
 */
using System;
using UnityEngine;

public class ResourcesDataModel
{
	public ResourcesData_type ResType = ResourcesData_type.normalRes;
	public string ResourcesPath;
	public string ResourcesName;
	public AssetBundle ResourcesBundle;
	public UnityEngine.Object[] MemoryData;
	private float _side;
	public float side{
		get{return _side;}
		set{
			_side = value/1024;
		}
	}
	public void LoadAll()
	{
		if(ResType==ResourcesData_type.normalRes)
		{
			return;
		}
		MemoryData = ResourcesBundle.LoadAll();
	}
}
