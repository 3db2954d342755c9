/*
 * Base for cutscene steps: play registers the step as current and runs it, and finishCallback
 * unregisters it and notifies any owner.
 */
using UnityEngine;

public abstract class CutSceneAnimation  {
	public Callback _finishCallback;
	public GameObject target;
    
    protected abstract void internalPlay();
	
	public void play() {
        CutSceneManager.currentAnimationList.Add(this);
		internalPlay();
	}
	
	public void finishCallback() {
        CutSceneManager.currentAnimationList.Remove(this);
		if (_finishCallback != null) {
			_finishCallback();
		}
	}
    
}
