/*
 * Tweens the target to a point at the given speed and finishes when the move completes; for
 * example, 30 units at speed 10 takes 3 s.
 */
using UnityEngine;

public class CSAMoveTo : CutSceneAnimation {
    public Vector3 to;
	public float speed = -1;
    
    protected override void internalPlay() {
        if (speed < 0) {
            Debug.LogError("NO SPEED for CSAMOVETO!!!!");
            speed = -10000;
        }
        float duration = Vector3.Distance(target.transform.position, to) / speed;
        LeanTween.move(target, to, duration).setOnComplete(internalCallback);

    }
    
    private void internalCallback(object obj) {
        finishCallback();
    }
}
