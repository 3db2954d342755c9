using UnityEngine;

/// <summary>
/// Main character behaviour with no logic; run-in moves are handled by SanguoHomeChamber.
/// </summary>
public class SanguoHomeMainCharacter : MonoBehaviour {

	public SanguoHomeMainCharacter() {
	}
	
	// Use this for initialization
	void Start () {
	}

	// Update is called once per frame
	void Update () {
	}

	public void init() {
	}

	public void runInFromLeft() {
	}

	public void runInFromRight() {
	}

}
