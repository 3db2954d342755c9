/*
 * Hero-fragment item; the constructor sets type code 5, the same code SanguoPetFragment uses.
 */
using UnityEngine;

/// <summary>
/// Sanguo武将碎片
/// </summary>
/// 
public class SanguoHeroFragment:SanguoItem
{
    public SanguoHeroFragment()
    {
        type = 5;
    }
}
