using UnityEngine;

/// <summary>
/// The Unity message hooks are empty, so this component adds no behaviour.
/// </summary>
public class GlobalTimeController : MonoBehaviour
{

	// Use this for initialization
	void Start()
	{
	}

	void Update()
	{
	}
}
