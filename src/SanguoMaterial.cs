/*
 * Three item kinds: material (type 1), experience material (type 7) and monster (type 199). Each
 * sets its code in its constructor, and its ToString and cloneBy defer to SanguoItem. Because the
 * base cloneBy also copies type, cloning from another item kind overwrites the code set by the
 * constructor.
 */
using UnityEngine;

/// <summary>
/// 游戏内材料（物品）数据
/// </summary>
public class SanguoMaterial : SanguoItem
{

    public SanguoMaterial()
    {
        type = 1;
    }

    public virtual new string ToString()
    {
        string tmp = base.ToString();
        return tmp;
    }

    public override void cloneBy(SanguoItem e)
    {
        base.cloneBy(e);
    }
}

public class SanguoExpMaterial : SanguoItem
{

    public SanguoExpMaterial()
    {
        type = 7;
    }

    public virtual new string ToString()
    {
        string tmp = base.ToString();
        return tmp;
    }

    public override void cloneBy(SanguoItem e)
    {
        base.cloneBy(e);
    }
}

public class SanguoMonster : SanguoItem
{
    public SanguoMonster()
    {
        type = 199;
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
        // The cast throws InvalidCastException unless the source is a SanguoMonster.
        SanguoMonster e = (SanguoMonster)e1;
        base.cloneBy((SanguoItem)e);
    }
}
