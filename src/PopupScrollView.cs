using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Scroll list of the player's equipment beside the gem screen. The owner supplies how a cell is
/// made, which equipment is listed and what runs once the list is built; empty cells pad the grid
/// to whole rows and at least one full page.
/// </summary>
public class PopupScrollView : MonoBehaviour
{
	public delegate GameObject CreateCellCall(SanguoItem item, int type, int index);
	public delegate bool ScreenCall(SanguoItem item);

	public UIScrollView scrollView;
	public GameObject rootNode;

	public int listCount = 4;
	public int pageRows = 4;
	public Vector2 cellSize = new Vector2(98f, 98f);

	private Vector3 initPoint;
	private List<GameObject> cellArray = new List<GameObject>();

	void Awake()
	{
		initPoint = rootNode.transform.localPosition;
	}

	/// <summary>
	/// Puts the list back at its top.
	/// </summary>
	public void setInitPoint()
	{
		rootNode.transform.localPosition = initPoint;
		scrollView.ResetPosition();
	}

	public void initWidget(CreateCellCall createCell, ScreenCall screen, Callback finishCall)
	{
		for (int i = 0; i < cellArray.Count; i++)
		{
			Destroy(cellArray[i]);
		}
		cellArray.Clear();

		int index = 0;
		foreach (KeyValuePair<long, SanguoEquip> pair in SanguoPlayer.instance.equipList)
		{
			SanguoItem item = pair.Value;
			if (screen != null && !screen(item))
			{
				continue;
			}
			addCell(createCell(item, item.type, index), index);
			index++;
		}

		int minCount = listCount * pageRows;
		while (index < minCount || index % listCount != 0)
		{
			addCell(createCell(null, 0, index), index);
			index++;
		}

		if (finishCall != null)
		{
			finishCall();
		}
	}

	private void addCell(GameObject cell, int index)
	{
		cell.transform.parent = rootNode.transform;
		cell.transform.localScale = new Vector3(1f, 1f, 1f);
		cell.transform.localPosition = new Vector3((index % listCount) * cellSize.x, -(index / listCount) * cellSize.y, 0f);
		cellArray.Add(cell);
	}
}
