/*
 * Plays all child animations at once and finishes when every one has called back, counting down a
 * shared counter.
 */
using UnityEngine;
using System.Collections;

public class CSASpawn : CutSceneAnimation {
    private ArrayList animArray;
    private int playingAnimCount;
    
    public CSASpawn() {
        animArray = new ArrayList();
        playingAnimCount = 0;
    }
    
    public void addAnim(CutSceneAnimation anim) {
        animArray.Add(anim);
    }

    protected override void internalPlay() {
        // An empty list finishes immediately, since no child would call back.
        playingAnimCount = animArray.Count;
        if (playingAnimCount == 0) {
            finishCallback();
            return;
        }
        
        for (int i = 0; i < animArray.Count; ++i) {
            CutSceneAnimation anim = (CutSceneAnimation)(animArray[i]);
            // The counter is set before any child plays, because a child that finishes at once
            // calls back during this loop.
            anim._finishCallback = internalFinishCallback;
            anim.play();
        }
    }
    
    /// <summary>
    /// For example, with three children the count goes 3, 2, 1, 0, and only the third callback
    /// finishes the spawn.
    /// </summary>
    private void internalFinishCallback() {
        playingAnimCount -= 1;
        if (playingAnimCount < 0) {
            Debug.LogError("Spawn : playing anim count < 0");
        }
        if (playingAnimCount == 0) {
            finishCallback();
        }
    }
}
