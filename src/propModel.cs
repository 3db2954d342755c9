/*
 * Unity component with no fields or behavior beyond an empty constructor.
 */
using UnityEngine;

public class propModel : MonoBehaviour {

	public propModel()
	{
		
	}
}
