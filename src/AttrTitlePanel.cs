/*
 * Builds a scrolling list of attribute rows from one localized string, and hides the panel by
 * moving it off-screen. initWidget activates and recenters the panel, looks up the child widgets
 * and the row prefab, then rebuilds the rows. The back button only moves the panel away and leaves
 * it active, so the next initWidget call brings it back with a fresh list.
 */
using UnityEngine;
using System.Collections;


public class AttrTitlePanel : MonoBehaviour
{
	private GameObject BackButton;
	private GameObject RootNode;
	private UILabel titleLabel;
	private GameObject cellObj;

	private ArrayList cellArray = new ArrayList();
	/// <summary>
	/// Only the y value is used: row i is placed at y = -30 * i, so the third row (i = 2) sits at
	/// -60.
	/// </summary>
	private Vector2 cellSize = new Vector2(560,30);
	public void initWidget()
	{
		gameObject.SetActive(true);
		gameObject.transform.localPosition = new Vector3(0,0,0);
		initUI();
		updateUI();
	}
	private void initUI()
	{
		BackButton = SanguoPlayer.getObjByName(gameObject, "BackButton");
		RootNode = SanguoPlayer.getObjByName(gameObject, "RootNode");
		cellObj = SanguoPlayer.getPrefabGameObject("UI/Prefab/AttrTitlePrefab");
		titleLabel = SanguoPlayer.getObjByName(this.gameObject, "TitleLabel").GetComponent<UILabel>();
		UIEventListener.Get(BackButton).onClick = ButFunClicked;
	}
	
	private void updateUI()
	{
		titleLabel.text = LocalizationLoader.getNS(40679);
		// Rows from an earlier initWidget call are destroyed first, so calling it again does not
		// stack duplicate rows.
		for (int i = 0; i < cellArray.Count;i++) 
		{
			Destroy((GameObject)cellArray[i]);
		}
		cellArray.Clear();
		
		
		// The localized text is split on ';' into rows and each row on ',' into fields; every row
		// must contain a comma because DescArr[1] is read.
		string[] baseAttrArr = (LocalizationLoader.getNS(40678)).Split(';');
		for (int i = 0; i < baseAttrArr.Length;i ++)
		{
			string[] DescArr = baseAttrArr[i].Split(',');
			GameObject cell = (GameObject)Instantiate(cellObj);
			cell.transform.parent = RootNode.transform;
			cell.transform.localScale = new Vector3(1,1,1);
			cell.transform.localPosition = new Vector3(0,-1*i*cellSize.y,0);
			AttrTitlePrefab prefab = cell.GetComponent<AttrTitlePrefab>();
			prefab.initWidget(DescArr[0], DescArr[1]);
			cellArray.Add(cell);
		}

		// Resets the scroll view so the rebuilt list is shown from its start.
		SanguoPlayer.getObjByName(this.gameObject,"ScrollView").GetComponent<UIScrollView>().ResetPosition();
	}
	
	
	private void ButFunClicked(GameObject obj)
	{
		switch(obj.name)
		{
		case "BackButton":
			OnBackClicked();
			break;
		}
	}
	///==================================   Callback
	//------ 取消按钮回调
	public void OnBackClicked()
	{
		// The panel stays active and is only moved far outside the view.
		gameObject.transform.localPosition = new Vector3(5000,5000,0);
	}


}
