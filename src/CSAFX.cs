/*
 * Plays an effect at posIndex, an animation on the target character, or both, waits for the longer
 * of duration and the clip length, then destroys the effect and finishes.
 */
using UnityEngine;

public class CSAFX : CutSceneAnimation {
	public string fxName;
	public int posIndex;
	public float duration;
	public string animName;
	
	private GameObject fxObj;
	
    protected override void internalPlay() {
        var script = target.GetComponent<Character>();
		
		if (fxName != null) {
			fxObj = script.playCutSceneFX(fxName, posIndex);
		}
        
		if (animName != null) {
	        script.animationCallback.play(animName, 0.0f, 1f);
		}
		
		// With neither set it finishes now; with only the clip it waits the clip length; with only
		// the effect it waits duration.
		if (fxName == null && animName == null) {
			internalFinishCallback(null);
		}
		else if (fxName == null) {
            float length = script.animationCallback.animation[animName].length;
            LeanTween.delayedCall(length, internalFinishCallback);
		}
		else if (animName == null) {
            LeanTween.delayedCall(duration, internalFinishCallback);
		}
		else {
			// With both set, for example duration 1.5 and a 2.0 s clip, it waits 2.0 s.
			float realDuration = duration;
            float l = script.animationCallback.animation[animName].length;
			if (realDuration < l) {
				realDuration = l;
			}
            LeanTween.delayedCall(realDuration, internalFinishCallback);
		}
    }
	
	/// <summary>
	/// The effect object is destroyed only if one was created.
	/// </summary>
	private void internalFinishCallback(object obj) {
		if (fxObj != null) {
			Object.Destroy(fxObj);
		}
        finishCallback();
	}
    
}
