/*
 * Places the field camera above, behind and to one side of a character, mirrored by the
 * character's side, moving and rotating over one shared duration and finishing when the rotation
 * tween completes.
 */
using UnityEngine;

public class CSACameraPoseToCharacter : CutSceneAnimation {
    public GameObject character;
	
    protected override void internalPlay() {
        target = Field.instance.mycamera.gameObject;
		Vector3 posTo = character.transform.position + new Vector3(8, 6.8f, -11);
		Vector3 rotTo = Quaternion.Euler(20, -33f, -3f).eulerAngles;
		
		// For right-side characters the x offset and the yaw flip sign, which mirrors the pose
		// across x.
		if (character.GetComponent<Character>().side == Character.Side.SIDE_RIGHT) {
			posTo = character.transform.position + new Vector3(-8, 6.8f, -11);
			rotTo = Quaternion.Euler(20, 33f, -3f).eulerAngles;
		}
        float posDuration = Vector3.Distance(target.transform.position, posTo) / 20;
		float rotDuration = Quaternion.Angle(target.transform.rotation, Quaternion.Euler(rotTo)) / 170f;
		// The duration is the larger of distance/20 and angle/170, so neither tween runs faster
		// than its pace.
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
