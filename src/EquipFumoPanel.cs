using UnityEngine;

/// <summary>
/// Stub handlers that only write a log line.
/// </summary>
public class EquipFumoPanel : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
    public void OnTiejiangClicked (){
        Debug.Log("铁匠");
    }
    public void OnFumoClicked(){
        Debug.Log("附魔");
    }
}
