/*
 * Healer AI that chooses nothing when idle; only signals and scheduled casts make it act.
 */
using UnityEngine;
public class AIHealer : AI
{
	protected override void wakeAI()
	{
	}
}
