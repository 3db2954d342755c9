/*
 * Comparers that sort characters in ascending order by normal attack range, by a chosen property,
 * by the fraction of HP left, or by flat distance from an origin, plus one that sorts by distance
 * in descending order. Each returns 1, -1 or 0 from plain greater-than and less-than tests. The
 * property and distance comparers read static fields, not constructor arguments, so the caller
 * must set propertyType or originX/originZ before sorting. That setting is shared by every
 * instance of the same comparer.
 */
using System.Collections.Generic;
using UnityEngine;

//AI使用的比较器

//根据攻击范围比较
class BattleCharacterAttackRangeComparator<T> : IComparer<T>
{
    public int Compare(T o1, T o2)
    {
        // The as casts give null for anything that is not a Character, so T must be Character or a
        // type derived from it.
        Character c1 = o1 as Character;
        Character c2 = o2 as Character;

        if (c1.getNormalAttackRangeInMeter() > c2.getNormalAttackRangeInMeter())
        {
            return 1;
        }
        else if (c1.getNormalAttackRangeInMeter() < c2.getNormalAttackRangeInMeter())
        {
            return -1;
        }
        else
        {
            return 0;
        }
    }
};

//根据角色属性比较
class BattleCharacterPropertyValueComparator : IComparer<Character>
{
    /// <summary>
    /// Static, so a single value drives every instance of this comparer. Assign it before calling
    /// Sort.
    /// </summary>
    public static CharacterDataModel.PropertyType propertyType;
    public int Compare(Character c1, Character c2)
    {
        if (c1.getProperty(propertyType) > c2.getProperty(propertyType))
        {
            return 1;
        }
        else if (c1.getProperty(propertyType) < c2.getProperty(propertyType))
        {
            return -1;
        }
        else
        {
            return 0;
        }
    }
};

//根据血量百分比来比较大小
class BattleCharacterHPPercentComparator : IComparer<Character>
{
    public int Compare(Character c1, Character c2)
    {
        // Current HP divided by maximum HP. For example, 30 of 120 gives 0.25, which sorts ahead
        // of a character at 0.5.
        float rate1 = c1.getProperty(CharacterDataModel.PropertyType.PT_curhp) / c1.getProperty(CharacterDataModel.PropertyType.PT_hp);
        float rate2 = c2.getProperty(CharacterDataModel.PropertyType.PT_curhp) / c2.getProperty(CharacterDataModel.PropertyType.PT_hp);
        if (rate1 > rate2)
        {
            return 1;
        }
        else if (rate1 < rate2)
        {
            return -1;
        }
        else
        {
            return 0;
        }
    }
}

//按照距离进行比较
class BattleCharacteDistanceComparator : IComparer<Character>
{
    public static float originX;
    public static float originZ;
    public int Compare(Character c1, Character c2)
    {
        // Only x and z are compared, so differences in height never change the order.
        Vector2 v1 = new Vector2(c1.transform.position.x, c1.transform.position.z);
        Vector2 v2 = new Vector2(c2.transform.position.x, c2.transform.position.z);
        float l1 = (v1 - new Vector2(originX, originZ)).magnitude;
        float l2 = (v2 - new Vector2(originX, originZ)).magnitude;
        if (l1 > l2)
        {
            return 1;
        }
        else if (l1 < l2)
        {
            return -1;
        }
        else
        {
            return 0;
        }
    }
}
/// <summary>
/// Same test as the distance comparer with the signs swapped, so the farthest character sorts
/// first. It has its own static origin, separate from the ascending comparer's origin.
/// </summary>
class BattleCharacteAntiDistanceComparator : IComparer<Character>
{
    public static float originX;
    public static float originZ;
    public int Compare(Character c1, Character c2)
    {
        Vector2 v1 = new Vector2(c1.transform.position.x, c1.transform.position.z);
        Vector2 v2 = new Vector2(c2.transform.position.x, c2.transform.position.z);
        float l1 = (v1 - new Vector2(originX, originZ)).magnitude;
        float l2 = (v2 - new Vector2(originX, originZ)).magnitude;
        if (l1 > l2)
        {
            return -1;
        }
        else if (l1 < l2)
        {
            return 1;
        }
        else
        {
            return 0;
        }
    }
}
