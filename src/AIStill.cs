/*
 * AI that chooses nothing when idle; only signals and scheduled casts make it act.
 */
using UnityEngine;
public class AIStill : AI
{
	protected override void wakeAI()
	{
	}
}
