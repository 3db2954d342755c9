/*
 * Cost tables for enchanting and re-rolling equipment: postProcess splits the fragment, diamond
 * and gold texts into int lists, and getFumoXilianTemplate fetches a row by sid, logging and
 * returning null when it is absent.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 装备附魔洗炼消耗
/// </summary>
[System.Serializable]
public class EquipFumoXilianTemplate : BaseTemplate
{
    public static Dictionary<int, BaseTemplate> manager = new Dictionary<int, BaseTemplate>();
    public string suipian;
    public List<int> suipianList = new List<int>();
    public string diamond;
    public List<int> diamondList = new List<int>();
    public string gold;
    public List<int> goldList = new List<int>();

    /// <summary>
    /// Filled from the table as is; postProcess does not read or derive it.
    /// </summary>
    public int goldvalue;
    /// <summary>
    /// 后期处理
    /// </summary>
    public override void postProcess()
    {
        // Each of the three texts is a comma list, with empty pieces skipped. For example,
        // "5,10,,20" gives [5,10,20]. A null field throws on Equals, and a non-numeric piece
        // throws in int.Parse.
        if (!suipian.Equals(string.Empty))
        {
            string[] suipians = suipian.Split(',');
            for (int i = 0; i < suipians.Length; i++)
            {
                if (!suipians[i].Equals(string.Empty))
                    suipianList.Add(int.Parse(suipians[i]));
            }
        }
        if (!diamond.Equals(string.Empty))
        {
            string[] diamonds = diamond.Split(',');
            for (int i = 0; i < diamonds.Length; i++)
            {
                if (!diamonds[i].Equals(string.Empty))
                    diamondList.Add(int.Parse(diamonds[i]));
            }
        }
        if (!gold.Equals(string.Empty))
        {
            string[] golds = gold.Split(',');
            for (int i = 0; i < golds.Length; i++)
            {
                if (!golds[i].Equals(string.Empty))
                    goldList.Add(int.Parse(golds[i]));
            }
        }
    }

    /// <summary>
    /// The lists are only filled after postProcess has run on the row that comes back.
    /// </summary>
    public static EquipFumoXilianTemplate getFumoXilianTemplate(int sid)
    {
        EquipFumoXilianTemplate template = null;
        if (!manager.ContainsKey(sid))
        {
            Debug.Log("EquipFumoXilianTemplate sid = " + sid);
        }
        else
        {
            template = (EquipFumoXilianTemplate)manager[sid];
        }
        return template;
    }
}
