/*
 * Freeze timer for a Character: after start(t), Update adds deltaTime and, once past freezeTime,
 * sends continueFuncName by SendMessage. cancel stops it without sending.
 */
using UnityEngine;

public class HurtTimer : MonoBehaviour {

	public Character character;
	public float freezeTime = 0;

	public float freezeTimeAcc = 0;

	private bool isFreezing = false;
	public string continueFuncName;

	private bool isPaused = false;

	// Use this for initialization
	void Start () {
		freezeTimeAcc = 0;
	}
	
	void Update () {
		if(isFreezing){
			freezeTimeAcc += Time.deltaTime;
			if(freezeTimeAcc > freezeTime){
				isFreezing = false;
				character.SendMessage(continueFuncName);
			}
		}
	}

	public void pause(){
		if(isFreezing){
			isFreezing = false;
			isPaused = true;
		}
	}

	public void resume(){
		if(isPaused){
			isFreezing = true;
			isPaused = false;
		}
	}

	public void start(float t){
		isFreezing = true;
		freezeTime = t;
		freezeTimeAcc = 0;
	}

	/// <summary>
	/// Only guarantees at least t remains: with freezeTime 1 and freezeTimeAcc 0.7, addTime(0.5)
	/// sets freezeTime to 1.2, addTime(0.2) changes nothing.
	/// </summary>
	public void addTime(float t){
		if(isFreezing){
			float currentLeftTimeAcc = freezeTime - freezeTimeAcc;
			if(currentLeftTimeAcc > t){
				//do not add time
			}else{
				freezeTime += t - currentLeftTimeAcc;
			}
		}else{
			start(t);
		}
	}

	public void cancel(){
		isFreezing = false;
	}
}
