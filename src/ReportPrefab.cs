/*
 * Fills one report row from a SanguoArenaReport, reading the result and rank from the local
 * player's side, and builds its icon box on the first call, then reuses it.
 */
using UnityEngine;

/// <summary>
/// One arena battle report row: who fought whom, won or lost from the player's side, the rank
/// after the fight and when it happened.
/// </summary>
public class ReportPrefab : MonoBehaviour
{
	public GameObject iconNode;
	public UILabel nameLabel;
	public UILabel rankLabel;
	public UILabel timeLabel;
	public GameObject winSprite;
	public GameObject loseSprite;

	private GameObject heroObj = null;

	public void initWidget(SanguoArenaReport report)
	{
		bool isAttacker = report.attackerID == SanguoPlayer.instance.id;
		// A defender wins when the attacker did not; for example, a report with attackerWin true
		// shows the lose sprite to the defending player.
		bool isWin = isAttacker ? report.attackerWin : !report.attackerWin;
		winSprite.SetActive(isWin);
		loseSprite.SetActive(!isWin);

		nameLabel.text = isAttacker ? report.defenderName : report.attackerName;
		rankLabel.text = (isAttacker ? report.attackerRank : report.defenderRank).ToString();
		// battleTime is multiplied by 1000 before conversion.
		timeLabel.text = SanguoPlayer.getConvertFromUnixTimestamp(report.battleTime * 1000L).ToString("yyyy-MM-dd HH:mm");

		// The box is created once, so repeat calls only refresh it.
		if (heroObj == null)
		{
			heroObj = Object.Instantiate(Resources.Load("UI/Prefab/itembox")) as GameObject;
			heroObj.transform.parent = iconNode.transform;
			heroObj.transform.localScale = new Vector3(0.6f, 0.6f, 1);
			heroObj.transform.localPosition = new Vector3(0, 0, 0);
		}
		// The icon shows a new hero that holds only the attacker's sid.
		SanguoHero hero = new SanguoHero();
		hero.sid = report.attackerSid;
		ItemBox itembox = heroObj.GetComponent<ItemBox>();
		itembox.setItem(hero, -1);
		itembox.setLvlLabel(false);
		itembox.setNumberLabel(false);
	}
}
