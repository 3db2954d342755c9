using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 装备碎片模板
/// </summary>
[System.Serializable]
public class EquipFragmentTemplate : BaseEquipTemplate
{
    public static Dictionary<int, BaseTemplate> manager = new Dictionary<int, BaseTemplate>();
    /// <summary>
    /// 合成当前碎片需要的装备碎片数量
    /// </summary>
    public int fuseNum;
    /// <summary>
    /// 合成当前碎片需要的装备模板
    /// </summary>
    public int fuseEquipSid;

    /// <summary>
    /// 后期处理
    /// </summary>
    public override void postProcess()
    {
    }

    /// <summary>
    /// 获取指定sid的装备碎片模板
    /// </summary>
    /// <returns>
    /// A <see cref="EquipFragmentTemplate"/>
    /// </returns>
    /// <param name='sid'>
    /// Sid.
    /// </param>
    public static EquipFragmentTemplate getTemplate(int sid)
    {
        EquipFragmentTemplate template = null;
        // Logs and returns null for an unknown sid; the cast throws if the sid belongs to another
        // template type.
        if (!manager.ContainsKey(sid))
        {
            Debug.Log("error EquipFragment sid = " + sid);
        }
        else
        {
            template = (EquipFragmentTemplate)manager[sid];
        }
        return template;
    }
}
