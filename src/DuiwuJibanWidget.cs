/*
 * Rebuilds the bond list for one team. It destroys the rows left by the previous call and collects
 * the sids of the team's heroes. It then asks JibanTemplate which bonds they touch, sorts those
 * bonds, and lays out one DuiwuJibanPrefab per bond from the top down before resetting the scroll
 * view.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The bonds of one team on the team screen: every bond its heroes touch, complete ones first.
/// </summary>
public class DuiwuJibanWidget : MonoBehaviour
{
	public UIScrollView scrollView;
	public GameObject rootNode;

	/// <summary>
	/// Rows of the current list, kept so the next initWidget can destroy them.
	/// </summary>
	private List<GameObject> cellArray = new List<GameObject>();

	public void initWidget(int teamIndex)
	{
		for (int i = 0; i < cellArray.Count; i++)
		{
			Destroy(cellArray[i]);
		}
		cellArray.Clear();

		List<int> heroSids = new List<int>();
		SanguoFormation sf = (SanguoFormation)SanguoPlayer.instance.formatioList[teamIndex];
		for (int i = 0; i < sf.memList.Count; i++)
		{
			// Slots of zero or less are empty, and heroes that getHero does not find are skipped.
			if (sf.memList[i] > 0)
			{
				SanguoHero hero = SanguoPlayer.instance.getHero(sf.memList[i]);
				if (hero != null)
				{
					heroSids.Add(hero.sid);
				}
			}
		}

		List<KeyValuePair<int, JibanSatisfyResult>> list = new List<KeyValuePair<int, JibanSatisfyResult>>(JibanTemplate.getDictSatisfyForList(heroSids));
		// JST_OK bonds come first, then the rest, each group ordered by key. For example, keys 5
		// (ok), 9 and 2 end up as 5, 2, 9.
		list.Sort((KeyValuePair<int, JibanSatisfyResult> a, KeyValuePair<int, JibanSatisfyResult> b) =>
		{
			if (a.Value.type != b.Value.type)
			{
				return a.Value.type == JibanSatisfyType.JST_OK ? -1 : 1;
			}
			return a.Key.CompareTo(b.Key);
		});

		GameObject cellObject = SanguoPlayer.getPrefabGameObject("UI/Prefab/DuiwuJibanPrefab");
		float offsetY = 0;
		for (int i = 0; i < list.Count; i++)
		{
			GameObject obj = Object.Instantiate(cellObject) as GameObject;
			obj.transform.parent = rootNode.transform;
			obj.transform.localScale = new Vector3(1, 1, 1);
			DuiwuJibanPrefab cell = obj.GetComponent<DuiwuJibanPrefab>();
			cell.initWidget(list[i].Key, list[i].Value);
			// Each row sits below the previous one by that row's own height. Heights 100 and 140
			// put three rows at y 0, -100 and -240.
			obj.transform.localPosition = new Vector3(0, -offsetY, 0);
			offsetY += cell.getSize().y;
			cellArray.Add(obj);
		}
		scrollView.ResetPosition();
	}
}
