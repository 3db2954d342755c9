using UnityEngine;

/// <summary>
/// Bubble attached to a character that turns each frame to match the character's facing. Start
/// gives it its own material and sets its scale to zero.
/// </summary>
public class BattleEmoiconBubble : MonoBehaviour {
	public enum BattleEmotion {
		BE_HAIPA,		// 害怕
		BE_FENNU,		// 愤怒
		BE_HAOZHAN,		// 好战
		BE_WEIXIAN,		// 危险
		BE_LEI
	};

	public Material emotionMaterialPrefab;
	private Material emotionMaterial;
	public GameObject emotion;

	public Character character;

	// Use this for initialization
	void Start () {
		emotionMaterial = new Material(emotionMaterialPrefab);
		// Copying the material keeps changes to it from reaching the prefab material or other
		// bubbles.
		emotion.renderer.material = emotionMaterial;

		transform.localScale = new Vector3(0, 0, 0);
	}
	
	// Update is called once per frame
	void Update () {
		// 始终和人物面对面

		if (character.direction == Character.Direction.D_RIGHT) {
			transform.localRotation = Quaternion.Euler(0, 0, 0);
		} else {
			// Any facing other than right mirrors the bubble 180 degrees around Y.
			transform.localRotation = Quaternion.Euler(0, 180, 0);
		}
	}

	public void showDialog(string content) {
	}

	public void showEmotion(BattleEmotion e) {
	}
}
