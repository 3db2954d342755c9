/*
 * Shows the guild shop as a grid of item cells, and lets the player buy items and pay to refresh
 * the list, all through server requests. initWidget registers updateData as a monitor callback,
 * then either draws the cached SanguoPlayer.instance.guildShopArray or fetches it. Every list
 * reply passes through GuildShopList, which parses it into that array and arms
 * isUpdateScrollViewUI so the next redraw rebuilds the cells. A purchase goes from cell tap to
 * OnShopPopup, ArenaShopPopup, OnBuyShop and returnBuyShop, with bufferShop carrying the chosen
 * item from request to reply.
 */
using System.Collections;
using UnityEngine;

public class UIGuildStoreWidget : MonoBehaviour {
	public static UIGuildStoreWidget instance = null;
	/// <summary>
	/// Holds the instantiated cell GameObjects so they can be destroyed before each rebuild.
	/// </summary>
	private ArrayList cellArray = new ArrayList();
	
	public GameObject cellObject;
	public GameObject rootNode;
	/// <summary>
	/// Gate for updateScrollViewUI. It is set in Awake and after each parsed list, and cleared once
	/// the grid is rebuilt, so repeated updateUI calls reuse the existing cells.
	/// </summary>
	private bool isUpdateScrollViewUI;
	private Vector2 cellSize = new Vector2(182, 244);	
	private int cellListNumber = 4;
	
	public UILabel guildHonorLabel;	
	public UILabel titleLabel;
	public UILabel shuaxintishiLabel;
	public UILabel shuaxinLabel;
	
	private int updateCount;
	/// <summary>
	/// Item from the latest OnBuyShop call; returnBuyShop reads it, so it refers to whichever item
	/// was requested last.
	/// </summary>
	private SanguoArenaShop bufferShop;
	
	private int crfg;
	// Use this for initialization
	
	void initLabel()
	{
		titleLabel.text=LocalizationLoader.getNS(40353);
		shuaxintishiLabel.text=LocalizationLoader.getNS(40173);
		shuaxinLabel.text=LocalizationLoader.getNS(30048);
	}
	
	void Start () {
		initLabel();
	}
	
	void Awake()
	{
		isUpdateScrollViewUI = true;
		instance = this;
		// Parked at (5000, 5000) instead of being deactivated; initWidget and OnClickBack move it
		// between this position and the origin.
		gameObject.transform.localPosition = new Vector3(5000, 5000, 0);
	}
	
	public void initWidget()
	{
		SanguoPlayer.instance.AddMonitorDict("公会商店",new Callback(updateData));
		gameObject.transform.localPosition = new Vector3(0, 0, 0);
		
		// A non-empty cached list is drawn directly; an empty one triggers a server request, and
		// the reply draws it.
		if(SanguoPlayer.instance.guildShopArray.Count>0)
		{
			initUI();
		}
		else
		{
			updateData();
		}
	}
	
	void OnDestroy()
	{
		if (SanguoPlayer.instance != null)
		{
			SanguoPlayer.instance.DelMonitorDict("公会商店", new Callback(updateData));
		}
	}
	
	void updateData()
	{
		SanguoNetShop netShare = new SanguoNetShop();
		
		netShare.getGuildShopInit(new Callback<NetMessageModel>(returnGuildShopInit));
	}
	
	public void initUI()
	{
		updateUI();
	}
	
	public void updateUI()
	{
		guildHonorLabel.text =  SanguoPlayer.instance.getStageDictValue(DailyState.GANG_CONTRIBUTE).ToString();
		updateScrollViewUI();
	}
	
	public void updateScrollViewUI()
	{
		if(!isUpdateScrollViewUI)
		{
			return;
		}
		isUpdateScrollViewUI = false;
		
		for(int i = 0; i < cellArray.Count; i++)
		{
			Destroy((GameObject)cellArray[i]);
		}
		
		cellArray.Clear();
		
		int curIndex = 0;
		for(int i = 0; i < SanguoPlayer.instance.guildShopArray.Count; i++)
		{			
			SanguoArenaShop arenaShop = (SanguoArenaShop)SanguoPlayer.instance.guildShopArray[i];
			
			GameObject go = Instantiate(cellObject) as GameObject;
			go.transform.parent = rootNode.transform;
			go.transform.localScale = new Vector3(1,1,1);
			// Places cells row by row with cellListNumber columns: column is index % 4 and row is
			// index / 4 going downward, so index 6 lands at (364, -244).
			go.transform.localPosition = new Vector3(curIndex % cellListNumber * cellSize.x, 
													 -(curIndex / cellListNumber) * cellSize.y, 0);
			
			GuildShopPrefab guildShopCell = go.GetComponent<GuildShopPrefab>();
			guildShopCell.initWidget(arenaShop, new Callback<SanguoArenaShop>(OnShopPopup));
			
			cellArray.Add(go);
			curIndex++;
		}
		
	}
	
	void GuildShopList(NetMessageModel message)
	{
		isUpdateScrollViewUI = true;
		for(int i = 0; i < cellArray.Count; i++)
		{
			Destroy((GameObject)cellArray[i]);
		}
		cellArray.Clear();
		SanguoPlayer.instance.guildShopArray.Clear();
		
		// Reads fields in wire order: a skipped byte, the refresh counter, a byte item count, then
		// for each item a short sid and three ints.
		message.ReadByte();		
		updateCount = message.ReadInt();

		int count = message.ReadByte();
		for(int i = 0; i < count; i++)
		{
			SanguoArenaShop arenaShop = new SanguoArenaShop();
			arenaShop.sid = message.ReadShort();
			arenaShop.num = message.ReadInt();
			arenaShop.moneyType = message.ReadInt();
			arenaShop.money = message.ReadInt();
			// The position in the list is the item index that is sent in buy requests and used to
			// match cells in returnBuyShop.
			arenaShop.index = (byte)i;			
			SanguoPlayer.instance.guildShopArray.Add(arenaShop);
		}
		
		// The second section lists indices of items already bought; each index points into the
		// list just parsed.
		count = message.ReadByte();
		for(int i = 0; i < count; i++)
		{
			int index = message.ReadByte();
			SanguoArenaShop shop = (SanguoArenaShop)SanguoPlayer.instance.guildShopArray[index];
			shop.buyCount = 1;
		}
	}
		
	void returnGuildShopInit(NetMessageModel message)
	{
		GuildShopList(message);				
		initUI();
		
	}
		
	void returnGuildShopUpdate(NetMessageModel message)
	{
		GuildShopList(message);
		updateUI();
		UiGuildMainUiWidget.instance.updateUI();
	}
	
	void returnBuyShop(NetMessageModel message)
	{
		message.ReadByte();
		
		// Deducts the price from the guild contribution locally without rereading it, then marks
		// the item bought and refreshes only the cell whose index matches.
		UiGuildMainUiWidget.instance.m_guildInfo.m_contribution -= bufferShop.money;
		
		UiGuildMainUiWidget.instance.updateUI();		
		bufferShop.buyCount = 1;
		for(int i = 0; i < cellArray.Count; i++)
		{
			GuildShopPrefab shopCell = ((GameObject)cellArray[i]).GetComponent<GuildShopPrefab>();
			if(shopCell.m_arenaShop.index == bufferShop.index)
			{
				shopCell.updateUI();	
				break;
			}
			
		}
		updateUI();	
		UiGuildMainUiWidget.instance.updateUI();
	}
	
	
	public void OnClickBack()
	{
		UiGuildMainUiWidget.instance.initWidget(false);
		gameObject.transform.localPosition = new Vector3(5000, 5000, 0);
	}
	
	public void OnUpdateClicked()
	{
		PopupLayer.instance.initWidget(string.Format(LocalizationLoader.getNS(40356),
			SanguoPlayer.getUpdateGuildShop(updateCount)),callUpdateClicked,null);
	}
	
	void callUpdateClicked()
	{
		// The refresh cost depends on updateCount from the last parsed list. When the cost exceeds
		// the guild contribution, only a message is shown and no request is sent.
		if(SanguoPlayer.getUpdateGuildShop(updateCount)> UiGuildMainUiWidget.instance.m_guildInfo.m_contribution)
		{
			crfg = SanguoPlayer.getUpdateGuildShop(updateCount);
			PopupLayer.instance.initWidget(LocalizationLoader.getNS(40360),null,null);
			return;
		}

		SanguoNetShop netShare = new SanguoNetShop();	
		netShare.getUpdateGuildShop(new Callback<NetMessageModel>(returnGuildShopUpdate));
	}
	
	public void OnBuyShop(SanguoArenaShop shop)
	{
		bufferShop = shop;
		SanguoNetShop netShare = new SanguoNetShop();
		netShare.getBuyGuildShop(shop.index, new Callback<NetMessageModel>(returnBuyShop));
	}
	
	public void OnShopPopup(SanguoArenaShop shop)
	{
		 ArenaShopPopup.instance.initWidget(shop, new Callback<SanguoArenaShop>(OnBuyShop));	
	}
}
