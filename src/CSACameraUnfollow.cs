/*
 * Ends the field camera's follow through endFollow, then finishes immediately.
 */
using UnityEngine;

public class CSACameraUnfollow : CutSceneAnimation {
    protected override void internalPlay() {
        Field.instance.mycamera.endFollow();
        finishCallback();
    }
}
