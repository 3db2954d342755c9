/*
 * Passes the end of the battle screen close on to the field's UI root.
 */
using UnityEngine;

public class BattleScreen : MonoBehaviour {
	void Start () {
	}
	
	void Update () {
	}
    
    public void closeFinished()
    {
        Field.instance.uiRoot.closeScreenFinished();
    }
}
