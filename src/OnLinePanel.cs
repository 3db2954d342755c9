using UnityEngine;
using System.Collections;

/// <summary>
/// Online-time rewards: one row per reward in SanguoPlayer.onlineArray. Rewards before the current
/// one are taken; the current one can be claimed once HomeLineWidget's countdown has run out
/// (port 2006, sub-operation 2, sent by HomeLineWidget).
/// </summary>
public class OnLinePanel : SanguoPanel
{
	public static OnLinePanel instance = null;

	public GameObject cellObject;
	public GameObject rootNode;
	public UIScrollView scrollView;
	public UILabel timeLabel;

	private ArrayList cellArray = new ArrayList();
	private Vector2 cellSize = new Vector2(584, 120);

	void Awake()
	{
		setSanguoPanelInitData();
		onExit(false);
		instance = this;
	}

	public void initWidget()
	{
		onEnter(false, false);
		updateUI();
	}

	public void updateUI()
	{
		for (int i = 0; i < cellArray.Count; i++)
		{
			Destroy((GameObject)cellArray[i]);
		}
		cellArray.Clear();

		int index = HomeLineWidget.instance.m_index;
		int count = 0;
		for (int i = index; i < SanguoPlayer.instance.onlineArray.Count; i++)
		{
			SanguoOnline online = (SanguoOnline)SanguoPlayer.instance.onlineArray[i];
			GameObject obj = Instantiate(cellObject) as GameObject;
			obj.transform.parent = rootNode.transform;
			obj.transform.localScale = new Vector3(1, 1, 1);
			obj.transform.localPosition = new Vector3(0, -cellSize.y * count, 0);
			obj.SetActive(true);
			OnlineCellPrefab cell = obj.GetComponent<OnlineCellPrefab>();
			// Only the current reward can be claimed, and only after its countdown.
			bool canGet = i == index && HomeLineWidget.instance.m_time <= 0;
			cell.initWidget(online, canGet, OnGetClicked);
			cellArray.Add(obj);
			count++;
		}
		timeLabel.text = HomeLineWidget.instance.timeLabel.text;
		scrollView.ResetPosition();
	}

	private void OnGetClicked()
	{
		HomeLineWidget.instance.OnGetClicked();
	}

	public void OnBackClicked()
	{
		onExit(false);
	}
}
