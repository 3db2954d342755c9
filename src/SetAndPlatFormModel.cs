/*
 * Unity component exposing platformID and setIndex, which default to 0 and 1.
 */
using UnityEngine;

public class SetAndPlatFormModel:MonoBehaviour {
	
	public int platformID=0;
	public int setIndex=1;
}
