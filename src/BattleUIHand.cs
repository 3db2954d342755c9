using UnityEngine;

public class BattleUIHand : MonoBehaviour {
	public static BattleUIHand instance;
	

	/// <summary>
	/// Hidden as soon as it wakes; others reach it through instance and turn it on when needed.
	/// </summary>
	void Awake(){
		gameObject.SetActive(false);
		instance = this;
	}
	

	
	// Update is called once per frame
	void Update () {
	}
}
