/*
 * Hero model that extends SanguoItem with an awakening count, star count, equipment ids and skill
 * levels. cloneBy copies the base fields, then refills the equipment list and skill dictionary, so
 * the copy shares no collection with its source. getExpRatio reports progress toward the next
 * level from the player template.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

/// <summary>
/// 英雄数据模型
/// </summary>
public class SanguoHero : SanguoItem
{
    public int awakenCount; //英雄已经被樊升了几次

    /// <summary>
    /// Elements are boxed long ids; ToString unboxes them with (long), which throws for any other
    /// element type.
    /// </summary>
    public ArrayList equipList = new ArrayList();//英雄身上装备列表

    /// <summary>
    /// Starts at -1 and is not copied by cloneBy.
    /// </summary>
    public int blood = -1; //英雄血
    public int star;       //英雄星数

    public Dictionary<int, int> skillLevels = new Dictionary<int, int>();

    public SanguoHero()
    {
        type = 99;
        num = 1;
        star = 0;
        awakenCount = 0;
        level = 1;
        exp = 0;
    }

    public virtual new string ToString()
    {
        string tmp = base.ToString();
        tmp += "hero star : " + star + "\n";
        for (int i = 0; i < equipList.Count; i++)
        {
            tmp += "\thero equip" + (i + 1) + " ID : " + (long)equipList[i] + "\n";
        }
        return tmp;
    }

    /// <summary>
    /// 继承（复制）父类所有属性
    /// </summary>
    /// <param name="e"></param>
    public override void cloneBy(SanguoItem e1)
    {
        SanguoHero e = (SanguoHero)e1;
        base.cloneBy((SanguoItem)e);
        this.awakenCount = e.awakenCount;
        this.star = e.star;
        equipList.Clear();
        for (int i = 0; i < e.equipList.Count; i++)
        {
            equipList.Add(e.equipList[i]);
        }

        // Clearing first is required because Dictionary.Add throws on a key that already exists.
        this.skillLevels.Clear();
        foreach (var kv in e.skillLevels)
        {
            this.skillLevels.Add(kv.Key, kv.Value);
        }
    }


    public float getExpRatio()
    {
        // The level requirement table is zero-based, so level 1 reads element 0; exp 50 against a
        // requirement of 200 gives 0.25, and the float cast avoids integer division.
        int levelUpExpId = ((PlayerTemplate)PlayerTemplate.manager[PlayerTemplate.sanguoHeroSid]).levelUpExpsInts[level-1];
        return (float)exp / levelUpExpId;
    }
}
