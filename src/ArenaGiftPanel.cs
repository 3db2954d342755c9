/*
 * Shows the arena ranking list and the reward earned by the rank passed to initWidget. initWidget
 * stores the rank and asks the network for the list. returnRankList parses the reply and calls
 * updateUI, which rebuilds the list cells and lays out up to three reward icons from the rank's
 * template. Cells are kept in rankArray so each rebuild destroys the previous set first.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

public class ArenaGiftPanel : SanguoPanel {
	private Vector2 cellSize = new Vector2(682, 94);
	public GameObject giftNode;
	public GameObject[] giftIcon;
	public UILabel[] giftValue;
	public UIScrollView scrollView;
	public GameObject rankPrefab;
	public GameObject rootNode;

	private int m_rank;
	private SanguoArenaEnemy[] rankList;
	ArrayList rankArray = new ArrayList();

	public UILabel jiangliLabel;
	public UILabel tishi2Label;
	public UILabel tishi3Label;
	public UILabel jiangliShijianLabel;

	private void initLabel() {
		jiangliLabel.text = LocalizationLoader.getNS(40427);
		tishi2Label.text = LocalizationLoader.getNS(40171);
		tishi3Label.text = LocalizationLoader.getNS(40172);
		jiangliShijianLabel.text = "[C69E6B]" + LocalizationLoader.getNS(40683) + "[-]";
	}

	void Start() {
		initLabel();
	}

	public void initWidget(int rank) {
		onEnter(false, false);
		gameObject.transform.localPosition = new Vector3(0, 0, -1000);

		m_rank = rank;

	    SanguoNetArena netArena = new SanguoNetArena();
		netArena.getRankList(returnRankList);
	}

	public void updateUI() {
		// 删除排行cell
		for (int i=0; i<rankArray.Count; i++) {
			Destroy((GameObject)rankArray[i]);
		}
		rankArray.Clear();

		for (int i=0; i<rankList.Length; i++) {
			GameObject rankObj = Instantiate(rankPrefab) as GameObject;
			rankObj.transform.parent = rootNode.transform;
			rankObj.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
			// Cells stack downward by cell height: entry i sits at y = -94 * i, so the third entry
			// is at -188.
			rankObj.transform.localPosition = new Vector3(0, -cellSize.y * i, 0);

			RankPrefab rankPrefabScript = rankObj.GetComponent<RankPrefab>();
			rankPrefabScript.initWidget(i + 1, rankList[i]);

			rankArray.Add(rankObj);
		}
		scrollView.ResetPosition();

		ArenaRankTemplate tpl = ArenaRankTemplate.getRankGiftTemplate(m_rank);

		// Material type -> index
		Dictionary<int, int> posDict = new Dictionary<int, int>();
		posDict.Add(1, 0);
		posDict.Add(3, 1);
		posDict.Add(5, 2);

		for (int i=0; i<3; i++) {
			giftIcon[i].SetActive(false);
			giftValue[i].gameObject.SetActive(false);
		}

		for (int i = 0; i < 3; i++) {
			if (i < tpl.giftsInts.Length) {
				int type = tpl.giftsInts[i][0];
				// The reward falls linearly from the template's lowest rank: base [1] minus step
				// [2] per rank below minRank. With base 1000, step 10, minRank 11 and rank 15, the
				// result is 1000 - 10 * 4 = 960.
				int giftValue = tpl.giftsInts[i][1] - tpl.giftsInts[i][2] * (m_rank - tpl.minRank);

				MaterialTemplate tpl2 = MaterialTemplate.getTemplate(type);

				// 显示物品
				int index = posDict[type];
				float width = 140.0f;

				// Rewards sit 140 units apart in template order, each value label 20 units right
				// of its icon.
				giftIcon[index].transform.localPosition = new Vector3((0 + i) * width, 0, 0);
				giftIcon[index].SetActive(true);

				this.giftValue[index].transform.localPosition = new Vector3((0 + i) * width + 20, 0, 0);
				this.giftValue[index].text = giftValue.ToString();
				this.giftValue[index].gameObject.SetActive(true);
				this.giftValue[index].color = new Color(0xD6 / 255.0f, 0xC7 / 255.0f, 0xA5 / 255.0f, 1.0f);
			}
		}
	}


	public void returnRankList(NetMessageModel message) {
		// The leading byte is skipped and the next byte gives the entry count, so at most 255
		// entries are read.
		message.ReadByte();
		int len = message.ReadByte();
		rankList = new SanguoArenaEnemy[len];
		for (int i=0; i<len; i++) {
			rankList[i] = message.readArenaEnemy();
		}

		updateUI();
	}

	public void OnBackClicked() {
		onExit(false);
	}
}
