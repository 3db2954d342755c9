using UnityEngine;

/// <summary>
/// Writes state messages to the Unity console while showStateLog is on; instance is set in Start,
/// so earlier callers see null.
/// </summary>
public class BattleLogManager : MonoBehaviour { 
	public static BattleLogManager instance;

	public bool showStateLog = true;
	// Use this for initialization
	void Start () {
		instance = this;
	}

	public void stateLog(string str) {
		if (showStateLog) {
			Debug.Log(str);
		}
	}
}
