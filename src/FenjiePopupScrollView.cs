/*
 * Shows a reusable popup grid of cells. The caller sets the cell prefab, view and cell sizes, the
 * column count and a create callback. updateUI then destroys old cells, places the root so cell 0
 * sits at the top-left, and runs the callback, which requests cells through getCellObject in index
 * order. Confirming moves the popup off-screen and calls the stored callback.
 */
using System;
using System.Collections;
using UnityEngine;

public class FenjiePopupScrollView : MonoBehaviour
{
	public UIScrollView scrollView;
	public UIWidget widget;
	public GameObject rootNode;
	private GameObject cellObject;
	private Vector2 viewSize;
	private Vector2 cellSize;
	private int listCount;
	private Callback create;
	public Callback callBack;
	public UILabel querenLabel;
	private ArrayList cellArray = new ArrayList();

	public void updateUI()
	{
		for (int i = 0; i < this.cellArray.Count; i++)
		{
			UnityEngine.Object.Destroy((GameObject)this.cellArray[i]);
		}
		this.cellArray.Clear();
		this.querenLabel.text = LocalizationLoader.getNS(40336);
		// With a 510x410 view and 102.5 cells, the root sits at (-203.75, 153.75).
		this.rootNode.transform.localPosition = new Vector3(-this.viewSize.x / 2f + this.cellSize.x / 2f, this.viewSize.y / 2f - this.cellSize.y / 2f, 0f);
		this.create();
	}

	public void updatePosition()
	{
		this.scrollView.ResetPosition();
	}

	public GameObject getCellObject(int index)
	{
		GameObject cell = UnityEngine.Object.Instantiate(this.cellObject) as GameObject;
		cell.transform.parent = this.rootNode.transform;
		cell.transform.localScale = new Vector3(1f, 1f, 1f);
		// Columns come from index % listCount and rows from index / listCount; with 5 columns and
		// 102.5 cells, index 7 lands at (205, -102.5).
		cell.transform.localPosition = new Vector3((float)(index % this.listCount) * this.cellSize.x, -((float)(index / this.listCount)) * this.cellSize.y, 0f);
		this.cellArray.Add(cell);
		return cell;
	}

	public void initWidget(Callback val)
	{
		SanguoPlayer.HideUIFX();
		this.callBack = val;
		base.gameObject.transform.localPosition = new Vector3(0f, 0f, 0f);
	}

	public void setViewSize(Vector2 val)
	{
		this.widget.width = (int)val.x;
		this.widget.height = (int)val.y;
		this.viewSize = val;
	}

	public void setScrollViewCreate(Callback val)
	{
		this.create = val;
	}

	public void setListCount(int val)
	{
		this.listCount = val;
	}

	public void setCellSize(Vector2 val)
	{
		this.cellSize = val;
	}

	public void setCellObject(GameObject obj)
	{
		this.cellObject = obj;
	}

	public GameObject getCellToIndex(int index)
	{
		// Returns null for an index past the created cells.
		if (index < this.cellArray.Count)
		{
			return (GameObject)this.cellArray[index];
		}
		return null;
	}

	public void OnQuerenClicked()
	{
		SanguoPlayer.ShowUIFX();
		// Hides the popup by moving it far off-screen rather than deactivating it; initWidget
		// moves it back to the origin.
		base.gameObject.transform.localPosition = new Vector3(5000f, 5000f, 0f);
		this.callBack();
	}
}
