/*
 * Shows an item tip while this widget is held and hides it on release. onPress starts a timer that
 * Update advances each frame. Once the timer reaches longPressDuration it stops, and longPress
 * asks SanguoHome to show the tip at this widget's position in SanguoHome's local space.
 * initWidget must run first so item is set.
 */
using UnityEngine;

public class JibanTipsWidget : MonoBehaviour {
    /// <summary>
    /// Hold time in seconds before the tip appears; static, so every widget shares it.
    /// </summary>
    public static float longPressDuration = 0.2f;

    private float longPressAcc = 0;

    private bool isLongPressing = false;

    private bool swallowClicked = false;

    private SanguoItem item;

    public void onPress() {
        isLongPressing = true;
        longPressAcc = 0;
    }

    public void onRelease() {

        if (SanguoHome.instance != null) {
            SanguoHome.instance.hideTips();
            longPressAcc = 0;
            isLongPressing = false;
        }
    }

    void longPress() {
        if (SanguoHome.instance != null) {
            Vector3 pos = SanguoHome.instance.transform.InverseTransformPoint(gameObject.transform.position);
            SanguoHome.instance.showTipsForItem(item, pos);
            swallowClicked = true;
        }
    }

    // Update is called once per frame
    void Update() {
        if (isLongPressing) {
            longPressAcc += Time.deltaTime;
            if (longPressAcc >= longPressDuration) {
                longPressAcc = 0;
                isLongPressing = false;
                longPress();
            }
        }
    }

    public void initWidget(int sid) {
        item = new SanguoItem();
        item.sid = sid;
        item.type = -99;
    }
}
