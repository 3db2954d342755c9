/*
 * Turns the target so faceTo ends up along its local +x axis, rotating at 400° per second, and
 * finishes when the tween completes.
 */
using UnityEngine;

public class CSAFaceToObject : CutSceneAnimation {
	public GameObject faceTo;
	protected override void internalPlay() {
        Vector3 faceWhere = (faceTo.transform.position - target.transform.position).normalized;
        // Crossing the direction with up gives a horizontal forward at a right angle to it; for
        // direction +x the forward is +z.
        Vector3 perpendicular = Vector3.Cross(faceWhere, Vector3.up);
        Quaternion rotationTarget = Quaternion.LookRotation(perpendicular, Vector3.up);
        // A 90° turn takes 90/400 = 0.225 s.
        float rotDuration = Quaternion.Angle(target.transform.rotation, rotationTarget) / 400;

        LeanTween.rotate(target, rotationTarget.eulerAngles, rotDuration).setOnComplete(internalCallback);		
	}

	private void internalCallback(object obj) {
	    finishCallback();
	}
}
