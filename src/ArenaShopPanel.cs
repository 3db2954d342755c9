/*
 * Runs the arena shop, where items are bought with honor. Awake registers the static instance and
 * hides the panel. initWidget shows the panel, subscribes updateData under the shop's monitor key,
 * and either draws SanguoPlayer's cached arenaShopArray or requests it. Server replies rebuild
 * that shared array and redraw the grid. A purchase passes from callArenaShop through
 * ArenaShopPopup to callBuyArenaShop and returnShopBuy.
 */
using System.Collections;
using UnityEngine;

public class ArenaShopPanel : SanguoPanel {
	public static ArenaShopPanel instance;
	private Vector2 cellSize = new Vector2(184, 246);
	public GameObject cellObject;
	public GameObject rootNode;
    
	public UILabel honorLabel;

	public UILabel tishiLabel;
	public UILabel shuaxinLabel;
	public UILabel shuaxinanniuLabel;
	
	/// <summary>
	/// Holds the item from the buy request until its reply; a second request before the reply
	/// replaces it.
	/// </summary>
	private SanguoArenaShop bufferShop;
	
	ArrayList cellArray = new ArrayList();

    /// <summary>
    /// Number of columns in the shop grid.
    /// </summary>
    int cellListNumber = 4;

	private void initLabel() {
		tishiLabel.text = LocalizationLoader.getNS(40157);
		shuaxinLabel.text = LocalizationLoader.getNS(40173);
		shuaxinanniuLabel.text = LocalizationLoader.getNS(30048);
	}
	
	void Start() {
		initLabel();
	}
	
	void Awake() {
		// The panel is registered as instance and hidden at once, and is shown later through
		// initWidget.
		setSanguoPanelInitData();
		
		instance = this;
		onExit(false);
		
	}
	public void initWidget() {
		onEnter(false, false);
		gameObject.transform.localPosition = new Vector3(0, 0, -1000);

		// The same key string must be passed to DelMonitorDict in OnDestroy to remove this
		// handler.
		SanguoPlayer.instance.AddMonitorDict("竞技场商店", updateData);

		// A non-empty cache is drawn straight away without a request.
		if (SanguoPlayer.instance.arenaShopArray.Count > 0) {
			updateUI();
		}
		else {
            updateData();
		}
	}

	void OnDestroy() {
	    if (SanguoPlayer.instance != null) {
	        SanguoPlayer.instance.DelMonitorDict("竞技场商店", updateData);
	    }
	}

	private void updateData() {
	    SanguoNetShop netShop = new SanguoNetShop();
		netShop.getArenaShop(returnShopInit);
	}
	
	public void returnShopInit(NetMessageModel message) {
		SanguoPlayer.instance.arenaShopArray.Clear();

		// Reply layout: one skipped byte, a byte item count, then a short sid, an int num and an
		// int money for each item. After that comes a byte count of sids already bought, each of
		// which sets its item's buyCount to 1. Every item uses money type 5.
		message.ReadByte();
		int num = message.ReadByte();
		for (int i=0; i<num; i++) {
			SanguoArenaShop shop = new SanguoArenaShop();
			shop.sid = message.ReadShort();
			shop.num = message.ReadInt();
			shop.money = message.ReadInt();
			shop.buyCount = 0;
			shop.moneyType = 5;
			
			SanguoPlayer.instance.arenaShopArray.Add(shop);
		}
		num = message.ReadByte();
		for (int i=0; i<num; i++) {
			int sid = message.ReadShort();
			// Bought sids are matched by linear search, and a sid not in the list is ignored.
			for (int j=0; j<SanguoPlayer.instance.arenaShopArray.Count; j++) {
				SanguoArenaShop item = (SanguoArenaShop)SanguoPlayer.instance.arenaShopArray[j];
				if (item.sid == sid) {
					item.buyCount = 1;
					break;
				}
			}
		}
		
		updateUI();
	}

	/// <summary>
	/// Parses the same layout as returnShopInit; it answers the refresh request sent by
	/// callUpdateShop.
	/// </summary>
	public void returnShopCD(NetMessageModel message) {
		SanguoPlayer.instance.arenaShopArray.Clear();
		
		message.ReadByte();
		int num = message.ReadByte();
		for (int i=0; i<num; i++) {
			SanguoArenaShop shop = new SanguoArenaShop();
			shop.sid = message.ReadShort();
			shop.num = message.ReadInt();
			shop.money = message.ReadInt();
			shop.buyCount = 0;
			shop.moneyType = 5;
			
			SanguoPlayer.instance.arenaShopArray.Add(shop);
		}
		num = message.ReadByte();
		for (int i=0; i<num; i++) {
			int sid = message.ReadShort();
			for (int j=0; j<SanguoPlayer.instance.arenaShopArray.Count; j++) {
				SanguoArenaShop item = (SanguoArenaShop)SanguoPlayer.instance.arenaShopArray[j];
				if (item.sid == sid) {
					item.buyCount = 1;
					break;
				}
			}
		}
		
		updateUI();
	}

	public void updateUI() {
		honorLabel.text = SanguoPlayer.instance.honor.ToString();
		updateScrollViewUI();
	}

	public void updateScrollViewUI() {
		// 删除商店cell
		for (int i=0; i<cellArray.Count; i++) {
			Destroy((GameObject)cellArray[i]);
		}
		cellArray.Clear();

		int cellIndex = 0;

		for (int i=0; i<SanguoPlayer.instance.arenaShopArray.Count; i++) {
			SanguoArenaShop shop = (SanguoArenaShop)SanguoPlayer.instance.arenaShopArray[i];

			GameObject cell = Instantiate(cellObject) as GameObject;
			cell.transform.parent = rootNode.transform;
			cell.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
			// Cells fill rows of four: index 5 lands in column 1 of row 1, at (184, -246).
			cell.transform.localPosition = new Vector3((cellIndex % cellListNumber) * cellSize.x, -(cellIndex / cellListNumber) * cellSize.y, 0);
			
			ArenaShopPrefab shopScript = cell.GetComponent<ArenaShopPrefab>();
			shopScript.initWidget(shop, callArenaShop);
			
			cellArray.Add(cell);
			++cellIndex;
		}
	}
	
	public void callArenaShop(SanguoArenaShop shop) {
	    // Purchases costing more than the current honor stop here with a tip and send no request.
	    if (shop.money > SanguoPlayer.instance.honor) {
	        string tip = LocalizationLoader.getNS(40355);
	        PopupLayer.instance.initWidget(tip, null, null);
	        return;
	    }
	    
		ArenaShopPopup.instance.initWidget(shop, callBuyArenaShop);
	}
	
	public void callBuyArenaShop(SanguoArenaShop shop) {
		bufferShop = shop;
		Debug.Log("购买 sid = " + shop.sid);
		
		SanguoNetShop netShop = new SanguoNetShop();
		netShop.getArenaShopBuy(shop.sid, returnShopBuy);
	}
	
	public void returnShopBuy(NetMessageModel message) {
		message.ReadByte();

		// buyCount changes only after the server replies, and updateUI then redraws every cell
		// from the array.
		bufferShop.buyCount ++;
		updateUI();
		
		ArrayList items = new ArrayList();
		SanguoReward item = new SanguoReward();
		item.setSanguoItemToReward(bufferShop);
		items.Add(item);
		AwardPopupPanel.instance.initWidget(items, null, AwardPopupPanel.AwakePopupType.APT_Node);
	}
	
	public void OnBackClicked() {
		onExit(false);
	}
	
	public void OnUpdateClicked() {
		int needHonor = SanguoPlayer.getBuyCountExpendArenaShop(0);
		
		string tips = string.Format(LocalizationLoader.getNS(40354), needHonor);
		PopupLayer.instance.initWidget(tips, callUpdateShop, null);
	}
	
	public void callUpdateShop() {
		// The refresh cost is checked again when the player confirms, against honor at that
		// moment.
		int needHonor = SanguoPlayer.getBuyCountExpendArenaShop(0);
		if (needHonor > SanguoPlayer.instance.honor) {
		    string tip = LocalizationLoader.getNS(40355);
	        PopupLayer.instance.initWidget(tip, null, null);
	        return;
		}
		
	    SanguoNetShop netShop = new SanguoNetShop();
		netShop.getArenaShopUpdate(returnShopCD);
	}
}
