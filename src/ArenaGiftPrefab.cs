/*
 * Shows the arena gift for one rank. initWidget looks up the rank's gift template, and updateUI
 * writes the rank caption. For each gift entry it then clones the hidden icon sprite and value
 * label into rootNode, 150 units apart, with each label 23 units right of its icon.
 */
using UnityEngine;

public class ArenaGiftPrefab : MonoBehaviour
{
	public UILabel rankLabel;
	public GameObject rootNode;
	public UILabel valueLabel;
	public UISprite iconSprite;

	private int m_rank;

	private ArenaRankTemplate temp = null;

	public void initWidget(int rank)
	{
		m_rank = rank;
		temp = ArenaRankTemplate.getRankGiftTemplate (m_rank);
		updateUI ();
	}

	public void updateUI()
	{
				rankLabel.text = string.Format(LocalizationLoader.getNS(30018),m_rank)+":";

				for (int i = 0; i < temp.giftsInts.Length; i++) {
						int sid = temp.giftsInts [i] [0];
			// Each entry holds sid, base amount and per-rank step, and the amount drops by one
			// step for each rank past minRank, e.g. base 1000, step 10, rank 5, minRank 3 gives
			// 1000 - 10*2 = 980.
			int value = temp.giftsInts [i] [1] - temp.giftsInts [i] [2]*(m_rank-temp.minRank);
						MaterialTemplate giftTemp = MaterialTemplate.getTemplate (sid);
						float length = 150f;
			UISprite sprite = Object.Instantiate(iconSprite) as UISprite;
						sprite.transform.parent = rootNode.transform;
						sprite.transform.localScale = new Vector3 (1, 1, 1);
						sprite.transform.localPosition = new Vector3 (i * length, 0f, 0f);
						sprite.gameObject.SetActive (true);
						
			sprite.spriteName = giftTemp.sprite;
			UILabel label = Object.Instantiate(valueLabel) as UILabel;
						label.transform.parent = rootNode.transform;
						label.transform.localScale = new Vector3 (1, 1, 1);
						label.transform.localPosition = new Vector3 (i * length+23f, 0f, 0f);
						label.gameObject.SetActive (true);
						label.text = value.ToString ();
				}
	}


}
