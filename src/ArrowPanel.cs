/*
 * Hides this panel once the character's local x passes disappearLimit; nothing here shows it
 * again.
 */
using UnityEngine;

public class ArrowPanel : MonoBehaviour {

	public Character character;

    public float disappearLimit;

    void Start()
    {

    }

	
	// Update is called once per frame
	void Update () {

       if (character.transform.localPosition.x > disappearLimit)
        {
            gameObject.SetActive(false);
        }
	}
}
