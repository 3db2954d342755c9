using UnityEngine;

/// <summary>
/// Tints a character with a pure colour through the _PureColor property of the materials of every
/// renderer under it (the property BattleBGScreen also sets): a short flash when hit and a
/// blinking warning while a big skill is being prepared. The colour's alpha is the strength of
/// the tint; a clear colour means no tint. Timing follows scaled time, so pauses freeze it.
/// </summary>
public class PureColorController : MonoBehaviour
{
	//受击
	public Color hitColor = Color.white;
	//克制受击
	public Color kezhiColor = Color.yellow;
	//大招预警
	public Color warnColor = Color.red;
	/// <summary>
	/// Seconds of one warning blink, from clear to full and back.
	/// </summary>
	public float warnBlinkTime = 0.4f;

	private float flashLeft;
	private float flashStrength;
	private Color flashColor;

	private float warnLeft;
	private float warnAcc;

	private bool tinted;

	/// <summary>
	/// Shows the hit colour (the advantage colour for a 克制 hit) at the given strength for
	/// duration seconds; a new flash replaces one still showing.
	/// </summary>
	public void flash(float duration, float strength, bool isKezhi)
	{
		flashLeft = duration;
		flashStrength = Mathf.Clamp01(strength);
		flashColor = isKezhi ? kezhiColor : hitColor;
		applyColor(currentColor());
	}

	/// <summary>
	/// Blinks the warning colour for time seconds, the preparing time of the big skill.
	/// </summary>
	public void warn(float time)
	{
		warnLeft = time;
		warnAcc = 0f;
	}

	void Update()
	{
		if (flashLeft > 0f)
		{
			flashLeft -= Time.deltaTime;
		}
		if (warnLeft > 0f)
		{
			warnLeft -= Time.deltaTime;
			warnAcc += Time.deltaTime;
		}

		if (flashLeft > 0f || warnLeft > 0f)
		{
			applyColor(currentColor());
		}
		else if (tinted)
		{
			applyColor(Color.clear);
		}
	}

	/// <summary>
	/// A flash shows over the warning.
	/// </summary>
	private Color currentColor()
	{
		if (flashLeft > 0f)
		{
			return new Color(flashColor.r, flashColor.g, flashColor.b, flashStrength);
		}
		if (warnLeft > 0f)
		{
			// Rises from clear to full in the first half of a blink and falls back in the second.
			float phase = (warnAcc / warnBlinkTime) % 1f;
			float a = phase < 0.5f ? phase * 2f : (1f - phase) * 2f;
			return new Color(warnColor.r, warnColor.g, warnColor.b, a);
		}
		return Color.clear;
	}

	private void applyColor(Color c)
	{
		Renderer[] renderers = GetComponentsInChildren<Renderer>();
		for (int i = 0; i < renderers.Length; i++)
		{
			renderers[i].material.SetColor("_PureColor", c);
		}
		tinted = c.a > 0f;
	}
}
