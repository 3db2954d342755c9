/*
 * Stores three on/off player settings in PlayerPrefs as the integers 1 and 0. Each switch reads as
 * on while nothing has been saved.
 */
using System;
using UnityEngine;

public class SystemSetData
{
    /// <summary>
    /// Prefix added in front of every PlayerPrefs key these properties use.
    /// </summary>
    private static string keyNN = String.Empty;

    public static bool PlayerIsYinyue
    {
        get
        {
            // Any stored value other than 0 counts as on. The default of 1 applies when the key is
            // absent.
            int m_PlayerIsYinyue = PlayerPrefs.GetInt(keyNN + "PlayerIsYinyue", 1);
            return m_PlayerIsYinyue == 0 ? false : true;
        }
        set
        {
            if (value)
            {
                PlayerPrefs.SetInt(keyNN + "PlayerIsYinyue", 1);
            }
            else
            {
                PlayerPrefs.SetInt(keyNN + "PlayerIsYinyue", 0);
            }
        }
    }

    /// <summary>
    /// Besides the AST_Jiaohu sources in AudioSourceManage, this switch also mutes or unmutes every
    /// AudioSourcePrefab clip.
    /// </summary>
    public static bool PlayerIsYinxiao
    {
        get
        {
            int m_PlayerIsYinxiao = PlayerPrefs.GetInt(keyNN + "PlayerIsYinxiao", 1);
            return m_PlayerIsYinxiao == 0 ? false : true;
        }
        set
        {
            if (value)
            {
                PlayerPrefs.SetInt(keyNN + "PlayerIsYinxiao", 1);
            }
            else
            {
                PlayerPrefs.SetInt(keyNN + "PlayerIsYinxiao", 0);
            }
        }
    }

    public static bool PlayerIsBishatishi
    {
        get
        {
            int m_PlayerIsBishatishi = PlayerPrefs.GetInt(keyNN + "PlayerIsBishatishi", 1);
            return m_PlayerIsBishatishi == 0 ? false : true;
        }
        set
        {
            if (value)
            {
                PlayerPrefs.SetInt(keyNN + "PlayerIsBishatishi", 1);
            }
            else
            {
                PlayerPrefs.SetInt(keyNN + "PlayerIsBishatishi", 0);
            }
        }
    }


}
