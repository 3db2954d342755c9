using UnityEngine;

/// <summary>
/// Empty holder that HomepageEquip refers to.
/// </summary>
public class HomepageSkill : MonoBehaviour
{
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
