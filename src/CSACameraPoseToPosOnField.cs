/*
 * Frames a field position with the camera placed up, back and to one side of it, the side chosen
 * by leftside, and finishes when the shared-duration rotation tween completes.
 */
using UnityEngine;

public class CSACameraPoseToPosOnField : CutSceneAnimation {
	public Vector3 posOnField;
    public bool leftside;

    protected override void internalPlay() {
        target = Field.instance.mycamera.gameObject;
        Vector3 posTo = posOnField + new Vector3(-12.84f, 13.1f, -17.65f);
		Vector3 rotTo = Quaternion.Euler(26.67f, 33.46f, 0).eulerAngles;
		
		// When leftside is false, the x offset and the yaw flip sign to mirror the pose.
		if (!leftside) {
            posTo = posOnField + new Vector3(12.84f, 13.1f, -17.65f);
			rotTo = Quaternion.Euler(26.67f, -33.46f, 0).eulerAngles;
		}        
        float posDuration = Vector3.Distance(target.transform.position, posTo) / 20;
        float rotDuration = Quaternion.Angle(target.transform.rotation, Quaternion.Euler(rotTo)) / 170f;
        // For example, a camera already in place that needs a 67° turn gets posDuration 0 and
        // rotDuration of about 0.39 s, and the rotation time is used.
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
