/*
 * Pulses a UISprite from white to red and back forever. anim1 and anim2 each tween over one second
 * and start each other when done; play resets the sprite to white first.
 */
using UnityEngine;

public class FunctionHintAnim : MonoBehaviour
{
    UISprite sprite;

    public void play()
    {
        sprite = gameObject.GetComponent<UISprite>();
        sprite.color = new Color(1,1,1,1);
        LeanTween.cancel(gameObject);
        anim1();
    }

    private void anim1()
    {
        LeanTween.value(gameObject, callValue, 0f, 1f, 1f).setOnComplete(anim2);
    }

    private void anim2()
    {
        LeanTween.value(gameObject, callValue, 1f, 0f, 1f).setOnComplete(anim1);
    }

    void callValue(float value)
    {
        // At value 1 this gives red 114/255 and green and blue 48/255.
        float r = (255 - value * 141) / 255;
        float gb = (255 - value * 207) / 255;
        sprite.color = new Color(r,gb,gb,1);
    }
}
