using System;
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Animates an experience bar by scaling expSprite's x width, one segment per level. animFromTo
/// sets the labels, the segment count animCount and the queue toAmountList, then plays the first
/// segment. Each segment's end calls internalFinish, which resets the bar to 0 and plays the next
/// queued target until the count reaches zero. At that point it invokes the callback and, if morale
/// text was set, shows it 0.5s later. A target above 1 marks a level-up and triggers the effect.
/// </summary>
public class BattleExpBar : MonoBehaviour {
	public UISprite expSprite;
	public GameObject levelupFX;
	public UILabel expLabel;
	public UILabel forceLabel;

	// 时间
	private static float emptyToFullTime = 0.4f;
	// 升级特效等待间隔
	private static float levelupFXWaitTime = 0.2f;
	// 升级特效
	private GameObject g;
	// 一共播放几次动画
	private int animCount;
	// 完成时的执行函数
	private Callback finishCallback;
	private List<float> toAmountList = new List<float>();

	private void playFX () {
		if (levelupFX != null) {

			if (g == null) {
				// The effect object is created once and reused.
				g = SanguoPlayer.getAreaFXName("英雄升级特效", gameObject, new Vector3(1, 1, 1), new Vector3(0, 0, 0));
			}

			g.transform.parent = levelupFX.transform;
			g.transform.localPosition = new Vector3(0, 0, 0);
							
			levelupFX.SetActive(false);
			// Turning the effect off and on restarts it.
			levelupFX.SetActive(true);
		}
	}

	void OnDestroy () {
		// Cancels pending delayed calls so none runs after destruction.
		LeanTween.cancel(gameObject);
	}

	// 一个动画播放结束了
	void internalFinish () {
		animCount--;
		
		// 完成
		if (animCount <= 0) {
			finishCallback();

			if (forceLabel.text != String.Empty) {
				LeanTween.delayedCall(gameObject, 0.5f, playForceAnim);
			}

		} else {
			// 继续从0开始
			expSprite.transform.localScale = new Vector3(0, 1, 1);

			if (toAmountList.Count == 1 && toAmountList[0] > 1.0f) {
				// The last queued full fill plays without the effect, which happens when the final
				// ratio was above 1.
				playFromCurrentTo(toAmountList[0], false);
			} else {
				playFromCurrentTo(toAmountList[0], true);
			}

			toAmountList.RemoveAt(0);
		}
	}

	// 设置经验槽
	private void setExpFillAmount(float f) {
		expSprite.transform.localScale = new Vector3(f, 1, 1);
	}

	// 播放现在所处位置到toAmount的动画, 结束时播放下一段
	private void playFromCurrentTo(float toAmount, bool willPlayFX = true) {
		// Time is proportional to distance: 0 to 1 takes 0.4s, and 0.3 to 0.8 takes 0.2s.
		float length = toAmount - expSprite.transform.localScale.x;
		float time = length * emptyToFullTime;

		LeanTween.value(expSprite.gameObject, setExpFillAmount, expSprite.transform.localScale.x, toAmount, time);
		// Crossing 1 plays the level-up effect and delays the next segment by a further 0.2s.
		if (toAmount > 1.0f && willPlayFX) {
			LeanTween.delayedCall(gameObject, time, playFX);
			LeanTween.delayedCall(gameObject, time + levelupFXWaitTime, internalFinish);
		} else {
			LeanTween.delayedCall(gameObject, time, internalFinish);
		}
	}

	// 播放从fromLevel, fromRatio 到 toLevel, toRatio, amount代表获得的经验的数值
	public void animFromTo (int fromLevel, int toLevel, float fromRatio, float toRatio, int amount, int forceAmount, Callback _finishCallback) {
		expLabel.gameObject.SetActive(true);
		forceLabel.gameObject.SetActive(false);

		// 经验数
		if (amount >= 0) {
			// A negative amount shows the max-level text instead.
			expLabel.text = "+" + amount;
		} else {
			expLabel.text = "LV. MAX";
		}

		// Fades in over 0.3s, then fades out over 0.6s starting after 2s.
		LeanTween.value(gameObject, setAlphaValueForExpLabel, 0, 1, 0.3f);
		LeanTween.value(gameObject, setAlphaValueForExpLabel, 1, 0, 0.6f).setDelay(2f);

		// 士气数
		if (forceAmount == 0) {
			forceLabel.text = string.Empty;
		} else if (forceAmount >= 0) {
			forceLabel.text = LocalizationLoader.getNS(50022) + " +" + forceAmount;
		} else {
			forceLabel.text = LocalizationLoader.getNS(50022) + " " + forceAmount;
		}

		toAmountList.Clear();
		animCount = 0;

		if (toRatio > 0.999999f) {
			// A ratio at or above 0.999999 is pushed above 1 so it counts as reaching a new level.
			toRatio = 1.00001f;
		}

		expSprite.transform.localScale = new Vector3(fromRatio, 1, 1);

		// 在同一级
		if (fromLevel == toLevel) {
			if (toRatio < fromRatio) {
				Debug.LogError("结束ratio小于开始ratio, 不正常");
			}
			
			if (toRatio > 1) {
				// toRatio为超过1的数, 不会播放特效
				animCount = 1;
				// A full bar on the same level stops just under 1, so no effect plays.
				playFromCurrentTo(0.999999f, true);
			} else {
				// 正常升级
				animCount = 1;
				playFromCurrentTo(toRatio, true);
			}
		} else if (toLevel < fromLevel) {
			// 到的小于原有值 不正常
			Debug.LogError("结束level小于开始level, 不正常");
		} else {
			// 升级过
			if (toRatio > 1) {
				// 判断一下是否超过
				animCount = toLevel - fromLevel + 1;
				for (int i = 0; i < animCount - 1; i++) {
					toAmountList.Add(1.000001f);
				}
				playFromCurrentTo(1.00001f, true);
			} else {
				// 正常升级
				animCount = toLevel - fromLevel + 1;
				for (int i = 0; i < animCount - 2; i++) {
					toAmountList.Add(1.000001f);
				}
				toAmountList.Add(toRatio);
				playFromCurrentTo(1.00001f, true);
			}
		}

		// Assigned last; it runs only from internalFinish once every segment ends.
		finishCallback = _finishCallback;
	}

	public void setAlphaValueForExpLabel(float v) {
		// Yellow text with the given alpha.
		expLabel.color = new Color(1, 1, 0, v);
	}

	public void setAlphaValueForForceLabel(float v) {
		forceLabel.color = new Color(1, 1, 0, v);
	}

	public void playForceAnim () {
		forceLabel.gameObject.SetActive(true);
		LeanTween.value(gameObject, setAlphaValueForForceLabel, 0, 1, 0.3f);
		// Rises 48 units from wherever the label currently is, after the 0.3s fade-in.
		LeanTween.moveLocal(forceLabel.gameObject, forceLabel.transform.localPosition + new Vector3(0, 48f, 0), 1f).setDelay(0.3f);
		LeanTween.value(gameObject, setAlphaValueForForceLabel, 1, 0, 0.6f).setDelay(2f);
	}
}
