/*
 * Plain data for one award cell: count, item sid, item type and display name.
 */
using UnityEngine;

public class AwardCellData
{
	public int number = 0;
	public int sid;
	public int type;
	public string name = null;
}
