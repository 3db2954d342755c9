/*
 * Shows a dialog bubble, attached to the target's emotion object or placed at position2D, keeps it
 * up for a reading time based on text length, then hides it and finishes.
 */
using UnityEngine;

public class CSADialog : CutSceneAnimation {
    public string content;

    //如果target不为空，则会依附在target上，否则将使用position2D
    public Vector2 position2D;
	
    private BattleDialogBubble dialogObj;

    protected override void internalPlay() {
        if (target != null) {
			var script = target.GetComponent<Character>();
            dialogObj = Field.instance.dialogPanel.addDialog(script.emotion.gameObject, content);
            dialogObj.show();	
		}
		else {
			dialogObj = Field.instance.dialogPanel.addDialog(content, position2D);
			dialogObj.show();	
		}

        if(content == null)
        {
            Debug.LogError("对话无内容");
        }
        // The duration is character count divided by readSpeed, and null content counts as zero
        // length.
        float duration = (float)(content == null ? 0 : content.Length) / CutSceneManager.readSpeed;

        // For language types 4 and 1 the time stands; for all others it is cut to a third, then
        // raised to dialogMinTime if shorter.
        if(SanguoPlayer.getPlayerLanguageType==4||SanguoPlayer.getPlayerLanguageType==1)
        {

        }
        else
        {
            duration /= 3;
        }
        if (duration < CutSceneManager.dialogMinTime) {
            duration = CutSceneManager.dialogMinTime;
        }
        LeanTween.delayedCall(duration, internalFinishCallback);
    }
    
    private void internalFinishCallback(object obj) {
		if (dialogObj != null) {
			dialogObj.hide();
		}
        finishCallback();
    }
	
	/// <summary>
	/// Runs the same hide-and-finish path right away.
	/// </summary>
	public void forceFinish() {
		internalFinishCallback(null);	
	}
}
