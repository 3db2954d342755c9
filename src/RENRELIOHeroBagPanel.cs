/*
 * Shows the player's heroes as a two-column grid of pooled cells. Below them, a divider and cells
 * for heroes the player lacks. The grid is filtered by a profession tab, and each cell is tagged
 * with the active function tab. initWidget runs initUI to find widgets by name, then updateUI
 * rebuilds the lists (initData, sortHero, sortNoHero) and the grid, refreshes both tab strips and
 * the lock overlays, and may auto-click a hero for a guide. Tapping an owned cell opens the widget
 * for funcIndex; tapping a lacking hero offers a combine request when enough stones are held.
 * m_listHero order also answers the left/right neighbor queries.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class RENRELIOHeroBagPanel : SanguoPanel
{
	/// <summary>
	/// Set in Awake; updateUI calls onEnter through this static rather than through this, so it
	/// must point at the live panel.
	/// </summary>
	public static RENRELIOHeroBagPanel instance;

	//滑动框
	UIPanel funScrollView;
	
	//滑动框本体
	UIScrollView scrollView;
	
	//单个预制
	GameObject cellObject; 
	/// <summary>
	/// Holds CommonCacheData&lt;HeroBagPrefab&gt; entries in display order: owned heroes at the
	/// same indices as m_listHero, then lacking heroes. getFragmentAndMaxQua and setUpdateHeroId
	/// depend on that order.
	/// </summary>
	private ArrayList cellArray = new ArrayList();
	/// <summary>
	/// x is the column step and y the row pitch used to place every cell and the divider.
	/// </summary>
	private Vector2 cellSize = new Vector2(396f, 142f);
	/// <summary>
	/// Filtered, sorted owned heroes. sortHero replaces this reference with a new list on each
	/// rebuild, so do not keep references to it elsewhere.
	/// </summary>
	private List<KeyValuePair<long, SanguoHero>> m_listHero = new List<KeyValuePair<long, SanguoHero>>();
	/// <summary>
	/// Every sid read from the template in initData, minus the sids already in heroList.
	/// </summary>
	private List<int> m_listAllNoHero = new List<int>();
	/// <summary>
	/// Copy of m_listAllNoHero narrowed to the current profession tab and sorted by sortNoHero.
	/// </summary>
	private List<int> m_listNoHero = new List<int>();
	
	//滑动框内父物体
	GameObject rootNode;
	
	//分割节点
	GameObject fengeObj;
	
	//没有的前图
	GameObject[] noPageObjL;
	
	//选中时前景图片
	GameObject[] selectHiSprite;
	
	//描述信息
	GameObject[] funcHiSprite;
	UILabel[] fontSprite;
	UILabel[] fontLabel;
	
	//各个文字
	UILabel xiangqingLabel;
	UILabel juexingLabel;
	UILabel shengxinLabel;
	UILabel shengjiLabel;
	UILabel jinengLabel;
	UILabel shuxingjibanLabel;
	
	UILabel suoyouLabel;
	UILabel zhanshiLabel;
	UILabel fashiLabel;
	UILabel shushiLabel;
	UILabel sheshouLabel;
	
	UILabel HeroFengeTisiLabel;
	
	/// <summary>
	/// Cast to int and used as the index into funcHiSprite, and passed to every cell as its hint
	/// mode.
	/// </summary>
	RENRELIOHeroFuncPagType funcIndex;
	/// <summary>
	/// Cast to int and used as the index into selectHiSprite and fontLabel, and chooses the
	/// profession filter in sortHero and sortNoHero.
	/// </summary>
	RENRELIOHeroSelectPagType selectIndex;
	
	/// <summary>
	/// Back callback from initWidget; when it is null, OnBackClicked calls onExit instead.
	/// </summary>
	Callback m_call;
	
	//指引相关
	public static long autoClickHeroId = -1;
				   
	//logic变量
	bool isInitWidgetEnt = false;
	
	long bufferId;
	
	/// <summary>
	/// Stone item sid written by callClicked, then read by hecheng and by the reply handler. It
	/// must be set before the confirm popup fires hecheng.
	/// </summary>
	int hechengSid;
	
	#region
	/// <summary>
	/// Every later method uses the arrays and labels filled here, so this must run before updateUI.
	/// initWidget guarantees that order.
	/// </summary>
	void initUI()
	{
		rootNode = SanguoPlayer.getObjByName(this.gameObject, "HeroRootNode");
		fengeObj = SanguoPlayer.getObjByName(this.gameObject, "HeroFengeNode");
		
		//变量区
		noPageObjL = new GameObject[6];
		noPageObjL[0] = SanguoPlayer.getObjByName(this.gameObject, "HeroDescNoSprite");
		noPageObjL[1] = SanguoPlayer.getObjByName(this.gameObject, "HeroWakeNoSprite");
		noPageObjL[2] = SanguoPlayer.getObjByName(this.gameObject, "HeroUpstarNoSprite");
		noPageObjL[3] = SanguoPlayer.getObjByName(this.gameObject, "HeroUplvlNoSprite");
		noPageObjL[4] = SanguoPlayer.getObjByName(this.gameObject, "HeroUpskillNoSprite");
		noPageObjL[5] = SanguoPlayer.getObjByName(this.gameObject, "HeroAttrNoSprite");
		
		funcHiSprite = new GameObject[6];
		funcHiSprite[0] = SanguoPlayer.getObjByName(this.gameObject, "HeroDescHiSprite");
		funcHiSprite[1] = SanguoPlayer.getObjByName(this.gameObject, "HeroWakeHiSprite");
		funcHiSprite[2] = SanguoPlayer.getObjByName(this.gameObject, "HeroUpstarHiSprite");
		funcHiSprite[3] = SanguoPlayer.getObjByName(this.gameObject, "HeroUplvlHiSprite");
		funcHiSprite[4] = SanguoPlayer.getObjByName(this.gameObject, "HeroUpskillHiSprite");
		funcHiSprite[5] = SanguoPlayer.getObjByName(this.gameObject, "HeroAttrHiSprite");
		
		// Highlighted text of the profession tabs, shown while the tab is selected; initLabel
		// fills their text.
		fontSprite = new UILabel[5];
		fontSprite[0] = SanguoPlayer.getObjByName(this.gameObject, "HeroAllHiLabel").GetComponent<UILabel>();
		fontSprite[1] = SanguoPlayer.getObjByName(this.gameObject, "HeroZhanshiHiLabel").GetComponent<UILabel>();
		fontSprite[2] = SanguoPlayer.getObjByName(this.gameObject, "HeroFashiHiLabel").GetComponent<UILabel>();
		fontSprite[3] = SanguoPlayer.getObjByName(this.gameObject, "HeroShushiHiLabel").GetComponent<UILabel>();
		fontSprite[4] = SanguoPlayer.getObjByName(this.gameObject, "HeroSheshouHiLabel").GetComponent<UILabel>();
		
		// Plain text of the same tabs; these are the same named objects later fetched into
		// suoyouLabel through sheshouLabel.
		fontLabel = new UILabel[5];
		fontLabel[0] = SanguoPlayer.getObjByName(this.gameObject, "HeroAllNoLabel").GetComponent<UILabel>();
		fontLabel[1] = SanguoPlayer.getObjByName(this.gameObject, "HeroZhanshiNoLabel").GetComponent<UILabel>();
		fontLabel[2] = SanguoPlayer.getObjByName(this.gameObject, "HeroFashiNoLabel").GetComponent<UILabel>();
		fontLabel[3] = SanguoPlayer.getObjByName(this.gameObject, "HeroShushiNoLabel").GetComponent<UILabel>();
		fontLabel[4] = SanguoPlayer.getObjByName(this.gameObject, "HeroSheshouNoLabel").GetComponent<UILabel>();
		
		selectHiSprite = new GameObject[5];
		selectHiSprite[0] = SanguoPlayer.getObjByName(this.gameObject, "HeroAllHiSprite");
		selectHiSprite[1] = SanguoPlayer.getObjByName(this.gameObject, "HeroZhanshiHiSprite");
		selectHiSprite[2] = SanguoPlayer.getObjByName(this.gameObject, "HeroFashiHiSprite");
		selectHiSprite[3] = SanguoPlayer.getObjByName(this.gameObject, "HeroShushiHiSprite");
		selectHiSprite[4] = SanguoPlayer.getObjByName(this.gameObject, "HeroSheshouHiSprite");
		
		xiangqingLabel = SanguoPlayer.getObjByName(this.gameObject, "HeroDescLabel").GetComponent<UILabel>();
		juexingLabel = SanguoPlayer.getObjByName(this.gameObject, "HeroWakeLabel").GetComponent<UILabel>();
		shengxinLabel = SanguoPlayer.getObjByName(this.gameObject, "HeroUpstarLabel").GetComponent<UILabel>();
		shengjiLabel = SanguoPlayer.getObjByName(this.gameObject, "HeroUplvlLabel").GetComponent<UILabel>();
		jinengLabel = SanguoPlayer.getObjByName(this.gameObject, "HeroUpskillLabel").GetComponent<UILabel>();
		shuxingjibanLabel = SanguoPlayer.getObjByName(this.gameObject, "HeroAttrLabel").GetComponent<UILabel>();

		// Highlighted function tab labels get their text here directly; the plain ones get theirs
		// in initLabel.
		SanguoPlayer.getObjByName(this.gameObject, "HeroDescHiLabel").GetComponent<UILabel>().text = LocalizationLoader.getNS(40032);
		SanguoPlayer.getObjByName(this.gameObject, "HeroWakeHiLabel").GetComponent<UILabel>().text = LocalizationLoader.getNS(40041);
		SanguoPlayer.getObjByName(this.gameObject, "HeroUpstarHiLabel").GetComponent<UILabel>().text = LocalizationLoader.getNS(40043);
		SanguoPlayer.getObjByName(this.gameObject, "HeroUplvlHiLabel").GetComponent<UILabel>().text = LocalizationLoader.getNS(40039);
		SanguoPlayer.getObjByName(this.gameObject, "HeroUpskillHiLabel").GetComponent<UILabel>().text = LocalizationLoader.getNS(30053);
		SanguoPlayer.getObjByName(this.gameObject, "HeroAttrHiLabel").GetComponent<UILabel>().text = LocalizationLoader.getNS(40417);

		suoyouLabel = SanguoPlayer.getObjByName(this.gameObject, "HeroAllNoLabel").GetComponent<UILabel>();
		zhanshiLabel = SanguoPlayer.getObjByName(this.gameObject, "HeroZhanshiNoLabel").GetComponent<UILabel>();
		fashiLabel = SanguoPlayer.getObjByName(this.gameObject, "HeroFashiNoLabel").GetComponent<UILabel>();
		shushiLabel = SanguoPlayer.getObjByName(this.gameObject, "HeroShushiNoLabel").GetComponent<UILabel>();
		sheshouLabel = SanguoPlayer.getObjByName(this.gameObject, "HeroSheshouNoLabel").GetComponent<UILabel>();
	
		//分割字
		HeroFengeTisiLabel = SanguoPlayer.getObjByName(this.gameObject, "HeroFengeTisiLabel").GetComponent<UILabel>();
		
		//不变区
		funScrollView = SanguoPlayer.getObjByName(this.gameObject, "HeroFunScrollView").GetComponent<UIPanel>();
		scrollView = SanguoPlayer.getObjByName(this.gameObject, "HeroScrollview").GetComponent<UIScrollView>();
		cellObject = SanguoPlayer.getPrefabGameObject("UI/Prefab/HeroBagPrefab");

		TopComPrefab topObj = SanguoPlayer.getObjByName(this.gameObject, "TopComPrefab").GetComponent<TopComPrefab>();
		// Wires the shared top bar's back button to OnBackClicked.
		topObj.initWidget(TopComType.TCT_HeroBag, new Callback(OnBackClicked), LocalizationLoader.getNS(40259));
		
		initLabel();
	}

	void initLabel()
	{
		xiangqingLabel.text = LocalizationLoader.getNS(40032);
		juexingLabel.text = LocalizationLoader.getNS(40041);
		shengxinLabel.text = LocalizationLoader.getNS(40043);
		shengjiLabel.text = LocalizationLoader.getNS(40039);
		jinengLabel.text = LocalizationLoader.getNS(30053);
		shuxingjibanLabel.text = LocalizationLoader.getNS(40417);
		
		suoyouLabel.text = LocalizationLoader.getNS(40260);
		zhanshiLabel.text = LocalizationLoader.getNS(40261);
		fashiLabel.text = LocalizationLoader.getNS(40262);
		shushiLabel.text = LocalizationLoader.getNS(40263);
		sheshouLabel.text = LocalizationLoader.getNS(40264);
		
		HeroFengeTisiLabel.text = LocalizationLoader.getNS(40682);
		
		fontSprite[0].text = LocalizationLoader.getNS(40260);  //所有武将
		fontSprite[1].text = LocalizationLoader.getNS(40261);	//战士
		fontSprite[2].text = LocalizationLoader.getNS(40262);	//术士
		fontSprite[3].text = LocalizationLoader.getNS(40263);	//谋士
		fontSprite[4].text = LocalizationLoader.getNS(40264);	//射手
	}
	#endregion

	void Awake()
	{
		instance = this;
	}

	/// <summary>
	/// Entry point; pushes the UI id, then resets both tabs to Desc and All before the first
	/// updateUI.
	/// </summary>
	public  void  initWidget(Callback  call)
	{
        WQPUIManage.Instance.PushUIID(WQPUIID.UIIDYingxiongBeibao);

		initUI();
		// Tells updateUI that this is the first pass, so it should call onEnter once and then
		// clear the flag.
		isInitWidgetEnt = true;
		
		// updateUI replaces this with allUpdate before calling onEnter on the first pass.
		m_enterCall = new Callback(updateScrollViewPos);
		m_call = call;
		funcIndex = RENRELIOHeroFuncPagType.WQPHFPT_Desc;
		selectIndex = RENRELIOHeroSelectPagType.WQPHSPT_All;
		updateUI();
	}

	/// <summary>
	/// Rebuilds the list of lacking heroes. The template's levelUpExpsInts values are treated as
	/// hero sids, and each sid owned in heroList is removed. Example: template values {101, 102,
	/// 103} and an owned hero of sid 102 leave {101, 103}.
	/// </summary>
	void initData()
	{
		m_listAllNoHero.Clear();

		PlayerTemplate  pti = PlayerTemplate.getTemplate(PlayerTemplate.sanguoOpenHeroSid);
		for (int i = 0; i < pti.levelUpExpsInts.Length; i++)
		{
			m_listAllNoHero.Add(pti.levelUpExpsInts[i]);
		}

		// Contains then Remove drops only the first matching entry per owned hero.
		foreach (KeyValuePair<long, SanguoHero> obj in SanguoPlayer.instance.heroList)
		{
			if(m_listAllNoHero.Contains(obj.Value.sid))
			{
				m_listAllNoHero.Remove(obj.Value.sid);
			}
		}
	}
	
	/// <summary>
	/// Order matters: initData feeds sortNoHero, the grid must exist before the tabs refresh, and
	/// updateUISelectPag ends with a second grid rebuild. The auto-click then runs against the
	/// final cells.
	/// </summary>
	public void updateUI()
	{
		initData();
		updateScrollViewUI();
	    updateUIFuncPag();
		updateUISelectPag();
        updatePageLift();

		// A positive autoClickHeroId opens one hero once, then is reset to -1 so later refreshes
		// do not repeat it.
		if (autoClickHeroId > 0)
		{
			// Values above 100000 are taken as a hero id. Smaller values are taken as a sid, and
			// the first owned hero with that sid is clicked. Example: 5 clicks the first hero
			// whose sid is 5.
			if(autoClickHeroId > 100000L)
			{
				callClicked(SanguoPlayer.instance.getHero(autoClickHeroId));
			}
			else
			{
				foreach (KeyValuePair<long, SanguoHero> obj in SanguoPlayer.instance.heroList)
				{
					if(obj.Value.sid == (int)autoClickHeroId)
					{
						callClicked(SanguoPlayer.instance.getHero(obj.Key));
						break;
					}
				}
			}
			autoClickHeroId = -1;
		}

		// Only on the first pass after initWidget: switch the enter callback to allUpdate and run
		// onEnter.
		if (isInitWidgetEnt)
		{
			isInitWidgetEnt = false;
			m_enterCall = new Callback(allUpdate);
			instance.onEnter(true, false);
		}
	}
	
	/// <summary>
	/// Returns every current cell to the CacheManage pool first, then takes fresh cells for the
	/// owned heroes and, if any, the lacking heroes below a divider. Ends by resetting the clip
	/// area and queueing allUpdate.
	/// </summary>
	void updateScrollViewUI()
	{
		sortHero();
		sortNoHero();
		
		for (int i = 0; i < cellArray.Count; i ++) 
		{
			CommonCacheData<HeroBagPrefab> cc = (CommonCacheData<HeroBagPrefab>)cellArray[i];
			CacheManage.getInstance.cacheRecycleHeroItembox(cc);
		}
		cellArray.Clear();
		
		int linecout = 0;
		for (int i = 0; i < m_listHero.Count; i ++)
        {
        	SanguoHero hero = m_listHero[i].Value;
			CommonCacheData<HeroBagPrefab> cc = CacheManage.getInstance.getHeroItembox();
            cc.gameObj.transform.parent = rootNode.transform;
            cc.gameObj.transform.localScale = new Vector3(1.0f, 1.0f, 1);
			// Two columns: i % 2 picks the column and i / 2 the row. Example: i = 3 gives x = 396
			// and y = -142.
			cc.gameObj.transform.localPosition = new Vector3(i % 2 * cellSize.x, (-(i / 2) * cellSize.y), 0);
            HeroBagPrefab ss = cc.component;
            ss.initWidget(hero, new Callback<SanguoHero>(callClicked));
            cellArray.Add(cc);
            
            ss.setFunctionHint(RENRELIOBagPanel.RENRELIOBagOpenType.WQPBOT_Main, funcIndex);
		}

		// Height of the owned block in whole rows. (Count + 1) / 2 is integer division, so 5
		// heroes give 3 rows, 3 * 142 = 426; 0 heroes give 0.
		linecout = (int)((m_listHero.Count + 1) / 2 * cellSize.y);
		fengeObj.SetActive(false);
		if(m_listNoHero.Count > 0)
		{
			fengeObj.SetActive(true);
			// The divider sits just below the owned block: with linecout 426, y = -(426 + 20 - 71)
			// = -375. Adding 40 moves the lacking block below it.
			fengeObj.transform.localPosition = new Vector3(216, -1.0f * (linecout + 20 - cellSize.y / 2.0F), 0);
			linecout = linecout + 40;
			
			for (int i = 0; i < m_listNoHero.Count; i++)
	        {
	        	// Placeholder hero with id -1; callClicked and setUpdateHeroId treat any id <= 0
	        	// as a hero the player lacks.
	        	SanguoHero hero = new SanguoHero();
	        	hero.sid = m_listNoHero[i];
				hero.level = 1;
				hero.id = -1;
	        	
				CommonCacheData<HeroBagPrefab> cc = CacheManage.getInstance.getHeroItembox();
	            cc.gameObj.transform.parent = rootNode.transform;
	            cc.gameObj.transform.localScale = new Vector3(1.0f, 1.0f, 1);
				// Lacking cells start at linecout. Example: linecout 466 and i = 2 give x = 0 and
				// y = -(466 + 142) = -608.
				cc.gameObj.transform.localPosition = new Vector3(i % 2 * cellSize.x, (-(linecout + i / 2 * cellSize.y)), 0);
	            HeroBagPrefab ss = cc.component;
	            ss.initWidget(hero, new Callback<SanguoHero>(callClicked));
	            cellArray.Add(cc);
			}
		}
		// Puts the scroll panel back at its origin with a fixed clip offset, so each rebuild
		// starts scrolled to the top.
		funScrollView.transform.localPosition = new Vector3(0.0F, 0.0F, 0.0F);
		funScrollView.clipOffset = new Vector2(0.0F, -260.0F);
		scrollView.ResetPosition();

		// A second ResetPosition runs a moment later in allUpdate, after the new cells have
		// settled.
		LeanTween.delayedCall(this.gameObject, 0.01F, new System.Action(this.allUpdate));
	}
	
	/// <summary>
	/// Resets the scroll view, then deactivates and reactivates the panel's object, which makes
	/// Unity run OnDisable and OnEnable on its children.
	/// </summary>
	void allUpdate()
	{
		scrollView.ResetPosition();
		this.gameObject.SetActive(false);
		this.gameObject.SetActive(true);
	}
	
	/// <summary>
	/// Given as the callback to the hero sub-widgets. It re-applies the hint for funcIndex to every
	/// cell, including lacking ones, without rebuilding the grid.
	/// </summary>
	public void changeBack()
	{
		for (int i = 0; i < cellArray.Count; i ++) 
		{
			HeroBagPrefab bp = ((CommonCacheData<HeroBagPrefab> )cellArray[i]).component;
			bp.setFunctionHint(RENRELIOBagPanel.RENRELIOBagOpenType.WQPBOT_Main, funcIndex);
		}
	}

	/// <summary>
	/// Looks up the first item whose sid is hechengSid and sends its id (still -1 if none is found)
	/// in the combine request. The reply arrives in returnUserConsumeHeroF.
	/// </summary>
	void hecheng()
	{
		
		//一件合成卡牌
		long id = -1;
		foreach(var item in SanguoPlayer.instance.itemList)
		{
			if(item.Value.sid == hechengSid)
			{
				id = item.Value.id;
				break;
			}
		}

		SanguoNetGetHeroBag  sngh = new SanguoNetGetHeroBag();
		sngh.getCompHero(id, returnUserConsumeHeroF);
	}
	/// <summary>
	/// Shows the new-hero dialog for the fragment template's fusePetSid, reads one byte from the
	/// reply, then runs updateUI so both lists are rebuilt from heroList.
	/// </summary>
	void returnUserConsumeHeroF(NetMessageModel message)
    {
		PetFragmentTemplate pft = PetFragmentTemplate.getTemplate(hechengSid);
		UIDialogManager.getInstance().ShowGetNewHeroUI(SanguoHome.instance.UI_camera.gameObject,
	                                                                                                pft.fusePetSid,
	                                                                                                null, false);
		
		byte returnType = message.ReadByte();

		updateUI();
    }

	/// <summary>
	/// Cells with id &lt;= 0 are lacking heroes and go to the combine or source flow. Other cells
	/// open the widget for the current function tab.
	/// </summary>
	void callClicked(SanguoHero item)
	{
		if (item.id <= 0)
		{
			HeroTemplate ht = HeroTemplate.getTemplate(item.sid);
			hechengSid = ht.stoneSid;

			// Combining is offered only when the held stone count reaches stoneNum. Example: needs
			// 30 and holds 30 shows the confirm popup; holds 29 shows the drop panel.
			if(SanguoPlayer.instance.getItemSidInNumber(ht.stoneSid) >= ht.stoneNum)
			{
				// ht.name is parsed as a localization id, so int.Parse throws FormatException if
				// it is not numeric.
				PopupLayer.instance.initWidget(string.Format(LocalizationLoader.getNS( 40609), SanguoPlayer.getNameQuaColor(LocalizationLoader.getNS(int.Parse(ht.name)), ht.quality)),
				                               new Callback(hecheng), null);
			}
			else
			{
				// Builds a stand-alone item for the stone sid so the drop panel can show where the
				// stone comes from.
				SanguoItem si = new SanguoItem();
				si.sid = hechengSid;
				si.type = 5;
				
				NewThingsDropPanel.instance.initWidget(si);
				SanguoHome.xialaList.Add(LocalizationLoader.getNS(40608));
			}
		}
		else
		{
			// One branch per function tab. Most pass changeBack so the cells' hints refresh when
			// the sub-widget closes; the Attr branch passes null.
			if (funcIndex.Equals(RENRELIOHeroFuncPagType.WQPHFPT_Desc))
			{
				HeroFunctionWidget.instance.initWidget(item.id, null, HeroFunctionWidget.HeroFunctionEnterType.HFET_HeroBag, new Callback(changeBack));
				HeroFunctionWidget.instance.onEnter(false, false);
			}
			else if (funcIndex.Equals(RENRELIOHeroFuncPagType.WQPHFPT_Wake))
			{
				HeroFunctionWidget.instance.upWakeWidget.initWidget(item.id, new Callback(changeBack));
			}
			else if (funcIndex.Equals(RENRELIOHeroFuncPagType.WQPHFPT_Upstar))
			{
				HeroFunctionWidget.instance.upSatrWidget.initWidget(item.id, new Callback(changeBack));
			}
			else if (funcIndex.Equals(RENRELIOHeroFuncPagType.WQPHFPT_Uplvl))
			{
				HeroFunctionWidget.instance.upLvlWidget.initWidget(item.id, new Callback(changeBack));
			}
			else if (funcIndex.Equals(RENRELIOHeroFuncPagType.WQPHFPT_Upskill))
			{
				HeroSkillPanel.instance.initWidget(item.id, HeroSkillPanel.SkillEnterType.SET_HeroBag, new Callback(changeBack));
			}
			else if (funcIndex.Equals(RENRELIOHeroFuncPagType.WQPHFPT_Attr))
			{
				HeroAttrWidget.instance.initWidget(item.id, null);
			}
		}
	}
	
	void updateScrollViewPos()
	{
		scrollView.ResetPosition();
	}
	
	/// <summary>
	/// The index in funcHiSprite must follow the order of RENRELIOHeroFuncPagType, because the enum
	/// value is used as the array index.
	/// </summary>
	void updateUIFuncPag()
	{
		for (int i = 0; i < funcHiSprite.Length; i ++)
		{
			if (i == (int)funcIndex)
			{
				funcHiSprite[i].SetActive(true);
			}
			else
			{
				funcHiSprite[i].SetActive(false);
			}
		}
	}
	
	/// <summary>
	/// The index in selectHiSprite and fontLabel follows RENRELIOHeroSelectPagType in the same way. The
	/// selected tab hides its plain label and shows the highlighted one. Ends with a full grid
	/// rebuild.
	/// </summary>
	void updateUISelectPag()
	{
		for (int i = 0; i < selectHiSprite.Length; i ++)
		{
			if (i == (int)selectIndex)
			{
                selectHiSprite[i].SetActive(true);
                fontLabel[i].gameObject.SetActive(false);
			}
			else
			{
				selectHiSprite[i].SetActive(false);
                fontLabel[i].gameObject.SetActive(true);
			}
		}
		
		updateScrollViewUI();
	}

	//返回按钮
    public void OnBackClicked()
    {
        // Pops the UI id before leaving. After leaving, it returns all cells to the pool, so
        // cellArray is empty until the next rebuild.
        WQPUIManage.Instance.PopUIID();

        if (m_call != null)
		{
			m_call();
		}
		else
		{
			onExit(false);
		}

		// Without this recycle the pooled cells would stay parented under rootNode.
		for (int i = 0; i < cellArray.Count; i ++) 
		{
			CommonCacheData<HeroBagPrefab> cc = (CommonCacheData<HeroBagPrefab>)cellArray[i];
			CacheManage.getInstance.cacheRecycleHeroItembox(cc);
		}
		cellArray.Clear();
	}
	
	//描述
	public void OnDescClicked()
	{
		// Unlike Wake, Upstar, Uplvl and Upskill, the Desc and Attr tabs have no lock check.
		// Switching a function tab only retags the cells; it does not rebuild the grid.
		if (!funcIndex.Equals(RENRELIOHeroFuncPagType.WQPHFPT_Desc))
		{
			funcIndex = RENRELIOHeroFuncPagType.WQPHFPT_Desc;
			updateUIFuncPag();
            changeBack();
		}
        
	}

    //添加新按钮  觉醒 升星 升级 技能 属性信息
    void updatePageLift()
    {
        // Hides every lock overlay, then shows the overlay for each of the four gated tabs whose
        // function is not open. Overlays 0 and 5 (Desc and Attr) stay hidden.
        for (int i = 0; i < noPageObjL.Length; i++)
        {
            noPageObjL[i].SetActive(false);
        }

		// The same sids are checked again, with true as the second argument, when the matching tab
		// is tapped.
		if(BtnFunManager.getInstance().CheckBtnIsOpenBySid(10021, false))
        {
            noPageObjL[1].SetActive(false);
        }
        else
        {
            noPageObjL[1].SetActive(true);
        }

        if (BtnFunManager.getInstance().CheckBtnIsOpenBySid(10020, false))
        {
            noPageObjL[2].SetActive(false);
        }
        else
        {
            noPageObjL[2].SetActive(true);
        }

        if (BtnFunManager.getInstance().CheckBtnIsOpenBySid(10019, false))
        {
            noPageObjL[3].SetActive(false);
        }
        else
        {
            noPageObjL[3].SetActive(true);
        }

        if (BtnFunManager.getInstance().CheckBtnIsOpenBySid(10033, false))
        {
            noPageObjL[4].SetActive(false);
        }
        else
        {
            noPageObjL[4].SetActive(true);
        }
    }
	//觉醒
	public void OnWakeClicked()
	{
		// Both conditions must hold: the function is open and the tab is not already current.
		if (BtnFunManager.getInstance().CheckBtnIsOpenBySid(10021, true) && !funcIndex.Equals(RENRELIOHeroFuncPagType.WQPHFPT_Wake))
		{
			funcIndex = RENRELIOHeroFuncPagType.WQPHFPT_Wake;
			updateUIFuncPag();
			changeBack();
		}
	}

	// 升星
	public void OnUpstarClicked()
	{
		if (BtnFunManager.getInstance().CheckBtnIsOpenBySid(10020, true) && !funcIndex.Equals(RENRELIOHeroFuncPagType.WQPHFPT_Upstar))
		{
			funcIndex = RENRELIOHeroFuncPagType.WQPHFPT_Upstar;
			updateUIFuncPag();
			changeBack();
		}
	}

	// 升级
	public void OnUplvlClicked()
	{
		if (BtnFunManager.getInstance().CheckBtnIsOpenBySid(10019, true) && !funcIndex.Equals(RENRELIOHeroFuncPagType.WQPHFPT_Uplvl))
		{
			funcIndex = RENRELIOHeroFuncPagType.WQPHFPT_Uplvl;
			updateUIFuncPag();
			changeBack();
		}
	}

	// 技能
	public void OnUpSkillClicked()
	{
		if (BtnFunManager.getInstance().CheckBtnIsOpenBySid(10033, true) && !funcIndex.Equals(RENRELIOHeroFuncPagType.WQPHFPT_Upskill))
		{
			funcIndex = RENRELIOHeroFuncPagType.WQPHFPT_Upskill;
			updateUIFuncPag();
			changeBack();
		}
	}

	// 属性
	public void OnAttrClicked()
	{
		if (!funcIndex.Equals(RENRELIOHeroFuncPagType.WQPHFPT_Attr))
		{
			funcIndex = RENRELIOHeroFuncPagType.WQPHFPT_Attr;
			updateUIFuncPag();
			changeBack();
		}
	}

	// 所有
	public void OnAllClicked()
	{
		// A profession tab change rebuilds the grid through updateUISelectPag, but initData is not
		// rerun, so the lacking list comes from the last updateUI.
		if (!selectIndex.Equals(RENRELIOHeroSelectPagType.WQPHSPT_All))
		{
			selectIndex = RENRELIOHeroSelectPagType.WQPHSPT_All;
			updateUISelectPag();
		}
	}

	// 战士
	public void OnZhanshiClicked()
	{
		if (!selectIndex.Equals(RENRELIOHeroSelectPagType.WQPHSPT_Zhanshi))
		{
			selectIndex = RENRELIOHeroSelectPagType.WQPHSPT_Zhanshi;
			updateUISelectPag();
		}
	}

	// 术士
	public void OnFashiClicked()
	{
		if (!selectIndex.Equals(RENRELIOHeroSelectPagType.WQPHSPT_Fashi))
		{
			selectIndex = RENRELIOHeroSelectPagType.WQPHSPT_Fashi;
			updateUISelectPag();
		}
	}

	//谋士
	public void OnShushiClicked()
	{
		if (!selectIndex.Equals(RENRELIOHeroSelectPagType.WQPHSPT_Shushi))
		{
			selectIndex = RENRELIOHeroSelectPagType.WQPHSPT_Shushi;
			updateUISelectPag();
		}
	}

	//射手
	public void OnSheshouClicked()
	{
		if (!selectIndex.Equals(RENRELIOHeroSelectPagType.WQPHSPT_Sheshou))
		{
			selectIndex = RENRELIOHeroSelectPagType.WQPHSPT_Sheshou;
			updateUISelectPag();
		}
	}
	
	/// <summary>
	/// Refreshes the single owned cell showing hero id. The scan stops at the first cell with id
	/// &lt;= 0, because lacking cells always follow every owned cell; an id &lt;= 0 is ignored.
	/// </summary>
	public void setUpdateHeroId(long id)
	{
		if (id > 0)
		{
			for (int i = 0; i < cellArray.Count; i ++) 
			{
				CommonCacheData<HeroBagPrefab> cc = (CommonCacheData<HeroBagPrefab>)cellArray[i];
				if ( cc.component.item.id == id)
				{
					cc.component.updateUI();
					break;
				}
				else if ( cc.component.item.id <= 0)
				{
					break;
				}
			}
		}
	}
	
	/// <summary>
	/// Returns the id of the hero just before id in m_listHero order, or -1 if id is first or
	/// absent. Example: ids [7, 9, 4] and id 9 return 7.
	/// </summary>
	public long setBagLeftHero(long id)
	{
		for(int i = 0; i < m_listHero.Count; i ++)
		{
			if (id == m_listHero[i].Value.id)
			{
				if (i - 1 >= 0)
				{
					return m_listHero[i-1].Value.id;
				}
				return -1;
			}
		}
		return -1;
	}
	
	/// <summary>
	/// Mirror of setBagLeftHero: ids [7, 9, 4] and id 9 return 4; the last id or an absent id
	/// returns -1.
	/// </summary>
	public long setBagRightHero(long id)
	{
		for(int i = 0; i < m_listHero.Count; i ++)
		{
			if (id == m_listHero[i].Value.id)
			{
				if (i + 1 < m_listHero.Count)
				{
					return m_listHero[i+1].Value.id;
				}
				return -1;
			}
		}
		return -1;
	}
	
	/// <summary>
	/// Both flags are reset first, so an id missing from m_listHero leaves both false.
	/// </summary>
	public void setFunctionLRsprite(long id, ref bool isLeft, ref bool isRight)
	{
		isLeft = false;
		isRight = false;
		for(int i = 0; i < m_listHero.Count; i ++)
		{
			if (id == m_listHero[i].Value.id)
			{
				if (i + 1 < m_listHero.Count)
				{
					isRight = true;
				}
				if (i - 1 >= 0)
				{
					isLeft = true;
				}
				break;
			}
		}
	}

	/// <summary>
	/// Copies heroList, filters it by the profession tab, sorts it, applies the guide swap, and
	/// stores the result as m_listHero.
	/// </summary>
	private void sortHero()
	{
		m_listHero.Clear();
		List<KeyValuePair<long, SanguoHero>> pList = new List<KeyValuePair<long, SanguoHero>>(SanguoPlayer.instance.heroList);
		// Mapping by profession value: the Fashi tab keeps 2, Sheshou keeps 5, Shushi keeps 3, and
		// Zhanshi keeps 1 or 4.
		if (!selectIndex.Equals(RENRELIOHeroSelectPagType.WQPHSPT_All))
		{
			int i = 0;
			// i advances only when an entry is kept, because RemoveAt shifts the next entry into
			// slot i.
			while(i < pList.Count)
			{
				HeroTemplate ht = HeroTemplate.getTemplate(pList[i].Value.sid);
				if (selectIndex.Equals(RENRELIOHeroSelectPagType.WQPHSPT_Fashi))
				{
					if (ht.profession != 2)
					{
						pList.RemoveAt(i);
					}
					else
					{
						i ++;
					}
				}
				else if (selectIndex.Equals(RENRELIOHeroSelectPagType.WQPHSPT_Sheshou))
				{
					if (ht.profession != 5)
					{
						pList.RemoveAt(i);	
					}
					else
					{
						i ++;
					}
				}
				else if (selectIndex.Equals(RENRELIOHeroSelectPagType.WQPHSPT_Shushi))
				{
					if (ht.profession != 3)
					{
						pList.RemoveAt(i);	
					}
					else
					{
						i ++;
					}
				}
				else if (selectIndex.Equals(RENRELIOHeroSelectPagType.WQPHSPT_Zhanshi))
				{
					if (ht.profession != 4 && ht.profession != 1)
					{
						pList.RemoveAt(i);	
					}
					else
					{
						i ++;
					}
				}
			}
		}

		// Order: the duizhangId hero first, then heroes on the formation, then awakenCount / 10
		// descending (25 and 29 tie at 2), then level descending, then star descending, then sid.
		SanguoPlayer.mySortList(pList, delegate(KeyValuePair<long, SanguoHero> s1, KeyValuePair<long, SanguoHero> s2)
		                        {
			HeroTemplate ht1 = HeroTemplate.getTemplate(s1.Value.sid);
			HeroTemplate ht2 = HeroTemplate.getTemplate(s2.Value.sid);

			bool b1 = SanguoPlayer.instance.getHeroOnFormatio(s1.Key);
			bool b2 = SanguoPlayer.instance.getHeroOnFormatio(s2.Key);

			//队长
			if (s2.Value.id == SanguoPlayer.instance.duizhangId)
			{ 
				return 1;
			}
			else if (s1.Value.id == SanguoPlayer.instance.duizhangId)
			{ 
				return -1;
			}
			
			//上阵
			else if (!b1 && b2)
			{ 
				return 1;
			}
			else if (b1 && !b2)
			{ 
				return -1;
			}
			
			//觉醒
			else if (s1.Value.awakenCount / 10 < s2.Value.awakenCount / 10)
			{ 
				return 1;
			}
			else if (s1.Value.awakenCount / 10 > s2.Value.awakenCount / 10)
			{ 
				return -1;
			}
			
			//等级
			else if (s1.Value.level < s2.Value.level)
			{ 
				return 1;
			}
			else if (s1.Value.level > s2.Value.level)
			{ 
				return -1;
			}
			
			//星级
			else if (s1.Value.star < s2.Value.star)
			{ 
				return 1;
			}
			else if (s1.Value.star > s2.Value.star)
			{ 
				return -1;
			}

			//sid越小的排名越前
			else if (s1.Value.sid > s2.Value.sid)
			{ 
				return 1;
			}
			return -1;
		});

		// During a guide, the first hero whose sid equals the guide's target sid is swapped with
		// slot 0. The former first hero takes its old slot.
		bool hasGuide = GuideManage.getInstance.hasGuide();
		if(hasGuide)
		{
			int id = GuideManage.getInstance.getGuideOperObjSid();
			if (id > 0)
			{
				for(int i = 0; i < pList.Count; i ++)
				{
					if (pList[i].Value.sid == id)
					{
						KeyValuePair<long, SanguoHero> ks = pList[i];
						pList[i] = pList[0];
						pList[0] = ks;
						break;
					}
				}
			}
		}

		// Replaces the list object itself, so the Clear at the top only emptied the previous list.
		m_listHero = pList;
	}

	/// <summary>
	/// Copies the lacking sids, filters them by the same profession mapping as sortHero, then sorts
	/// them.
	/// </summary>
	private void sortNoHero()
	{
		m_listNoHero.Clear();
		for(int i = 0; i < m_listAllNoHero.Count; i ++)
		{
			m_listNoHero.Add(m_listAllNoHero[i]);
		}
		
		if (!selectIndex.Equals(RENRELIOHeroSelectPagType.WQPHSPT_All))
		{
			int i = 0;
			while(i < m_listNoHero.Count)
			{
				HeroTemplate ht = HeroTemplate.getTemplate(m_listNoHero[i]);
				if (selectIndex.Equals(RENRELIOHeroSelectPagType.WQPHSPT_Fashi))
				{
					if (ht.profession != 2)
					{
						m_listNoHero.RemoveAt(i);
					}
					else
					{
						i ++;
					}
				}
				else if (selectIndex.Equals(RENRELIOHeroSelectPagType.WQPHSPT_Sheshou))
				{
					if (ht.profession != 5)
					{
						m_listNoHero.RemoveAt(i);	
					}
					else
					{
						i ++;
					}
				}
				else if (selectIndex.Equals(RENRELIOHeroSelectPagType.WQPHSPT_Shushi))
				{
					if (ht.profession != 3)
					{
						m_listNoHero.RemoveAt(i);	
					}
					else
					{
						i ++;
					}
				}
				else if (selectIndex.Equals(RENRELIOHeroSelectPagType.WQPHSPT_Zhanshi))
				{
					if (ht.profession != 4 && ht.profession != 1)
					{
						m_listNoHero.RemoveAt(i);	
					}
					else
					{
						i ++;
					}
				}
			}
		}

		// Heroes that can be combined now come first. Then larger stoneNum first, then smaller
		// sid. Example: A needs 30 and has 30, B needs 10 and has 5, so A comes first; between two
		// that cannot be combined, needing 50 comes before needing 20.
		SanguoPlayer.mySortList(m_listNoHero, delegate(int s1, int s2)
		                        {
			HeroTemplate ht1 = HeroTemplate.getTemplate(s1);
			HeroTemplate ht2 = HeroTemplate.getTemplate(s2);

			if (ht1.stoneNum <= SanguoPlayer.instance.getItemSidInNumber(ht1.stoneSid) && 
			    ht2.stoneNum > SanguoPlayer.instance.getItemSidInNumber(ht2.stoneSid))
			{
				return -1;
			}
			else if(ht1.stoneNum > SanguoPlayer.instance.getItemSidInNumber(ht1.stoneSid) && 
			        ht2.stoneNum <= SanguoPlayer.instance.getItemSidInNumber(ht2.stoneSid))
			{
				return 1;
			}

			else if (ht1.stoneNum > ht2.stoneNum)
			{
				return -1;
			}
			else if (ht1.stoneNum < ht2.stoneNum)
			{
				return 1;
			}
			else if (s1 < s2)
			{ 
				return -1;
			}
			return 1;
		});
	}
	
	//主线指引相关
	public GameObject getFragmentAndMaxQua()
	{
		// Guide helper. Returns the first cell if its hero is on the formation. Otherwise it
		// returns the first later cell whose hero is on the formation and has quality below 4, or
		// null. It relies on cellArray indices matching m_listHero.
		if(m_listHero.Count > 0)
		{
			bool b = SanguoPlayer.instance.getHeroOnFormatio(m_listHero[0].Key);
			if(b)
			{
				return ((CommonCacheData<HeroBagPrefab>)cellArray[0]).gameObj;
			}
			else
			{
				if(m_listHero.Count > 1)
				{
					for(int i = 1; i < m_listHero.Count; i ++)
					{
						b = SanguoPlayer.instance.getHeroOnFormatio(m_listHero[i].Key);
						SanguoHero hero = SanguoPlayer.instance.getHero(m_listHero[i].Key);
						HeroTemplate ht = HeroTemplate.getTemplate(hero.sid);
						// The first match wins; a hero of quality 4 or more is skipped even if it
						// is on the formation.
						if(b && ht.quality < 4)
						{
							return ((CommonCacheData<HeroBagPrefab>)cellArray[i]).gameObj;
						}
					}
				}
				else
				{
					Debug.Log("只有一个英雄且未上阵");
				}
			}
		}
		else
		{
			Debug.Log("背包没有英雄");
		}
		return null;
	}
}
