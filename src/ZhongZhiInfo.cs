using System;
using UnityEngine;
/// <summary>
/// Zhong zhi info.
/// </summary>
public class ZhongZhiInfo  {

    /// <summary>
    /// sid identifies the goal template; num is the current progress toward it.
    /// </summary>
    public Int16 sid = 0;
    public Int64 num = 0;

    public ZhongZhiInfo()
    { 
    
    
    }
}
