/*
 * Shows the growth-plan purchase panel and its list of level rewards. Awake hides the panel by
 * moving it far off screen. initWidget fills the localized labels, chooses between the buy button
 * and the bought label from isBuyGrowth, and starts InitGrowthGrid. That coroutine lays out one
 * cell per reward in the order RsortList returns, and names each cell by its reward's index in
 * m_totalList so removeItem can later find it by m_currentGetRewardIndex. Buying goes from FunBuy
 * to a confirmation popup, then BuyGrowthPlaneCallBack sends the request and returnBuyGrowthPlan
 * switches the panel to the bought state. m_totalList, m_getedList and isBuyGrowth are read but
 * not filled here, so they must be set before initWidget runs.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;

public class ActivityGrowupWidget : MonoBehaviour
{
	public static ActivityGrowupWidget instance = null;
	
	public bool isInited = false;
	
	private GameObject GrowScrollRoot;
	
	private GameObject growthItem;
	
	/// <summary>
	/// Every reward shown in the grid; the index of a reward in this list becomes the name of its
	/// cell.
	/// </summary>
	public List<GrowthReward> m_totalList = new List<GrowthReward>();
	/// <summary>
	/// Levels whose reward has been claimed; a reward counts as claimed when its level is in this
	/// list.
	/// </summary>
	public List<int> m_getedList = new List<int>();
	
	/// <summary>
	/// Index in m_totalList of the cell removeItem deletes, matched against cell names as a string.
	/// </summary>
	public byte m_currentGetRewardIndex;
	public int buyCastGold;
	
	public bool isBuyGrowth;
	
	private GameObject btnBuyGrowthPlan;
	private GameObject labelBuyed;
	private UILabel labelDiaCast;
	
	#region  ----------------------------------------------
	
	void Awake()
	{
		instance = this;
		// Moving the panel to (5000,5000) hides it without deactivating the object; initWidget
		// moves it back on screen and OnBackClicked parks it here again.
		gameObject.transform.localPosition=new Vector3(5000,5000,0);	
	}
	#endregion
	
	#region Label
	
	public UILabel LabelGrowth01;
	public UILabel LabelGrowth02;
	public UILabel LabelGrowth03;
	public UILabel LabelGrowth04;
	public UILabel LabelGrowth05;
	
	public UILabel LabelLimitDes;
	
	
	#endregion
	
	#region network
	
	
	#endregion
	#region client
	
	#endregion
	public void initWidget()
	{
		UILabel LabelWTitle =SanguoPlayer.getObjByName(gameObject, "LabelWTitle").GetComponent<UILabel>();
		LabelWTitle.text = LocalizationLoader.getNS(30058);//30058	成长计划
		
		LabelLimitDes =SanguoPlayer.getObjByName(gameObject, "LabelLimitDes").GetComponent<UILabel>();
		LabelLimitDes.text = LocalizationLoader.getNS(40185);//40185	购买成长计划开启返利，开启后永久领取
		
		LabelGrowth01 =SanguoPlayer.getObjByName(gameObject, "LabelGrowth01").GetComponent<UILabel>();
		LabelGrowth02 =SanguoPlayer.getObjByName(gameObject, "LabelGrowth02").GetComponent<UILabel>();
		LabelGrowth03 =SanguoPlayer.getObjByName(gameObject, "LabelGrowth03").GetComponent<UILabel>();
		// LabelGrowth04 is bound to the same labelBuyed object that is later shown or hidden as
		// the bought marker, so the 30060 text is what that marker displays.
		LabelGrowth04 =SanguoPlayer.getObjByName(gameObject, "labelBuyed").GetComponent<UILabel>();
		LabelGrowth05 =SanguoPlayer.getObjByName(gameObject, "LabelGrowth05").GetComponent<UILabel>();
		
		LabelGrowth01.text = string.Format(LocalizationLoader.getNS(30063),5000);
		LabelGrowth02.text = LocalizationLoader.getNS(30058);//30058	成长计划
		LabelGrowth03.text = LocalizationLoader.getNS(30059);//30059	（购买即返利{0}钻石，预期总获得{1}钻石）
		LabelGrowth04.text = LocalizationLoader.getNS(30060);//30060	已购买
		LabelGrowth05.text = LocalizationLoader.getNS(30061)//30061	预期总返利：5800钻石
			+LocalizationLoader.getNS(30062);//30062	（指未封顶前的返利累计情况，封顶后每次战力提升都将额外返回1000钻石）
		
		
		gameObject.transform.localPosition=new Vector3(-110,0,0);	
		updateUI();
		
		btnBuyGrowthPlan = SanguoPlayer.getObjByName(gameObject, "btnBuyGrowthPlan");
		labelBuyed = SanguoPlayer.getObjByName(gameObject, "labelBuyed");
		labelDiaCast = SanguoPlayer.getObjByName(gameObject, "labelDiaCast").GetComponent<UILabel>();
		
		// The click handler is attached only when the plan is not yet bought.
		if ( isBuyGrowth )
		{
			btnBuyGrowthPlan.SetActive(false);
			labelBuyed.SetActive(true);
		}
		else
		{
			btnBuyGrowthPlan.SetActive(true);
			labelDiaCast.text = buyCastGold.ToString();
			labelBuyed.SetActive(false);
			UIEventListener.Get(btnBuyGrowthPlan).onClick = FunBuy;
		}
		
		// Started as a coroutine so the grid is built after a short wait rather than inside this
		// call.
		StartCoroutine("InitGrowthGrid");
	}
	
	
	
	
	public void updateUI()
	{
		
	}
	//返回按钮回调
	public void OnBackClicked()
	{	
  		gameObject.transform.localPosition=new Vector3(5000,5000,0);
	}
	
	
	public IEnumerator InitGrowthGrid()
	{
		yield return new WaitForSeconds(0.01f);
		// The first run clones growthItem once per reward; later runs reuse the GrowthItemStatue
		// cells already under GrowScrollRoot instead of making new ones.
		if ( !isInited )
		{
			GrowScrollRoot = SanguoPlayer.getObjByName(gameObject,"GrowScrollRoot");
			growthItem = SanguoPlayer.getObjByName(gameObject,"growthItem");
			List<GrowthReward> _list = RsortList();
			for(int i=0;i<_list.Count;i++)
			{
				GameObject temGameObject = GameObject.Instantiate(growthItem)as GameObject;
				string _name = i+"";
				// Finds the reward's position in m_totalList by level; with duplicate levels the
				// first match wins, and if none matches the sorted position i is used as the name.
				for(int j=0;j<m_totalList.Count;j++)
				{
					if (_list[i].level == m_totalList[j].level)
					{
						_name = j + "";
						break;
					}	
				}
				temGameObject.name = _name;
				
				temGameObject.transform.parent=GrowScrollRoot.transform;
				temGameObject.transform.localPosition=Vector3.zero;
				temGameObject.transform.localScale=Vector3.one;
				GrowthItemStatue temEquipItemStatue = temGameObject.AddComponent<GrowthItemStatue>();
				temEquipItemStatue.m_reward = _list[i];
				temGameObject.SetActive(true);
				
				if ( m_getedList.Contains(_list[i].level) )
				{
					temEquipItemStatue.isGeted = true;
				}
				else
				{
					temEquipItemStatue.isGeted = false;
				}
				
				temEquipItemStatue.RefreshInfo();
			}
			GrowScrollRoot.GetComponent<UIGrid>().repositionNow = true;
		}
		else
		{
			List<GrowthReward> _list = RsortList();
			// The true argument includes inactive cells. Only the first min(cells, rewards) cells
			// are updated; any extra cells keep their old data.
			GrowthItemStatue[] statues = GrowScrollRoot.GetComponentsInChildren<GrowthItemStatue>(true);
			for (int i = 0;i < statues.Length;i ++)
			{
				if (i < _list.Count)
				{
					statues[i].m_reward = _list[i];
					int _index = m_totalList.FindIndex(r => r.level == _list[i].level);
					statues[i].gameObject.name = (_index >= 0 ? _index : i) + "";
					
					if ( m_getedList.Contains(_list[i].level) )
					{
						statues[i].isGeted = true;
					}
					else
					{
						statues[i].isGeted = false;
					}
					
					statues[i].RefreshInfo();
				}
			}	
		}
		isInited = true;
	}
	
	
	/// <summary>
	/// Builds a display order with unclaimed rewards first and claimed ones after, each group in
	/// m_totalList order. For example, levels [10,20,30] with 20 claimed give [10,30,20].
	/// </summary>
	public List<GrowthReward> RsortList()
	{
		List<GrowthReward> _tem = new List<GrowthReward>();
		for(int i=0;i<m_totalList.Count;i++)
	  	{
			if(!m_getedList.Contains(m_totalList[i].level))
				_tem.Add(m_totalList[i]);
		}
		for(int i=0;i<m_totalList.Count;i++)
	  	{
			if(m_getedList.Contains(m_totalList[i].level))
				_tem.Add(m_totalList[i]);
		}
		return _tem;
	}
	
	public void FunBuy(GameObject obj)
	{
		// The plan needs VIP level 2 or higher and then at least buyCastGold diamonds; only when
		// both hold does the confirmation popup that leads to the purchase open.
		if ( SanguoPlayer.instance.vipLevel >= 2)
		{
			if (SanguoPlayer.instance.diamond >= buyCastGold)
			{
				String strcast = String.Format(LocalizationLoader.getNS(30243), buyCastGold);
				PopupLayer.instance.initWidget(strcast, BuyGrowthPlaneCallBack);
			}
			else
			{
				PopupLayer.instance.initWidget(LocalizationLoader.getNS(30002));
				PopupLayer.instance.setShow2Button(false);
			}
		}else{
			// Below VIP 2 the message is queued on SanguoHome.xialaList instead of opening a
			// popup.
			SanguoHome.xialaList.Add(LocalizationLoader.getNS(40767));//需要vip2才能升级
		}
	}
	public void BuyGrowthPlaneCallBack()
	{
		SanguoNetGameActivity temRequest = new SanguoNetGameActivity();
		temRequest.buyGrowthPlan(returnBuyGrowthPlan);
	}
	
	
	
	public void removeItem()
	{
		if (GrowScrollRoot != null)
		{
			Transform[] childarr = GrowScrollRoot.GetComponentsInChildren<Transform>(true);
			for (int i =0; i<childarr.Length;i++)
			{
				// Cells are named after their index in m_totalList, so this compares each name
				// with m_currentGetRewardIndex and destroys the first match.
				if (childarr[i].gameObject.name.Equals(m_currentGetRewardIndex.ToString()))
				{
					GameObject.Destroy(childarr[i].gameObject);		
					break;
				}
			}
		}
		GrowScrollRoot.GetComponent<UIGrid>().repositionNow = true;
	}
	
	public void returnBuyGrowthPlan (NetMessageModel message)
	{
		Debug.Log("请求购买成长计划返回");
		// The leading response byte is read to advance the message, but its value is not checked.
		message.ReadByte();
		ReYun.Game_SetEconomy("购买成长计划",1,buyCastGold,SanguoPlayer.instance.level);
		// Setting the flag true means the bought layout below is the one applied.
		isBuyGrowth = true;
		
		if ( isBuyGrowth )
		{
			btnBuyGrowthPlan.SetActive(false);
			labelBuyed.SetActive(true);
		}
		else
		{
			btnBuyGrowthPlan.SetActive(true);
			labelBuyed.SetActive(false);
			labelDiaCast.text = buyCastGold.ToString();
			UIEventListener.Get(btnBuyGrowthPlan).onClick = FunBuy;
		}
	}
}
