using UnityEngine;

/// <summary>
/// setResolution runs at start and again on any frame after isUpdate is set, which lets it be
/// triggered from the inspector.
/// </summary>
public class ResolutionManage : MonoBehaviour {

	//just for testing
	public bool isUpdate;
	public UIRoot uiRoot;

	// Use this for initialization
	void Start () {
		setResolution();
	}
	
	// Update is called once per frame
	void Update () {
		if (isUpdate) {
			isUpdate = false;
			setResolution();
		}
	}
	
	private void setResolution(){
	}
}
