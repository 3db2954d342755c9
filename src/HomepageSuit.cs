using UnityEngine;


/// <summary>
/// Set made up of the listed tids.
/// </summary>
public class HomepageSuit : MonoBehaviour
{
	public int[] tid;
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
