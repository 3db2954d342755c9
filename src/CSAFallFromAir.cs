/*
 * Drops the target from height 15 straight down onto to, with a cubic ease-out, and finishes on
 * landing.
 */
using UnityEngine;

public class CSAFallFromAir : CutSceneAnimation {
    public Vector3 to;
    public float speed = -1;
    
    protected override void internalPlay() {
        // Snapping to y = 15 first makes the distance 15 minus to.y, so a fall to y = 0 at the
        // default speed 45 takes 1/3 s.
        target.transform.position = new Vector3(to.x, 15, to.z);
        if (speed < 0) {
            speed = 45;
        }
        float duration = Vector3.Distance(target.transform.position, to) / speed;
        LeanTween.move(target, to, duration).setEase(LeanTweenType.easeOutCubic).setOnComplete(internalCallback);

    }
    
    private void internalCallback(object obj) {
        finishCallback();
    }
}
