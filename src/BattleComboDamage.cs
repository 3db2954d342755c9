using UnityEngine;

/// <summary>
/// Shows the combo bonus as "+N%" with a localized caption, restarting changeFX on each call; hide
/// deactivates the object only when show has run since the last hide.
/// </summary>
public class BattleComboDamage : MonoBehaviour {
	public UILabel numberLabel;
	public UILabel numberIcon;
	public GameObject changeFX;

	private bool isShow = false;
	public void show(int percent) {
		changeFX.SetActive(false);
		// Turning the effect off and on restarts it.
		changeFX.SetActive(true);

		numberLabel.text =  "+" + percent.ToString() + "%";
		numberIcon.text = LocalizationLoader.getNS(50034);
		
		if (isShow) {

		} else {
			isShow = true;
		}

		gameObject.SetActive(true);
	}

	public void hide() {
		if (!isShow) {
			return;
		}
		changeFX.SetActive(false);
		isShow = false;
		gameObject.SetActive(false);
	}

	void Awake() {
		changeFX.SetActive(false);
		numberIcon.text = LocalizationLoader.getNS(50034);
	}
}
