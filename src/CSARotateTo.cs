/*
 * Rotates the target to fixed Euler angles over a constant half second, then finishes.
 */
using UnityEngine;

public class CSARotateTo : CutSceneAnimation {
    public Vector3 to;
    
    protected override void internalPlay() {
        float duration = 0.5f;
        LeanTween.rotate(target, to, duration).setOnComplete(internalCallback);
    }
    
    private void internalCallback(object obj) {
        finishCallback();
    }
}
