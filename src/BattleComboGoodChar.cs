using UnityEngine;

/// <summary>
/// Animates one character of a rating banner; it needs a UILabel on the same object. show fades
/// alpha 0 to 1 over 0.167s while scaling from 0 up to 4 in 0.067s, then down to 1 over 0.1s.
/// fadeout takes alpha from 1 to 0 in 0.4s.
/// </summary>
public class BattleComboGoodChar : MonoBehaviour {
	private UILabel thisLabel;

	public static float scaleTime = 0.2f;

	void Awake () {
		thisLabel = gameObject.GetComponent<UILabel>();
	}

	public void show() {
		gameObject.SetActive(true);
		transform.localScale = new Vector3(0, 0, 0);

		alpha(0);

		LeanTween.value(gameObject, alpha, 0, 1, 0.167f);
		LeanTween.scale(gameObject, new Vector3(4f, 4f, 4f), 0.067f);
		LeanTween.scale(gameObject, new Vector3(1f, 1f, 1f), 0.1f).setDelay(0.067f);
	}

	public void fadeout() {
		LeanTween.value(gameObject, alpha, 1, 0, 0.4f);
	}

	private void alpha(float a) {
		// Keeps the label's colour and changes only its alpha.
		thisLabel.color = new Color(thisLabel.color.r, thisLabel.color.g, thisLabel.color.b, a);
	}
}
