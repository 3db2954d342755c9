using UnityEngine;

/// <summary>
/// Accumulates hits into a running combo and passes the count and summed damage to BattleCombo on
/// each hit. Update ends the combo once more than one second passes without an increaseComboCount
/// call, sending count zero so the display rates and hides. The class also keeps maxCombo and
/// returns a damage factor by combo length.
/// </summary>
public class BattleComboManager : MonoBehaviour {
	public BattleCombo battleCombo;

	private bool isComboing = false;

	private int currentComboCount = 0;

	private int currentDamage = 0;

	public int maxCombo = 0;

	private float comboTimeAcc = 0;

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		if (isComboing) {
			comboTimeAcc += Time.deltaTime;
			if (comboTimeAcc > 1) {
				comboFinish();
			}
		}
	}

	public void init() {
		// Clears all state, including maxCombo.
		maxCombo = 0;
		isComboing = false;
		currentComboCount = 0;
		currentDamage = 0;
		comboTimeAcc = 0;
	}

	public void increaseComboCount(Character c, int amount, int damage) {
		if (isComboing) {
			currentComboCount += amount;
			currentDamage += damage;
		} else {
			//不在连击中就重算, 有可能是echo过来的
			currentComboCount = amount;
			// A call with amount 0 outside a combo starts the count at 0.
			currentDamage = damage;
		}

		// 有连击且不是echo的才计算
		if (currentComboCount % 5 == 0 && amount > 0) {
			// Energy comes only when the new total lands on a multiple of 5 with a positive
			// amount: 8 + 2 = 10 grants it, while 9 + 2 = 11 skips it.
			Field.instance.makeEnergy(c, 1, 1);
		}

		isComboing = true;
		battleCombo.show(currentComboCount, currentDamage);

		if (maxCombo < currentComboCount) {
			maxCombo = currentComboCount;
		}

		// Any hit restarts the one-second window.
		comboTimeAcc = 0;
	}

	private void comboFinish() {
		isComboing = false;
		battleCombo.show(0, currentDamage);

		currentComboCount = 0;
		currentDamage = 0;
		comboTimeAcc = 0;
	}

	public float getComboCoef() {
		if (isComboing) {
			// 19 hits give 1, 20 to 49 give 1.1, 300 or more give 1.5; outside a combo the factor
			// is always 1.
			if (currentComboCount < 20) {
				return 1f;
			} else if (currentComboCount < 50) {
				return 1.1f;
			} else if (currentComboCount < 100) {
				return 1.2f;
			} else if (currentComboCount < 300) {
				return 1.3f;
			} else {
				return 1.5f;
			}
		} else {
			return 1f;
		}
	}
}
