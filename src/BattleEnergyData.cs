/*
 * Holds the position and amount that BattleEnergyManager.make queues until its delayed spawn.
 */
using UnityEngine;

public class BattleEnergyData
{
	/// <summary>
	/// World position the orb starts from.
	/// </summary>
	public Vector3 pos3D;
	public int nuqiAmount;
}
