using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Creates speech and skill bubbles as children of this panel. Only one skill bubble is kept:
/// adding a new one destroys the previous, and currentSkillBubbleFinished clears the reference.
/// Dialog bubbles accumulate in bubbleList, and hideAllDialogs shrinks and destroys each one still
/// alive.
/// </summary>
public class BattleDialogPanel : MonoBehaviour {
	public GameObject dialogPrefab;
	public GameObject skillPrefab;

	public List<BattleDialogBubble> bubbleList = new List<BattleDialogBubble>();

	private BattleSkillBubble currentSkillBubble;
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	// 当前的skillbubble结束的时候, 通知一下panel
	public void currentSkillBubbleFinished() {
		currentSkillBubble = null;
	}

	public BattleSkillBubble addSkillBubble(GameObject c, string content) {
		// 有一个skill在放, 就把他杀掉
		if (currentSkillBubble != null) {
			// Destroys the running skill bubble so two never overlap.
			Destroy(currentSkillBubble.gameObject);
		}


		GameObject d = Instantiate(skillPrefab) as GameObject;

		BattleSkillBubble s = d.GetComponent<BattleSkillBubble>();

		// Setting transform.parent keeps the world transform, so local scale and rotation are
		// reset to identity afterwards.
		s.transform.parent = transform;
		s.transform.localScale = new Vector3(1, 1, 1);
		s.transform.localRotation = Quaternion.Euler(0f, 0f, 0f);

		s.setDialog(c, content);

		// 记录一下当前在放的skill bubble
		currentSkillBubble = s;

		return s;
	}

	public BattleDialogBubble addDialog(GameObject c, string content) {
		
		GameObject d = Instantiate(dialogPrefab) as GameObject;

		BattleDialogBubble b = d.GetComponent<BattleDialogBubble>();

		b.transform.parent = transform;
		b.transform.localScale = new Vector3(1, 1, 1);
		b.transform.localRotation = Quaternion.Euler(0f, 0f, 0f);
		
		b.setDialog(c, content);

		// Entries are never removed, so destroyed bubbles remain here and compare equal to null.
		bubbleList.Add(b);

		return b;
	}

	// 指定位置显示
	public BattleDialogBubble addDialog(string content, Vector2 pos) {
		GameObject d = Instantiate(dialogPrefab) as GameObject;

		BattleDialogBubble b = d.GetComponent<BattleDialogBubble>();

		b.transform.parent = transform;
		// pos is a 0 to 1 fraction of the screen: (0.5, 0.5) gives (0, 0), and (0, 0) gives (-640,
		// -360).
		b.transform.localPosition = new Vector3(pos.x * 1280 - 640, pos.y * 720 - 360, 0);
		b.transform.localScale = new Vector3(1, 1, 1);
		b.transform.localRotation = Quaternion.Euler(0f, 0f, 0f);
		
		// A null anchor makes Update leave the bubble at this fixed position.
		b.setDialog(null, content);

		bubbleList.Add(b);

		return b;
	}

	public void hideAllDialogs() {
		for (int i = 0; i < bubbleList.Count; i++) {
			// Unity's null comparison skips bubbles already destroyed.
			if (bubbleList[i] != null)
				bubbleList[i].hide();
		}
	}
}
