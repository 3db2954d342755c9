/*
 * Turns a HomeCharacter by horizontal pointer drag: onPress records the pointer and starts
 * dragging, Update rotates each frame while dragging, onRelease stops it, and OnClick runs the
 * callback from setCall if one is set.
 */
using UnityEngine;

public class ModelRotate : MonoBehaviour {
	
	public HomeCharacter	homeCharacter;
	
	private bool isPressed;
	private Vector3 pressedPos;
	private Callback m_call;

	void Update () {
		if (homeCharacter == null) {
			return;
		}
		
		if (isPressed) {
			Vector2 current = Input.mousePosition;
			// Measured from the previous frame, not from the press: dragging right 5 pixels gives
			// move = -5.
			float move      = pressedPos.x - current.x;
			homeCharacter.rotateBy(move / 1f);
			pressedPos      = Input.mousePosition;
		}
	}
	
	public void setCall( Callback call)
	{
		m_call = call;
	}
	
	public void onPress() {
		Debug.Log("on press");
		isPressed   = true;
		pressedPos  = Input.mousePosition;
	}
	
	public void onRelease() {
		Debug.Log("on release");
		isPressed   = false;		
	}
	
	public void OnClick()
	{
		if(m_call!=null)
			m_call();
	}
}
