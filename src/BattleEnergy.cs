using UnityEngine;

/// <summary>
/// Flying energy orb. init converts a world position into 1280×720 UI coordinates and starts a
/// one-second eased path to the fixed corner (-615, -330). On arrival it adds nuqiAmount, plays the
/// effect and destroys itself.
/// </summary>
public class BattleEnergy : MonoBehaviour {
	private Vector3 screenPos;
	private int nuqiAmount = 1;

	public void init(Vector3 pos3D, int amount) {
		Vector3 pos_ = Camera.main.WorldToScreenPoint(pos3D);
		screenPos = new Vector3(pos_.x / Camera.main.pixelWidth * 1280 - 640, pos_.y / Camera.main.pixelHeight * 720 - 360, 0);
		nuqiAmount = amount;
		transform.localPosition = screenPos;
		
		internalInit();
	}

	void internalInit() {
		Vector3 dest = new Vector3(-615, -330, 0);

		Vector3 direction = (screenPos - dest).normalized;

		// Perpendicular to the start–destination direction within the screen plane, used to bow
		// the path sideways.
		Vector3 vup = Vector3.Cross(direction, Vector3.forward);

		// Only the sign of this random value is used, to pick the side of the bend.
		float o = Random.Range(-100f, 100f);

		// These are fractions of the sum of the two points: start (300, 0) with the fixed
		// destination gives p2 (-210, -220) and p3 (-105, -110) before the 200-unit side offset.
		Vector3 p2 = (screenPos + dest) / 3f * 2f;
		Vector3 p3 = (screenPos + dest) / 3f;

		// 决定从走的那侧绕
		if (o > 0) {
			p2 += vup * 200;
			p3 += vup * 200;
		} else {
			p2 += (-vup) * 200;
			p3 += (-vup) * 200;
		}

		Vector3[] pathArray = new Vector3[4] { 
			screenPos, p2,p3, dest
		};

		LeanTween.moveLocal(gameObject, pathArray, 1f).setEase(LeanTweenType.easeInCubic).setOnComplete(flyFinished);
	}

	void flyFinished() {
		CharacterDataModel.increaseNuqi(nuqiAmount, true);
		BattleCardManager.instance.playNuqiFX(nuqiAmount);
		Destroy(this.gameObject);
	}
}
