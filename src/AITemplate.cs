/*
 * Holds float AI tuning values for one template and, after loading, turns countdownstr into
 * AICountDown entries. postProcess reads the comma-separated string in pairs: "1.5,2,3,0" adds
 * (1.5, 2) and then (3, 0).
 */
using System;
using System.Collections.Generic;

[Serializable]
public class AITemplate : BaseTemplate
{
	public float danger_back;

	public float ready_attack;

	public float small_skill;

	public float big_skill;

	public float not_ready_forward;

	public float not_ready_backward;

	public string countdownstr = string.Empty;

	public List<AICountDown> countdownList = new List<AICountDown>();

	public static Dictionary<int, BaseTemplate> manager = new Dictionary<int, BaseTemplate>();

	public override void postProcess()
	{
		string[] array = this.countdownstr.Split(new char[]
		{
			','
		});
		// The loop runs Length / 2 times, so an odd trailing value is dropped. An empty string
		// splits to one empty piece and adds nothing.
		for (int i = 0; i < array.Length / 2; i++)
		{
			AICountDown aICountDown = new AICountDown();
			aICountDown.time = float.Parse(array[i * 2]);
			aICountDown.skillIndex = int.Parse(array[i * 2 + 1]);
			this.countdownList.Add(aICountDown);
		}
	}
}
