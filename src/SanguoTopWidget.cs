/*
 * Shows the player's diamonds, money and stamina in a top bar whose left, middle and right
 * sections can be hidden. It slides in from above by 200 units and refreshes its labels through
 * SanguoPlayer's stateCallbackList while enabled. currentState records which sections are shown,
 * so callers can save it with cloneCurrentState and later restore it with setCurrentState.
 */
using UnityEngine;
using System.Collections.Generic;

public class SanguoTopWidget : SanguoPanel {

	public UILabel zhuanshiLabel; // diamond
	public UILabel jinbiLabel; // money
	public UILabel tiliLabel; // tili or energy
	public UILabel nameLabel;
	public UILabel lvlLabel;
	public UISprite expPanel;

	public GameObject leftObj;
	public GameObject middleObj;
	public GameObject rightObj;

	private TopWidgetState currentState = new TopWidgetState();

	public TopWidgetState cloneCurrentState() {
		// Returns a fresh copy, so later show/hide calls on this widget do not change the saved
		// state.
		return new TopWidgetState(){left = currentState.left, right = currentState.right, middle = currentState.middle};
	}
	
	public void setCurrentState(TopWidgetState s) {
		// Only sections whose flag differs are toggled; matching flags leave the objects
		// untouched.
		if (s.left != currentState.left) {
			if (s.left) {
				showLeft();
			} else {
				hideLeft();
			}
		}
		currentState.left = s.left;
		if (s.right != currentState.right) {
			if (s.right) {
				showRight();
			} else {
				hideRight();
			}
		}
		currentState.right = s.right;
		if (s.middle != currentState.middle) {
			if (s.middle) {
				showMiddle();
			} else {
				hideMiddle();
			}
		}
		currentState.middle = s.middle;
	}

	public override void onEnter(bool b, bool m = false) {
		base.onEnter(b, m);
		if (SanguoPlayer.instance != null) {
			// Delegates built from the same instance method compare equal, so this check keeps
			// updateUI from being registered twice across Awake and onEnter.
			if(!SanguoPlayer.instance.stateCallbackList.Contains(new Callback(updateUI))) {
				SanguoPlayer.instance.stateCallbackList.Add(new Callback(updateUI));
			}
		}
		updateUI();
	}

	private void Awake() {
		moveDirection = MoveDirection.MD_Shang;
		moveOffset = 200;
		if (SanguoPlayer.instance != null ) {
			if(!SanguoPlayer.instance.stateCallbackList.Contains(new Callback(updateUI))) {
				SanguoPlayer.instance.stateCallbackList.Add(new Callback(updateUI));
			}
			updateUI();
		}
		// All three sections begin marked visible, so a setCurrentState before any other show/hide
		// call hides each section it sets to false.
		currentState.left = true;
		currentState.right = true;
		currentState.middle = true;
	}

	private void OnDisable() {
		if( SanguoPlayer.instance != null) {
			if(SanguoPlayer.instance.stateCallbackList.Contains(new Callback(updateUI))) {
				SanguoPlayer.instance.stateCallbackList.Remove(new Callback(updateUI));
			}
		}
	}

	public void updateUI() {
		zhuanshiLabel.text = SanguoPlayer.instance.diamond.ToString();
		jinbiLabel.text = SanguoPlayer.instance.money.ToString();
		// Stamina is shown against a fixed cap, e.g. "57/200".
		tiliLabel.text = SanguoPlayer.instance.stamina.ToString() + "/200";
	}

	public void showLeft () {
		leftObj.SetActive(true);
		currentState.left = true;
	}

	public void hideLeft () {
		leftObj.SetActive(false);
		currentState.left = false;
	}

	public void showMiddle() {
		middleObj.SetActive(true);
		currentState.middle = true;
	}
	
	private void forceRefreshMiddle() {
		// Turns the middle section off and on again without touching currentState.
		middleObj.SetActive(false);
		middleObj.SetActive(true);
	}
	
	public void hideMiddle() {
		middleObj.SetActive(false);
		currentState.middle = false;
	}
	
	public void showRight() {
		rightObj.SetActive(true);
		currentState.right = true;
	}

	public void hideRight() {
		rightObj.SetActive(false);
		currentState.right = false;
	}
	
	public void showChongzhiUI() {
		SanguoHome.instance.OnRechargeClicked();
	}

	public class TopWidgetState {
		public bool left;
		public bool right;
		public bool middle;
	}
}
