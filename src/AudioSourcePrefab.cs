/*
 * Holds the shared array of clip sources indexed by AudioSourceIndex and publishes the last
 * awakened instance statically. On Awake and on every setAudio call, it mutes or unmutes all the
 * clips from SystemSetData.PlayerIsYinxiao.
 */
using UnityEngine;

public class AudioSourcePrefab : MonoBehaviour
{
    public enum AudioSourceIndex
    {
        ASI_主角升级,
        ASI_其他战斗胜利砸落,
        ASI_单次强化,
        ASI_危险警告,
        ASI_大觉醒,
        ASI_完成任务,
        ASI_宝石十次合成,
        ASI_宝石单次合成,
        ASI_宝石镶嵌,
        ASI_小觉醒,
        ASI_战斗力提升,
        ASI_战斗失败,
        ASI_按钮,
        ASI_星级战斗胜利,
        ASI_星级砸落,
        ASI_物品弹出,
        ASI_签到,
        ASI_自动强化,
        ASI_获得英雄展示,
        ASI_附魔,
    }

    /// <summary>
    /// Every slot must be filled, since setAudio touches each element.
    /// </summary>
    public AudioSource[] audio;
    public static AudioSourcePrefab instance = null;

    void Awake()
    {
        instance = this;
        setAudio();
    }

    public void setAudio()
    {
        for (int i = 0; i < audio.Length; i++)
        {
            if (SystemSetData.PlayerIsYinxiao)
            {
                audio[i].mute = false;
            }
            else
            {
                audio[i].mute = true;
            }
        }
    }
}
