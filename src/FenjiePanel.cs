/*
 * Runs a decomposition screen with three tabs chosen by pageType: heroes (0), equipment (1) and a
 * synthesis list (2). Six slots in addId hold the ids picked for decomposition, with -1 meaning
 * empty, and are kept packed from slot 0 so the first empty slot ends the selection. initData
 * builds the exclusion lists noHeroList and noEquipList, which the popup builders and auto-add
 * read. Picks come from FenjiePopupScrollView cells, slot taps, or auto-add, and each change is
 * redrawn by updateAddWidget. sendFenjieClicked posts the packed ids, and returnEquipFenjie drops
 * them from the player's collections, clears the slots and rebuilds the exclusions.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FenjiePanel : SanguoPanel
{
	private const int addMaxCount = 6;
	public TopComPrefab topComPrefab;
	public BoxCollider[] addBoxCollider;
	public GameObject[] itemBox;
	public GameObject[] addBoxFx;
	public UILabel[] pageLabel;
	public UISprite[] pageHiSprite;
	public UISprite[] pageHiFont;
	public UILabel fenjieTitleLabel;
	public UIButton autoAddBoxCollider;
	public GameObject autoAddNoSprite;
	public UIButton fenjieBoxCollider;
	public GameObject fenjieNoSprite;
	public GameObject fenjieHeroWidget;
	public UILabel fenjieHeroTishi;
	public GameObject fenjieEquipWidget;
	public UILabel fenjieEquipTishi;
	public FenjiePopupScrollView popupScrollView;
	public GameObject cellObject;
	private int pageType = 0;
	public GameObject fenjieAwakeObject;
	public GameObject fenjieAwakeRootNode;
	/// <summary>
	/// Six selection slots; every code path treats values &lt;= 0 as empty and fills them left to
	/// right.
	/// </summary>
	private long[] addId = new long[6];
	private List<KeyValuePair<long, SanguoHero>> m_listHero = new List<KeyValuePair<long, SanguoHero>>();
	private ArrayList noHeroList = new ArrayList();
	private ArrayList noEquipList = new ArrayList();

	/// <summary>
	/// Only y is used, as the vertical step between description rows: row i sits at -92*i, so the
	/// third row is at -184.
	/// </summary>
	private Vector2 fenjieAwakeSize = new Vector2(456f, 92f);
	/// <summary>
	/// Row objects created by updateUI, kept so the next updateUI can destroy them before building
	/// new ones.
	/// </summary>
	private ArrayList fenjieAwakeArray = new ArrayList();
	private ArrayList fenjieHeroArray = new ArrayList();
	private ArrayList fenjieEquipArray = new ArrayList();
	//分解图标
	public GameObject objFenjie;
	//合成图标
	public GameObject objHeCheng;
	public UILabel autoxuanzheLabel;
	public UILabel fenjieLabel;
	public UILabel fenjiekehuodeLabel;
	public UILabel yxfenjieLabel;
	public UILabel zbfenjieLabel;
	public UILabel zbhechengLabel;
	//合成数据
	private List<HeChengInfo> m_HeChengList = new List<HeChengInfo>();
	private List<int> addSid = new List<int>();
	/// <summary>
	/// -1 means the guide has not been asked yet; once set, sortHero reuses the value without
	/// asking again.
	/// </summary>
	private int bsid = -1;
	
	void initLabel()
	{
		this.autoxuanzheLabel.text = LocalizationLoader.getNS(40137);
		this.fenjieLabel.text = LocalizationLoader.getNS(40138);
		this.fenjiekehuodeLabel.text = LocalizationLoader.getNS(40139);
		this.yxfenjieLabel.text = LocalizationLoader.getNS(40140);
		this.zbfenjieLabel.text = LocalizationLoader.getNS(40141);
		this.zbhechengLabel.text = LocalizationLoader.getNS(40142);
	}
	
	private void Start()
	{
		initLabel();
	}

	private void Awake()
	{
		setSanguoPanelInitData();
		this.onExit(false);
	}

	/// <summary>
	/// Both lists are cleared first so repeated initWidget calls do not stack duplicate rows; the
	/// hero page gets four fixed rows and the equipment page three.
	/// </summary>
	private void initLoaclData()
	{
		this.fenjieHeroArray.Clear();
		this.fenjieEquipArray.Clear();
		
		FenjieAwakeData data = new FenjieAwakeData();
		data.sids = new int[1];
		data.sids[0] = 111;
		data.desc = LocalizationLoader.getNS(40128);
		this.fenjieHeroArray.Add(data);

		data = new FenjieAwakeData();
		data.sids = new int[2];
		data.sids[0] = 101;
		data.sids[1] = 102;
		data.desc = LocalizationLoader.getNS(40129);
		this.fenjieHeroArray.Add(data);

		data = new FenjieAwakeData();
		data.sids = new int[2];
		data.sids[0] = 23001;
		data.sids[1] = 23002;
		data.desc = LocalizationLoader.getNS(40130);
		this.fenjieHeroArray.Add(data);
		
		data = new FenjieAwakeData();
		data.sids = new int[1];
		data.sids[0] = 1;
		data.desc = LocalizationLoader.getNS(2800);
		this.fenjieHeroArray.Add(data);

		data = new FenjieAwakeData();
		data.sids = new int[1];
		data.sids[0] = 110;
		data.desc = LocalizationLoader.getNS(40131);
		this.fenjieEquipArray.Add(data);

		data = new FenjieAwakeData();
		data.sids = new int[1];
		data.sids[0] = 105;
		data.desc = LocalizationLoader.getNS(40132);
		this.fenjieEquipArray.Add(data);

		data = new FenjieAwakeData();
		data.sids = new int[1];
		data.sids[0] = 1;
		data.desc = LocalizationLoader.getNS(2800);
		this.fenjieEquipArray.Add(data);
	}

	public void initWidget()
    {
		// Must run before updateUI, which instantiates one row per entry of these arrays.
		this.initLoaclData();

		GuideManage.getInstance.setCurrentScreneID(7);	
		this.onEnter(false,false);

		this.fenjieHeroTishi.text = "[73595A]" + LocalizationLoader.getNS(40025) + "[-]";
		this.fenjieEquipTishi.text = "[73595A]" + LocalizationLoader.getNS(40026) + "[-]";
		// Player-level FX hooks now point here; OnBackClicked clears them again.
		SanguoPlayer.instance.sanguoShowUIFX = new Callback(this.showUIFX);
		SanguoPlayer.instance.sanguoHideUIFX = new Callback(this.hideUIFX);
		this.pageType = 0;
		this.initData();
		this.updateUI();
	}

	/// <summary>
	/// All slots reset, then exclusions rebuilt from current player state; returnEquipFenjie calls
	/// this again because removed items change both lists.
	/// </summary>
	public void initData()
	{
		for (int i = 0; i < this.addId.Length; i++)
		{
			this.addId[i] = -1L;
		}
		this.noHeroList.Clear();
		this.noEquipList.Clear();

		// The captain is excluded first; formation members follow, skipping the captain's id so it
		// is not listed twice.
		this.noHeroList.Add(SanguoPlayer.instance.duizhangId);
		for (int i = 0; i < SanguoPlayer.instance.formatioList.Count; i++)
		{
			SanguoFormation formatio = (SanguoFormation)SanguoPlayer.instance.formatioList[i];
			for (int j = 0; formatio != null && j < formatio.memList.Count; j++)
			{
				long id = formatio.memList[j];
				if (id > 0L && id != SanguoPlayer.instance.duizhangId)
				{
					this.noHeroList.Add(id);
				}
			}
		}

		// Any hero with at least one positive equip id is excluded once, via a linear duplicate
		// check; the inner break stops after the first equipped slot.
		foreach (KeyValuePair<long,SanguoHero> pair in SanguoPlayer.instance.heroList)
		{
			SanguoHero hero = pair.Value;
			for (int i = 0; i < hero.equipList.Count; i++)
			{
				if ((long)hero.equipList[i] > 0L)
				{
					int j;
					for (j = 0; j < this.noHeroList.Count; j++)
					{
						if ((long)this.noHeroList[j] == hero.id)
						{
							break;
						}
					}
					if (j >= this.noHeroList.Count)
					{
						this.noHeroList.Add(hero.id);
					}
					break;
				}
			}
		}

		//排除佩戴的装备
		foreach (KeyValuePair<long, SanguoHero> kv in SanguoPlayer.instance.heroList)
		{
			SanguoHero hero = kv.Value;
			for (int i = 0; i < hero.equipList.Count; i++)
			{
				if ((long)hero.equipList[i] > 0L)
				{
					// Worn equipment is added without a duplicate check, so an id may appear more
					// than once; lookups only test membership, so this is harmless.
					this.noEquipList.Add((long)hero.equipList[i]);
				}
			}
		}

		//排除镶嵌的装备
		foreach (KeyValuePair<long, SanguoEquip> kv in SanguoPlayer.instance.equipList)
		{
			// Equipment holding at least one non-null gem is also excluded, added at most once.
			SanguoEquip equip = kv.Value;
			for (int i = 0; i < equip.drillGems.Count; i++)
			{
				SanguoItem gemBox = (SanguoItem)equip.drillGems[i];
				if (gemBox != null)
				{
					int j = 0;
					for (; j < this.noEquipList.Count; j++)
					{
						if ((long)this.noEquipList[j] == equip.id)
						{
							break;
						}
					}
					if (j >= this.noEquipList.Count)
					{
						this.noEquipList.Add(equip.id);
					}
					break;
				}
			}
		}
	}

	public void updateUI()
	{
		this.fenjieHeroWidget.SetActive(false);
		this.fenjieEquipWidget.SetActive(false);
		if (this.pageType == 0)
		{
			this.fenjieHeroWidget.SetActive(true);
		}
		if (this.pageType == 1)
		{
			this.fenjieEquipWidget.SetActive(true);
		}
		for (int i = 0; i < this.pageHiSprite.Length; i++)
		{
			if (i == this.pageType)
			{
				this.pageHiSprite[i].gameObject.SetActive(true);
				this.pageHiFont[i].gameObject.SetActive(true);
				this.pageLabel[i].gameObject.SetActive(false);
			}
			else
			{
				this.pageHiSprite[i].gameObject.SetActive(false);
				this.pageHiFont[i].gameObject.SetActive(false);
				this.pageLabel[i].gameObject.SetActive(true);
			}
		}
		if (this.pageType == 0)
		{
			this.fenjieTitleLabel.text = LocalizationLoader.getNS(40140);
		}
		else if (this.pageType == 1)
		{
			this.fenjieTitleLabel.text = LocalizationLoader.getNS(40141);
		}
		else
		{
			this.fenjieTitleLabel.text = LocalizationLoader.getNS(30074);
		}
		
		// Rows from the previous page are destroyed before the new page's rows are created,
		// otherwise both sets would overlap under the same root.
		for (int i = 0; i < this.fenjieAwakeArray.Count; i++)
		{
			UnityEngine.Object.Destroy((GameObject)this.fenjieAwakeArray[i]);
		}
		this.fenjieAwakeArray.Clear();
		if (this.pageType == 0)
		{
			//分解开关
			objFenjie.SetActive(true);
			//合成开关
			objHeCheng.SetActive(false);
			for (int i = 0; i < this.fenjieHeroArray.Count; i++)
			{
				GameObject cell = UnityEngine.Object.Instantiate(this.fenjieAwakeObject) as GameObject;
				cell.transform.parent = this.fenjieAwakeRootNode.transform;
				cell.transform.localScale = new Vector3(1f, 1f, 1f);
				cell.transform.localPosition = new Vector3(0f, -this.fenjieAwakeSize.y * i, 0f);
				FenjieAwardPrefab prefab = cell.GetComponent<FenjieAwardPrefab>();
				prefab.initWidget((FenjieAwakeData)this.fenjieHeroArray[i]);
				this.fenjieAwakeArray.Add(cell);
			}
		}
		else if (this.pageType == 1)
		{
			//分解开关
			objFenjie.SetActive(true);
			//合成开关
			objHeCheng.SetActive(false);
			for (int i = 0; i < this.fenjieEquipArray.Count; i++)
			{
				GameObject cell = UnityEngine.Object.Instantiate(this.fenjieAwakeObject) as GameObject;
				cell.transform.parent = this.fenjieAwakeRootNode.transform;
				cell.transform.localScale = new Vector3(1f, 1f, 1f);
				cell.transform.localPosition = new Vector3(0f, -this.fenjieAwakeSize.y * i, 0f);
				FenjieAwardPrefab prefab = cell.GetComponent<FenjieAwardPrefab>();
				prefab.initWidget((FenjieAwakeData)this.fenjieEquipArray[i]);
				this.fenjieAwakeArray.Add(cell);
			}
		}
		else
		{
			//分解开关
			objFenjie.SetActive(false);
			//合成开关
			objHeCheng.SetActive(true);
			InitAndShowHcPanel();
		}
		
		// Runs on every page, so the slot widgets always reflect addId after a tab change.
		this.updateAddWidget();
	}

	/// <summary>
	/// With b false every slot effect is hidden; with b true only empty slots show one, e.g. slots
	/// [10,20,-1,-1,-1,-1] light slots 2 to 5.
	/// </summary>
	private void updateFX(bool b)
	{
		for (int i = 0; i < this.addId.Length; i++)
		{
			if (!b || this.addId[i] > 0L)
			{
				this.addBoxFx[i].SetActive(false);
			}
			else
			{
				this.addBoxFx[i].SetActive(true);
			}
		}
	}

	/// <summary>
	/// Filled slots show an ItemBox whose tap calls itemBoxCall; empty slots re-enable their add
	/// collider instead.
	/// </summary>
	public void updateAddWidget()
	{
		this.updateFX(true);
		for (int i = 0; i < this.addId.Length; i++)
		{
			if (this.addId[i] > 0L)
			{
				SanguoItem item;
				// Any page other than 0, including the synthesis page, resolves slot ids as
				// equipment.
				if (this.pageType == 0)
				{
					item = SanguoPlayer.instance.getHero(this.addId[i]);
				}
				else
				{
					item = SanguoPlayer.instance.getEquip(this.addId[i]);
				}
				this.addBoxCollider[i].enabled = false;
				this.itemBox[i].SetActive(true);
				ItemBox itemPrefab = this.itemBox[i].GetComponent<ItemBox>();
				itemPrefab.setItem(item, i);
				itemPrefab.callback2 = new Callback<SanguoItem, int>(this.itemBoxCall);
			}
			else
			{
				this.addBoxCollider[i].enabled = true;
				this.itemBox[i].SetActive(false);
			}
		}
		// Checking only slot 0 is enough because the slots stay packed, so slot 0 is filled
		// whenever any slot is.
		if (this.addId[0] > 0L)
		{
			this.fenjieBoxCollider.enabled = true;
			this.fenjieNoSprite.SetActive(false);
		}
		else
		{
			this.fenjieBoxCollider.enabled = false;
			this.fenjieNoSprite.SetActive(true);
		}
		this.autoAddBoxCollider.enabled = true;
		this.autoAddNoSprite.SetActive(false);
	}

	/// <summary>
	/// Every setter runs before popupScrollView.updateUI, because that call positions the root from
	/// the sizes and invokes the create callback.
	/// </summary>
	public void OnAddClicked()
	{
		if (this.pageType == 0)
		{
			popupScrollView.initWidget(new Callback(this.OnQuerenClicked));
			popupScrollView.setViewSize(new Vector2(510f, 410f));
			popupScrollView.setCellSize(new Vector2(102.5f, 102.5f));
			popupScrollView.setListCount(5);
			popupScrollView.setScrollViewCreate(new Callback(this.createHeroScrollView));
			popupScrollView.setCellObject(this.cellObject);
			popupScrollView.updateUI();
			popupScrollView.updatePosition();
		}
		if (this.pageType == 1)
		{
			popupScrollView.initWidget(new Callback(this.OnQuerenClicked));
			popupScrollView.setViewSize(new Vector2(510f, 410f));
			popupScrollView.setCellSize(new Vector2(102.5f, 102.5f));
			popupScrollView.setListCount(5);
			popupScrollView.setScrollViewCreate(new Callback(this.createEquipScrollView));
			popupScrollView.setCellObject(this.cellObject);
			popupScrollView.updateUI();
			popupScrollView.updatePosition();
		}
		// Slot effects are hidden while the popup is open; confirming calls updateAddWidget, which
		// turns them back on.
		this.updateFX(false);
	}

	/// <summary>
	/// Every hero gets a cell and index rises for each, so a cell's index matches its position in
	/// the popup's cell list, which callScrollViewCell relies on.
	/// </summary>
	public void createHeroScrollView()
	{
		this.sortHero();
		int index = 0;
		for (int i = 0; i < this.m_listHero.Count; i++)
		{
			GameObject cell = null;
			SanguoHero hero = this.m_listHero[i].Value;
			HeroTemplate template = (HeroTemplate)HeroTemplate.manager[hero.sid];
			int j = 0;
			for (; j < this.noHeroList.Count; j++)
			{
				if (hero.id == (long)this.noHeroList[j])
				{
					break;
				}
			}
			if (j >= this.noHeroList.Count)
			{
				cell = popupScrollView.getCellObject(index);
				ItemBox itemPrefab0 = cell.GetComponent<ItemBox>();
				itemPrefab0.setItem(hero, index);
				itemPrefab0.callback2 = new Callback<SanguoItem, int>(this.callScrollViewCell);
				index++;
				// Only selectable heroes can be shown as checked; excluded ones are drawn shaded
				// instead.
				for (int k = 0; k < 6; k++)
				{
					if (hero.id == this.addId[k])
					{
						itemPrefab0.setCheck(true, null);
						break;
					}
				}
			}
			else
			{
				cell = popupScrollView.getCellObject(index);
				ItemBox itemPrefab1 = cell.GetComponent<ItemBox>();
				itemPrefab1.setItem(hero, index);
				itemPrefab1.callback2 = new Callback<SanguoItem, int>(this.callScrollViewCell);
				itemPrefab1.setShadeSprite(true);
				index++;
			}
		}
	}

	/// <summary>
	/// Works like createHeroScrollView, but equipment whose template position is 4 gets no cell and
	/// does not advance index.
	/// </summary>
	public void createEquipScrollView()
	{
		int index = 0;
		foreach (KeyValuePair<long, SanguoEquip> kv in SanguoPlayer.instance.equipList)
		{
			GameObject cell = null;
			SanguoEquip equip = kv.Value;
			EquipTemplate template = EquipTemplate.getTemplate(equip.sid);
			if (template.position != 4)
			{
				int j;
				for (j = 0; j < this.noEquipList.Count; j++)
				{
					if (equip.id == (long)this.noEquipList[j])
					{
						break;
					}
				}
				if (j >= this.noEquipList.Count)
				{
					cell = popupScrollView.getCellObject(index);
					ItemBox itemPrefab0 = cell.GetComponent<ItemBox>();
					itemPrefab0.setItem(equip, index);
					itemPrefab0.callback2 = new Callback<SanguoItem, int>(this.callScrollViewCell);
					index++;
					for (int k = 0; k < 6; k++)
					{
						if (equip.id == this.addId[k])
						{
							itemPrefab0.setCheck(true, null);
							break;
						}
					}
				}
				else
				{
					cell = popupScrollView.getCellObject(index);
					ItemBox itemPrefab1 = cell.GetComponent<ItemBox>();
					itemPrefab1.setItem(equip, index);
					itemPrefab1.callback2 = new Callback<SanguoItem, int>(this.callScrollViewCell);
					itemPrefab1.setShadeSprite(true);
					index++;
				}
			}
		}
	}

	/// <summary>
	/// Toggles one popup pick. The loop walks the packed filled prefix: if the id is there it is
	/// removed and later slots shift left; otherwise j ends at the first empty slot.
	/// </summary>
	public void callScrollViewCell(SanguoItem item, int index)
	{
		GameObject cell = popupScrollView.getCellToIndex(index);
		bool b = true;
		int j = 0;
		while (j < 6 && this.addId[j] > 0L)
		{
			if (this.addId[j] == item.id)
			{
				b = false;
				this.addId[j] = -1L;
				// Example: [10,20,30,-1,-1,-1] with 20 clicked becomes [10,30,-1,-1,-1,-1],
				// keeping the slots packed.
				for (int k = j + 1; k < 6; k++)
				{
					this.addId[k - 1] = this.addId[k];
				}
				this.addId[5] = -1L;
				break;
			}
			j++;
		}
		if (b)
		{
			// When all six slots are full a new pick is ignored; otherwise it goes to slot j, e.g.
			// 40 into [10,20,30,...] lands in slot 3.
			if (this.addId[5] > 0L)
			{
				return;
			}
			this.addId[j] = item.id;
		}
		// Rebuilds every cell so the check marks are redrawn from addId.
		popupScrollView.updateUI();
	}

	public void OnQuerenClicked()
	{
		this.updateAddWidget();
	}

	/// <summary>
	/// Removes the tapped slot and shifts the later ones left. For index 1 and [10,20,30,-1,-1,-1],
	/// slot 1 takes 30, slot 2 takes -1 and so on, giving [10,30,-1,-1,-1,-1].
	/// </summary>
	public void itemBoxCall(SanguoItem item, int index)
	{
		this.addId[index] = -1L;
		for (int i = index + 1; i < 6; i++)
		{
			this.addId[index] = this.addId[i];
			index = i;
		}
		this.addId[index] = -1L;
		this.updateAddWidget();
	}

	/// <summary>
	/// Returns to the home touch panel and resets the guide screen to 0.
	/// </summary>
	public void OnBackClicked()
	{
		FunctionHintComn.getInstance.initBagData();
		FunctionHintComn.getInstance.updateUI();
		SanguoHome.instance.touchPanel.onEnter(false, false);
		this.onExit(false);
		GuideManage.getInstance.setCurrentScreneID(0);
		GuideManage.getInstance.isGuide();
		SanguoHome.instance.isGotoTagScene();
		// Drops the FX hooks set in initWidget so the player object no longer calls into this
		// panel.
		SanguoPlayer.instance.sanguoHideUIFX = null;
		SanguoPlayer.instance.sanguoShowUIFX = null;
	}

	public void OnHeroClicked()
	{
		// Slots are cleared on a tab change because hero ids and equipment ids belong to different
		// collections.
		if (this.pageType != 0)
		{
			this.pageType = 0;
			for (int i = 0; i < this.addId.Length; i++)
			{
				this.addId[i] = -1L;
			}
			this.updateUI();
		}
	}

	public void OnEquipClicked()
	{
		if (this.pageType != 1)
		{
			this.pageType = 1;
			for (int i = 0; i < this.addId.Length; i++)
			{
				this.addId[i] = -1L;
			}
			this.updateUI();
		}
	}

	//点击合成页签按钮触发的事件
	public void OnHcClick()
	{
		// Unlike the other tabs, switching here leaves addId as it is.
		if (this.pageType != 2)
		{
			this.pageType = 2;
			this.updateUI();
		}
	}

	//初始化右边合成画板
	public void InitAndShowHcPanel()
	{
		// The recipe list is parsed only once and then cached. Template 3000's levelUpExps holds
		// ';'-separated entries of three comma-separated integers, read into Sid_cl, Sid_mb and
		// num.
		if (m_HeChengList.Count == 0)
		{
			PlayerTemplate playerTemp = PlayerTemplate.getTemplate(3000);
			if(!playerTemp.levelUpExps.Equals(string.Empty))
			{
				string[] hcArays = playerTemp.levelUpExps.Split(new char[]{';'});
				for(int i = 0; i < hcArays.Length; i++)
				{
					// Empty pieces such as a trailing ';' are skipped; entries without exactly
					// three fields are logged and dropped, while non-numeric fields make int.Parse
					// throw.
					if(!hcArays[i].Equals(string.Empty))
					{
						string[] temps = hcArays[i].Split(new char[]{','});
						if(temps.Length == 3)
						{
							HeChengInfo mInfo = new HeChengInfo();
							mInfo.Sid_cl = int.Parse(temps[0]);
							mInfo.Sid_mb = int.Parse(temps[1]);
							mInfo.num = int.Parse(temps[2]);
							m_HeChengList.Add(mInfo);
						}
						else
						{
							Debug.LogError("playerConfig__Sid(3000)配置出错");
						}
					}
				}
			}
		}
		
		for (int i = 0; i < this.m_HeChengList.Count; i++)
		{
			GameObject go = SanguoPlayer.getObjByName(objHeCheng, "HCScrollRoot");
			GameObject heItemObj = SanguoPlayer.getObjByName(objHeCheng, "HcItem");
			HeChengItemStatue[] heStatueArays = go.GetComponentsInChildren<HeChengItemStatue>();
			// Cells are instantiated only when the grid has none; later passes just refresh
			// existing cells with the entry at the same position.
			if(heStatueArays.Length == 0)
			{
				for(int m = 0; m < this.m_HeChengList.Count; m++)
				{
					GameObject item = UnityEngine.Object.Instantiate(heItemObj) as GameObject;
					item.transform.parent = go.transform;
					item.transform.localScale = Vector3.one;
					item.transform.localPosition = Vector3.zero;
					item.SetActive(true);
					HeChengItemStatue itemStatue = item.AddComponent<HeChengItemStatue>();
					itemStatue.m_info = m_HeChengList[m];
					itemStatue.RefreshItemInfo();
				}
			}
			else
			{
				for(int n = 0; n < heStatueArays.Length; n++)
				{
					if(n < m_HeChengList.Count)
					{
						heStatueArays[n].m_info = m_HeChengList[n];
						heStatueArays[n].RefreshItemInfo();
					}
				}
			}
			// Tells the grid to lay out its children again after cells were added or refreshed.
			go.GetComponent<UIGrid>().repositionNow = true;
		}
	}
	
	public void OnAutoaddClicked()
	{
		Debug.Log("自动添加");
		if (this.pageType == 0)
		{
			// Auto-add does nothing when the last slot is already filled.
			if (this.addId[5] <= 0L)
			{
				int i = 0;
				int j = 0;
				int k = 0;
				ArrayList arrayList = new ArrayList();
				foreach (KeyValuePair<long, SanguoHero> kv in SanguoPlayer.instance.heroList)
				{
					SanguoHero hero = kv.Value;
					HeroTemplate template = (HeroTemplate)HeroTemplate.manager[hero.sid];
					int l = 0;
					for (; l < this.noHeroList.Count; l++)
					{
						if ((long)this.noHeroList[l] == hero.id)
						{
							break;
						}
					}
					// Collects non-excluded candidates of quality 1, 2 and 3, grouped in that
					// order by inserting at offsets i, i+j and i+j+k; other qualities are skipped.
					// Example: q2 A, q1 B, q3 C, q1 D gives [B,D,A,C].
					if (l >= this.noHeroList.Count)
					{
						if (template.quality == 1)
						{
							arrayList.Insert(i, hero.id);
							i++;
						}
						if (template.quality == 2)
						{
							arrayList.Insert(i + j, hero.id);
							j++;
						}
						if (template.quality == 3)
						{
							arrayList.Insert(i + j + k, hero.id);
							k++;
						}
					}
				}
				// For each candidate, l stops at the first empty slot or at a slot already holding
				// that id, so existing picks are not duplicated; filling slot 5 ends the pass.
				for (i = 0; i < arrayList.Count; i++)
				{
					int l = 0;
					for (; l < 6; l++)
					{
						if (this.addId[l] <= 0L || (long)arrayList[i] == this.addId[l])
						{
							break;
						}
					}
					if (this.addId[l] <= 0L)
					{
						this.addId[l] = (long)arrayList[i];
						if (l == 5)
						{
							break;
						}
					}
				}
			}
			// If still nothing is selected, a message is queued in SanguoHome.xialaList.
			if (this.addId[0] <= 0L)
			{
				SanguoHome.xialaList.Add(LocalizationLoader.getNS(40133));
			}
		}
		if (this.pageType == 1)
		{
			if (this.addId[5] <= 0L)
			{
				int i = 0;
				int j = 0;
				int k = 0;
				ArrayList arrayList = new ArrayList();
				foreach (KeyValuePair<long, SanguoEquip> kv in SanguoPlayer.instance.equipList)
				{
					SanguoEquip equip = kv.Value;
					EquipTemplate template = (EquipTemplate)EquipTemplate.manager[equip.sid];
					int l = 0;
					for (; l < this.noEquipList.Count; l++)
					{
						if ((long)this.noEquipList[l] == equip.id)
						{
							break;
						}
					}
					if (l >= this.noEquipList.Count)
					{
						if (template.quality == 1)
						{
							arrayList.Insert(i, equip.id);
							i++;
						}
						if (template.quality == 2)
						{
							arrayList.Insert(i + j, equip.id);
							j++;
						}
						if (template.quality == 3)
						{
							arrayList.Insert(i + j + k, equip.id);
							k++;
						}
					}
				}
				for (i = 0; i < arrayList.Count; i++)
				{
					int l = 0;
					for (; l < 6; l++)
					{
						if (this.addId[l] <= 0L || (long)arrayList[i] == this.addId[l])
						{
							break;
						}
					}
					if (this.addId[l] <= 0L)
					{
						this.addId[l] = (long)arrayList[i];
						if (l == 5)
						{
							break;
						}
					}
				}
			}
			if (this.addId[0] <= 0L)
			{
				SanguoHome.xialaList.Add(LocalizationLoader.getNS(40134));
			}
		}
		this.updateAddWidget();
	}

	/// <summary>
	/// Checks the packed selection; if any item has quality 4 or higher, a confirmation popup is
	/// shown whose confirm runs sendFenjieClicked, otherwise the request is sent at once.
	/// </summary>
	public void OnFenjieClicked()
	{
		if (this.pageType == 0)
		{
			bool b = true;
			for (int i = 0; i < 6; i++)
			{
				if (this.addId[i] <= 0L)
				{
					break;
				}
				SanguoHero hero = SanguoPlayer.instance.getHero(this.addId[i]);
				HeroTemplate template = (HeroTemplate)HeroTemplate.manager[hero.sid];
				if (template.quality >= 4)
				{
					b = false;
					break;
				}
			}
			if (b)
			{
				this.sendFenjieClicked();
			}
			else
			{
				PopupLayer.instance.initWidget(LocalizationLoader.getNS(40135), new Callback(this.sendFenjieClicked), null);
			}
		}
		if (this.pageType == 1)
		{
			bool b = true;
			for (int i = 0; i < 6; i++)
			{
				if (this.addId[i] <= 0L)
				{
					break;
				}
				SanguoEquip equip = SanguoPlayer.instance.getEquip(this.addId[i]);
				EquipTemplate template = EquipTemplate.getTemplate(equip.sid);
				if (template.quality >= 4)
				{
					b = false;
					break;
				}
			}
			if (b)
			{
				this.sendFenjieClicked();
			}
			else
			{
				PopupLayer.instance.initWidget(LocalizationLoader.getNS(40136), new Callback(this.sendFenjieClicked), null);
			}
		}
	}

	public void sendFenjieClicked()
	{
		// ids are collected up to the first empty slot, and addSid records their sids in the same
		// order.
		this.addSid.Clear();
		if (this.pageType == 0)
		{
			ArrayList arrayList = new ArrayList();
			for (int i = 0; i < 6; i++)
			{
				if (this.addId[i] <= 0L)
				{
					break;
				}
				this.addSid.Add(SanguoPlayer.instance.getHero(this.addId[i]).sid);
				arrayList.Add(this.addId[i]);
			}
			SanguoNetGetHeroBag netGetHeroBag = new SanguoNetGetHeroBag();
			// Both pages use returnEquipFenjie to handle the reply.
			netGetHeroBag.setHeroFenjie(arrayList, new Callback<NetMessageModel>(this.returnEquipFenjie));
		}
		if (this.pageType == 1)
		{
			ArrayList arrayList = new ArrayList();
			for (int i = 0; i < 6; i++)
			{
				if (this.addId[i] <= 0L)
				{
					break;
				}
				this.addSid.Add(SanguoPlayer.instance.getEquip(this.addId[i]).sid);
				arrayList.Add(this.addId[i]);
			}
			SanguoNetQianghua netQiangHua = new SanguoNetQianghua();
			netQiangHua.getFenjie(arrayList, new Callback<NetMessageModel>(this.returnEquipFenjie));
		}
	}
    
	public void OnExplainClicked()
	{
		if (this.pageType == 0)
		{
			ExplainPopupPanel.instance.initWidget(ExplainPopupPanel.ExplainPopupType.EPT_FenjieYingxiong, new Callback(this.showUIFX));
		}
		if (this.pageType == 1)
		{
			ExplainPopupPanel.instance.initWidget(ExplainPopupPanel.ExplainPopupType.EPT_FenjieZhuangBei, new Callback(this.showUIFX));
		}
		// Slot effects are hidden while the explanation is open; showUIFX is passed as that
		// popup's callback to restore them.
		this.hideUIFX();
	}

	private void showUIFX()
	{
		this.updateFX(true);
	}

	private void hideUIFX()
	{
		for (int i = 0; i < this.addBoxFx.Length; i++)
		{
			this.addBoxFx[i].SetActive(false);
		}
	}

	public void returnEquipFenjie(NetMessageModel message)
	{
		// The reply's first byte is read before the reward so the reader is positioned at the
		// reward data.
		message.ReadByte();
		SanguoReward reward = message.ReadReward();
		ArrayList arrayList = new ArrayList();
		arrayList.Add(reward);
		// Every selected id is removed from the local collection for the current page, and all six
		// slots are cleared, whether filled or not.
		for (int i = 0; i < 6; i++)
		{
			if (this.addId[i] > 0L)
			{
				if (this.pageType == 0)
				{
					SanguoPlayer.instance.heroList.Remove(this.addId[i]);
				}
				else
				{
					SanguoPlayer.instance.equipList.Remove(this.addId[i]);
				}
			}
			this.addId[i] = -1L;
		}
		// Exclusions are rebuilt before redrawing, since the removed items may have been in them.
		this.initData();
		this.updateAddWidget();
		FunctionHintComn.getInstance.setIsUpdateData();
		AwardPopupPanel.instance.initWidget(arrayList, null, AwardPopupPanel.AwakePopupType.APT_Node);
	}
	
	private void callAward()
	{
		GuideManage.getInstance.isGuide();
	}

	/// <summary>
	/// Copies heroList in enumeration order. During a guide, the first hero whose template sid
	/// equals the guide's target, and which is neither in a formation nor excluded, is swapped to
	/// the front so it becomes the first popup cell.
	/// </summary>
	private void sortHero()
	{
		this.m_listHero.Clear();
		List<KeyValuePair<long, SanguoHero>> list = new List<KeyValuePair<long, SanguoHero>>(SanguoPlayer.instance.heroList);
		if (GuideManage.getInstance.hasGuide())
		{
			if(bsid == -1)
			{
				bsid = GuideManage.getInstance.getGuideOperObjSid();
			}
			if(bsid > 0)
			{
				for (int i = 0; i < list.Count; i++)
				{
					HeroTemplate template = HeroTemplate.getTemplate(list[i].Value.sid);
					bool isOnFormatio = SanguoPlayer.instance.getHeroOnFormatio(list[i].Key);
					if (template.sid == bsid && !isOnFormatio)
					{
						int j;
						for (j = 0; j < this.noHeroList.Count; j++)
						{
							if ((long)this.noHeroList[j] == list[i].Key)
							{
								break;
							}
						}
						if (j >= this.noHeroList.Count)
						{
							KeyValuePair<long, SanguoHero> keyValuePair = list[i];
							list[i] = list[0];
							list[0] = keyValuePair;
							break;
						}
					}
				}
			}
		}
		this.m_listHero = list;
	}
}
