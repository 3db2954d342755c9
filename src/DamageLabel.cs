/*
 * Animates floating text. setText scales the label from zero to full size over t1 while it rises
 * by height over t1+t2; then LeanTween calls animateAlpha, and Update fades the alpha to zero over
 * t3 before destroying the object. With the defaults, the label grows for 0.2 s, rises until 0.6 s
 * and is gone by 0.7 s.
 */
using UnityEngine;
using System.Collections;

public class DamageLabel : MonoBehaviour
{
    public static float t1 = 0.2f;
    public static float t2 = 0.4f;
    public static float t3 = 0.1f;
    public static float height = 100;

    public UILabel label;
    // Use this for initialization
    void Start()
    {

    }

    bool isAnimatingAlpha = false;
    float alphaAcc = 0;
    Color color;
    // Update is called once per frame
    void Update()
    {
        if (isAnimatingAlpha)
        {
            alphaAcc += Time.deltaTime;
            if (alphaAcc >= t3)
            {
                Destroy(gameObject);//动画完成
            }
            else
            {
                // Example: 0.05 s into the fade with t3 at 0.1 gives alpha 0.5.
                float alpha = 1 - alphaAcc / t3;
                label.color = new Color(color.r, color.g, color.b, alpha);
            }
        }
    }

    public void setText(string txt,Color c)
    {
        label.text = txt;
        color = c;
        transform.localScale = new Vector3(0, 0, 0);

        LeanTween.scale(gameObject, new Vector3(1, 1, 1), t1);
        LeanTween.moveLocal(gameObject, transform.localPosition + new Vector3(0, height, 0), t1 + t2);

        Hashtable tmp = new Hashtable();
        LeanTween.delayedCall(gameObject, t1 + t2, "animateAlpha", tmp);
    }

    public void animateAlpha()
    {
        isAnimatingAlpha = true;
        alphaAcc = 0;
    }
}
