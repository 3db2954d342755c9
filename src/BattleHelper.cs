using UnityEngine;

public class BattleHelper : MonoBehaviour {
	private bool isPausing = false;

	// 剩余的时间
	public float timeRest = 30.0f;

	// Use this for initialization
	void Start () {
		timeRest = 30f;
	}

	// Update is called once per frame
	void Update () {
		if (!isPausing) {
			timeRest -= Time.deltaTime;
		}
	}

	public void dieHelper() {
		Field.instance.makeHelperDisappear();
	}

	public void pause() {
		isPausing = true;
	}

	public void resume() {
		isPausing = false;
	}
}
