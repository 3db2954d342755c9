/*
 * Gives a quick vertical shake: up to 0.15, down to -0.075, then back to 0 over 0.105s. isShaking
 * makes repeat calls wait until the shake finishes.
 */
using UnityEngine;

public class CameraShake : MonoBehaviour
{
    bool isShaking;

    void Start()
    {

    }

    void Update()
    {

    }

    public void shake()
    {
        if (isShaking)
            return;

        isShaking = true;

        //using tween
        LeanTween.moveLocalY(gameObject, 0.15f, 0.03f);
        LeanTween.moveLocalY(gameObject, -0.075f, 0.045f).setDelay(0.03f);
        LeanTween.moveLocalY(gameObject, 0.0f, 0.03f).setDelay(0.075f);
        // The delay matches the end of the last tween.
        LeanTween.delayedCall(gameObject, 0.105f, shakeFinished);
    }

    void shakeFinished()
    {
        isShaking = false;
    }
}
