/*
 * Panel subclass that, once started, slides in from below and back out downward by an offset of
 * 200 units.
 */
using UnityEngine;

public class SanguoDownWidget : SanguoPanel {

	public GameObject leftObj;
	public GameObject rightObj;
	
	public SanguoDownWidget () {
	}
	

	private void Start ()
	{
		moveDirection = MoveDirection.MD_Xia;
		moveOffset = 200;
	}
	
	void onDestroy () {
	}
	
	public void updateUI() {
	}

	public void showLeft () {
	}
	

	public void hideLeft () {
	}

	public void showRight () {
	}

	public void hideRight () {
	}
}
