/*
 * Drops a victory star into place by tweening it from a large, transparent, rotated and offset
 * state back to its resting rotation, position, full size and full opacity after a given delay.
 * playAnim then restarts the attached effect object shortly after the tweens end. playMszAnim is a
 * shorter scale-and-fade version with no rotation or offset.
 */
using UnityEngine;

public class BattleWinStar : MonoBehaviour
{
    public UISprite star;
    public GameObject fx;

    public BattleWinStar()
    {
    }

    public void playAnim(float delay, float xoff)
    {
        // The current z angle is saved before the rotation is overwritten, so the tween below can
        // return the star to it.
        float savez = transform.localRotation.eulerAngles.z;
        transform.localRotation = Quaternion.EulerAngles(0.0f, 0.0f, -180.0f);
        transform.localScale = new Vector3(20.0f, 20.0f, 1.0f);
        transform.localPosition = transform.localPosition + new Vector3(xoff, 0.0f, 0.0f);
        star.color = new Color(1.0f, 1.0f, 1.0f, 0.0f);

        LeanTween.rotateZ(gameObject, savez, 0.5f).setDelay(delay);
        // The target is read after the offset has been applied, so subtracting xoff returns to the
        // start: x 50 with xoff 100 jumps to 150 and then slides back to 50.
        LeanTween.moveLocal(gameObject, transform.localPosition - new Vector3(xoff, 0.0f, 0.0f), 0.5f).setDelay(delay);
        LeanTween.scale(gameObject, new Vector3(1.0f, 1.0f, 1.0f), 0.5f).setDelay(delay);
        LeanTween.value(gameObject, setAlphaValue, 0.0f, 1.0f, 0.5f).setDelay(delay);
        // This fires 0.1s after the 0.5s tweens finish.
        LeanTween.delayedCall(gameObject, delay + 0.6f, playFX);
    }

    public void setAlphaValue(float v)
    {
        star.color = new Color(1.0f, 1.0f, 1.0f, v);
    }

    private void playFX()
    {
        if (fx != null)
        {
            // Turning the object off and on again restarts its effect even if it is already
            // active.
            fx.SetActive(false);
            fx.SetActive(true);
        }
    }

    public void playMszAnim(float delay)
    {
        star.color = new Color(1.0f, 1.0f, 1.0f, 0.0f);
        gameObject.transform.localScale = new Vector3(20.0f, 20.0f, 1.0f);
        LeanTween.scale(gameObject, new Vector3(1.0f, 1.0f, 1.0f), 0.2f).setDelay(delay);
        LeanTween.value(gameObject, setMszAlphaValue, 0.0f, 1.0f, 0.2f).setDelay(delay);
    }

    public void setMszAlphaValue(float v, object obj)
    {
        star.color = new Color(1.0f, 1.0f, 1.0f, v);
    }
}
