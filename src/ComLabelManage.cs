/*
 * Drives one floating number or status label. initWidget stores the start position, text, type and
 * side. updateUI then resets every sprite, the label's alpha, and the object's position and scale,
 * and picks an animation by ShowBloodType using chained LeanTween moves, fades, scales and delayed
 * calls. Every branch ends in OnFinishedClicked, which hides the object, clears the text and
 * passes the cache entry to the callback stored by setData so the owner can recycle it.
 */
using System;
using UnityEngine;

public class BoolLabelData
{
	public ComLabelManage comLabel;
	public bool isBusy;
};

public class ComLabelManage : MonoBehaviour {
	public UIFont shoujiwofangFont;
    public UIFont shoujidifangFont;
    public UIFont jiaxueFont;
    public UIFont zhongduFont;
	public GameObject node;
	public UILabel label;
	public UISprite breakSprite;
	public UISprite ignoreDamageSprite;
	public UISprite ignoreFloatSprite;
	public UISprite yazhiSprite;
	public UISprite shanbiSprite;
	public UISprite criticalSprite;
	/// <summary>
	/// The cache entry that owns this component. It is passed back through call when the animation
	/// finishes.
	/// </summary>
	private CommonCacheData<ComLabelManage> data;
	private Callback<CommonCacheData<ComLabelManage>> call;
	private Vector3 m_begin;
	private string m_str;
	private ShowBloodType m_showType;
    private Character.Side m_side;
	/// <summary>
	/// Base duration in seconds for the fades and straight moves. The side curve uses halves of it.
	/// </summary>
	private float animTime = 0.5f;

	public void setData(CommonCacheData<ComLabelManage> data, Callback<CommonCacheData<ComLabelManage>> call)
	{
		this.data = data;
		this.call = call;
	}


    public void initWidget(Vector3 begin, string str, ShowBloodType showType,Character.Side side)
	{
		m_begin = begin;
		m_str = str;
		m_showType = showType;
        m_side = side;
		updateUI();
	}
	
	public void updateUI()
	{
		ignoreFloatSprite.gameObject.SetActive(false);
		ignoreDamageSprite.gameObject.SetActive(false);
		// yazhiSprite may be left unassigned, so it is null-checked here and again in the Kezhi
		// branch.
		if (yazhiSprite != null)
		{
			yazhiSprite.gameObject.SetActive(false);
		}
		breakSprite.gameObject.SetActive(false);
		shanbiSprite.gameObject.SetActive(false);
		criticalSprite.gameObject.SetActive(false);

		label.gameObject.SetActive(false);
		float alpha = 255f;
		label.text = m_str;
		// Stops any tweens still running from this label's previous use, so a recycled label does
		// not keep moving or fading.
		LeanTween.cancel(this.gameObject);
		// Restores full alpha, the start position and unit scale, because a previous use left the
		// label faded, moved and scaled.
		comLabelSetAlpha(1f);
		this.gameObject.transform.localPosition = m_begin;
		this.gameObject.transform.localScale = new Vector3(1, 1, 1);
		label.fontSize = 40;
		if (m_showType == ShowBloodType.SBT_Add)
		{
			label.gameObject.SetActive(true);
			label.font = jiaxueFont;
			label.fontSize = 15;
            // Heal text rises 50 units from the start while fading out over animTime.
            Vector3 position = new Vector3(0, 50, 0) + m_begin;
            LeanTween.moveLocal(this.gameObject, position, animTime);

            LeanTween.value(this.gameObject, comLabelSetAlpha, 1, 0, animTime);
			LeanTween.delayedCall(this.gameObject, animTime, OnFinishedClicked);
		}
		else if (m_showType == ShowBloodType.SBT_AddCrit)
		{
			label.gameObject.SetActive(true);
			label.font = jiaxueFont;
			label.fontSize = 30;
			criticalSprite.gameObject.SetActive(true);
			criticalSprite.spriteName = "baojizhiliao";
            Vector3 position = new Vector3(0, 50, 0) + m_begin;

			// A critical heal first grows to 3x in 0.2 s. OnScale1Clicked then shrinks it to 1.6x
			// in 0.1 s, and OnScale2Clicked runs the curve and a 0.5 s fade, so the whole effect
			// lasts about 0.8 s.
			float scaleTime = 0.2f;
			LeanTween.scale(this.gameObject, new Vector3(3, 3, 3), scaleTime);

			LeanTween.delayedCall(this.gameObject, scaleTime, OnScale1Clicked);
		}
        else if (m_showType == ShowBloodType.SBT_Sub)
        {
            label.gameObject.SetActive(true);
            // The side chooses the font: SIDE_LEFT uses shoujiwofangFont and any other side uses
            // shoujidifangFont.
            if (m_side == Character.Side.SIDE_LEFT)
            {
                label.font = shoujiwofangFont;
            }
            else
            {
                label.font = shoujidifangFont;
            }

            label.fontSize = 40;
            curve1LeanTween();
            LeanTween.value(this.gameObject, comLabelSetAlpha, 1, 0, animTime);
            LeanTween.delayedCall(this.gameObject, animTime, OnFinishedClicked);
        }
		else if (m_showType == ShowBloodType.SBT_SubCrit)
		{
			label.gameObject.SetActive(true);
			criticalSprite.gameObject.SetActive(true);
            if (m_side == Character.Side.SIDE_LEFT)
            {
                label.font = shoujiwofangFont;
                criticalSprite.spriteName = "baojishouji";
            }
            else
            {
                label.font = shoujidifangFont;
                criticalSprite.spriteName = "baojidifang";
            }
			label.fontSize = 40;

			curve1LeanTween();
			// Two scale tweens follow each other: to 2x over 0.05 s, then, after a 0.05 s delay,
			// to 1.5x over 0.05 s. This branch starts no fade, so the label stays opaque until the
			// finish hides it.
			LeanTween.scale(this.gameObject, new Vector3(2, 2, 2), 0.05f);
			LeanTween.scale(this.gameObject, new Vector3(1.5f, 1.5f, 1.5f), 0.05f).setDelay(0.05f);
			LeanTween.delayedCall(this.gameObject, animTime, OnFinishedClicked);
		}
		else if (m_showType == ShowBloodType.SBT_Poison)
		{
			label.gameObject.SetActive(true);
			label.font = zhongduFont;
			label.fontSize = 15;
			// Poison and the status-sprite types below drift 50 units down instead of up.
			Vector3 position = new Vector3(0, -50, 0) + m_begin;
			LeanTween.moveLocal(this.gameObject, position, animTime);
			LeanTween.value(this.gameObject, comLabelSetAlpha, 1, 0, animTime);
			LeanTween.delayedCall(this.gameObject, animTime, OnFinishedClicked);
		}
		else if (m_showType == ShowBloodType.SBT_Break)
		{
			breakSprite.gameObject.SetActive(true);

			Vector3 position = new Vector3(0, -50, 0) + m_begin;
			LeanTween.moveLocal(this.gameObject, position, animTime);
			LeanTween.value(this.gameObject, comLabelSetAlpha, 1, 0, animTime);
			LeanTween.delayedCall(this.gameObject, animTime, OnFinishedClicked);
		}
		else if (m_showType == ShowBloodType.SBT_Ignore_Damage)
		{
			ignoreDamageSprite.gameObject.SetActive(true);

			Vector3 position = new Vector3(0, -50, 0) + m_begin;
			LeanTween.moveLocal(this.gameObject, position, animTime);
			LeanTween.value(this.gameObject, comLabelSetAlpha, 1, 0, animTime);
			LeanTween.delayedCall(this.gameObject, animTime, OnFinishedClicked);
		}
		else if (m_showType == ShowBloodType.SBT_Ignore_Float)
		{
			ignoreFloatSprite.gameObject.SetActive(true);

			Vector3 position = new Vector3(0, -50, 0) + m_begin;
			LeanTween.moveLocal(this.gameObject, position, animTime);
			LeanTween.value(this.gameObject, comLabelSetAlpha, 1, 0, animTime);
			LeanTween.delayedCall(this.gameObject, animTime, OnFinishedClicked);
		}
		else if (m_showType == ShowBloodType.SBT_Kezhi)
		{
			if (yazhiSprite != null)
			{
				yazhiSprite.gameObject.SetActive(true);
			}

			Vector3 position = new Vector3(0, -50, 0) + m_begin;
			LeanTween.moveLocal(this.gameObject, position, animTime);
			LeanTween.value(this.gameObject, comLabelSetAlpha, 1, 0, animTime);
			LeanTween.delayedCall(this.gameObject, animTime, OnFinishedClicked);
		}
		else if (m_showType == ShowBloodType.SBT_Shanbi)
		{
			if(shanbiSprite != null)
			{
				shanbiSprite.gameObject.SetActive(true);
			}

			Vector3 position = new Vector3(0, -50, 0) + m_begin;
			LeanTween.moveLocal(this.gameObject, position, animTime);
			LeanTween.value(this.gameObject, comLabelSetAlpha, 1, 0, animTime);
			LeanTween.delayedCall(this.gameObject, animTime, OnFinishedClicked);
		}
		else    //SBT_NONE
		{
			// Any other type, including SBT_NONE, finishes at once without any animation.
			OnFinishedClicked();
		}
		
	}

	/// <summary>
	/// Callback for the value tweens. Only alpha changes, and the label keeps its current RGB.
	/// </summary>
	public void comLabelSetAlpha(float a)
	{
		label.color = new Color(label.color.r, label.color.g, label.color.b, a);
	}

	/// <summary>
	/// Second step of the critical-heal chain. It shrinks the label from 3x to 1.6x, then hands off
	/// to OnScale2Clicked.
	/// </summary>
	public void OnScale1Clicked()
	{
		float scaleTime1 = 0.1f;
        LeanTween.scale(this.gameObject, new Vector3(1.6f, 1.6f, 1.6f), scaleTime1);
        LeanTween.delayedCall(this.gameObject, scaleTime1, OnScale2Clicked);
	}
	/// <summary>
	/// Last step of that chain: the same curve and fade as a normal hit, then finish. The scale
	/// stays at 1.6x.
	/// </summary>
	public void OnScale2Clicked()
	{
		curve1LeanTween();
		LeanTween.value(this.gameObject, comLabelSetAlpha, 1, 0, animTime);
		LeanTween.delayedCall(this.gameObject, animTime, OnFinishedClicked);
	}

	
	/// <summary>
	/// First half of an arc, lasting animTime/2. The label moves up 30 units and sideways by a
	/// random integer offset. Random.Range excludes the upper bound, so SIDE_LEFT gets -25 to -11
	/// and any other side gets 10 to 24. After the move it chains to curve2LeanTween.
	/// </summary>
	public void curve1LeanTween()
	{
		int rand = 0;
        if (m_side == Character.Side.SIDE_LEFT)
        {
            rand = UnityEngine.Random.Range(-25, -10);
        }
        else 
        {
            rand = UnityEngine.Random.Range(10, 25);
        }
        Vector3 position = new Vector3(rand, 30, 0) + m_begin;
        LeanTween.moveLocal(this.gameObject, position, animTime / 2f);
		LeanTween.delayedCall(this.gameObject, animTime / 2f, curve2LeanTween);
	}

	
	/// <summary>
	/// Second half of the arc. It moves a further 25 units outward and 10 units down over
	/// animTime/4*2, which is also half of animTime, so it ends about when the 0.5 s fade does.
	/// </summary>
	public void curve2LeanTween()
	{
		int rand = 0;
        if (m_side == Character.Side.SIDE_LEFT)
        {
            rand = -25;
        }
        else
        {
            rand = 25;
        }
        // Measured from the current localPosition. The delayed call fires after the first move's
        // full duration, so this is roughly where that move ended.
        Vector3 position = new Vector3(rand, -10, 0) + this.gameObject.transform.localPosition;
        LeanTween.moveLocal(this.gameObject, position, animTime / 4f * 2f);
    }
	
	

	/// <summary>
	/// Reached from the tween timers or directly for SBT_NONE. It hides the object, empties the
	/// text and returns the cache entry through the stored callback.
	/// </summary>
	public void OnFinishedClicked()
	{
		this.gameObject.SetActive(false);
		this.label.text = String.Empty;
		this.call(this.data);
	}
	
}
