/*
 * Fragment item with type code 5, shared with SanguoHeroFragment; ToString and cloneBy defer to
 * SanguoItem.
 */
using UnityEngine;

/// <summary>
/// 宝物碎片
/// </summary>
public class SanguoPetFragment : SanguoItem
{
    public SanguoPetFragment()
    {
        type = 5;
    }

    public virtual new string ToString()
    {
        string tmp = base.ToString();
        return tmp;
    }

    /// <summary>
    /// 继承（复制）父类所有属性
    /// </summary>
    /// <param name="e"></param>
    public override void cloneBy(SanguoItem e1)
    {
        // The cast throws InvalidCastException for any other item kind, even though only base
        // fields are copied.
        SanguoPetFragment e = (SanguoPetFragment)e1;
        base.cloneBy((SanguoItem)e);
    }
}
