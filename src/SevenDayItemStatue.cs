/*
 * Shows one day's reward row in a seven-day activity. refreshInfo looks up its child widgets by
 * name and attaches the claim button. It sets the labels, picks a claimed, claimable or locked
 * state from ActivitySevenDayWidget's shared claimed list and current day, and rebuilds the reward
 * icon grid from a prize template. Clicking the button sends a claim request for curIndex. The
 * reply shows the reward popup, records the index in the shared list, re-runs refreshInfo so the
 * row switches to claimed, and refreshes RunActivityPanel. curIndex and curPrizeID must be set
 * before refreshInfo, and the button only responds after refreshInfo has attached the handler.
 */
using System;
using System.Collections;
using UnityEngine;
//七日活动上的奖励item  
public class SevenDayItemStatue : MonoBehaviour
{
	private GameObject gridRoot;
	private GameObject btn_lingqu;
	private GameObject objGeted;//已领标签
	/// <summary>
	/// Zero-based day index: the title shows curIndex + 1, so 0 displays as day 1. It is cast to
	/// byte for both the claimed-list lookup and the network request.
	/// </summary>
	public int curIndex = -2;
	/// <summary>
	/// Prize template id that refreshInfo hands to InitSevenDayAwardGrid.
	/// </summary>
	public short curPrizeID = -1;
	/// <summary>
	/// Resources path of the prefab that is cloned once for each reward entry.
	/// </summary>
	public string m_itemPath = "UI/Prefab/itembox";
	private UILabel label_rwTitle;
	private UILabel label_rwAward;
	private UILabel LabelBtnLq;
	void Start()
	{
		
	}
	void Update()
	{

	}

	public void refreshInfo()
	{
		LabelBtnLq = SanguoPlayer.getObjByName(gameObject, "LabelBtnLq").GetComponent<UILabel>();
		gridRoot = SanguoPlayer.getObjByName(gameObject, "gridRoot");
		btn_lingqu = SanguoPlayer.getObjByName(gameObject, "btn_lingqu");
		objGeted = SanguoPlayer.getObjByName(gameObject, "objGeted");
		label_rwTitle = SanguoPlayer.getObjByName(gameObject, "label_rwTitle").GetComponent<UILabel>();
		label_rwAward = SanguoPlayer.getObjByName(gameObject, "label_rwAward").GetComponent<UILabel>();
		// Assigning rather than adding the delegate means repeated refreshes replace the handler
		// instead of stacking duplicate clicks.
		UIEventListener.Get(btn_lingqu).onClick = FunBtnClick;
		label_rwTitle.text = string.Format(LocalizationLoader.getNS(30213), curIndex + 1);
		label_rwAward.text = LocalizationLoader.getNS(30031);
		LabelBtnLq.text = LocalizationLoader.getNS(30032);
		// A claimed day hides the button and shows the claimed tag, whatever curDay is.
		if (ActivitySevenDayWidget.instance.m_getedList.Contains((byte)curIndex))
		{

			btn_lingqu.SetActive(false);
			objGeted.SetActive(true);
		}
		else
		{
			// An unclaimed day is claimable once curDay reaches it. For example, curDay 2 enables
			// indices 0 to 2, while index 3 hides both the button and the tag.
			if (curIndex <= ActivitySevenDayWidget.instance.curDay)
			{

				btn_lingqu.SetActive(true);
				objGeted.SetActive(false);
			}
			else
			{
				btn_lingqu.SetActive(false);
				objGeted.SetActive(false);
			}
		}
		// The grid is rebuilt on every refresh, including the one after a successful claim.
		InitSevenDayAwardGrid(curPrizeID);
	}

	public void FunBtnClick(GameObject obj)
	{
		SanguoNetGameActivity netGA = new SanguoNetGameActivity();
		netGA.requestGetSevenDayAward((byte)curIndex, HandleNetMsg);
	}

	public void HandleNetMsg(NetMessageModel message)
	{
		Debug.Log("奖励返回");
		// A leading byte precedes the reward and must be consumed first so ReadReward starts at
		// the right position.
		message.ReadByte();
		SanguoReward reward = message.ReadReward();
		// The popup takes a list, so the single reward is wrapped in one.
		ArrayList testList = new ArrayList();
		testList.Add(reward);
		AwardPopupPanel.instance.initWidget(testList, null, AwardPopupPanel.AwakePopupType.APT_Node);
		// The index must be added before refreshInfo, or the row would still show the claim
		// button.
		ActivitySevenDayWidget.instance.m_getedList.Add((byte)curIndex);
		refreshInfo();
		RunActivityPanel.isKFQTLShow = RunActivityPanel.instance.RefreshOpenSevenDayDia();
		RunActivityPanel.instance.RefreshActivityDia();
	}
	//开服七天奖励用到
	public void InitSevenDayAwardGrid(int _prizesid)
	{
		// If the prefab fails to load, the method returns before clearing, so the previous icons
		// stay on screen.
		GameObject moban = Resources.Load(m_itemPath) as GameObject;
		if (moban == null)
		{

			return;
		}

		// DestroyImmediate removes the old boxes at once, so they are gone before the new ones are
		// added and the grid repositions. Destroy would leave them in place until the end of the
		// frame.
		ItemBox[] itemArray = gridRoot.GetComponentsInChildren<ItemBox>();
		for (int i = 0; i < itemArray.Length; ++i)
		{
			GameObject.DestroyImmediate(itemArray[i].gameObject);
		}
		// An unknown prize id leaves the grid empty, because the old items were already removed.
		PrizeTemplate prizeTemp = PrizeTemplate.getPrizeTemplate(_prizesid);
		if (prizeTemp == null)
		{
			Debug.Log("配置表中未找到ID为" + _prizesid + "的开服七天乐所发奖励");
			return;
		}
		// Items are added in this order: heroes, then props, then each currency field.
		if (prizeTemp.m_petSids.Count > 0)
		{
			for (int i = 0; i < prizeTemp.m_petSids.Count; ++i)
			{
				HeroTemplate cur_herotemplate = HeroTemplate.getTemplate(prizeTemp.m_petSids[i]);
				if (cur_herotemplate != null)
				{
					SanguoItem teamInfo = SanguoPlayer.getFlaseSanguoItem(99, cur_herotemplate.sid, 1);
					// The hero template's name holds a numeric localization key. int.Parse throws
					// if it is not a number.
					addItem(teamInfo, moban, LocalizationLoader.manager[int.Parse(cur_herotemplate.name)]);
				}
			}
		}
		if (prizeTemp.m_propSidList.Count > 0)
		{
			for (int i = 0; i < prizeTemp.m_propSidList.Count; ++i)
			{
				// Each prop entry pairs an item sid (Key) with a count (Value). Sids without a
				// base template are skipped.
				BaseEquipTemplate baseProp = SanguoPlayer.getSidOnBaseEquipTemplate(prizeTemp.m_propSidList[i].Key);
				if (baseProp != null)
				{
					SanguoItem prizesItem = SanguoPlayer.getSidOnSanguoItem(baseProp.sid);
					// The looked-up item's count is overwritten with the count from the prize.
					prizesItem.num = prizeTemp.m_propSidList[i].Value;
					addItem(prizesItem, moban, LocalizationLoader.manager[int.Parse(baseProp.name)]);
				}
			}
		}
		// Each currency field becomes one box only when it is positive, so zero or negative
		// amounts add nothing.
		if (prizeTemp.exp > 0)
		{
			SanguoItem tempInfo = SanguoPlayer.getFlaseSanguoItem(1, 2, prizeTemp.exp);
			addItem(tempInfo, moban, LocalizationLoader.manager[30055]);
		}
		if (prizeTemp.money > 0)
		{
			SanguoItem tempInfo = SanguoPlayer.getFlaseSanguoItem(1, 1, prizeTemp.money);
			addItem(tempInfo, moban, LocalizationLoader.manager[2800]);
		}
		if (prizeTemp.gold > 0)
		{
			SanguoItem tempInfo = SanguoPlayer.getFlaseSanguoItem(1, 3, prizeTemp.gold);
			addItem(tempInfo, moban, LocalizationLoader.manager[2802]);
		}
		if (prizeTemp.force > 0)
		{
			SanguoItem tempInfo = SanguoPlayer.getFlaseSanguoItem(1, 4, prizeTemp.force);
			addItem(tempInfo, moban, LocalizationLoader.manager[2803]);
		}
		if (prizeTemp.honor > 0)
		{
			SanguoItem tempInfo = SanguoPlayer.getFlaseSanguoItem(1, 5, prizeTemp.honor);
			addItem(tempInfo, moban, LocalizationLoader.manager[2804]);
		}
		if (prizeTemp.jewelryPieces > 0)
		{
			SanguoItem tempInfo = SanguoPlayer.getFlaseSanguoItem(1, 6, prizeTemp.jewelryPieces);
			addItem(tempInfo, moban, LocalizationLoader.manager[30283]);
		}
		if (prizeTemp.friendPoints > 0)
		{
			SanguoItem tempInfo = SanguoPlayer.getFlaseSanguoItem(1, 7, prizeTemp.friendPoints);
			addItem(tempInfo, moban, LocalizationLoader.manager[30292]);
		}
		if (prizeTemp.contribute > 0)
		{
			SanguoItem tempInfo = SanguoPlayer.getFlaseSanguoItem(1, 8, prizeTemp.contribute);
			addItem(tempInfo, moban, LocalizationLoader.manager[30293]);
		}
		if (prizeTemp.vipExp > 0)
		{
			SanguoItem tempInfo = SanguoPlayer.getFlaseSanguoItem(1, 9, prizeTemp.vipExp);
			addItem(tempInfo, moban, LocalizationLoader.manager[2808]);
		}
		// This asks the grid to lay out the newly added children.
		gridRoot.GetComponent<UIGrid>().repositionNow = true;
	}

	public void addItem(SanguoItem _info, GameObject moban, string _name = "")
	{
		GameObject g = GameObject.Instantiate(moban) as GameObject;
		g.transform.parent = gridRoot.transform;
		// Reward icons are drawn at 0.75 scale and placed at the grid origin until the grid
		// repositions them.
		g.transform.localScale = new Vector3(0.75f, 0.75f, 1.0f);
		g.transform.localPosition = Vector3.zero;
		g.GetComponent<ItemBox>().setItem(_info, -1);
		g.SetActive(true);
	}
}
