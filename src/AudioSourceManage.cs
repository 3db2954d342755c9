/*
 * Keeps a singleton registry from integer keys to GameObjects tagged with an AudioSoureType, and
 * applies the saved SystemSetData switches to their AudioSource mute flags. A caller takes a key
 * from AudioSourceId and then calls addAudio, which re-applies every mute state at once. It calls
 * delAudio with the same key when done.
 */
using UnityEngine;
using System.Collections.Generic;

public class AudioSourceManage
{
    public enum AudioSoureType
    {
        AST_Node,
        AST_Yinyue,
        AST_Yinxiao,
        AST_Aoyitexiao,
        AST_Jiaohu
    }

    public class AudioSourceData
    {
        public GameObject audioGame;
        public AudioSourceManage.AudioSoureType audioType;
    }


    /// <summary>
    /// Next key to hand out. The getter returns the value and then increments it, so keys run 1, 2,
    /// 3 and so on until reset.
    /// </summary>
    int audioSourceId = 1;
    //自动生成Key值
    public int AudioSourceId
    {

        get
        {
            return audioSourceId++;
        }
    }


    static AudioSourceManage instance = null;

    static public AudioSourceManage Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new AudioSourceManage();
                instance.audioSourceId = 1;
            }

            return instance;
        }
    }

    /// <summary>
    /// Drops every registration and restarts keys at 1, so keys issued afterwards can repeat ones
    /// handed out earlier.
    /// </summary>
    public void reset()
    {
        audioDict.Clear();
        instance.audioSourceId = 1;
    }


    Dictionary<int, AudioSourceManage.AudioSourceData> audioDict = new Dictionary<int, AudioSourceData>();

    public void addAudio(int key, AudioSourceManage.AudioSourceData data)
    {
        // An existing key is replaced rather than rejected, because Dictionary.Add throws on a
        // duplicate key.
        if (audioDict.ContainsKey(key))
        {
            audioDict.Remove(key);
        }
        setAudio(data);
        audioDict.Add(key, data);
        setAudio();
    }
    public void delAudio(int key)
    {
        if (audioDict.ContainsKey(key))
        {
            audioDict.Remove(key);
        }
    }

    private void setAudio(AudioSourceData pair)
    {
        if (SanguoPlayer.instance == null)
            return;
    }

    public void setAudio()
    {
        if (AudioSourcePrefab.instance != null)
        {
            AudioSourcePrefab.instance.setAudio();
        }
        // AST_Yinyue entries follow PlayerIsYinyue, AST_Jiaohu entries follow PlayerIsYinxiao, and
        // other types are left untouched. Each registered object of those two types must carry an
        // AudioSource component.
        foreach (KeyValuePair<int, AudioSourceData> kvp in audioDict)
        {
            if (kvp.Value.audioType == AudioSoureType.AST_Yinyue)
            {
                AudioSource a = kvp.Value.audioGame.GetComponent<AudioSource>();
                if (SystemSetData.PlayerIsYinyue)
                {
                    a.mute = false;
                }
                else
                {
                    a.mute = true;
                }
            }
            if (kvp.Value.audioType == AudioSoureType.AST_Jiaohu)
            {
                AudioSource sd = kvp.Value.audioGame.GetComponent<AudioSource>();
                if (SystemSetData.PlayerIsYinxiao)
                {
                    sd.mute = false;
                }
                else
                {
                    sd.mute = true;
                }
            }
        }
    }
}
