/*
 * Tweens the field camera to a point and finishes when the move tween completes.
 */
using UnityEngine;

public class CSACameraMoveTo : CutSceneAnimation {
    public Vector3 to;
    public float speed = -1;
    
    protected override void internalPlay() {
        target = Field.instance.mycamera.gameObject;
        // A negative speed falls back to 20, so a 40-unit move lasts 2 seconds.
        if (speed < 0) {
            speed = 20;
        }
        float duration = Vector3.Distance(target.transform.position, to) / speed;
        LeanTween.move(target, to, duration).setOnComplete(internalCallback);

    }
    
    private void internalCallback(object obj) {
        finishCallback();
    }
}
