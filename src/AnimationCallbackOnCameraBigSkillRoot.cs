/*
 * Animation event target that sets Time.timeScale to the given factor times the field's base time
 * scale.
 */
using UnityEngine;

public class AnimationCallbackOnCameraBigSkillRoot : MonoBehaviour
{
    void Start()
    {

    }

    void Update()
    {

    }

    void setGlobalTimeScale(float scale)
    {
        Time.timeScale = scale * Field.instance.getBaseTimeScale();
    }
}
