/*
 * Holds one hero slot: a HomeCharacter model, a focus point it can be lifted to, and a placeholder
 * object shown when the slot is empty.
 */
using UnityEngine;

public class SanguoHeroPanelModel : MonoBehaviour {
	public GameObject focusTarget, ps;
	public HomeCharacter model;
	public GameObject quaFXObject;
	
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void jumpIn() {
		model.gameObject.transform.localPosition = new Vector3(0, 0, 0);
		// Clears the local offset first, then places the model 1.2 units above focusTarget in
		// world space.
		model.gameObject.transform.position = new Vector3(focusTarget.transform.position.x, focusTarget.transform.position.y + 1.2f, focusTarget.transform.position.z);
		model.enableDialogBubble(true);
	}

	public void jumpOut() {
		model.gameObject.transform.localPosition = new Vector3(0, 0, 0);
		model.gameObject.transform.localRotation = Quaternion.Euler(new Vector3(0f, 0f, 0f));
		model.enableDialogBubble(false);
	}

	public void initWidget(SanguoHero hero) {
        if(hero != null){

            ps.SetActive(false);
            if(quaFXObject != null){
                Destroy(quaFXObject);
            }
            return;
        }else{
			// Empty slot: the placeholder is shown, and any quality effect is destroyed and
			// forgotten.
			ps.SetActive(true);
            if(quaFXObject != null){
                Destroy(quaFXObject);
            }
            quaFXObject = null;
            
        }
		
	}
}
