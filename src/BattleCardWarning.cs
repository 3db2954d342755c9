/*
 * Fades its UISprite in over 0.2 s, then fades it out over 0.5 s after a 0.7 s delay. isWarning
 * ignores any further warn() until a delayed call at 1.2 s clears it.
 */
using UnityEngine;

public class BattleCardWarning : MonoBehaviour
{
    private bool isWarning;
    public static float warnTime;

    public UISprite sprite;

    void Awake()
    {
        sprite = GetComponent<UISprite>();
        setAlpha(0);
    }

    public void warn()
    {
        if (isWarning)
        {
            return;
        }
        isWarning = true;

        LeanTween.value(gameObject, setAlpha, 0, 1, 0.2f);
        LeanTween.value(gameObject, setAlpha, 1, 0, 0.5f).setDelay(0.7f);
        LeanTween.delayedCall(gameObject, 1.2f, warnFinished);
    }

    void setAlpha(float v)
    {
        sprite.alpha = v;
    }

    void warnFinished()
    {
        isWarning = false;
    }
}
