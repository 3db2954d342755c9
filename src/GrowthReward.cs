/*
 * Plain data record pairing a level with a reward sid.
 */
using UnityEngine;

public class GrowthReward {

	public int level;
	//英雄id
	public int rewardSid;
}
