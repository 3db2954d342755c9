/*
 * initWidget shows either a medal sprite, for ranks 1 to 3 with the sprite name built from the
 * rank, or the plain number. It then reuses one item box under iconNode to show the enemy's
 * portrait through a new SanguoHero with only sid set, and hides that box's level and count
 * labels.
 */
using UnityEngine;

/// <summary>
/// One arena leaderboard row: place (a medal for the top three), portrait, name, level and power.
/// </summary>
public class RankPrefab : MonoBehaviour
{
	public UILabel rankLabel;
	public UISprite rankSprite;
	public GameObject iconNode;
	public UILabel nameLabel;
	public UILabel levelLabel;
	public UILabel powerLabel;

	private GameObject heroObj = null;

	public void initWidget(int rank, SanguoArenaEnemy enemy)
	{
		rankLabel.gameObject.SetActive(false);
		rankSprite.gameObject.SetActive(false);
		// Rank 2 gives sprite jingjichangpaihang2; 0, negative ranks and 4 and above show as text.
		if (rank >= 1 && rank <= 3)
		{
			rankSprite.gameObject.SetActive(true);
			rankSprite.spriteName = "jingjichangpaihang" + rank;
		}
		else
		{
			rankLabel.gameObject.SetActive(true);
			rankLabel.text = rank.ToString();
		}

		if (heroObj == null)
		{
			heroObj = Object.Instantiate(Resources.Load("UI/Prefab/itembox")) as GameObject;
			heroObj.transform.parent = iconNode.transform;
			heroObj.transform.localScale = new Vector3(0.6f, 0.6f, 1);
			heroObj.transform.localPosition = new Vector3(0, 0, 0);
		}
		SanguoHero hero = new SanguoHero();
		hero.sid = enemy.sid;
		ItemBox itembox = heroObj.GetComponent<ItemBox>();
		itembox.setItem(hero, -1);
		itembox.setLvlLabel(false);
		itembox.setNumberLabel(false);

		nameLabel.text = enemy.name;
		levelLabel.text = "Lv." + enemy.level;
		powerLabel.text = enemy.zhanli.ToString();
	}
}
