/*
 * Holds an aura's effect name, area, duration, hp and coefficient as loaded; postProcess adds
 * nothing.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class AuraTemplate : BaseTemplate
{
	public string addeffect;

	public float area;

	public float duration;

	public float hp;

	public float coefvalue;

	public static Dictionary<int, BaseTemplate> manager = new Dictionary<int, BaseTemplate>();

	public override void postProcess()
	{
	}
}
