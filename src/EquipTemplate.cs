/*
 * Holds the equipment table and the local save records for items and heroes. postProcess turns
 * comma and semicolon texts into int arrays, a jagged steps table and a random-attribute cap map.
 * Once that has run, getTemplate and IsZhuanshuHero read the results. Item and Hero write and read
 * their fields as PlayerPrefs ints under keys built from a slot index. EquipQualityComparator
 * orders boxed items by the quality of their equipment templates.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 装备模板			
/// </summary>
[System.Serializable]
public class EquipTemplate : BaseEquipTemplate
{
    public static Dictionary<int, BaseTemplate> manager = new Dictionary<int, BaseTemplate>();
    public string resources;
	/// <summary>
	/// 所有的专属英雄
	/// </summary>
	public string heroid;
	/// <summary>
	/// 该装备的所有的专属英雄的sid
	/// </summary>
	public int[] heroSidInts;
    public int onlyheroskill;
	public string intensifyMoney;
    public string intensifyPropsNum;
    public int swallowExp;
	public int[] intensifyMoneyInts;
    public int[] intensifyPropsNumInts;
	public string types;
	public string values;
	public string steps;
	public int[] typesInts;
	public int[] valuesInts;
	public int[][] stepsInts;
    public ArrayList properties = new ArrayList();
    public string profession;
	public int[] professionIns;
    public int position;
    public int[] evolutionStuff;
    public int[][] grownUpStuff;
    public int star;
    public int extranum;
    public int valueType;
    public float baseValue;
    public float annexValue;

    //随机属性
    public string randomAttrMax;
    /// <summary>
    /// Maps an attribute key to its cap, and is filled only from randomAttrMax.
    /// </summary>
    public Dictionary<int, int> m_randomAttrMaxList = new Dictionary<int, int>();

    // 套装
    public int suitSid = -1;
	/// <summary>
	/// 后期处理
	/// </summary>
	public override void postProcess()
	{
		// Only types is guarded against null. values, heroid, steps, profession, intensifyMoney,
		// intensifyPropsNum and randomAttrMax must all hold text, and every comma piece must parse
		// as an int, or postProcess throws.
		if(types!=null)
		{
			string[] typestrs = types.Split(',');
			typesInts = new int[typestrs.Length];
			for(int i = 0;i<typestrs.Length;i++)
			{
				typesInts[i] = int.Parse(typestrs[i]);
			}
		}
		
		string[] valuestrs = values.Split(',');
		valuesInts = new int[valuestrs.Length];
		for(int i=0;i<valuestrs.Length;i++)
		{
			valuesInts[i] = int.Parse(valuestrs[i]);
		}

		// 该装备的所有的专属英雄的sid
		valuestrs = heroid.Split(',');
		heroSidInts = new int[valuestrs.Length];
		for(int i=0;i<valuestrs.Length;i++)
		{
			heroSidInts[i] = int.Parse(valuestrs[i]);
		}
		// Semicolons separate the rows and commas separate the numbers, and rows may differ in
		// length. For example, "1,2;3,4,5" gives {{1,2},{3,4,5}}.
		string[] currentValues = steps.Split(';');
		stepsInts = new int[currentValues.Length][];
		for(int i=0;i<currentValues.Length;i++)
		{
			string[] tempval = currentValues[i].Split(',');
			stepsInts[i] = new int[tempval.Length];
			for(int j=0;j<tempval.Length;j++)
			{
				stepsInts[i][j] = int.Parse(tempval[j]);
			}
		}
		
		string[] professions = profession.Split(',');
		professionIns = new int[professions.Length];
		for(int i=0;i<professions.Length;i++)
		{
			professionIns[i] = int.Parse(professions[i]);
		}



		// The money and prop-count arrays are parsed independently, so nothing here checks that
		// they have the same length.
		string[] intensifyMoneys = intensifyMoney.Split(',');
		intensifyMoneyInts=new int[intensifyMoneys.Length];
		for(int i=0;i<intensifyMoneys.Length;i++)
		{
			intensifyMoneyInts[i] = int.Parse(intensifyMoneys[i]);
		}

        string[] intensifyPropsNums = intensifyPropsNum.Split(',');
        intensifyPropsNumInts = new int[intensifyPropsNums.Length];
        for (int i = 0; i < intensifyPropsNums.Length; i++)
        {
            intensifyPropsNumInts[i] = int.Parse(intensifyPropsNums[i]);
        }

        // The text "-1", like the empty string, means no caps and leaves the map empty.
        if (!randomAttrMax.Equals(string.Empty) && !randomAttrMax.Equals("-1"))
        {
            string[] attrMaxs = randomAttrMax.Split(';');
            for (int i = 0; i < attrMaxs.Length; i++)
            {
                if (!attrMaxs[i].Equals(string.Empty))
                {
                    // For example, "3,100;5,200" gives {3:100, 5:200}. A repeated key makes
                    // Dictionary.Add throw, and a pair without a second number throws on the
                    // index.
                    string[] crossCount = attrMaxs[i].Split(',');
                    m_randomAttrMaxList.Add(int.Parse(crossCount[0]), int.Parse(crossCount[1]));
                }

            }
        }
	}
	
	/// <summary>
	/// Scans heroSidInts linearly, so postProcess must already have run. Before that the array is
	/// null and this throws.
	/// </summary>
	public bool IsZhuanshuHero(int sid)
	{
		for(int i=0;i<heroSidInts.Length;i++)
		{
			if(sid==heroSidInts[i])
				return true;
		}
		return false;
	}
	
	/// <summary>
	/// 获取指定sid的装备模板
	/// </summary>
	/// <returns>
	/// A <see cref="EquipTemplate"/>
	/// </returns>
	/// <param name='sid'>
	/// Sid.
	/// </param>
	public static EquipTemplate getTemplate(int sid)
	{
		EquipTemplate template = null;
		if(!manager.ContainsKey(sid))
		{
			Debug.Log("error equip sid = " + sid);
		}
		else
		{
			template = (EquipTemplate)manager[sid];
		}
		return template;
	}
}

/// <summary>
/// 本地保存的物品
/// </summary>
public class Item
{
	public int id;
	public int sid;
	public int count;
	public int type;

	/// <summary>
	/// Writes four ints under keys like "item_3_id" for index 3. A second item saved with the same
	/// index overwrites them.
	/// </summary>
	public void saveToLocal(int index)
	{
		PlayerPrefs.SetInt("item_" + index + "_id", id);
		PlayerPrefs.SetInt("item_" + index + "_sid", sid);
		PlayerPrefs.SetInt("item_" + index + "_count", count);
		PlayerPrefs.SetInt("item_" + index + "_type", type);
	}

	/// <summary>
	/// PlayerPrefs.GetInt returns 0 for a key that was never saved, so an unused index gives an
	/// item with all fields 0.
	/// </summary>
	public static Item loadFromLocal(int index)
	{
		Item item = new Item();
		item.id = PlayerPrefs.GetInt("item_" + index + "_id");
		item.sid = PlayerPrefs.GetInt("item_" + index + "_sid");
		item.count = PlayerPrefs.GetInt("item_" + index + "_count");
		item.type = PlayerPrefs.GetInt("item_" + index + "_type");
		return item;
	}
}

/// <summary>
/// 本地保存的英雄，带6个装备位
/// </summary>
public class Hero : Item
{
	/// <summary>
	/// The constructor sets all six slots to -1.
	/// </summary>
	public int[] equips = new int[6];

	public Hero()
	{
		equips[0] = -1;
		equips[1] = -1;
		equips[2] = -1;
		equips[3] = -1;
		equips[4] = -1;
		equips[5] = -1;
	}

	/// <summary>
	/// This method hides Item.saveToLocal rather than overriding it. A Hero saved through an Item
	/// reference writes only the four base keys.
	/// </summary>
	public new void saveToLocal(int index)
	{
		base.saveToLocal(index);
		PlayerPrefs.SetInt("item_" + index + "_equip0", equips[0]);
		PlayerPrefs.SetInt("item_" + index + "_equip1", equips[1]);
		PlayerPrefs.SetInt("item_" + index + "_equip2", equips[2]);
		PlayerPrefs.SetInt("item_" + index + "_equip3", equips[3]);
		PlayerPrefs.SetInt("item_" + index + "_equip4", equips[4]);
		PlayerPrefs.SetInt("item_" + index + "_equip5", equips[5]);
	}

	/// <summary>
	/// An equip key that was never saved reads as 0, not the -1 the constructor set, because
	/// GetInt's default replaces it.
	/// </summary>
	public static new Hero loadFromLocal(int index)
	{
		Hero hero = new Hero();
		hero.id = PlayerPrefs.GetInt("item_" + index + "_id");
		hero.sid = PlayerPrefs.GetInt("item_" + index + "_sid");
		hero.count = PlayerPrefs.GetInt("item_" + index + "_count");
		hero.type = PlayerPrefs.GetInt("item_" + index + "_type");
		hero.equips[0] = PlayerPrefs.GetInt("item_" + index + "_equip0");
		hero.equips[1] = PlayerPrefs.GetInt("item_" + index + "_equip1");
		hero.equips[2] = PlayerPrefs.GetInt("item_" + index + "_equip2");
		hero.equips[3] = PlayerPrefs.GetInt("item_" + index + "_equip3");
		hero.equips[4] = PlayerPrefs.GetInt("item_" + index + "_equip4");
		hero.equips[5] = PlayerPrefs.GetInt("item_" + index + "_equip5");
		return hero;
	}
}

/// <summary>
/// 按装备品质排序
/// </summary>
class EquipQualityComparator : IComparer
{
	/// <summary>
	/// Orders items ascending by quality. Both arguments must be ItemBox instances, and a sid with
	/// no equipment template makes getTemplate return null, so the quality read then throws.
	/// </summary>
	public int Compare(object o1, object o2)
	{
		EquipTemplate template1 = EquipTemplate.getTemplate(((ItemBox)o1).item.sid);
		EquipTemplate template2 = EquipTemplate.getTemplate(((ItemBox)o2).item.sid);
		if(template1.quality > template2.quality)
			return 1;
		if(template1.quality < template2.quality)
			return -1;
		return 0;
	}
}
