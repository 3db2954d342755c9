/*
 * Plain data holder pairing a short sid with int status and count fields.
 */
using UnityEngine;

public class DalyMissionInfo  
{
    public short sid;
	public int statue;
	public int num;

}
