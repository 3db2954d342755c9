/*
 * Drives the on-screen combo counter. The first nonzero count slides the root panel in, and later
 * nonzero counts only refresh the number, damage and bonus labels. A count of zero shows a rating
 * banner chosen from the last count reached, then slides the panel out. isShow records whether the
 * panel is in or moving in, and lastCombo carries the final count from updateComboNumber to the
 * closing zero call. Awake parks the panel 600 units right of its shown position.
 */
using UnityEngine;

public class BattleCombo : MonoBehaviour {
	public GameObject comboNumFX;
	public UILabel comboNumLabel;
	public UISprite comboIconLabel;
	public UILabel damageAddNumLabel;
	public UILabel damageAddIconLabel;
	public UILabel totalDamageLabel1;
	public UILabel totalDamageLabel2;
	public BattleComboDamage comboDamage;

	public GameObject root;
	private bool isShow = false;

	// 伤害有没有出现
	private bool isDamageShow = false;

	private Vector3 comboShowPos = new Vector3(1203, -288, 0);
	private Vector3 comboHidePos;

	private Vector3 comboLabelShowPos = new Vector3(-127, 202, 0);
	private Vector3 comboLabelHidePos;

	public BattleComboGood good;
	public BattleComboGood great;
	public BattleComboGood excellent;
	public BattleComboGood perfect;
	public BattleComboGood fantastic;

	private static float comboShowTime = 0.2f;

	private int lastCombo = 0;
	void Awake () {
		comboNumFX.SetActive(false);
		// The hidden position is the shown one moved 600 units right, so (1803, -288, 0).
		comboHidePos = comboShowPos + new Vector3(600, 0, 0);
		root.transform.localPosition = comboHidePos;

		comboLabelHidePos = comboLabelShowPos + new Vector3(600, 0, 0);

		// Stretches the icon to 1.2 vertically over 0.1s, then back to 1 after a 0.1s delay.
		beatIcon();
	}

	void beatIcon() {
		comboIconLabel.transform.localScale = new Vector3(1, 1, 1);
		LeanTween.scale(comboIconLabel.gameObject, new Vector3(1f, 1.2f, 1), 0.1f);
		LeanTween.scale(comboIconLabel.gameObject, new Vector3(1f, 1f, 1), 0.1f).setDelay(0.1f);
	}

	public void show(int comboCount, int damage) {
		// combo数为0, 显示combo结束
		if (comboCount == 0) {
			// 如果是完美, 就不说锻炼好
			if (lastCombo >= 100) {
				// Thresholds are checked from highest down, so only one banner plays: a last count
				// of 45 shows excellent, and below 10 shows none.
				fantastic.show();
			}
			else if (lastCombo >= 70) {
				perfect.show();
			} else if (lastCombo >= 40) {
				excellent.show();
			} else if (lastCombo >= 20) {
				great.show();
			} else if (lastCombo >= 10) {
				good.show();
			}
			hide();
			// Cleared after hiding so a further zero call without a new combo shows no banner.
			lastCombo = 0;
		} else {
			// combo数不为0, 开始combo
			// 有tween, 就修改文字
			if (isShow) {
				updateComboNumber(comboCount, damage);
			} else {
				isShow = true;
				
				// tween 出现
				LeanTween.cancel(root);

				// The pending slide-out has a 0.4s delay, so it is cancelled before sliding in;
				// otherwise it could pull the panel away afterwards.
				LeanTween.moveLocal(root, comboShowPos, comboShowTime);

				updateComboNumber(comboCount, damage);
			}
		}
	}

	// 消失
	public void hide() {
		if (isShow) {
			isShow = false;
			LeanTween.cancel(root);
			LeanTween.moveLocal(root, comboHidePos, comboShowTime).setDelay(0.4f);
			comboDamage.hide();
		} else {
		}		
	}

	private void updateComboNumber(int newComboNum, int damage) {
		comboNumFX.SetActive(false);
		// Turning the effect off and on restarts it on every update.
		comboNumFX.SetActive(true);

		// combo数
		comboNumLabel.text = newComboNum.ToString();

		// 伤害数
		LeanTween.cancel(totalDamageLabel1.gameObject);
		// Earlier pulse tweens were just cancelled, so the scale is reset before this 0.2s grow
		// and 0.2s shrink.
		totalDamageLabel1.transform.localScale = new Vector3(1, 1, 1);
		LeanTween.scale(totalDamageLabel1.gameObject, new Vector3(1.3f, 1.3f, 1.3f), 0.2f);
		LeanTween.scale(totalDamageLabel1.gameObject, new Vector3(1f, 1f, 1f), 0.2f).setDelay(0.2f);
		totalDamageLabel1.text = damage.ToString();

		if (newComboNum >= 20 && newComboNum % 10 == 0) {
			// Bonus every 10 combos from 20 on, e.g. 20 gives +5%, 30 gives +7%, 50 gives +11%.
			int num = (newComboNum - 20) / 10 * 2 + 5;
			comboDamage.show(num);
		}

		lastCombo = newComboNum;
	}

	public void enterBigskillMode() {
		// Scales the panel 1.5 and moves it to y -448; exitBigskillMode restores scale 1 at y
		// -288, both with x 1237 rather than the 1203 of comboShowPos.
		root.transform.localScale = new Vector3(1.5f, 1.5f, 1.5f);
		root.transform.localPosition = new Vector3(1237, -448, 0);
	}

	public void exitBigskillMode() {
		root.transform.localScale = new Vector3(1f, 1f, 1f);
		root.transform.localPosition = new Vector3(1237, -288, 0);
	}
}
