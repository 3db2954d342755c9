/*
 * Moves and rotates the field camera toward a set pose over one shared duration, and finishes when
 * the rotation tween completes.
 */
using UnityEngine;

public class CSACameraPoseTo : CutSceneAnimation {
    public Vector3 posTo;
	
    public Vector3 rotTo;

    protected override void internalPlay() {
        target = Field.instance.mycamera.gameObject;
        float posDuration = Vector3.Distance(target.transform.position, posTo) / 20;
		float rotDuration = Quaternion.Angle(target.transform.rotation, Quaternion.Euler(rotTo)) / 170f;
		// The slower pace wins: 60 units at 20 per second is 3 s and 85° at 170° per second is 0.5
		// s, so both tweens take 3 s.
		float duration = posDuration;
		if (rotDuration > duration) {
			duration = rotDuration;
		}
        LeanTween.move(target, posTo, duration);
		LeanTween.rotate(target, rotTo, duration).setOnComplete(internalCallback);
    }
    
    private void internalCallback(object obj) {
        finishCallback();
    }
}
