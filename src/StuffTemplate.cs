/*
 * Holds one stuff entry's sprite, level, quality, count and price values, kept by sid in the
 * static manager; postProcess is empty because nothing needs parsing.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

[Serializable]
public class StuffTemplate : BaseTemplate 
{
    public int sprite;
    public int level;
    public int quality;
    public int maxCount;
    public int isSell;
    public int sellPrice;
    public int buyPrice;

    public static Dictionary<int, BaseTemplate> manager  = new Dictionary<int, BaseTemplate>();
    public override void postProcess(){
    }
}
