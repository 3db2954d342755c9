/*
 * Holds one time and skill-index pair that AITemplate builds from its countdown string.
 */
using System;

[Serializable]
public class AICountDown
{
	public float time;

	public int skillIndex;
}
