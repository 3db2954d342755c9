using UnityEngine;

/// <summary>
/// Plain data holder for equipment shown on the home page.
/// </summary>
public class HomepageEquip : MonoBehaviour
{
	public int tid;
	public string name;
	public int level;
	public string iconname;

	public int attack;
	public int defence;
	public int magic;
	public int hp;

	public HomepageSkill equipAdditionalSkill;

	public HomepageSuit suit;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
