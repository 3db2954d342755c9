/*
 * Switches between two background music objects by activating one and deactivating the other.
 * Nothing changes while the PlayerIsYinyue setting is off.
 */
using UnityEngine;

public class BattleSoundManager : MonoBehaviour
{
    public GameObject bgm1;
    public GameObject bgm2;

    public void setBGM1()
    {
        if (SystemSetData.PlayerIsYinyue)
        {
            bgm1.SetActive(true);
            bgm2.SetActive(false);
        }
    }

    public void setBGM2()
    {
        if (SystemSetData.PlayerIsYinyue)
        {
            bgm1.SetActive(false);
            bgm2.SetActive(true);
        }
    }
}
