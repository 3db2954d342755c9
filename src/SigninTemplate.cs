/*
 * Sign-in template table keyed by int sid. postProcess turns the awards string into integer
 * arrays, getTemplate looks up one entry, and getNowTemplate finds the entry whose time string
 * falls in the current year and month.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;
using LitJson;

/**
 * 奖励类型
 */
[Serializable]
public class SigninTemplate : BaseTemplate {
    //"2017-02-14"
    public string time;
    // "2,1000;4,100000"
    public string awards;
    /// <summary>
    /// One inner array per ';'-separated award group, holding that group's comma-separated numbers.
    /// </summary>
    public int[][] awardsInts;

    public static Dictionary<int, BaseTemplate> manager = new Dictionary<int, BaseTemplate>();

    public override void postProcess()
    {
        // "1,50;3,20" gives {{1,50},{3,20}}. Any cell that is not an integer, including an empty
        // cell left by a trailing ';', makes int.Parse throw.
        string[] awardStrs = this.awards.Split(';');
        awardsInts = new int[awardStrs.Length][];
        for (int i = 0; i < awardStrs.Length; ++i)
        {
            string[] cellStr = awardStrs[i].Split(',');
            awardsInts[i] = new int[cellStr.Length];
            for (int o = 0; o < cellStr.Length; o++)
            {
                awardsInts[i][o] = int.Parse(cellStr[o]);
            }
        }

    }

    /// <summary>
    /// 获取签到
    /// </summary>
    /// <param name="sid"></param>
    /// <returns></returns>
    public static SigninTemplate getTemplate(int sid)
    {
        SigninTemplate achi = null;
        // A missing sid is logged and gives null instead of throwing.
        if(!manager.ContainsKey(sid)){
            Debug.Log("error SigninTemplate sid = "+sid);
        }else{
            achi = (SigninTemplate)manager[sid];
        }
        return achi;
    }


    /// <summary>
    /// 获取当前签到
    /// </summary>
    /// <returns></returns>
    public static SigninTemplate getNowTemplate()
    {
        // Only year and month are compared; the day parts of both dates are ignored.
        DateTime dt = SanguoPlayer.getConvertFromUnixTimestamp();
        int count = dt.Year;
        int count1 = dt.Month;

        // The first entry that matches in dictionary enumeration order is returned, and null is
        // returned when none matches.
        foreach (KeyValuePair<int, BaseTemplate> item in SigninTemplate.manager)
        {
            SigninTemplate st = (SigninTemplate)item.Value;
            string timeStr = st.time;

            // Convert.ToDateTime parses with the current culture and throws on a time string it
            // cannot read.
            DateTime date = Convert.ToDateTime(timeStr);
            int count2 = date.Year;
            int count3 = date.Month;
            Debug.Log(count2 + count3);

            if (count == count2 && count1 == count3)
            {
                return st;
            }
        }

        return null;
    }
}
