using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Queues energy requests and spawns an orb under Field's UI root after each delay. Each delayed
/// call takes the oldest queued entry, not necessarily the one its own make call added, so with
/// different delays entries still spawn in queue order.
/// </summary>
public class BattleEnergyManager : MonoBehaviour {
	
	private Vector3 screenPos;

	private int nuqiAmount = 1;

	public static BattleEnergyManager instance;

	/// <summary>
	/// Static, so pending entries belong to the class rather than to this component.
	/// </summary>
	static List<BattleEnergyData> dataList = new List<BattleEnergyData>();

	void Awake() {
		instance = this;
	}

	// 延迟生成能量
	public void make(Vector3 pos3D, int amount, float delay) {
		BattleEnergyData d = new BattleEnergyData();
		d.pos3D = pos3D;
		d.nuqiAmount = amount;
		dataList.Add(d);

		LeanTween.delayedCall(gameObject, delay, internalMake);
	}

	// 延迟创建
	void internalMake() {
		// Guards against a delayed call finding the queue empty.
		if (dataList.Count <= 0) {
			return;
		}

		BattleEnergyData d = dataList[0];

		// 能量飞行物
		GameObject energyPrefab = Resources.Load("3D/Objs/energy") as GameObject;
		GameObject energy = Instantiate(energyPrefab) as GameObject;
		energy.transform.parent = Field.instance.uiRoot.transform;
		energy.transform.localScale = new Vector3(1, 1, 1);
		BattleEnergy en = energy.GetComponent<BattleEnergy>();
		en.init(d.pos3D, d.nuqiAmount);

		// Removed only after the orb is set up.
		dataList.RemoveAt(0);
	}
}
