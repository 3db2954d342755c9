/*
 * Waits delayTime seconds through a LeanTween delayed call, then finishes; nothing is moved.
 */
using UnityEngine;

public class CSADelay : CutSceneAnimation {
    public float delayTime;
	
    protected override void internalPlay() {
        LeanTween.delayedCall(delayTime, internalFinishCallback);
    }
    
    private void internalFinishCallback(object obj) {
        finishCallback();
    }
}
