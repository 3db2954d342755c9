/*
 * Registers its GameObject with the AudioSourceManage singleton in Awake and removes it in
 * OnDestroy, so the manager can mute or unmute it from the saved settings. For AST_Yinxiao it also
 * hooks the object's UIButton, or failing that its UIEventTrigger, so that a click plays the
 * shared AudioSourcePrefab clip chosen by index.
 */
using UnityEngine;

public class AudioSourceGather : MonoBehaviour
{
    /// <summary>
    /// Key taken from the manager's counter. It stays 0 for any type outside the registered ones,
    /// and because the counter starts at 1, delAudio(0) removes nothing.
    /// </summary>
    private int m_key = 0;
    public AudioSourceManage.AudioSoureType m_ast = AudioSourceManage.AudioSoureType.AST_Yinxiao;
    public AudioSourcePrefab.AudioSourceIndex index = AudioSourcePrefab.AudioSourceIndex.ASI_按钮;

    void OnDestroy()
    {
        AudioSourceManage.Instance.delAudio(m_key);
    }

    void Awake()
    {
        if (m_ast == AudioSourceManage.AudioSoureType.AST_Yinxiao)
        {
            m_key = AudioSourceManage.Instance.AudioSourceId;
            var b = gameObject.GetComponent<UIButton>();
            if (null != b)
            {
                b.onClick.Add(new EventDelegate(onClicked));
            }
            else
            {
                var et = gameObject.GetComponent<UIEventTrigger>();
                if (et != null)
                {
                    et.onClick.Add(new EventDelegate(onClicked));
                }
            }
            AudioSourceManage.AudioSourceData asd = new AudioSourceManage.AudioSourceData();
            asd.audioGame = gameObject;
            asd.audioType = m_ast;
            AudioSourceManage.Instance.addAudio(m_key, asd);
        }
        else if (m_ast == AudioSourceManage.AudioSoureType.AST_Yinyue || m_ast == AudioSourceManage.AudioSoureType.AST_Jiaohu)
        {
            m_key = AudioSourceManage.Instance.AudioSourceId;
            AudioSourceManage.AudioSourceData asd = new AudioSourceManage.AudioSourceData();
            asd.audioGame = gameObject;
            asd.audioType = m_ast;
            AudioSourceManage.Instance.addAudio(m_key, asd);
        }
        else
        {

        }
    }

    void onClicked()
    {
        // The enum value is cast to its ordinal, so the order of AudioSourceIndex must match the
        // order of the prefab's audio array.
        AudioSourcePrefab.instance.audio[(int)index].Play();
    }
}
