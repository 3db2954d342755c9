/*
 * Does no work and finishes as soon as it is played.
 */
using UnityEngine;

public class CSACreateNPC : CutSceneAnimation {
    
    protected override void internalPlay() {
        finishCallback();
    }
}
