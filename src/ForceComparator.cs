/*
 * Takes a snapshot of a hero's combat stats before a change and reports what moved after it.
 * setBeforeHero must run first: it builds a CharacterDataModel from the hero and stores its force
 * plus five stat values (hp, atk, def, critRatio, attackFactor) in a static dictionary.
 * compareWith builds a second model from the changed hero and compares it against that snapshot.
 * Because the snapshot is static, only one before-state exists at a time, and each new
 * setBeforeHero call replaces it.
 */
using System.Collections.Generic;

public class ForceComparator
{
    /// <summary>
    /// Keyed by property type; it holds the five stats plus PT_force from the latest setBeforeHero
    /// call, and compareWith reads from it.
    /// </summary>
    static Dictionary<CharacterDataModel.PropertyType, int> beforeData = new Dictionary<CharacterDataModel.PropertyType, int>();

    /// <summary>
    /// 计算战斗力 设置变化前的值
    /// </summary>
    /// <param name="h"></param>
    public static void setBeforeHero(SanguoHero h)
    {
        // Clearing first keeps values from a previously snapshotted hero out of the new
        // comparison.
        beforeData.Clear();
        CharacterDataModel cb = new CharacterDataModel();
        cb.init(null, h, null);
        // The loop walks every enum value from PT_force to PT_attributeCleanUpCount but keeps only
        // the five listed types, and compareWith uses the same range and filter, so both sides see
        // the same keys.
        for (int i = (int)CharacterDataModel.PropertyType.PT_force; i <= (int)CharacterDataModel.PropertyType.PT_attributeCleanUpCount; i++)
        {
            if (i == (int)CharacterDataModel.PropertyType.PT_hp
             || i == (int)CharacterDataModel.PropertyType.PT_atk
             || i == (int)CharacterDataModel.PropertyType.PT_def
             || i == (int)CharacterDataModel.PropertyType.PT_critRatio
             || i == (int)CharacterDataModel.PropertyType.PT_attackFactor)
            {
                // The int cast drops any fractional part that getValue returns, and compareWith
                // truncates the same way, so sub-unit changes compare as equal.
                beforeData[(CharacterDataModel.PropertyType)i] = (int)cb.getValue((CharacterDataModel.PropertyType)i);
            }
        }

        // Force comes from getForce, not getValue, and is written after the loop under the
        // PT_force key.
        beforeData[CharacterDataModel.PropertyType.PT_force] = cb.getForce();
    }

    /// <summary>
    /// 计算战斗力
    /// 比较变化 的属性 和 数值
    /// </summary>
    /// <param name="a"></param>
    public static List<KeyValuePair<CharacterDataModel.PropertyType, int>> compareWith(SanguoHero afterHero)
    {
        List<KeyValuePair<CharacterDataModel.PropertyType, int>> list = new List<KeyValuePair<CharacterDataModel.PropertyType, int>>();
        CharacterDataModel cb = new CharacterDataModel();
        cb.init(null, afterHero, null);
        //计算战斗力
        int before = beforeData[CharacterDataModel.PropertyType.PT_force];
        int after = cb.getForce();
        // The force delta is always the first entry, even when it is zero; for example, before
        // 1200 and after 1350 gives (PT_force, 150).
        list.Add(new KeyValuePair<CharacterDataModel.PropertyType, int>(CharacterDataModel.PropertyType.PT_force, after - before));
        //计算变化的属性
        for (int i = (int)CharacterDataModel.PropertyType.PT_force; i <= (int)CharacterDataModel.PropertyType.PT_attributeCleanUpCount; i++)
        {
            if (i == (int)CharacterDataModel.PropertyType.PT_hp
             || i == (int)CharacterDataModel.PropertyType.PT_atk
             || i == (int)CharacterDataModel.PropertyType.PT_def
             || i == (int)CharacterDataModel.PropertyType.PT_critRatio
             || i == (int)CharacterDataModel.PropertyType.PT_attackFactor)
            {
                // The indexer throws KeyNotFoundException if setBeforeHero has not filled the
                // snapshot.
                int beforeValue = beforeData[(CharacterDataModel.PropertyType)i];
                int afterValue = (int)cb.getValue((CharacterDataModel.PropertyType)i);
                // Only changed stats are listed, and decreases come out negative; for example, atk
                // 320 to 300 adds (PT_atk, -20).
                if (afterValue - beforeValue != 0)
                {
                    list.Add(new KeyValuePair<CharacterDataModel.PropertyType, int>((CharacterDataModel.PropertyType)i, afterValue - beforeValue));
                }
            }
        }
        return list;
    }
}
