/*
 * Relays fade-out events to Field: the scene change back, then the end of the big skill.
 */
using UnityEngine;

public class BattleUIFadeout : MonoBehaviour {
	
	public void changeSceneBack(){
		Field.instance.bigSkillChangeSceneBack();
		Debug.Log("2");
	}
	
	public void fadeoutFinished(){
		Field.instance.bigSkillFinished();
	}
}
