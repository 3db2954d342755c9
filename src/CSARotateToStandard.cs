/*
 * Turns the target character to its side's standard facing, using a unit x direction with the same
 * perpendicular-look rule as the face-to steps.
 */
using UnityEngine;

public class CSARotateToStandard : CutSceneAnimation {
	protected override void internalPlay() {
        var script = target.GetComponent<Character>();

        Vector3 dir = new Vector3(1, 0, 0);
        // The left side uses +x and the right side -x, and crossing with up gives forward +z or
        // -z, turned at 400° per second.
        if (script.side == Character.Side.SIDE_RIGHT) {
            dir = new Vector3(-1, 0, 0);
        }
        Vector3 posOnField = target.transform.position + dir;
		
        Vector3 faceWhere = (posOnField - target.transform.position).normalized;
        Vector3 perpendicular = Vector3.Cross(faceWhere, Vector3.up);
        Quaternion rotationTarget = Quaternion.LookRotation(perpendicular, Vector3.up);
        float rotDuration = Quaternion.Angle(target.transform.rotation, rotationTarget) / 400;

        LeanTween.rotate(target, rotationTarget.eulerAngles, rotDuration).setOnComplete(internalCallback);
	}
	
    private void internalCallback(object obj) {
        finishCallback();
    }
}
