using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Rating banner whose child objects each get a BattleComboGoodChar in Awake. show pops the
/// children in one after another, 0.02s apart. Once all have started plus 0.2s, it fades them out
/// and grows the banner from 0.8 to full scale over 0.4s.
/// </summary>
public class BattleComboGood : MonoBehaviour {
	List<BattleComboGoodChar> labels = new List<BattleComboGoodChar>();
	public static float interval = 0.02f;

	public static float fadeoutTime = 0.3f;

	void Awake() {
		// At this point the list is still empty, so this hides nothing.
		hide();

		for (int i = 0; i < transform.childCount; i++) {
			Transform t = transform.GetChild(i);
			BattleComboGoodChar label = t.gameObject.AddComponent<BattleComboGoodChar>();
			labels.Add(label);
		}
	}

	public void show() {
		gameObject.SetActive(true);
		gameObject.transform.localScale = new Vector3(0.8f, 0.8f, 0.8f);

		// With five children, 5 × 0.02 + 0.2 = 0.3s.
		LeanTween.delayedCall(gameObject, labels.Count * interval + 0.2f, scaleGame).setEase(LeanTweenType.easeInCubic);

		for (int i = 0; i < labels.Count; i++) {
			LeanTween.delayedCall(labels[i].gameObject, interval * i + 0.001f, labels[i].show);
			LeanTween.delayedCall(labels[i].gameObject, labels.Count * interval + 0.2f, labels[i].fadeout);
		}
	}

	void scaleGame() {
		LeanTween.scale(gameObject, new Vector3(1f, 1f, 1f), 0.4f);
	}

	public void hide() {
		for (int i = 0; i < labels.Count; i++) {
			labels[i].gameObject.SetActive(false);
		}
	}
}
