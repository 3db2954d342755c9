using UnityEngine;

/// <summary>
/// The hooks and the step sound method are empty, so this component adds no behaviour.
/// </summary>
public class MazePlayer : MonoBehaviour
{
	// Use this for initialization
	void Start()
	{
	}

	// Update is called once per frame
	void Update()
	{
		
	}

	public void playRunStepSound()
	{
	}
}
