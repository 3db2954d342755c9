/*
 * Plain data holder pairing a short sid with a long count and a byte status.
 */
using UnityEngine;

public class AchieveMentInfo     
{
    public short sid;
	public long num;
	public byte statue;

}
