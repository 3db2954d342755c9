/*
 * Turns the target so the field point posOnField lies along its local +x axis, at 400° per second,
 * and finishes when the rotation tween completes.
 */
using UnityEngine;

public class CSATargetMoveToRotate : CutSceneAnimation {
    public Vector3 posOnField;

    protected override void internalPlay() {
        Vector3 faceWhere = (posOnField - target.transform.position).normalized;
        Vector3 perpendicular = Vector3.Cross(faceWhere, Vector3.up);
        Quaternion rotationTarget = Quaternion.LookRotation(perpendicular, Vector3.up);
        // For example, a 180° turn takes 0.45 s.
        float rotDuration = Quaternion.Angle(target.transform.rotation, rotationTarget) / 400;

        LeanTween.rotate(target, rotationTarget.eulerAngles, rotDuration).setOnComplete(internalCallback);
    }

    private void internalCallback(object obj) {
        finishCallback();
    }

}
