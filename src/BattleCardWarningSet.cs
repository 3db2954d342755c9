/*
 * Tweens the sprite's alpha from 0 to 1 over 0.5 s, then back to 0 over 0.5 s starting at 2 s, and
 * clears isWarning at 2.5 s. warn() is ignored while a warning runs, whereas forceWarn() cancels
 * every tween on the object and restarts the sequence.
 */
using UnityEngine;

public class BattleCardWarningSet : MonoBehaviour
{
    private bool isWarning;

    public UISprite sprite;

    void Start()
    {
        setAlpha(0);
    }

    public void forceWarn()
    {
        LeanTween.cancel(gameObject);
        isWarning = true;
        LeanTween.value(gameObject, setAlpha, 0, 1, 0.5f);
        LeanTween.value(gameObject, setAlpha, 1, 0, 0.5f).setDelay(2);
        LeanTween.delayedCall(gameObject, 2.5f, warnFinished);
    }

    public void warn()
    {
        if (isWarning)
        {
            return;
        }
        isWarning = true;
        LeanTween.value(gameObject, setAlpha, 0, 1, 0.5f);
        LeanTween.value(gameObject, setAlpha, 1, 0, 0.5f).setDelay(2);
        LeanTween.delayedCall(gameObject, 2.5f, warnFinished);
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
