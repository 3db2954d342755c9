using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Campaign world map: the chapter list of one map type (1 normal, 2 elite). A chapter opens its
/// stage map in SanguoStageSelect; mapGiftData marks chapters with a star gift ready to claim.
/// </summary>
public class WorldPanel : SanguoPanel
{
	public static WorldPanel instance = null;

	/// <summary>
	/// The chapter the stage map opens on; -1 lets SanguoStageSelect fall back to chapter 1.
	/// </summary>
	public static int showWorldSid = -1;

	/// <summary>
	/// Chapter sid to its gift state: type 1 when a star gift can be claimed, 0 otherwise.
	/// </summary>
	public class MapGiftData
	{
		public int type;
	}

	public Dictionary<int, MapGiftData> mapGiftData = new Dictionary<int, MapGiftData>();

	public GameObject cellObject;
	public GameObject rootNode;
	public UIScrollView scrollView;
	public GameObject normalHiSprite;
	public GameObject eliteHiSprite;
	public GameObject NormalStageButton;
	public GameObject EliteStageButton;
	public StarGiftPanel starGiftPanel;

	private int listType = 1;
	private List<GameObject> cellArray = new List<GameObject>();
	private Vector2 cellSize = new Vector2(0, 110);

	void Awake()
	{
		setSanguoPanelInitData();
		onExit(false);
		instance = this;
	}

	/// <summary>
	/// Map type of the chapter shown: 1 normal, 2 elite (the world template's citytype).
	/// </summary>
	public int mapType
	{
		get
		{
			WorldsTemplate temp = WorldsTemplate.getTemplate(showWorldSid < 0 ? 1 : showWorldSid);
			if (temp == null)
			{
				return listType;
			}
			return temp.citytype;
		}
	}

	/// <summary>
	/// The furthest stage opened on the current map type.
	/// </summary>
	public int m_maxStageSid
	{
		get
		{
			int max = 0;
			foreach (int sid in SanguoPlayer.instance.stageList.Keys)
			{
				StageTemplate temp = StageTemplate.getTemplate(sid);
				if (temp != null && temp.citytype == mapType && sid > max)
				{
					max = sid;
				}
			}
			return max;
		}
	}

	public void initWidget()
	{
		onEnter(false);
		UIEventListener.Get(NormalStageButton).onClick = OnNormalClicked;
		UIEventListener.Get(EliteStageButton).onClick = OnEliteClicked;
		updateUI();
	}

	public void updateUI()
	{
		updateGiftData();
		normalHiSprite.SetActive(listType == 1);
		eliteHiSprite.SetActive(listType == 2);

		for (int i = 0; i < cellArray.Count; i++)
		{
			Destroy(cellArray[i]);
		}
		cellArray.Clear();

		List<WorldsTemplate> worlds = new List<WorldsTemplate>();
		foreach (BaseTemplate b in WorldsTemplate.manager.Values)
		{
			WorldsTemplate temp = (WorldsTemplate)b;
			if (temp.citytype == listType && isWorldOpen(temp))
			{
				worlds.Add(temp);
			}
		}
		worlds.Sort((WorldsTemplate a, WorldsTemplate b) => a.sid.CompareTo(b.sid));

		for (int i = 0; i < worlds.Count; i++)
		{
			GameObject cell = Instantiate(cellObject) as GameObject;
			cell.transform.parent = rootNode.transform;
			cell.transform.localScale = new Vector3(1, 1, 1);
			cell.transform.localPosition = new Vector3(0, -cellSize.y * i, 0);
			cell.SetActive(true);
			WorldListCell script = cell.GetComponent<WorldListCell>();
			script.initWidget(worlds[i], OnWorldClicked);
			script.setHiSprite(showWorldSid);
			UIEventListener.Get(script.butObj).onClick = delegate(GameObject obj) { script.OnButtonClicked(); };
			cellArray.Add(cell);
		}
		scrollView.ResetPosition();
	}

	/// <summary>
	/// A chapter is open once any of its stages is in the player's stage list.
	/// </summary>
	private bool isWorldOpen(WorldsTemplate temp)
	{
		for (int i = 0; i < temp.showWorldSid.Length; i++)
		{
			if (SanguoPlayer.instance.stageList.ContainsKey(temp.showWorldSid[i]))
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// A chapter's gift is ready when its stars reach a star gift not yet claimed.
	/// </summary>
	private void updateGiftData()
	{
		mapGiftData.Clear();
		foreach (BaseTemplate b in WorldsTemplate.manager.Values)
		{
			WorldsTemplate temp = (WorldsTemplate)b;
			MapGiftData data = new MapGiftData();
			data.type = readyStarGift(temp) > 0 ? 1 : 0;
			mapGiftData[temp.sid] = data;
		}
	}

	/// <summary>
	/// The star count of the chapter's first star gift its stars reach and not yet taken; 0 without one.
	/// </summary>
	private int readyStarGift(WorldsTemplate temp)
	{
		int stars = 0;
		for (int i = 0; i < temp.showWorldSid.Length; i++)
		{
			if (SanguoPlayer.instance.stageList.ContainsKey(temp.showWorldSid[i]))
			{
				SanguoStage stage = SanguoPlayer.instance.stageList[temp.showWorldSid[i]];
				if (stage.stars != null)
				{
					stars += stage.getStageStar();
				}
			}
		}
		List<int> got = new List<int>();
		if (SanguoPlayer.instance.mapAwardList.ContainsKey(temp.sid))
		{
			got = SanguoPlayer.instance.mapAwardList[temp.sid].getStarAward;
		}
		for (int i = 0; i < temp.starGiftDicts.Count; i++)
		{
			if (stars >= temp.starGiftDicts[i].Key && !got.Contains(temp.starGiftDicts[i].Key))
			{
				return temp.starGiftDicts[i].Key;
			}
		}
		return 0;
	}

	/// <summary>
	/// The star gifts of the chapter on the stage map: a gift its stars reach is taken first
	/// (getStarGift, 2005/6) and shown in the award popup; then the list shows what is taken.
	/// </summary>
	public void OnStarGiftClicked()
	{
		WorldsTemplate temp = WorldsTemplate.getTemplate(showWorldSid < 0 ? 1 : showWorldSid);
		int star = readyStarGift(temp);
		if (star <= 0)
		{
			starGiftPanel.initWidget(temp.sid);
			return;
		}
		new SanguoNetStage().getStarGift(temp.sid, star, delegate(NetMessageModel message)
		{
			if (!SanguoPlayer.instance.mapAwardList.ContainsKey(temp.sid))
			{
				SanguoPlayer.instance.mapAwardList[temp.sid] = new SanguoMapAward();
			}
			SanguoPlayer.instance.mapAwardList[temp.sid].getStarAward.Add(star);
			starGiftPanel.initWidget(temp.sid);
			int prize = temp.starGiftDicts.Find(kv => kv.Key == star).Value;
			System.Collections.ArrayList array = new System.Collections.ArrayList();
			array.Add(SanguoPlayer.getPrizeTemplateToReward(PrizeTemplate.getPrizeTemplate(prize)));
			AwardPopupPanel.instance.initWidget(array, null, AwardPopupPanel.AwakePopupType.APT_Node);
		});
	}

	private void OnWorldClicked(WorldsTemplate temp)
	{
		showWorldSid = temp.sid;
		SanguoStageSelect.instance.initWidget();
		SanguoStageSelect.instance.updateStageUI(showWorldSid);
	}

	public void OnNormalClicked(GameObject obj)
	{
		listType = 1;
		updateUI();
	}

	public void OnEliteClicked(GameObject obj)
	{
		listType = 2;
		updateUI();
	}

	/// <summary>
	/// Effects on the stage map are hidden while a popup covers it.
	/// </summary>
	public void hideUIFX()
	{
		SanguoStageSelect.instance.setSanguoStageSelect(false);
	}

	public void showUIFX()
	{
		SanguoStageSelect.instance.setSanguoStageSelect(true);
	}

	public void OnBackClicked()
	{
		onExit(false);
	}
}
