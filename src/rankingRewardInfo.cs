/*
 * Plain data row with a name, a short head value and a level.
 */
using UnityEngine;

public class rankingRewardInfo  
{
	public string name;
	public short head;
	public int leval;

}
