/*
 * Shows and hides the panel by moving it. Awake parks it off screen at 5000,5000 and registers the
 * static instance. initWidget brings it to the origin, binds the widgets once, reads the activity
 * 19 entry from RunActivityPanel.XSActivityDict, and draws the title, date range, price and item.
 * A purchase goes through SanguoNetGameActivity.getXSBuyA, whose reply opens AwardPopupPanel with
 * the item and parks the panel again. The back and buy buttons share ButClicked, which tells them
 * apart by GameObject name.
 */
using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Limited-time gift panel (activity 19): one pack that can be bought once while the activity
/// runs. Its param is "sid,money". Buying uses port 2021, sub-operation 58.
/// </summary>
public class LimitTimeBuyActivityScript : MonoBehaviour
{
	/// <summary>
	/// Set by the latest Awake; other code reaches the panel through this.
	/// </summary>
	public static LimitTimeBuyActivityScript instance = null;

	void Awake()
	{
		instance = this;
		this.gameObject.transform.localPosition = new Vector3(5000f, 5000f, 0);
	}

	private GameObject BackButtonSprite;
	private GameObject BuyButton;
	private GameObject ItemNode;
	private UILabel TitleLabel;
	private UILabel HintTimeLabel;
	private UILabel MoneyLabel;
	private GameObject itemBox;

	private DoubleXSActivityInfo m_activityData;
	private int giftSid;
	private int giftMoney;

	private bool isRead = false;

	/// <summary>
	/// initData must run before updateUI, which reads m_activityData, giftSid and giftMoney.
	/// </summary>
	public void initWidget()
	{
		this.gameObject.transform.localPosition = new Vector3(0, 0, 0);
		initUI();
		initData();
		updateUI();
	}

	private void initData()
	{
		m_activityData = RunActivityPanel.XSActivityDict[19];
		// For example, param "1001,60" gives giftSid 1001 and giftMoney 60. A missing comma or a
		// non-numeric part throws.
		string[] paramStr = m_activityData.param.Split(new char[] { ',' });
		giftSid = int.Parse(paramStr[0]);
		giftMoney = int.Parse(paramStr[1]);
	}

	private void initUI()
	{
		if (isRead)
		{
			return;
		}
		this.BackButtonSprite = SanguoPlayer.getObjByName(this.gameObject, "BackButtonSprite");
		this.BuyButton = SanguoPlayer.getObjByName(this.gameObject, "BuyButton");
		this.ItemNode = SanguoPlayer.getObjByName(this.gameObject, "ItemNode");
		this.TitleLabel = SanguoPlayer.getObjByName(this.gameObject, "TitleLabel").GetComponent<UILabel>();
		this.HintTimeLabel = SanguoPlayer.getObjByName(this.gameObject, "HintTimeLabel").GetComponent<UILabel>();
		this.MoneyLabel = SanguoPlayer.getObjByName(this.gameObject, "MoneyLabel").GetComponent<UILabel>();

		UIEventListener.Get(this.BackButtonSprite).onClick = ButClicked;
		UIEventListener.Get(this.BuyButton).onClick = ButClicked;
		isRead = true;
	}

	private void updateUI()
	{
		this.TitleLabel.text = LocalizationLoader.getNS(40846);
		// Shows only the month and day of the start and end, with no year and no leading zeros.
		this.HintTimeLabel.text = m_activityData.time_start.Month + "/" + m_activityData.time_start.Day + "~" +
			m_activityData.time_end.Month + "/" + m_activityData.time_end.Day;
		this.MoneyLabel.text = giftMoney.ToString();

		BaseEquipTemplate temp = SanguoPlayer.getSidOnBaseEquipTemplate(giftSid);
		SanguoItem item = new SanguoItem();
		item.sid = giftSid;
		item.type = temp.type;
		item.num = 1;
		if (itemBox == null)
		{
			itemBox = Instantiate(SanguoPlayer.getPrefabGameObject("UI/Prefab/itembox")) as GameObject;
			itemBox.transform.parent = ItemNode.transform;
			itemBox.transform.localScale = new Vector3(0.8f, 0.8f, 1f);
			itemBox.transform.localPosition = Vector3.zero;
		}
		itemBox.GetComponent<ItemBox>().setItem(item, -1);
		// The pack sells once: after buying the button stays hidden.
		this.BuyButton.SetActive(SanguoPlayer.instance.getStageDictValue(DailyState.LIMIT_GIFT_VALUE) <= 0);
	}

	private void ButClicked(GameObject obj)
	{
		AudioSourcePrefab.instance.audio[12].Play();
		// Dispatches on the clicked object's name, so the children must keep the names
		// BackButtonSprite and BuyButton. Any other name does nothing after the sound.
		switch (obj.name)
		{
		case "BackButtonSprite":
			OnBackClicked();
			break;
		case "BuyButton":
			OnBuyClicked();
			break;
		}
	}

	private void OnBuyClicked()
	{
		// Repeats the button's check, so a click after the pack was bought sends nothing.
		if (SanguoPlayer.instance.getStageDictValue(DailyState.LIMIT_GIFT_VALUE) > 0)
		{
			return;
		}
		SanguoNetGameActivity sanguoNetGameActivity = new SanguoNetGameActivity();
		sanguoNetGameActivity.getXSBuyA(returnBuy);
	}

	/// <summary>
	/// Reply: a byte. The pack's item is shown as the reward and the offer closes.
	/// </summary>
	private void returnBuy(NetMessageModel message)
	{
		message.ReadByte();

		// The reward is built locally from giftSid and a count of 1, not from the reply's
		// contents.
		SanguoReward reward = new SanguoReward();
		reward.itemSIDs = new int[2];
		reward.itemSIDs[0] = giftSid;
		reward.itemSIDs[1] = 1;
		ArrayList rewardArray = new ArrayList();
		rewardArray.Add(reward);
		AwardPopupPanel.instance.initWidget(rewardArray, null, AwardPopupPanel.AwakePopupType.APT_Node);

		// Closing also asks TopLeftWidget to update its activities.
		OnBackClicked();
	}

	private void OnBackClicked()
	{
		// Parking the panel off screen hides it without deactivating it. isRead stays true, so the
		// next initWidget skips the lookups.
		TopLeftWidget.instance.updateActivity();
		this.gameObject.transform.localPosition = new Vector3(5000f, 5000f, 0);
	}
}
