using UnityEngine;

/// <summary>
/// One row of the guild minesweeper ranking: place, name, cells opened and mines hit. A null row
/// shows the place only.
/// </summary>
public class CleanMineRankPrefab : MonoBehaviour
{
	public UILabel rankLabel;
	public UILabel nameLabel;
	public UILabel geziLabel;
	public UILabel leiLabel;

	public void initWidget(UIGuildCleanMineWidget.CleanMineRankData data, int index)
	{
		rankLabel.text = (index + 1).ToString();
		if (data == null)
		{
			nameLabel.text = string.Empty;
			geziLabel.text = string.Empty;
			leiLabel.text = string.Empty;
			return;
		}
		nameLabel.text = data.name;
		geziLabel.text = data.gezi.ToString();
		leiLabel.text = data.lei.ToString();
	}
}
