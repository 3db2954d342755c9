/*
 * Base class for UI panels that slide in and out along one axis with LeanTween. Each panel moves
 * through a six-value state, and onEnter and onExit choose a path from the current state so that
 * repeated or opposite calls cut short or reuse the running tween. Static counters and the
 * enteringPanels list are shared by all panels. Each entry counts a begin and each finished entry
 * counts an end, and when the two match, beginAnimFinished runs the home-wide follow-up once. A
 * finish is scheduled with delayedCall unless manuellyFinish is set, in which case
 * manuellyFinishBeginAnim must be called.
 */
using UnityEngine;
using System.Collections.Generic;

public class SanguoPanel : MonoBehaviour {
	public enum PanelState {
		PS_NoActive,
		PS_EnteringAnim,
		PS_EnteringDirect,
		PS_Active,
		PS_ExitingAnim,
		PS_ExitingDirect
	}

	public PanelState state;
	/// <summary>
	/// Resting local position; the off-screen position is this plus the direction offset.
	/// </summary>
	public Vector3 initPos;

	/// <summary>
	/// Begin and end counts across all panels; reset to zero whenever they meet in
	/// beginAnimFinished.
	/// </summary>
	private static int animCount_begin = 0;
	private static int animCount_end = 0;
	
	private static List<SanguoPanel> enteringPanels = new List<SanguoPanel>(); 

	public enum MoveDirection {
		MD_Shang,
		MD_Xia,
		MD_Zuo,
		MD_You
	}
	
	/// <summary>
	/// Side the panel hides on: MD_Shang adds +moveOffset to y, MD_Xia −moveOffset to y, MD_Zuo
	/// −moveOffset to x, MD_You +moveOffset to x.
	/// </summary>
	public MoveDirection moveDirection = MoveDirection.MD_You; 
	public float moveOffset = 1280;
	
	public static float moveDuration = 0.2f;
    public Callback m_enterCall;
	public bool isActive () {
		if (state == PanelState.PS_Active || state == PanelState.PS_EnteringDirect || state == PanelState.PS_EnteringAnim) {
			return true;
		} else {
			return false;
		}
	}

	void Awake() {
		// With the default state PS_NoActive, this only parks the panel off screen and deactivates
		// it.
		onExit(false);
	}

	public void setSanguoPanelInitData() {
	}
	
    public virtual void onEnter(bool thisTimeAnimating = true,bool manuellyFinish = false)
    {
		gameObject.SetActive(true);

		if (state == PanelState.PS_Active) {
			return;
		}
			
		if (state == PanelState.PS_EnteringAnim) {
			if (thisTimeAnimating) {
				return;
			} else {
				// An animated entry is cut to an instant one: the panel snaps to initPos and,
				// unless finished manually, the finish fires after 0.01 seconds; the entry was
				// already counted, so there is no second increaseBegin.
				state = PanelState.PS_EnteringDirect;
				gameObject.transform.localPosition = initPos;
                if (!manuellyFinish)
                {
                    LeanTween.cancel(gameObject);
                    LeanTween.delayedCall(gameObject, 0.01f, beginAnimFinished);
                }
                else
                {
                    LeanTween.cancel(gameObject);
					Debug.Log("SanguoPanel : need manuellyFinish!!!!!!!!!!!!!!!!");
                }
				return;
			}
		}

		if (state == PanelState.PS_EnteringDirect) {
			if (thisTimeAnimating) {
				// A direct entry switching to animated: the pending finish is cancelled and the
				// slide restarts without counting a new begin.
				LeanTween.cancel (gameObject);
			} else {
				return;
			}
		} else if (state == PanelState.PS_ExitingAnim) { 
			LeanTween.cancel(gameObject);
			// An interrupted exit is finished at once (state becomes PS_NoActive and the object is
			// deactivated), then reactivated before a new entry is counted.
			onExitFinished();
			gameObject.SetActive(true);
			increaseBegin();
		} else if (state == PanelState.PS_ExitingDirect) {
			LeanTween.cancel(gameObject);
			onExitFinished();
			gameObject.SetActive(true);
			increaseBegin();
		} else {
			increaseBegin();
		}


		Vector2 offset = new Vector2(0,0);
		if (moveDirection == MoveDirection.MD_Shang) {
			offset = new Vector2(0, moveOffset);
		} else if (moveDirection == MoveDirection.MD_Xia) {
			offset = new Vector2(0, -moveOffset);
		} else if (moveDirection == MoveDirection.MD_Zuo) {
			offset = new Vector2(-moveOffset, 0);
		} else if (moveDirection == MoveDirection.MD_You) {
			offset = new Vector2(moveOffset, 0);
		}

		// Example: MD_Xia with moveOffset 200 starts the panel at initPos.y − 200 and tweens it up
		// to initPos in moveDuration.
		gameObject.transform.localPosition = new Vector3(initPos.x + offset.x, initPos.y + offset.y, initPos.z);
		if (thisTimeAnimating) {
			state = PanelState.PS_EnteringAnim;
			LTDescr d = LeanTween.moveLocal(gameObject, initPos, moveDuration);
            if (!manuellyFinish)
            {
                LeanTween.delayedCall(gameObject, moveDuration + 0.01f, beginAnimFinished);
            }
            else
            {
				Debug.Log("SanguoPanel : need manuellyFinish!!!!!!!!!!!!!!!!");
            }
		} else { 
			state = PanelState.PS_EnteringDirect;
			gameObject.transform.localPosition = initPos;
            if (!manuellyFinish)
            {
                LeanTween.delayedCall(gameObject, 0.01f, beginAnimFinished);
            }
            else
            {
				Debug.Log("SanguoPanel : need manuellyFinish!!!!!!!!!!!!!!!!");
            }
		}
	}
	
	private void increaseBegin() {
		animCount_begin++;
		// A panel already in the list is logged as an error and not added twice, though the begin
		// count still rises.
		if (enteringPanels.Contains(this)) {
			for (int i = 0; i < enteringPanels.Count; ++i) {
				Debug.Log("entering panels : "+enteringPanels[i].name);
			}
			Debug.LogError(name + " is already entering");
		} else {
			enteringPanels.Add(this);
		}
	}
	
	private void increaseEnd() {
		animCount_end++;
		if (enteringPanels.Contains(this)) {
			enteringPanels.Remove(this);
		} else {
			for (int i = 0; i < enteringPanels.Count; ++i) {
				Debug.Log("entering panels : "+enteringPanels[i].name);
			}
			Debug.LogError(name + " is not entering");
		}
	}

	private void resetBeginEnd() {
		animCount_begin = 0;
		animCount_end = 0;
	}

	public static void CoerceReset() {
		animCount_begin = 0;
		animCount_end = 0;
		enteringPanels.Clear();
	}

	private void beginAnimFinished() {
		// Balances the begin counted in onEnter and removes this panel from enteringPanels.
		increaseEnd();

        if (m_enterCall != null)
        {
            m_enterCall.Invoke();
        }
        

		state = PanelState.PS_Active;
		// Only the last of a group of overlapping entries passes this test; e.g. two panels
		// entering together give begin 2, and the first finish leaves end at 1.
		if (animCount_begin == animCount_end) {
			if (enteringPanels.Count != 0) {
				for (int i = 0; i < enteringPanels.Count; ++i) {
					Debug.Log("entering panels : "+enteringPanels[i].name);
				}
				Debug.LogError("entering panels are not empty");
			}
			resetBeginEnd();
            if (SanguoHome.instance != null)
            {
                SanguoHome.instance.setCoerceUpdateUI();
            }
            else
			{
                return;
            }

			FunctionHintComn.getInstance.updateUI();
			if (!SanguoHome.instance.setFirstEnterGame()) {
				GuideViewPanel.instance.setTouchBg(true);
				bool guide = GuideManage.getInstance.isGuide();
				if (!guide) {
					GuideViewPanel.instance.setTouchBg(false);
					bool isTask = false;
					// Any task in TET_Wait or TET_Finish state sends the player through the guided
					// home entry.
					for (int i = 0; i < SanguoPlayer.instance.taskingArray.Count; ++i) {
						SanguoTask taskitem = (SanguoTask)SanguoPlayer.instance.taskingArray[i];
						if (taskitem.type == TaskEnumType.TET_Wait || taskitem.type == TaskEnumType.TET_Finish) {
							isTask = true;
							break;
						}
					}
					if (!isTask) {
						SanguoHome.instance.homeEnterWithoutGuide();
					} else {
						SanguoHome.instance.homeEnterWithGuide();
					}
				} else {
					SanguoHome.instance.homeEnterWithGuide();
				}
			} else {
				SanguoHome.instance.setHomeFullScreen(false);
				GuideViewPanel.instance.setTouchBg(false);
			}
		}
	}
	
	public void manuellyFinishBeginAnim() {
		Debug.Log("SanguoPanel : manuellyFinish!!!!!!!!!!!!!!!!");
		beginAnimFinished();
	}

	public virtual void onExit(bool thisTimeAnimating = true) {
		Vector2 offset = new Vector2(0,0);
		if (moveDirection == MoveDirection.MD_Shang) {
			offset = new Vector2(0, moveOffset);
		} else if (moveDirection == MoveDirection.MD_Xia) {
			offset = new Vector2(0, -moveOffset);
		} else if (moveDirection == MoveDirection.MD_Zuo) {
			offset = new Vector2(-moveOffset, 0);
		} else if (moveDirection == MoveDirection.MD_You) {
			offset = new Vector2(moveOffset, 0);
		}

		if (state == PanelState.PS_NoActive) {
			gameObject.transform.localPosition = new Vector3(initPos.x + offset.x, initPos.y + offset.y, initPos.z);
			gameObject.SetActive(false);
			return;
		}
	
		if (state == PanelState.PS_EnteringAnim) {
			// An exit during entry first completes the entry, so the shared counters stay
			// balanced.
			LeanTween.cancel(gameObject);
			beginAnimFinished();
		} else if (state == PanelState.PS_EnteringDirect) {
			LeanTween.cancel(gameObject);
			beginAnimFinished();
		} else if (state == PanelState.PS_ExitingAnim) {
			if (thisTimeAnimating) {
				// A second animated exit while one is running is ignored; a direct exit cancels it
				// and snaps the panel out.
				return;
			} else {
				LeanTween.cancel(gameObject);
			}
		} else if (state == PanelState.PS_ExitingDirect) {
			if (thisTimeAnimating) {
				LeanTween.cancel(gameObject);
			} else {
				return;
			}
		}

		gameObject.transform.localPosition = initPos;
		if (thisTimeAnimating) {
			state = PanelState.PS_ExitingAnim;
			LeanTween.moveLocal(gameObject, new Vector3(initPos.x + offset.x, initPos.y + offset.y, initPos.z), moveDuration);
			// Deactivation happens in onExitFinished once the slide has had moveDuration to play.
			LeanTween.delayedCall(gameObject, moveDuration, onExitFinished);
		} else {
			state = PanelState.PS_ExitingDirect;
			gameObject.transform.localPosition = new Vector3(initPos.x + offset.x, initPos.y + offset.y, initPos.z);
			LeanTween.delayedCall(gameObject, 0.01f, onExitFinished);
		}
	}
	
	private void onExitFinished() {
		state = PanelState.PS_NoActive;
		gameObject.SetActive(false);
	}

	protected void registerCurrentState() {
	}

	protected void reloadPreviousState() {
	}

	public void shortcut(string url) {
		// url is a slash-separated path of child names; e.g. "Shop/Items" finds child "Shop" and
		// passes "Items" to its SanguoPanel, while a single segment stops at the matching child.
		string[] urlParams = url.Split(new char[] {'/'});
		if (urlParams.Length > 0) {
			foreach (Transform trans in transform) {
				if (trans.name == urlParams[0]) {
					if (urlParams.Length == 1) {
						break;
					}

					SanguoPanel child = trans.GetComponent<SanguoPanel>();
					if(child == null) {
						Debug.LogError(gameObject.name +" child is not sanguo panel : "+url);
						break;
					}

					string afterCutUrl = url;
					afterCutUrl = afterCutUrl.Substring(urlParams[0].Length + 1);
					print("new url : "+afterCutUrl);
					child.shortcut(afterCutUrl);
					break;
				}
			}
		} else {
			Debug.LogError(gameObject.name + " shortcut url invalid : "+url);
		}
	}
}
