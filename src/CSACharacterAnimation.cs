/*
 * Plays a named animation on the target character and finishes either at once or after the clip's
 * length.
 */
using UnityEngine;

public class CSACharacterAnimation : CutSceneAnimation {
    public bool finishImmediate;
	public string animName;
	
    protected override void internalPlay() {
        var script = target.GetComponent<Character>();
        // A target without a Character finishes without playing.
        if (script == null) {
            finishCallback();
            return;
        }
		
		// A null, empty or "-1" name means no animation, so the step finishes without playing.
		if (animName == null || animName == string.Empty || animName == "-1") {
			finishCallback();
			return;
		}
        
        script.animationCallback.play(animName, 0.0f, 1f);
        // finishImmediate lets the owner continue while the clip still plays.
        if (finishImmediate) {
            finishCallback();
        }
        else {
            float length = script.animationCallback.animation[animName].length;
            LeanTween.delayedCall(length, internalFinishCallback);
        }
    }

    private void internalFinishCallback(object obj) {
        finishCallback();
    }
}
