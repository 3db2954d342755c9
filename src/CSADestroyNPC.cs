/*
 * Removes the target character from the field and from the cutscene's added-NPC list, then
 * finishes.
 */
using UnityEngine;

public class CSADestroyNPC : CutSceneAnimation {
    
    protected override void internalPlay() {
        var character = target.GetComponent<Character>();
		Field.instance.removeCharacter(character);
		CutSceneManager.getAddedNPCList().Remove(character.gameObject);
        finishCallback();
    }
}
