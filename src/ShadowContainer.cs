/*
 * Each frame, places the shadow under root at height 0.2 and shrinks it as root rises. The scale
 * blends from maxScale at y 0 to minScale at y 5 and above, and minScale defaults to 0. For
 * example, at y 2.5 the factor is 0.5, so the scale is 0.5 × 0.0017.
 */
using UnityEngine;

public class ShadowContainer : MonoBehaviour
{
    float minScale;
    float maxScale = 1f;
    float yLimitForMin = 5f;

    public Transform root;

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        transform.position = new Vector3(root.position.x, 0.2f, root.position.z);

        //控件缩放
        float factorh =  root.position.y / yLimitForMin;
        if (factorh < 0f) factorh = 0f;
        if (factorh > 1f) factorh = 1f;
        float factor =(1f-factorh) * maxScale + factorh * minScale;
        transform.localScale = 0.0017f * new Vector3(factor, factor, factor);
    }
}
