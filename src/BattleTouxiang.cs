using UnityEngine;

public class BattleTouxiang : MonoBehaviour {
	
	// Use this for initialization
	void Start () {
		// The avatar effect is started a quarter second after the object starts; the scene switch
		// and the big-skill animation both follow from it.
		LeanTween.delayedCall(0.25f,AvatarAnimInAllWhite);
	}
	
	// Update is called once per frame
	void Update () {
	}

	public void AvatarAnimFinished(){
		Field.instance.mycamera.removeAvatarAnim();
		Field.instance.startPlayBigSkillAnimation();
	}
	/// <summary>
	/// Order matters: the scene is changed before the avatar is removed and the big skill starts
	/// playing.
	/// </summary>
	public void AvatarAnimInAllWhite(){
		Field.instance.bigSkillChangeScene();
		AvatarAnimFinished();
	}
}
