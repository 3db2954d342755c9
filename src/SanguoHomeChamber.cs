/*
 * Represents one room of the home scene, linked to its neighbours through left, right, top and
 * down. Moving the camera here either tweens it to cameraPos over 0.3 seconds or snaps it there.
 * Both paths end in cameramoveFinished, which runs the main character in along from→to when both
 * are set and then tells SanguoHome the move ended. LeanTween completion callbacks are looked up
 * by method name on this object, so runinFinished and cameramoveFinished must keep those names.
 */
using UnityEngine;
using System.Collections;

public class SanguoHomeChamber : MonoBehaviour {

	public Transform from;
	public Transform to;
	public Transform cameraPos;

	/// <summary>
	/// Shared by every chamber; run time is distance divided by this, so a 21-unit path takes 2
	/// seconds.
	/// </summary>
	public static float moveSpeed = 10.5f;
		
	public SanguoHomeChamber left;
	public SanguoHomeChamber right;
	public SanguoHomeChamber top;
	public SanguoHomeChamber down;

	private GameObject CameraPivotForPAD;
	
	void OnEnable () {		
	}
	
	// Use this for initialization
	void Start () {
		CameraPivotForPAD = SanguoPlayer.getObjByName(gameObject, "CameraPivotForPAD");
		
		float v = Screen.width * 1.0f/ Screen.height;
	}

	public void makeMainCharacterIn() {
		if (SanguoHome.instance.mainCharacter == null) {
			return;
		}

		if( from == null || to == null ){
			HomeCharacter tempHChar = SanguoHome.instance.mainCharacter;
			tempHChar.crossFade("idle01", 0.5f);
			LeanTween.rotate(tempHChar.gameObject, to.rotation.eulerAngles, 0.5f);
			return;
		}

		// Stops any tween still moving the character before it is teleported to the start point.
		LeanTween.cancel(SanguoHome.instance.mainCharacter.gameObject);
		SanguoHome.instance.mainCharacter.gameObject.SetActive(true);

		float dis = (from.position - to.position).magnitude;
		float time = (dis / moveSpeed);
		
		SanguoHome.instance.mainCharacter.gameObject.transform.position = from.position;
		SanguoHome.instance.mainCharacter.gameObject.transform.rotation = from.rotation;
		SanguoHome.instance.mainCharacter.playAnim("run");
		var fParam = new Hashtable();
		// Called by name on this gameObject once the move tween ends, turning the character to
		// face along to.
		fParam.Add("onComplete", "runinFinished");
		fParam.Add("onCompleteTarget", gameObject);
		LeanTween.move(SanguoHome.instance.mainCharacter.gameObject, to.position, time, fParam);
	}

	public void runinFinished() {
		HomeCharacter tempHChar = SanguoHome.instance.mainCharacter;
		tempHChar.crossFade("idle01", 0.5f);
		LeanTween.rotate(tempHChar.gameObject, to.rotation.eulerAngles, 0.5f);
	}

	public void moveCameraFromChamberToThis(bool animated) {
		if (animated) {
			Hashtable fParam = new Hashtable();
			fParam.Add("onComplete", "cameramoveFinished");
			fParam.Add("onCompleteTarget", gameObject);
			LeanTween.move(SanguoHome.instance.thisCamera.gameObject, cameraPos.position, 0.3f, fParam);

			rotateCameraToTargetRotation();
		} else {
			LeanTween.cancel(SanguoHome.instance.thisCamera.gameObject);
			SanguoHome.instance.thisCamera.gameObject.transform.position = cameraPos.position;
			SanguoHome.instance.thisCamera.gameObject.transform.rotation = cameraPos.rotation;
			// Snapping skips the tween, so the completion step is invoked directly and both paths
			// end the same way.
			cameramoveFinished();
		}
	}

	public void moveCameraToPivot(GameObject pivot) {
		LeanTween.move(SanguoHome.instance.thisCamera.gameObject, pivot.transform.position, 0.3f);
		LeanTween.rotate(SanguoHome.instance.thisCamera.gameObject, pivot.transform.rotation.eulerAngles, 0.3f);
	}

	public void moveCameraBackFromPivot(bool animated = true) {
		if (animated) {
			// Counterpart of moveCameraToPivot: returns to cameraPos over the same 0.3 seconds.
			LeanTween.move(SanguoHome.instance.thisCamera.gameObject, cameraPos.position, 0.3f);
			LeanTween.rotate(SanguoHome.instance.thisCamera.gameObject, cameraPos.rotation.eulerAngles, 0.3f);
		} else {
			SanguoHome.instance.thisCamera.gameObject.transform.position = cameraPos.position;
			SanguoHome.instance.thisCamera.gameObject.transform.rotation = cameraPos.rotation;
		}
	}

	public void rotateCameraToTargetRotation() {
		LeanTween.rotate(SanguoHome.instance.thisCamera.gameObject, cameraPos.rotation.eulerAngles, 0.3f);
	}

	public void cameramoveFinished() {
		if (from != null && to != null) {
			makeMainCharacterIn();
		}
		
		SanguoHome.instance.cameraMoveFinished();
	}

	public void reposeCamera() {
		SanguoHome.instance.isCameraMove = false;
		LeanTween.move(SanguoHome.instance.thisCamera.gameObject, cameraPos.position, 0.14f);
		SanguoHome.instance.maxTopTouch.SetActive(false);
	}
}
