/*
 * Runs the limited shop panel: a grid of eight item slots filled from server lists, a paid
 * refresh, and purchases per slot. The item list, the bought slot indices and the refresh count
 * are static, so they outlive a single panel instance, and both list replies rewrite them.
 * initWidget binds the scene objects and builds the grid through InitShopGrid. A purchase goes
 * from FunObjClick through the ArenaShopPopup confirmation to FunCallBackSure, which sends the buy
 * by slot index. FunCallBackBuyReturn then either redraws the grid or, once every open slot is
 * bought, fetches a new list.
 */
using System.Collections;
using System.Collections.Generic;
using Object = UnityEngine.Object;
using System;
using UnityEngine;

public class ActivityShopWidget : MonoBehaviour
{
	public static ActivityShopWidget instance = null;
	
	/// <summary>
	/// Items for the slots, in slot order, as parsed from the last list reply.
	/// </summary>
	public static List<SanguoArenaShop> m_SmShopList = new List<SanguoArenaShop>();
	
	/// <summary>
	/// Slot indices already bought; a slot counts as bought when its index is in this list.
	/// </summary>
	public static List<byte> m_buyedList = new List<byte>();
	
	/// <summary>
	/// Count received with each list reply; RefreshCastShow derives the refresh price from it.
	/// </summary>
	public static int m_cishu = 0;
	
	/// <summary>
	/// Number of slots left out when checking whether everything is bought; InitShopGrid resets it
	/// to 0.
	/// </summary>
	public int lockShopNumber;
	
	
	private GameObject UpdateButton;
	private GameObject ValueLabel;
	
	private GameObject Item;
	private GameObject scrollRoot;
	private UIGrid scrollGrid;
	
	public GameObject shopCellObject;
	
	
	public UILabel LabelShop01;
	public UILabel LabelShop02;
	
	public float zhekou;
	
	#region  ----------------------------------------------
	
	void Awake()
	{
		instance = this;
		gameObject.transform.localPosition=new Vector3(5000,5000,0);
	}
	#endregion
	int openNum;
	/// <summary>
	/// Slot index of the item being bought, -1 until a cell has been clicked.
	/// </summary>
	private int m_currentSelectedIndex = -1;
	/// <summary>
	/// Diamond price of a refresh, recomputed by RefreshCastShow.
	/// </summary>
	private int goldCast = 50;
	
	
	//static
	static Dictionary<string,int> fj;
	
	public void initWidget()//初始化面板
	{
		gameObject.transform.localPosition=new Vector3(-110,0,0);	
		updateUI();
		
		LabelShop01 =SanguoPlayer.getObjByName(gameObject, "LabelShop01").GetComponent<UILabel>();
		LabelShop02 =SanguoPlayer.getObjByName(gameObject, "LabelShop02").GetComponent<UILabel>();
		
		LabelShop01.text = LocalizationLoader.getNS(30047);//神秘商店
		LabelShop02.text = LocalizationLoader.getNS(30048);//限定优惠商品，每7天刷新一次
		
		UpdateButton = SanguoPlayer.getObjByName(gameObject,"UpdateButton");
		ValueLabel = SanguoPlayer.getObjByName(gameObject,"ValueLabel");
		Item = SanguoPlayer.getObjByName(gameObject,"Item");
		scrollRoot = SanguoPlayer.getObjByName(gameObject,"scrollRoot");
		scrollGrid = scrollRoot.GetComponent<UIGrid>();
		UIEventListener.Get(UpdateButton).onClick = FunClik;
		
		// Item and scrollRoot are bound just above, which InitShopGrid needs before it can build
		// cells.
		InitShopGrid();
	}
	public void FunClik(GameObject obj)
	{
		AudioSourcePrefab.instance.audio[12].Play();
		// Dispatches on the clicked object's name; only UpdateButton is handled.
		switch(obj.name)
		{
		case "UpdateButton":
				Debug.Log("刷新商品");
				if (SanguoPlayer.instance.diamond >= goldCast)
				{
					String strcast = string.Format(LocalizationLoader.getNS(30091), goldCast);//确定要花费 钻石 刷新吗
					PopupLayer.instance.initWidget(strcast,RefreshSure);
					// The economy event is recorded when the confirmation opens, before
					// RefreshSure runs.
					ReYun.Game_SetEconomy("神秘商店刷新",1,goldCast,SanguoPlayer.instance.level);
				}
				else
				{
					PopupLayer.instance.initWidget(LocalizationLoader.getNS(30092));//钻石不足
					PopupLayer.instance.setShow2Button(false);
				}
				break;
			
		}
	}
	public void RefreshSure()
	{
		Debug.Log("确定刷新");
		SanguoNetShop temrequest = new SanguoNetShop();
		temrequest.requestRefreshShopList(retunRequretRefresh);
	}
	
	//返回请求 刷新商店
	public void retunRequretRefresh(NetMessageModel message)
	{
		// Reply layout: a skipped leading byte, an int count, a byte item count, and for each item
		// a short sid and three ints (num, moneyType, money). Then comes a byte count of bought
		// slot indices, one byte each. retunRequretGetList reads the same layout.
		message.ReadByte();
		m_cishu = message.ReadInt();
		int num =message.ReadByte();
		m_SmShopList.Clear();
		m_buyedList.Clear();
		for(int i=0;i<num;i++)
		{
			SanguoArenaShop temShop = new SanguoArenaShop();
		  	temShop.sid = message.ReadShort();
		  	temShop.num = message.ReadInt();
		  	temShop.moneyType = message.ReadInt();
		  	temShop.money = message.ReadInt();
			m_SmShopList.Add(temShop);
		}
		
		byte nBuyShopCount = message.ReadByte();
		for (byte i=0; i<nBuyShopCount; ++i)
		{
			m_buyedList.Add(message.ReadByte());
		}
		
		InitShopGrid();
	}
	
	
	/*数据更新*/ 
	public void updateUI()//数据更新
	{
	}
	//返回按钮回调
	public void OnBackClicked()
	{	
  		gameObject.transform.localPosition=new Vector3(5000,5000,0);
	}
	
	public void RefreshCastShow()
	{
		// The price doubles every two refreshes through integer division: m_cishu 0 or 1 costs 50,
		// 2 or 3 costs 100, and 5 costs 200.
		goldCast = (int)(50*Mathf.Pow(2,(int)m_cishu/2));
		ValueLabel.GetComponent<UILabel>().text =goldCast.ToString();
	}
	public void InitShopGrid()
	{
		zhekou=1;
		// Only the first DA_24 activity in the list sets zhekou.
		for(int i=0;i<RunActivityPanel.m_DoubleXSAclist.Count;i++)
		{
			if(RunActivityPanel.m_DoubleXSAclist[i].type==(int)DailyActivity.DA_24)
			{
				zhekou = float.Parse(RunActivityPanel.m_DoubleXSAclist[i].param);
				// Parsed values below 0, or at 1 and above, fall back to 1, so "0.8" stays 0.8
				// while "1.5" becomes 1.
				if(zhekou<0||zhekou>=1)
				{
					zhekou = 1;
				}
				break;
			}
		}
		if (Item != null && scrollRoot != null)
		{
			RefreshCastShow();
			
			openNum = 8;
			
			// Without the true argument only active cells are found, so inactive ones do not count
			// as existing cells.
			SmShopItemStatue[] arr = scrollRoot.GetComponentsInChildren<SmShopItemStatue>();
			
			lockShopNumber = 0;
		
			// The first build creates exactly eight cells; slot i gets item i when the list has
			// one, and otherwise no item is assigned.
			if (arr.Length == 0)
			{
				for (int i=0;i<8;i++)
				{
					GameObject temGameObject = GameObject.Instantiate(Item)as GameObject;
					temGameObject.transform.parent = scrollRoot.transform;
					temGameObject.transform.localScale = Vector3.one;
					temGameObject.transform.localPosition = new Vector3(0,0,-10);
					
					temGameObject.SetActive(true);
					SmShopItemStatue temEquipItemStatue = temGameObject.GetComponent<SmShopItemStatue>();
					temEquipItemStatue.m_curIndex = i;
					if (i < m_SmShopList.Count )
					{
						temEquipItemStatue.m_SanguoArenaShop= m_SmShopList[i];
					}
					if ( m_buyedList.Contains((byte)i) )
					{
						temEquipItemStatue.isBuyed = true;
					}
					else
					{
						temEquipItemStatue.isBuyed = false;
					}
					
					temEquipItemStatue.RefreshShowInfo();
					UIEventListener.Get(temGameObject).onClick = FunObjClick;
				}
			}
			else
			{
				
				// Later builds reuse the existing cells; a cell past the end of m_SmShopList keeps
				// the item it had before.
				for (int i =0;i<arr.Length;i++)
				{
					arr[i].m_curIndex = i;
					if (i < m_SmShopList.Count )
					{	
						arr[i].m_SanguoArenaShop= m_SmShopList[i];
					}
					
					if ( m_buyedList.Contains((byte)i) )
					{
						arr[i].isBuyed = true;
					}
					else
					{
						arr[i].isBuyed = false;
					}
					
					arr[i].RefreshShowInfo();	
				}
			}
		}
		scrollGrid.repositionNow = true;
		// Turning the root off and on runs OnDisable and OnEnable on it and its active children.
		scrollRoot.SetActive(false);
		scrollRoot.SetActive(true);
	}
	public void FunObjClick(GameObject obj)
	{
		AudioSourcePrefab.instance.audio[12].Play();
		
		SmShopItemStatue m_cell = obj.GetComponent<SmShopItemStatue>();
		// Locked cells ignore clicks.
		if(!m_cell.isItemOpen)
		{
			return;
		}
		if ( m_cell.isBuyed)
		{
			Debug.Log("已经购买过了");
		}
		else
		{
			m_currentSelectedIndex = m_cell.m_curIndex;
			ArenaShopPopup.instance.initWidget(m_cell.m_SanguoArenaShop,FunCallBackSure);
			ArenaShopPopup.instance.titleLabel.text= LocalizationLoader.getNS(21321);//商店兑换
			
			// Purchases with moneyType 2 record an economy event named from the item's template,
			// whose name field is parsed as a localization id.
			if ( m_cell.m_SanguoArenaShop.moneyType == 2 )
			{
				BaseEquipTemplate baseTemplate =  SanguoPlayer.getSidOnBaseEquipTemplate(m_cell.m_SanguoArenaShop.sid);
				ReYun.Game_SetEconomy(LocalizationLoader.getNS(int.Parse(baseTemplate.name)),1,m_cell.m_SanguoArenaShop.money,SanguoPlayer.instance.level);
			}
		}
	}
	
	public void FunCallBackSure(SanguoArenaShop _shop)
	{
		if (m_currentSelectedIndex == -1)
		{
			Debug.LogError("商品信息出错");
			return;
		}
		
		SanguoNetShop temRequest = new SanguoNetShop();
		// The request carries only the slot index, cast to a byte.
		temRequest.requestBuy((byte)m_currentSelectedIndex,FunCallBackBuyReturn);
	}
	
	public void FunCallBackBuyReturn(NetMessageModel message)
	{
		// The leading response byte is skipped before the reward is read.
		message.ReadByte();
		SanguoReward temReward = message.ReadReward();
		
		ArrayList temarr = new ArrayList();
      	temarr.Add(temReward);
       	AwardPopupPanel.instance.initWidget(temarr,null,AwardPopupPanel.AwakePopupType.APT_Node);
	
		if ( m_buyedList.Contains((byte)m_currentSelectedIndex) )
		{
			Debug.LogError("重复购买");
		}
		else
		{
			m_buyedList.Add((byte)m_currentSelectedIndex);
			// With 8 items and lockShopNumber 0, the eighth distinct purchase triggers a new list
			// request; earlier ones just redraw the grid.
			if (m_buyedList.Count == m_SmShopList.Count - lockShopNumber )
			{
				//刷新商店列表
				SanguoNetShop req = new SanguoNetShop();
				req.requestGetShopList(retunRequretGetList);
			}
			else
			{
				InitShopGrid();
			}
		}
	}
	
	
		//返回请求的商店列表
	public void retunRequretGetList(NetMessageModel message)
	{
		Debug.Log("请求获取商品列表返回");
		
		message.ReadByte();
		m_cishu = message.ReadInt();
		
		int num =message.ReadByte();
		m_SmShopList.Clear();
		m_buyedList.Clear();
		for(int i=0;i<num;i++)
		{
			SanguoArenaShop temShop = new SanguoArenaShop();
		  	temShop.sid = message.ReadShort();
		  	temShop.num = message.ReadInt();
		  	temShop.moneyType = message.ReadInt();
		  	temShop.money = message.ReadInt();
			m_SmShopList.Add(temShop);
		}
		
		byte nBuyShopCount = message.ReadByte();
		for (byte i=0; i<nBuyShopCount; ++i)
		{
			m_buyedList.Add(message.ReadByte());
		}
		
		// initWidget rebinds the labels and objects and rebuilds the grid from the new lists.
		initWidget();
		
	}
}
