using UnityEngine;

public class BattleBackground : MonoBehaviour {

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
        // Matches the camera rotation every frame so the background always faces it.
        transform.rotation = Camera.main.transform.rotation;
	}

    
}
