using UnityEngine;

public class SubStageCell : MonoBehaviour
{
	public UILabel nameLabel;
	public SanguoStage stageData;
	public GameObject butObj;

	// Use this for initialization
	void Start ()
	{
	}
	
	// Update is called once per frame
	void Update ()
	{
	}

	public void onGoClicked()
	{
		// stageData must be set before the button is clicked.
		SanguoStageSelect.instance.openDetail(stageData);
	}
}
