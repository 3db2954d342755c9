/*
 * Equipment-fragment item with type code 6; ToString and cloneBy defer to SanguoItem.
 */
using UnityEngine;

public class SanguoEquipFragment:SanguoItem
{
    public SanguoEquipFragment()
    {
        type = 6;
    }

    public virtual new string ToString()
    {
        string tmp = base.ToString();
        return tmp;
    }

    public override void cloneBy(SanguoItem e1)
    {
        // The cast throws InvalidCastException unless the source is a SanguoEquipFragment,
        // although only base fields are copied.
        SanguoEquipFragment e = (SanguoEquipFragment)e1;
        base.cloneBy((SanguoItem)e);
    }
}
