/*
 * Has the target character cast the skill at skillIndex through castSkill.
 */
using UnityEngine;


public class CSACastSkill : CutSceneAnimation {
    public int skillIndex;
    
    protected override void internalPlay() {
        var script = target.GetComponent<Character>();
 
		script.castSkill(skillIndex, false, 1);
    }
}
