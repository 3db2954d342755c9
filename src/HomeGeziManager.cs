/*
 * Collects the HomeGezi on each direct child at Start. reinit and fly act only on those whose
 * flyWhenCharacterComein is set, and fly also plays the object's AudioSource once. Both need Start
 * to have run, since gezis is filled there.
 */
using UnityEngine;

public class HomeGeziManager : MonoBehaviour
{
    HomeGezi[] gezis;

    public static HomeGeziManager instance;
    AudioSource source;

    private void Start()
    {
        instance = this;
        int perCount = transform.childCount;
        gezis = new HomeGezi[perCount];
        for (int j = 0; j < perCount; j++)
        {
            gezis[j] = transform.GetChild(j).gameObject.GetComponent<HomeGezi>();
        }
        source = GetComponent<AudioSource>();
    }

    void Update()
    {

    }
    public void reinit()
    {
        for (int j = 0; j < gezis.Length; ++j)
        {
            if (gezis[j].flyWhenCharacterComein)
                gezis[j].init();
        }        
    }
    public void fly()
    {
        source.Play();
        for (int j = 0; j < gezis.Length; j++)
        {
            if (gezis[j].flyWhenCharacterComein)
                gezis[j].fly();
        }
    }
}
