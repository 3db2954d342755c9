using UnityEngine;

/// <summary>
/// The Unity message hooks are empty, so this component adds no behaviour.
/// </summary>
public class NameCreator : MonoBehaviour
{

	// Use this for initialization
	void Start()
	{
	}

	// Update is called once per frame
	void Update()
	{
	}
}
