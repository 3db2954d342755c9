using UnityEngine;

/// <summary>
/// Speech bubble on the UI canvas. Each frame it projects a point 0.5 units below its anchor to the
/// screen and maps it into 1280×720 coordinates centred at zero. With no anchor it stays where it
/// was placed.
/// </summary>
public class BattleDialogBubble : MonoBehaviour {
	public GameObject anchor;
	public UILabel contentLabel;

	public void setDialog (GameObject _anchor, string text) {
		anchor = _anchor;

		string t = text;
		// Each '#' becomes a line break.
		t = t.Replace("#", "\n");

		contentLabel.text = t;
	}
	
	// Update is called once per frame
	void Update () {
		if (anchor != null) {
			Vector3 pos = Camera.main.WorldToScreenPoint(anchor.transform.position - new Vector3(0, 0.5f, 0));
			// A point at half the pixel width maps to x 0, and pixel 0 maps to -640.
			Vector3 pos2 = new Vector3(pos.x / Camera.main.pixelWidth * 1280 - 640, pos.y / Camera.main.pixelHeight * 720 - 360, 0);
			transform.localPosition = pos2;
		}
	}

	public void show() {

		gameObject.transform.localScale = new Vector3(0f, 0f, 0f);

		LeanTween.scale(gameObject, new Vector3(1.2f, 1.2f, 1.2f), 0.3f);
		LeanTween.scale(gameObject, new Vector3(1f, 1f, 1f), 0.1f).setDelay(0.3f);

	}

	public void hide() {
		LeanTween.scale(gameObject, new Vector3(0, 0, 0), 0.1f);
		// Destroyed once the 0.1s shrink has had time to run.
		Destroy(gameObject, 0.1f);
	}
}
