/*
 * Displays a limited monthly gift shop whose gifts and purchase cap come from the param string of
 * activity entry 18. initWidget shows the panel, caches its objects once, parses the param string
 * into maxCount and giftList, then builds one cell per gift. A buy click is checked against the
 * remaining count and sent to the server with the gift's index; the reply opens a reward popup
 * built from the buffered gift and then refreshes the panel.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One purchasable gift: its position in the list (sent to the server), its item sid and its price.
/// </summary>
public class LimitGiftData
{
	public int index;
	public int sid;
	public int money;
}

public class LimitMonthBuyActivityScript : MonoBehaviour
{
	public static LimitMonthBuyActivityScript instance = null;
	
	void Awake()
	{
		instance = this; 
		this.gameObject.transform.localPosition = new Vector3(5000f,5000f,0);
	}
	
	List<GameObject> cellList = new List<GameObject>();
	
	private GameObject BackButtonSprite;
	private GameObject ScrollView;
	private GameObject RootNode;
	private GameObject ViewCell;
	
	private UILabel TitleLabel;
	private UILabel HintTimeLabel;
	private UILabel HintNumberLabel;
	
	//大类数据
	private bool isActivityExit;
	private DoubleXSActivityInfo m_activityData;
	private int maxCount;
	private int buyCount;
	/// <summary>
	/// True only while initWidget runs, so the scroll view resets when the panel opens but not on
	/// the refresh after a purchase.
	/// </summary>
	private bool isReset = false;
	
	List<LimitGiftData> giftList = new List<LimitGiftData>();
	
	private bool isRead = false;
	
	public void initWidget()
	{
		isReset = true;
		this.gameObject.transform.localPosition = new Vector3(0,0,0);
		
		initUI();
		
		initData();
		
		updateUI();
		
		isReset = false;
	}
	
	//初始化数据
	private void initData()
	{
		buyCount = SanguoPlayer.instance.getStageDictValue(DailyState.MONTH_LIMIT_GIFT_VALUE);
		
		isActivityExit = false;
		
		// The dictionary indexer throws a KeyNotFoundException if entry 18 is missing.
		m_activityData = RunActivityPanel.XSActivityDict[18];
		
		// The format is the cap followed by (sid, money) pairs. "3,101,60,102,120" gives maxCount
		// 3 and the gifts {0,101,60} and {1,102,120}, since index = i/2 maps i=1 to 0 and i=3 to
		// 1. An unpaired trailing value makes paramStr[i+1] go out of range.
		string[] paramStr = m_activityData.param.Split(new char[]{','});
		
		maxCount = int.Parse(paramStr[0]);
		
		giftList.Clear();
		
		for(int i = 1;i < paramStr.Length; i+=2)
		{
			LimitGiftData lgd = new LimitGiftData();
			lgd.index = i/2;
			lgd.sid = int.Parse(paramStr[i]);
			lgd.money = int.Parse(paramStr[i+1]);
			
			giftList.Add(lgd);
		}
		
	}
	
	private void initUI()
	{
		if(isRead) {
			return;
		}
		
		this.BackButtonSprite = SanguoPlayer.getObjByName(this.gameObject, "BackButtonSprite");
		this.ScrollView = SanguoPlayer.getObjByName(this.gameObject, "ScrollView");
		this.RootNode = SanguoPlayer.getObjByName(this.gameObject, "RootNode");
		this.ViewCell = SanguoPlayer.getObjByName(this.gameObject, "ViewCell");
		
		this.TitleLabel = SanguoPlayer.getObjByName(this.gameObject, "TitleLabel").GetComponent<UILabel>();
		this.HintTimeLabel = SanguoPlayer.getObjByName(this.gameObject, "HintTimeLabel").GetComponent<UILabel>();
		this.HintNumberLabel = SanguoPlayer.getObjByName(this.gameObject, "HintNumberLabel").GetComponent<UILabel>();
		
		UIEventListener.Get(this.BackButtonSprite).onClick = ButClicked;;
		
		isRead = true;
	}
	
	private void updateUI()
	{
		// Re-read on every refresh because the server's count changes after a purchase.
		buyCount = SanguoPlayer.instance.getStageDictValue(DailyState.MONTH_LIMIT_GIFT_VALUE);
		
		this.TitleLabel.text = LocalizationLoader.getNS(40848);
		string cutTimeStr = m_activityData.time_start.Month + "/" + m_activityData.time_start.Day + "~" +
			m_activityData.time_end.Month + "/" + m_activityData.time_end.Day;
		
		this.HintTimeLabel.text = string.Format(LocalizationLoader.getNS(40849),cutTimeStr,maxCount);
		
		// Shows how many purchases remain out of maxCount.
		this.HintNumberLabel.text = string.Format(LocalizationLoader.getNS(40850),maxCount - buyCount);
		
		
		ScrollViewUI();
	}
	
	private void ScrollViewUI()
	{
		//设置
		for(int i = 0;i < cellList.Count; i++)
		{
			UnityEngine.Object.Destroy(cellList[i] as GameObject);
		}
		cellList.Clear();
		
		for(int i =0 ;i < giftList.Count; i++)
		{
			GameObject obb = GameObject.Instantiate(this.ViewCell) as GameObject;
			obb.transform.parent = this.RootNode.transform;
			obb.transform.localScale = new Vector3(1f,1f,1);
			// Cells are laid out in a row, 214 units apart.
			obb.transform.localPosition = new Vector3(i*214,0,0);
			obb.SetActive(true);
			
			// Each clone gets its own LimitMonthBuyPrefab, which calls OnBuyClicked back with its
			// gift.
			LimitMonthBuyPrefab lmbp = obb.AddComponent<LimitMonthBuyPrefab>();
			lmbp.initWidget(giftList[i], OnBuyClicked);
			
			cellList.Add(obb);
		}
		
		//位置复位
		if(isReset) {
			this.ScrollView.GetComponent<UIScrollView>().ResetPosition();
		}
	}
	
	private void ButClicked(GameObject obj)
	{
		AudioSourcePrefab.instance.audio[12].Play();
		switch(obj.name)
		{
		case "BackButtonSprite":
			OnBackClicked();
			break;
		}
	}
	
	private void OnBackClicked()
	{
		TopLeftWidget.instance.updateActivity();
		this.gameObject.transform.localPosition = new Vector3(5000f,5000f,0);
	}
	
	/// <summary>
	/// Holds the clicked gift until returnBuy runs, because the reply is not parsed for the item.
	/// </summary>
	private LimitGiftData bufData;
	
	private void OnBuyClicked(LimitGiftData data)
	{
		// The check uses buyCount from the last refresh. At the cap, a single-button popup is
		// shown instead of a request.
		if(buyCount < maxCount)
		{
			bufData = data;
			
			SanguoNetGameActivity sanguoNetGameActivity = new SanguoNetGameActivity();
			sanguoNetGameActivity.getXGBuyA(data.index, returnBuy);
		}
		else
		{
			PopupLayer.instance.initWidget(LocalizationLoader.getNS(40539), null, null);
			PopupLayer.instance.setShow2Button(false);
		}
	}
	
	private void returnBuy(NetMessageModel message)
	{
		message.ReadByte();
		
		SanguoReward reward = new SanguoReward();
		// The popup's reward is built locally as the buffered sid with a count of 1.
		reward.itemSIDs = new int[2];
		reward.itemSIDs[0] = bufData.sid;
		reward.itemSIDs[1] = 1;
		
		ArrayList rewardArray = new ArrayList();
		rewardArray.Add(reward);
		
		AwardPopupPanel.instance.initWidget(rewardArray,null,AwardPopupPanel.AwakePopupType.APT_Node);
		
		updateUI();
	}
}
