/*
 * Fills one bond row from its template: one half-scale hero box per bond hero in a row, greyed
 * when missing from result.okList, plus every hero's bonus lines in one label. The label is green
 * only when the bond is satisfied, and baseWidget's height grows with the line count.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// One bond (jiban) row: the bond's heroes, lit when the team holds them, and the bonus each hero
/// of the bond gets. getSize gives the row's size for stacking.
/// </summary>
public class DuiwuJibanPrefab : MonoBehaviour
{
	public UIWidget baseWidget;
	public UILabel nameLabel;
	public GameObject heroRoot;
	public UILabel attrLabel;

	private List<GameObject> heroList = new List<GameObject>();
	private Vector2 heroSize = new Vector2(70, 70);
	private const int lineHeight = 26;

	public void initWidget(int jibanSid, JibanSatisfyResult result)
	{
		JibanTemplate jt = JibanTemplate.getTemplate(jibanSid);
		nameLabel.text = LocalizationLoader.getNS(int.Parse(jt.name));

		// A repeat call first removes the previous call's boxes.
		for (int i = 0; i < heroList.Count; i++)
		{
			Destroy(heroList[i]);
		}
		heroList.Clear();

		string attrText = string.Empty;
		int lines = 0;
		for (int i = 0; i < jt.sidlist.Count; i++)
		{
			GameObject obj = Object.Instantiate(SanguoPlayer.getPrefabGameObject("UI/Prefab/itembox")) as GameObject;
			obj.transform.parent = heroRoot.transform;
			obj.transform.localScale = new Vector3(0.5f, 0.5f, 1);
			// Boxes step heroSize.x apart, so the third hero sits at x = 140.
			obj.transform.localPosition = new Vector3(heroSize.x * i, 0, 0);
			SanguoHero hero = new SanguoHero();
			hero.sid = jt.sidlist[i];
			ItemBox box = obj.GetComponent<ItemBox>();
			box.setItem(hero, -1);
			box.setLvlLabel(false);
			box.setNumberLabel(false);
			box.setTouchEnabled(false);
			// Heroes of the bond that the team lacks are greyed.
			box.setNoSprite(!result.okList.Contains(jt.sidlist[i]));
			heroList.Add(obj);

			if (i < jt.jibanAttrsInts.Length)
			{
				int[] attrs = jt.jibanAttrsInts[i];
				// Entries are (attribute type, value) pairs; an odd trailing value is skipped.
				for (int j = 0; j + 1 < attrs.Length; j += 2)
				{
					string line = SanguoPlayer.instance.attrList[attrs[j]] + " +" + SanguoPlayer.getAttrValueToString((CharacterDataModel.PropertyType)attrs[j], (float)attrs[j + 1], 2);
					attrText = attrText == string.Empty ? line : attrText + "\n" + line;
					lines++;
				}
			}
		}
		string color = result.type == JibanSatisfyType.JST_OK ? "[94E134]" : "[646464]";
		attrLabel.text = color + attrText + "[-]";
		// Three lines give 70 + 78 + 20 = 168; with no lines, one line is still reserved, giving
		// 116.
		baseWidget.height = (int)heroSize.y + Mathf.Max(lines, 1) * lineHeight + 20;
	}

	public Vector2 getSize()
	{
		return new Vector2(baseWidget.width, baseWidget.height);
	}
}
