/*
 * Shows one award row. It sets the text, destroys the icons from the previous call, and adds an
 * item box for each sid that has a BaseEquipTemplate, laid out left to right.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// One row of the break-down award list: its text and an icon for each item sid it can give.
/// </summary>
public class FenjieAwardPrefab : MonoBehaviour
{
	public UILabel descLabel;
	public GameObject rootNode;

	private List<GameObject> boxList = new List<GameObject>();
	/// <summary>
	/// Horizontal step between neighbouring icons.
	/// </summary>
	private Vector2 cellSize = new Vector2(80, 80);

	public void initWidget(FenjieAwakeData data)
	{
		descLabel.text = data.desc;
		for (int i = 0; i < boxList.Count; i++)
		{
			Destroy(boxList[i]);
		}
		boxList.Clear();
		for (int i = 0; i < data.sids.Length; i++)
		{
			BaseEquipTemplate temp = SanguoPlayer.getSidOnBaseEquipTemplate(data.sids[i]);
			// Sids without a template are skipped and leave no gap, since x comes from
			// boxList.Count. If only the first and third of three sids are valid, they sit at x 0
			// and 80.
			if (temp == null)
			{
				continue;
			}
			SanguoItem item = new SanguoItem();
			item.sid = data.sids[i];
			item.type = temp.type;
			GameObject box = Instantiate(SanguoPlayer.getPrefabGameObject("UI/Prefab/itembox")) as GameObject;
			box.transform.parent = rootNode.transform;
			box.transform.localScale = new Vector3(0.6f, 0.6f, 1f);
			box.transform.localPosition = new Vector3(cellSize.x * boxList.Count, 0, 0);
			ItemBox itemBox = box.GetComponent<ItemBox>();
			itemBox.setItem(item, -1);
			itemBox.setNumberLabel(false);
			boxList.Add(box);
		}
	}
}
