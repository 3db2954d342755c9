/*
 * Shows a ranking popup for one stage. initWidget stores the stage and rank type, makes the panel
 * visible, sets fixed labels and requests the ranking. The reply copies the received stage into
 * the player's stage list and calls updateUI. updateUI first destroys the cells from any previous
 * showing. It then shows either damage or clear-time data, the player's own value and hero icons
 * when the stage has stars, and one row per ranking entry. OnBackClicked hides the panel by moving
 * it away instead of deactivating it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class StageRankPanel : MonoBehaviour
{
	public UISprite uiIconSpr;
	public UILabel titleLabel;
	public UILabel titleLabel1;
	public UILabel titleLabel2;
	public GameObject myObj1;
	public GameObject myObj2;
	public UILabel tishiLabel;
	public UILabel duiwuLabel;
	public GameObject myRootNode;
	public UISprite numberBg;
	public UILabel numberLabel;

	public UIPanel scrollViewPanel;
	public GameObject rootNode;
	public GameObject cellObject;
	/// <summary>
	/// The player's own hero icons, destroyed and rebuilt on every updateUI.
	/// </summary>
	ArrayList myCellArray = new ArrayList(); //放置英雄头像的数组
	private StageTemplate m_stageTemp;
	/// <summary>
	/// 0 selects the damage ranking; any other value selects the time ranking.
	/// </summary>
	private int m_rankType;

	/// <summary>
	/// Row pitch: row i sits at y = -110 * i, so the third row (i = 2) is at -220.
	/// </summary>
	Vector2 cellSize = new Vector2(650, 110);
	/// <summary>
	/// Ranking row objects, destroyed and rebuilt on every updateUI.
	/// </summary>
	ArrayList cellArray = new ArrayList();
	public void initWidget(StageTemplate tt, int rankType)
	{
		m_stageTemp = tt;
		m_rankType = rankType;
		gameObject.SetActive(true);
		gameObject.transform.localPosition = new Vector3(0, 0, 0);
		duiwuLabel.text = LocalizationLoader.getNS(40430);
		tishiLabel.text = SanguoPlayer.getColor10To16("162.111.116") + LocalizationLoader.getNS(40433) + "[-]";

		SanguoNetStage netStage = new SanguoNetStage();
		// The request is asynchronous, so nothing below the fixed labels updates until
		// returnStageRank runs.
		netStage.getStageRank(m_stageTemp.sid, returnStageRank);
	}

	void returnStageRank(NetMessageModel message)
	{
		message.ReadByte();
		SanguoStage _stage = message.ReadStage();
		// The reply is copied into the existing list entry for that sid, so an entry must already
		// exist for it.
		SanguoPlayer.instance.stageList[_stage.sid].cloneBy(_stage);
		updateUI();
	}


	void updateUI()
	{
		//先清理一次
		for (int i = 0; i < myCellArray.Count; i++)
		{
			// Destroy only takes effect at the end of the frame. The lists are cleared right away
			// so later updates never touch these objects again.
			GameObject.Destroy((GameObject)myCellArray[i]);
		}
		myCellArray.Clear();

		for (int i = 0; i < cellArray.Count; i++)
		{
			GameObject.Destroy((GameObject)cellArray[i]);
		}
		cellArray.Clear();

		SanguoStage stageRank = SanguoPlayer.instance.stageList[m_stageTemp.sid];

		StageRankData myData;
		List<StageRankData> stageRankArray;
		if (m_rankType == 0)
		{
			titleLabel1.text = "[BFA089]" + LocalizationLoader.getNS(40479) + "[-]";
			titleLabel2.text = "[BFA089]" + LocalizationLoader.getNS(40436) + "[-]";
			//这个表示此关卡已经通关了,显示通关伤害
			myData = stageRank.myRankHit;
			stageRankArray = stageRank.stageRankHit;

			// Spacing is 0 for damage values and 10 for the mm:ss time.
			numberLabel.spacingX = 0;
			numberLabel.text = "[BFA089]" + myData.value + "[-]";
			string name = LocalizationLoader.getNS(int.Parse(m_stageTemp.name));
			titleLabel.text = string.Format(LocalizationLoader.getNS(40431), name);
		}
		else
		{
			titleLabel1.text = "[BFA089]" + LocalizationLoader.getNS(40479) + "[-]";
			titleLabel2.text = "[BFA089]" + LocalizationLoader.getNS(40435) + "[-]";
			//显示的是通关时间
			myData = stageRank.myRankTime;
			stageRankArray = stageRank.stageRankTime;
			numberLabel.spacingX = 10;
			// The value is split into value / 60 and value % 60, each padded to two digits. For
			// example, 135 displays as 02:15.
			numberLabel.text = "[BFA089]"
				+ (myData.value / 60).ToString("D2") + ":" + (myData.value % 60).ToString("D2") + "[-]";
			string name = LocalizationLoader.getNS(int.Parse(m_stageTemp.name));
			titleLabel.text = string.Format(LocalizationLoader.getNS(40432), name);
		}
		// With no stars, myObj2 is shown instead and no hero icons are created.
		if (stageRank.getStageStar() == 0)
		{
			myObj1.SetActive(false);
			myObj2.SetActive(true);
		}
		else
		{
			myObj1.SetActive(true);
			myObj2.SetActive(false);

			for (int i = 0; i < myData.heroSids.Count; i++)
			{
				GameObject cellBtn = GameObject.Instantiate(SanguoPlayer.getPrefabGameObject("UI/Prefab/itembox")) as GameObject;
				cellBtn.transform.parent = myRootNode.transform;
				cellBtn.transform.localScale = new Vector3(0.6f, 0.6f, 1f);
				// Hero icons are laid out left to right, 78 units apart, at 0.6 scale.
				cellBtn.transform.localPosition = new Vector3(78 * i, 0, 0);

				// Each hero is built with only its sid set, which is all the icon receives.
				SanguoHero myHero = new SanguoHero();
				myHero.sid = myData.heroSids[i];
				ItemBox itemBox = cellBtn.GetComponent<ItemBox>();
				itemBox.setItem(myHero, -1);
				itemBox.setNumberLabel(false);
				itemBox.setLvlLabel(false);

				myCellArray.Add(cellBtn);
			}
		}

		for (int i = 0; i < stageRankArray.Count; i++)
		{
			GameObject cellBtn = GameObject.Instantiate(cellObject) as GameObject;
			cellBtn.transform.parent = rootNode.transform;
			cellBtn.transform.localScale = new Vector3(1f, 1f, 1f);
			cellBtn.transform.localPosition = new Vector3(0, -1 * cellSize.y * i, 0);
			StageRankPrefab widgetPrefab = cellBtn.GetComponent<StageRankPrefab>();
			widgetPrefab.initWidget(stageRankArray[i]);

			cellArray.Add(cellBtn);
		}

		// This resets the scroll view to its start so a new list does not open at the old scroll
		// offset.
		scrollViewPanel.GetComponent<UIScrollView>().ResetPosition();
	}

	public void OnBackClicked()
	{
		// The panel stays active off-screen, and initWidget moves it back to the origin.
		gameObject.transform.localPosition = new Vector3(5000, 5000, 0);
	}
}
