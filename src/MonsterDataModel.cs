using UnityEngine;

public class MonsterDataModel : MonoBehaviour {
	
	public int prefabIndex;
	/// <summary>
	/// Defaults used when the inspector does not override them.
	/// </summary>
	public int hp = 1000;
	public int attack = 200;
	public float wantFight;
	public float  x;
	public string  name;
	// Use this for initialization
	void Start () {}
	
	// Update is called once per frame
	void Update () {}
}
