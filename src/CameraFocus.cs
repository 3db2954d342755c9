/*
 * Moves the camera's local position, either through a timed pan along x run by Update or through
 * fixed LeanTween moves. focus stores the start position and target x. Update then blends from the
 * start position to the target over the first 0.2s and holds there. Over the last 0.6s it blends
 * back, and finally it snaps to the start position. The focusN methods tween to fixed points and
 * do not touch the pan state.
 */
using UnityEngine;

public class CameraFocus : MonoBehaviour
{
    public bool isFocusing;
    float duration;
    float timeAcc;
    float target;
    Vector3 initPos;

    float inTime = 0.2f;
    float outTime = 0.6f;

    void Start()
    {

    }

    void Update()
    {
        if (isFocusing)
        {
            // The final snap clears any leftover error from the frame-based blend.
            if (timeAcc > duration)
            {
                isFocusing = false;
                timeAcc = 0.0f;
                gameObject.transform.localPosition = initPos;
            }
            else if (timeAcc > duration - outTime)
            {
                // With duration 2 and timeAcc 1.7, ratio is (1.7-1.4)/0.6 = 0.5, so x sits halfway
                // between target and start.
                float ratio = (timeAcc - (duration - outTime)) / outTime;

                float value = initPos.x * ratio + (1.0f - ratio) * target;

                gameObject.transform.localPosition = new Vector3(value, initPos.y, initPos.z);
            }
            else if (timeAcc > inTime)
            {
                gameObject.transform.localPosition = new Vector3(target, initPos.y, initPos.z);
            }
            else
            {
                float ratio = timeAcc / inTime;

                float value = initPos.x * (1.0f - ratio) + ratio * target;

                gameObject.transform.localPosition = new Vector3(value, initPos.y, initPos.z);
            }

            // The time advances after the position is set, so the first frame uses 0 and starts
            // exactly at the start position.
            timeAcc += Time.deltaTime;
        }
    }

    public void focus(float _duration, float _x)
    {
        isFocusing = true;
        timeAcc = 0.0f;
        duration = _duration;
        target = _x;
        initPos = gameObject.transform.localPosition;
    }

    public void focus0()
    {
        LeanTween.moveLocal(gameObject, new Vector3(0.0f, 0.0f, 0.0f), 0.3f);
    }

    public void focus1()
    {
        LeanTween.moveLocal(gameObject, new Vector3(1.4f, -7.2f, 20.0f), 0.3f);
    }

    public void focus2()
    {
        LeanTween.moveLocal(gameObject, new Vector3(11.0f, -0.48f, 17.3f), 0.3f);
    }

    public void focus3()
    {
        LeanTween.moveLocal(gameObject, new Vector3(-5.0f, 15.2f, 24.6f), 0.1f);
    }

    public void focus22()
    {
        // This is the x distance between the first two entries of Field.instance.mes. The camera
        // moves by it in 0.2s and returns to the origin after 0.8s.
        float v = Field.instance.mes[1].gameObject.transform.localPosition.x - Field.instance.mes[0].gameObject.transform.localPosition.x;

        LeanTween.moveLocal(gameObject, new Vector3(v, 0.0f, 0.0f), 0.2f);
        LeanTween.moveLocal(gameObject, new Vector3(0.0f, 0.0f, 0.0f), 0.3f).setDelay(0.8f);
    }

    public void focusOnNPC()
    {
        LeanTween.moveLocal(gameObject, new Vector3(4.2f, 0.0f, 8.5f), 0.5f);
        LeanTween.rotateLocal(gameObject, new Vector3(-2.6f, 337.0f, -3.0f), 0.5f);
    }
}
