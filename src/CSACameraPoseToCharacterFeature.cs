/*
 * Brings the field camera to a close offset beside a character, 4.4 units along x and 3.2 up,
 * moving and rotating over one shared duration and finishing when the rotation tween completes.
 */
using UnityEngine;

public class CSACameraPoseToCharacterFeature : CutSceneAnimation {
    public GameObject character;

    protected override void internalPlay() {
        target = Field.instance.mycamera.gameObject;
		
		Vector3 posTo = character.transform.position + new Vector3(4.4f, 3.2f, 0.0f);
		Vector3 rotTo = Quaternion.Euler(18.0f, 270.0f, 0.0f).eulerAngles;
		
		// Right-side characters get the mirrored offset and yaw 90 instead of 270, so in both
		// cases the camera's forward points along x back toward the character.
		if (character.GetComponent<Character>().side == Character.Side.SIDE_RIGHT) {
			posTo = character.transform.position + new Vector3(-4.4f, 3.2f, 0.0f);
            rotTo = Quaternion.Euler(18.0f, 90.0f, 0.0f).eulerAngles;
		}
        float posDuration = Vector3.Distance(target.transform.position, posTo) / 20;
        float rotDuration = Quaternion.Angle(target.transform.rotation, Quaternion.Euler(rotTo)) / 170f;
        // For example, 8 units at 20 per second is 0.4 s, and a 170° turn at 170° per second is 1
        // s, so both tweens use 1 s.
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
