/*
 * Holds required days, prize id and claim status, defaulting to unclaimable.
 */
using UnityEngine;

public class ContinueLoginReward {
	public short days = 0;
	public short rewardSid = 0;
	public int statue = 2;
}
