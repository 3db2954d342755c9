/*
 * Shows nuqi on the battle HUD: the maximum once at Start, the current value every frame, both
 * truncated to int.
 */
using UnityEngine;

public class BattleNuqiUI : MonoBehaviour
{
    public UILabel nuqiLabel;
    public UILabel nuqiMaxLabel;

    void Start()
    {
        nuqiMaxLabel.text = "/" + (int)CharacterDataModel.maxNuqi;
    }

	// Update is called once per frame
	void Update () {
        nuqiLabel.text = "" + (int)CharacterDataModel.nuqiLeft;
	}
}
