/*
 * Invokes the stored callback and finishes immediately within the same play call.
 */
using UnityEngine;

public class CSACallback : CutSceneAnimation {
    public Callback callback;
    protected override void internalPlay() {
        callback();
        finishCallback();
    }

}
