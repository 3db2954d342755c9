/*
 * Drives one slot of an activity shop grid. RefreshShowInfo finds the child widgets and creates
 * the ItemBox only once. It then shows either a sold state or the item name, price and any
 * discount, and locks slots after index 4 unless the VIP privilege covers them. A click opens
 * ArenaShopPopup, confirming sends a buy request with the slot index, and the reply adds that
 * index to ActivityShopWidget's static bought list and rebuilds the whole grid. The slot shares
 * ActivityShopWidget's discount, locked-slot counter and bought list.
 */
using System;
using UnityEngine;

public class SmShopItemStatue : MonoBehaviour
{
	public GameObject itembox;
	/// <summary>
	/// Slot index. It is sent as a byte in the buy request, and indices above 4 are VIP-gated.
	/// </summary>
	public int m_curIndex;
	private BaseEquipTemplate m_template;
	public SanguoArenaShop m_SanguoArenaShop;
	private UISprite sprite_typeIcon;
	private UILabel label_name;
	private UILabel label_number;
	private ItemBox itemBox;
	/// <summary>
	/// Set from outside. When true, the slot shows its sold label and FunShowcell opens nothing.
	/// </summary>
	public bool isBuyed;
	void Start()
	{
		
	}
	void Update()
	{

	}

	public void RefreshShowInfo()
	{
		sprite_typeIcon = SanguoPlayer.getObjByName(gameObject, "sprite_typeIcon").GetComponent<UISprite>();
		label_name = SanguoPlayer.getObjByName(gameObject, "label_name").GetComponent<UILabel>();
		label_number = SanguoPlayer.getObjByName(gameObject, "label_number").GetComponent<UILabel>();
		m_template = SanguoPlayer.getSidOnBaseEquipTemplate(m_SanguoArenaShop.sid);
		// The box is created only when no ItemBox child exists, so later refreshes reuse the
		// reference stored here.
		if (gameObject.GetComponentsInChildren<ItemBox>().Length == 0)
		{
			GameObject itemBoxObject = GameObject.Instantiate(itembox) as GameObject;
			itemBoxObject.transform.parent = gameObject.transform;
			itemBoxObject.name = "itemBox";
			itemBoxObject.transform.localScale = new Vector3(0.7f, 0.7f, 0.7f);
			itemBoxObject.transform.localPosition = new Vector3(0.0f, 7.0f, 0.0f);
			itemBoxObject.SetActive(true);
			itemBox = itemBoxObject.GetComponent<ItemBox>();
		}
		itemBox.VIPSprite.SetActive(false);
		// A bought slot clears the box and hides the price icon and amount.
		if (isBuyed)
		{
			itemBox.setItem(null, -1);
			sprite_typeIcon.gameObject.SetActive(false);
			label_number.gameObject.SetActive(false);
			label_name.text = LocalizationLoader.getNS(40443);
		}
		else
		{
			// Both the shop entry and its template are needed; otherwise the labels keep their
			// previous contents.
			if (m_SanguoArenaShop != null && m_template != null)
			{
				sprite_typeIcon.gameObject.SetActive(true);
				label_number.gameObject.SetActive(true);
				itemBox.setItem(SanguoPlayer.getSidOnSanguoItem(m_SanguoArenaShop.sid), -1);
				Debug.Log("---" + m_template.name);
				// The template name is parsed as a short localization key, and the result is
				// colored by item quality.
				label_name.text = SanguoPlayer.getNameQuaColor(LocalizationLoader.manager[short.Parse(m_template.name)], m_template.quality);
				label_number.text = m_SanguoArenaShop.money + string.Empty;
				sprite_typeIcon.spriteName = SanguoPlayer.getMoneyIcon(m_SanguoArenaShop.moneyType);
				// A widget discount below 1 is copied into the shop entry and turns on the badge.
				// The badge shows the discount multiplied by 10000, formatted by
				// getAttrValueToString, with a percent sign.
				if (ActivityShopWidget.instance.zhekou < 1)
				{
					m_SanguoArenaShop.zhekou = ActivityShopWidget.instance.zhekou;
					itemBox.VIPSprite.SetActive(true);
					itemBox.VIPLabel.text = SanguoPlayer.getAttrValueToString(ActivityShopWidget.instance.zhekou * 10000.0f, 0) + "%";
					label_number.text = m_SanguoArenaShop.money + string.Empty;
				}
			}
		}
		itemBox.setTouchEnabled(false);
		if (m_curIndex > 4)
		{
			UILabel label_OpenDes = SanguoPlayer.getObjByName(gameObject, "label_OpenDes").GetComponent<UILabel>();
			int index = m_curIndex - 4;
			// The VIP privilege value must reach index = m_curIndex - 4. For example, slot 6 needs
			// a value of at least 2.
			if (VipConfigTemplate.getPriviValueByType(VipPriviType.VPT_smShop) >= index)
			{
				isItemOpen = true;
				SanguoPlayer.getObjByName(gameObject, "SpriteBottomBtn").SetActive(true);
				itemBox.gameObject.SetActive(true);
				label_OpenDes.gameObject.SetActive(false);
			}
			else
			{
				isItemOpen = false;
				SanguoPlayer.getObjByName(gameObject, "SpriteBottomBtn").SetActive(false);
				itemBox.VIPSprite.SetActive(false);
				int level1 = 0;
				// The unlock level shown is taken from the first VIP config whose privilege entry
				// 3 equals index. level1 stays 0 if no config matches.
				foreach (VipConfigTemplate item in VipConfigTemplate.manager.Values)
				{
					if (item.m_privilegeList.ContainsKey(3) && item.m_privilegeList[3] == index)
					{
						level1 = item.level;
						break;
					}
				}
				// Each refresh of a locked slot adds one to the widget's counter.
				ActivityShopWidget.instance.lockShopNumber++;
				label_name.text = LocalizationLoader.getNS(40390);
				label_OpenDes.text = string.Format(LocalizationLoader.getNS(30308), level1);
				label_OpenDes.gameObject.SetActive(true);
				itemBox.gameObject.SetActive(false);
			}
		}
		else
		{
			isItemOpen = true;
		}
	}
	public bool isItemOpen;
	public void FunShowcell(ItemBox _item)
	{
		if (!isBuyed)
		{
			// FunCallBackSure runs only if the popup's confirm is used.
			ArenaShopPopup.instance.initWidget(m_SanguoArenaShop, FunCallBackSure);
		}
	}

	public void FunCallBackSure(SanguoArenaShop _shop)
	{
		SanguoNetShop netShop = new SanguoNetShop();
		netShop.requestBuy((byte)m_curIndex, FunCallBackBuyReturn);
	}
	//抢购返回协议
	public void FunCallBackBuyReturn(NetMessageModel message)
	{
		// The leading byte is read and ignored before the duplicate check.
		message.ReadByte();
		// An index already in the bought list is logged and ignored, and the grid is not rebuilt.
		if (ActivityShopWidget.m_buyedList.Contains((byte)m_curIndex))
		{
			Debug.LogError("重复购买");
			return;
		}
		ActivityShopWidget.m_buyedList.Add((byte)m_curIndex);
		// The ActivityShopWidget is reached by going exactly three parents up. If the hierarchy
		// depth changes, GetComponent finds nothing.
		gameObject.transform.parent.parent.parent.gameObject.GetComponent<ActivityShopWidget>().InitShopGrid();
	}
}
