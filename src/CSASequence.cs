/*
 * Runs child animations one after another: each child's finish callback is redirected to start the
 * next, and the sequence finishes after the last child.
 */
using UnityEngine;
using System.Collections;

public class CSASequence : CutSceneAnimation {
    private ArrayList animArray;
    private int playIndex;
    
    public CSASequence() {
        animArray = new ArrayList();
        playIndex = 0;
    }
    
    public void addAnim(CutSceneAnimation anim) {
        animArray.Add(anim);
    }

    protected override void internalPlay() {
        // Resetting the index lets the same sequence replay from its first child; an empty list
        // finishes at once.
        playIndex = 0;
        playNext();
    }
    
    private void playNext() {
        if (playIndex >= animArray.Count) {
            finishCallback();
            return;
        }
        
        CutSceneAnimation anim = (CutSceneAnimation)(animArray[playIndex]);
        // The index advances before play, because a child that finishes within play calls back
        // into playNext right away.
        playIndex += 1;
        anim._finishCallback = internalFinishCallback;
        anim.play();
    }
    
    private void internalFinishCallback() {
        playNext();
    }
}
