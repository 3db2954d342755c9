/*
 * Shows the player's heroes, equipment and items as a grid of pooled item boxes across seven tabs,
 * and runs the sell, use, combine, equip and formation actions for the selected box. initWidget
 * stores the open mode, tag and close callback, lays out the tab buttons, lets initData pick the
 * starting tab, then calls updateUI. updateUI clears the sort flags, rebuilds the grid from a
 * sorted copy of SanguoPlayer's collections and reselects a cell. A click stores the item in
 * m_pitchOnItem and fills RENRELIOBagDetailsPanel according to mode and tab. Action replies read
 * m_pitchOnItem again, update local data and hints, and call updateUI.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
/// <summary>
/// Derives from SanguoPanel, overriding its onEnter and writing its inherited m_enterCall field.
/// </summary>
public class RENRELIOBagPanel : SanguoPanel
{
    /// <summary>
    /// Sorted per-tab snapshots, one list per tab. Each sort method builds a new List from
    /// SanguoPlayer's collection, filters and sorts it, then replaces this field, so removals while
    /// filtering never touch the player's own collections; the hero and equipment objects inside
    /// are shared, not copied. scrollViewUI reads only the list of the current tab, and
    /// setBagLeftHero, setBagRightHero and setFunctionLRsprite walk m_listHero in its sorted order.
    /// </summary>
    List<KeyValuePair<long, SanguoHero>> m_listHero = new List<KeyValuePair<long, SanguoHero>>();
    List<KeyValuePair<long, SanguoEquip>> m_listEquip = new List<KeyValuePair<long, SanguoEquip>>();
    /// <summary>
    /// Holds the equipment whose EquipTemplate position is 4; in the main mode sortEquip removes
    /// exactly those from m_listEquip, so the two tabs split equipList between them there.
    /// </summary>
    List<KeyValuePair<long, SanguoEquip>> m_listCap = new List<KeyValuePair<long, SanguoEquip>>();
    /// <summary>
    /// m_listTool, m_listHeroF, m_listEquipF and m_listGem all come from itemList: HeroF keeps item
    /// type 5, EquipF type 6, Gem type 2, and Tool keeps every other type.
    /// </summary>
    List<KeyValuePair<long, SanguoItem>> m_listTool = new List<KeyValuePair<long, SanguoItem>>();
    List<KeyValuePair<long, SanguoItem>> m_listHeroF = new List<KeyValuePair<long, SanguoItem>>();
    List<KeyValuePair<long, SanguoItem>> m_listEquipF = new List<KeyValuePair<long, SanguoItem>>();
    List<KeyValuePair<long, SanguoItem>> m_listGem = new List<KeyValuePair<long, SanguoItem>>();
    /// <summary>
    /// One flag per RENRELIOBagPagType value, in enum order. It must keep the same length as the
    /// enum, because sortAll indexes it by tab.
    /// </summary>
    bool[] isSortList = { false, false, false, false, false, false, false };

    /// <summary>
    /// Mode the panel is opened in. It decides the visible tabs and background offset in
    /// initWidget, the starting tab in initData, the filters and pinned item in sortEquip and
    /// sortCap, and what OnItemBoxClicked does with a click.
    /// </summary>
    public enum RENRELIOBagOpenType
    {
        WQPBOT_Main,
        WQPBOT_Formation,
        WQPBOT_EquipDress,
    };
    /// <summary>
    /// Tab identifiers. Their integer values index pagGameObject, pagHiSprite, the label arrays,
    /// streamCount and isSortList, so the enum order must match the order of the serialized tab
    /// objects.
    /// </summary>
    public enum RENRELIOBagPagType
    {
        WQPBPT_Hero,
        WQPBPT_Equip,
        WQPBPT_Cap,
        WQPBPT_Tool,
        WQPBPT_HeroF,
        WQPBPT_EquipF,
        WQPBPT_Gem,
    };

    /// <summary>
    /// In the EquipDress mode this is the equipment slot being dressed: sortEquip keeps items whose
    /// template position equals it, OnItemBoxClicked and the sorts read hero.equipList at this
    /// index, and the value 4 switches the starting tab to Cap. initWidget defaults it to -1.
    /// </summary>
    int m_renrelioBagTag;
    public GameObject showUIBg;
    RENRELIOBagOpenType m_renrelioBagType;
    RENRELIOBagPagType m_renrelioPagType;
    /// <summary>
    /// Invoked by OnBackClicked; initUI also checks it, since the back handler is wired only when
    /// it is non-null.
    /// </summary>
    Callback m_bagBackCall;
    /// <summary>
    /// The selected item. Every detail-panel action and network reply reads it instead of carrying
    /// the item along, so it must still point at the acted-on item when the reply arrives.
    /// updatePagUI reselects by id after each rebuild, and tab switches clear it.
    /// </summary>
    SanguoItem m_pitchOnItem;
    public GameObject pagRootNode;
    /// <summary>
    /// Tab buttons indexed by RENRELIOBagPagType; pagHiSprite holds the highlight shown for the
    /// current tab, and pagHiLabel and pagNameLabel hold its two text labels.
    /// </summary>
    public GameObject[] pagGameObject;
    public GameObject[] pagHiSprite;
    public UILabel[] pagHiLabel;
    public UILabel[] pagNameLabel;
    int pagSizeH = 75;

    public HomeCharacter homeCharacter;

    public GameObject BatchSellButton;
    public UILabel BatchSellLabel;
    public UIScrollView m_scrollView;
    public GameObject cellObject;
    public GameObject rootNode;
    /// <summary>
    /// CommonCacheData&lt;ItemBox&gt; entries borrowed from CacheManage for the current grid.
    /// scrollViewUI and OnBackClicked hand each one back with cacheRecycleItembox before clearing
    /// the list.
    /// </summary>
    ArrayList cellArray = new ArrayList();
    /// <summary>
    /// Number of cells built by the last scrollViewUI; the selection loops in updatePagUI and
    /// setSelectSprite use it as the bound for cellArray.
    /// </summary>
    int cellBagCount;
    /// <summary>
    /// Grid spacing in local units, paired with the column count below; scrollViewUI places cell i
    /// at column i % 5 and row i / 5.
    /// </summary>
    Vector2 cellSize = new Vector2(98, 98);
    int cellListNumber = 5;
    int maxCellBagCount;

    /// <summary>
    /// Set by initData only in the Formation mode. setItemBox reads teamFormation when building the
    /// Hero tab, and setFormation edits a copy of it; the Hero tab is the starting tab of that mode
    /// and is hidden in the main mode.
    /// </summary>
    int teamIndex;
    SanguoFormation teamFormation;

    #region 顶部公用UI

    /// <summary>
    /// The shared top bar, found by name under this panel; initUI looks it up again on every
    /// initWidget.
    /// </summary>
    GameObject TopComObj;
    TopComPrefab topComPrefab;

    #endregion

    /// <summary>
    /// Static access point, set in Awake; a later instance's Awake replaces it.
    /// </summary>
    public static RENRELIOBagPanel instance = null;

    /// <summary>
    /// Gives each tab's highlighted and normal labels the same localized string, in
    /// RENRELIOBagPagType order, plus the batch-sell button text.
    /// </summary>
    void initLabel()
    {
        pagHiLabel[0].text = LocalizationLoader.getNS(40037);
        pagHiLabel[1].text = LocalizationLoader.getNS(40207);
        pagHiLabel[2].text = LocalizationLoader.getNS(40206);
        pagHiLabel[3].text = LocalizationLoader.getNS(40124);
        pagHiLabel[4].text = LocalizationLoader.getNS(30034);
        pagHiLabel[5].text = LocalizationLoader.getNS(40250);
        pagHiLabel[6].text = LocalizationLoader.getNS(40123);

        pagNameLabel[0].text = LocalizationLoader.getNS(40037);
        pagNameLabel[1].text = LocalizationLoader.getNS(40207);
        pagNameLabel[2].text = LocalizationLoader.getNS(40206);
        pagNameLabel[3].text = LocalizationLoader.getNS(40124);
        pagNameLabel[4].text = LocalizationLoader.getNS(30034);
        pagNameLabel[5].text = LocalizationLoader.getNS(40250);
        pagNameLabel[6].text = LocalizationLoader.getNS(40123);

        BatchSellLabel.text = LocalizationLoader.getNS(40761);
    }

	/// <summary>
	/// Runs once through Unity's Start, so the labels are set before the first frame and are not
	/// set again by the active toggle in allUpdate.
	/// </summary>
	void Start () 
    {
        initLabel();
	}

    /// <summary>
    /// Calls the base first, then stores updateEnterCall in the inherited m_enterCall field, so
    /// whoever invokes that field resets the scroll view to its start.
    /// </summary>
    public override void onEnter(bool thisTimeAnimating, bool manuellyFinish = false)
    {
        base.onEnter(thisTimeAnimating, manuellyFinish);
        m_enterCall = updateEnterCall;
    }

    void updateEnterCall()
    {
        m_scrollView.ResetPosition();
    }

    void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// Captures mode, tab, tag, selected id and close callback so the caller can later hand them to
    /// setCurrentState; pitchOnID stays -1 when nothing is selected.
    /// </summary>
    public RENRELIOBagPanelState cloneCurrentState()
    {
        RENRELIOBagPanelState state = new RENRELIOBagPanelState();
        state.bagType = m_renrelioBagType;
        state.pagType = m_renrelioPagType;
        state.tag = m_renrelioBagTag;
        state.pitchOnID = -1;
        if (m_pitchOnItem != null)
        {
            state.pitchOnID = m_pitchOnItem.id;
        }
        state.closeCallback = m_bagBackCall;
        return state;
    }

    /// <summary>
    /// The tab is applied first, but initWidget then calls initData, and initData overwrites
    /// m_renrelioPagType in every known open mode. The saved tab therefore survives only if the bag
    /// type is outside those three modes.
    /// </summary>
    public void setCurrentState(RENRELIOBagPanelState s)
    {
        m_renrelioPagType = s.pagType;
        m_pitchOnItem = null;
        initWidget(s.bagType, s.tag, s.closeCallback);
    }

    /// <summary>
    /// Plain holder for the values cloneCurrentState copies out.
    /// </summary>
    public class RENRELIOBagPanelState
    {
        public RENRELIOBagOpenType bagType;
        public RENRELIOBagPagType pagType;
        public int tag;
        public long pitchOnID;
        public Callback closeCallback;
    }

    /// <summary>
    /// The bag-style bar with OnBackClicked as its back handler is used only when a close callback
    /// exists and the mode is not Formation; every other case gets the formation-style bar with no
    /// handler or title. It reads m_bagBackCall and m_renrelioBagType, so initWidget must set them
    /// first.
    /// </summary>
    void initUI()
    {
        TopComObj = SanguoPlayer.getObjByName(gameObject, "TopComPrefab");
        topComPrefab = TopComObj.GetComponent<TopComPrefab>();

        if (m_bagBackCall != null && m_renrelioBagType != RENRELIOBagOpenType.WQPBOT_Formation)
        {
            topComPrefab.initWidget(TopComType.TCT_Bag, OnBackClicked, LocalizationLoader.getNS(40249));
        }
        else
        {
            topComPrefab.initWidget(TopComType.TCT_FormationBag, null, null);
        }
        
    }

	/// <summary>
	/// Entry point for opening the panel. The fields are set and the selection cleared before
	/// initUI because initUI reads them; initData must run before updateUI because it picks the tab
	/// and, in the Formation mode, the team data that the Hero grid needs.
	/// </summary>
	public void initWidget(RENRELIOBagOpenType type,int tag = -1,Callback call = null)
    {
        m_renrelioBagTag = tag;
        m_renrelioBagType = type;
        m_bagBackCall = call;
        m_pitchOnItem = null;
        initUI();

        // Vertical step between visible tab buttons: the k-th visible one sits at y = -78 * k. In
        // the main mode the Hero tab is hidden, so Equip lands at 0, Cap at -78 and Gem, the sixth
        // visible tab, at -390.
        float height = -78;

        // One entry per tab: 1 shows the button, 0 hides it. A mode that matches none of the
        // branches below keeps every tab visible.
        int[] streamCount = { 1, 1, 1, 1, 1, 1, 1 };
        if (m_renrelioBagType == RENRELIOBagOpenType.WQPBOT_Main)
        {
            // The UI id is pushed only in the main mode, matching the pop in OnBackClicked, which
            // also happens only in that mode.
            WQPUIManage.Instance.PushUIID(WQPUIID.UIIDPutongBeibao);
            showUIBg.transform.localPosition = new Vector3(233, -40, 0);
            streamCount = new int[] { 0, 1, 1, 1, 1, 1, 1 };

            SanguoPlayer.getObjByName(gameObject, "beijing1").SetActive(true);
        }
        else if (m_renrelioBagType == RENRELIOBagOpenType.WQPBOT_Formation)
        {
            showUIBg.transform.localPosition = new Vector3(276, -40, 0);
            // Formation and EquipDress hide every tab button, so the user stays on the tab
            // initData chooses.
            streamCount = new int[] { 0, 0, 0, 0, 0, 0, 0 };

            SanguoPlayer.getObjByName(gameObject, "beijing1").SetActive(false);
        }
        else if (m_renrelioBagType == RENRELIOBagOpenType.WQPBOT_EquipDress)
        {
            showUIBg.transform.localPosition = new Vector3(295, -40, 0);
            streamCount = new int[] { 0, 0, 0, 0, 0, 0, 0 };

            SanguoPlayer.getObjByName(gameObject, "beijing1").SetActive(false);
        }

        // Counts only visible tabs, so hidden ones leave no gap in the column.
        int bufferCount = 0;
        // Loops over pagGameObject.Length but indexes streamCount, which has seven entries; more
        // than seven tab objects would throw IndexOutOfRangeException.
        for (int i = 0; i < pagGameObject.Length; i++)
        {
            if (streamCount[i] == 1)
            {
                pagGameObject[i].SetActive(true);
                pagGameObject[i].transform.localPosition = new Vector3(0, height * bufferCount, 0);
                bufferCount++;
            }
            else
            {
                pagGameObject[i].SetActive(false);
            }
        }
        initData();
        updateUI();
    }

    void RENRELIOEquipItem()
    {
        foreach(KeyValuePair<long,SanguoItem> item in SanguoPlayer.instance.itemList)
        {
            foreach(KeyValuePair<long,SanguoEquip> equip in SanguoPlayer.instance.equipList)
            {
                if(item.Value.id == equip.Value.id)
                {
                    SanguoPlayer.RENRELIODebug("id = " + item.Value.id + "  item sid = " + item.Value.sid + "  equip sid = " + equip.Value.sid);
                }
            }
        }
        
    }

    /// <summary>
    /// Overwrites the current tab for each of the three modes: Main starts on Equip, Formation on
    /// Hero, and EquipDress on Equip, or on Cap when the tag is 4.
    /// </summary>
    void initData()
    {
        if (m_renrelioBagType == RENRELIOBagOpenType.WQPBOT_Main)
        {
            m_renrelioPagType = RENRELIOBagPagType.WQPBPT_Equip;
        }
        else if (m_renrelioBagType == RENRELIOBagOpenType.WQPBOT_Formation)
        {
            m_renrelioPagType = RENRELIOBagPagType.WQPBPT_Hero;

            // The team index comes from TeamTagWidget; its formation is cast out of formatioList
            // and kept for setItemBox and setFormation.
            teamIndex = TeamTagWidget.instance.getTramIndex();
            teamFormation = (SanguoFormation)(SanguoPlayer.instance.formatioList[teamIndex]);
        }
        else if (m_renrelioBagType == RENRELIOBagOpenType.WQPBOT_EquipDress)
        {
            // Tag 4 is the slot whose items live on the Cap tab, since sortCap keeps only position
            // 4 equipment.
            if (m_renrelioBagTag != 4)
            {
                m_renrelioPagType = RENRELIOBagPagType.WQPBPT_Equip;
            }
            else
            {
                m_renrelioPagType = RENRELIOBagPagType.WQPBPT_Cap;
            }
        }
    }

    /// <summary>
    /// Public refresh, called by each reply handler below. Clearing all flags makes sortAll rebuild
    /// the current tab from live player data; other tabs are rebuilt when next shown. Tab clicks
    /// skip this and call scrollViewUI directly, so a tab sorted since the last updateUI keeps its
    /// earlier order.
    /// </summary>
    public void updateUI()
    {
        for (int i = 0; i < isSortList.Length; i++)
        {
            isSortList[i] = false;
        }

        scrollViewUI();
        updatePagUI();
    }

    /// <summary>
    /// Rebuilds the grid for the current tab: returns the old boxes to the pool, sorts the tab's
    /// list if its flag is clear, then takes one pooled box per entry, lays it out and adds it to
    /// cellArray.
    /// </summary>
    void scrollViewUI()
    {
        for (int i = 0; i < cellArray.Count; i++)
        {
            CommonCacheData<ItemBox> cacheData = (CommonCacheData<ItemBox>)cellArray[i];
            CacheManage.getInstance.cacheRecycleItembox(cacheData);
        }
        cellArray.Clear();
        // Sorting runs after the old cells are released and before the list is read.
        sortAll();
        
        if (m_renrelioPagType == RENRELIOBagPagType.WQPBPT_Hero)
        {
            maxCellBagCount = SanguoPlayer.instance.bagCount;

            for (int i = 0; i < m_listHero.Count; i++)
            {
                SanguoItem bufferItem = m_listHero[i].Value;
                ItemBox bufferBox = null;
                CommonCacheData<ItemBox> cacheData = setItemBox(bufferItem, ref bufferBox);
                // Row-major layout with five columns: for i = 7 the cell goes to column 2, row 1,
                // that is (196, -98); y is negated so rows run downward.
                cacheData.gameObj.transform.localPosition = new Vector3((i % cellListNumber) * cellSize.x, -(i / cellListNumber) * cellSize.y, 0);
                cellArray.Add(cacheData);
                
                // Passes the open mode and the tab's hint type to the box. The HeroF and Gem
                // branches set no hint.
                bufferBox.setFunctionHint(m_renrelioBagType, FunctionHintComn.FunctionHintType.FHT_Bag_Hero);
            }
        }
        else if (m_renrelioPagType == RENRELIOBagPagType.WQPBPT_Equip)
        {
            maxCellBagCount = SanguoPlayer.instance.equipCount;

            for (int i = 0; i < m_listEquip.Count; i++)
            {
                SanguoItem bufferItem = m_listEquip[i].Value;
                ItemBox bufferBox = null;
                CommonCacheData<ItemBox> cacheData = setItemBox(bufferItem, ref bufferBox);
                cacheData.gameObj.transform.localPosition = new Vector3((i % cellListNumber) * cellSize.x, -(i / cellListNumber) * cellSize.y, 0);
                cellArray.Add(cacheData);
                
                bufferBox.setFunctionHint(m_renrelioBagType, FunctionHintComn.FunctionHintType.FHT_Bag_Equip);
            }
        }
        else if (m_renrelioPagType == RENRELIOBagPagType.WQPBPT_Cap)
        {
            maxCellBagCount = SanguoPlayer.instance.equipCount;

            for (int i = 0; i < m_listCap.Count; i++)
            {
                SanguoItem bufferItem = m_listCap[i].Value;
                ItemBox bufferBox = null;
                CommonCacheData<ItemBox> cacheData = setItemBox(bufferItem, ref bufferBox);
                cacheData.gameObj.transform.localPosition = new Vector3((i % cellListNumber) * cellSize.x, -(i / cellListNumber) * cellSize.y, 0);
                cellArray.Add(cacheData);
                
                bufferBox.setFunctionHint(m_renrelioBagType, FunctionHintComn.FunctionHintType.FHT_Bag_Cap);
            }
        }
        else if (m_renrelioPagType == RENRELIOBagPagType.WQPBPT_Tool)
        {
            maxCellBagCount = SanguoPlayer.instance.equipCount;

            for (int i = 0; i < m_listTool.Count; i++)
            {
                SanguoItem bufferItem = m_listTool[i].Value;
                ItemBox bufferBox = null;
                CommonCacheData<ItemBox> cacheData = setItemBox(bufferItem, ref bufferBox);
                cacheData.gameObj.transform.localPosition = new Vector3((i % cellListNumber) * cellSize.x, -(i / cellListNumber) * cellSize.y, 0);
                cellArray.Add(cacheData);
                
                bufferBox.setFunctionHint(m_renrelioBagType, FunctionHintComn.FunctionHintType.FHT_Bag_Tool);
            }
        }
        else if (m_renrelioPagType == RENRELIOBagPagType.WQPBPT_HeroF)
        {
            maxCellBagCount = SanguoPlayer.instance.equipCount;

            for (int i = 0; i < m_listHeroF.Count; i++)
            {
                SanguoItem bufferItem = m_listHeroF[i].Value;
                ItemBox bufferBox = null;
                CommonCacheData<ItemBox> cacheData = setItemBox(bufferItem, ref bufferBox);
                cacheData.gameObj.transform.localPosition = new Vector3((i % cellListNumber) * cellSize.x, -(i / cellListNumber) * cellSize.y, 0);
                cellArray.Add(cacheData);
            }
        }
        else if (m_renrelioPagType == RENRELIOBagPagType.WQPBPT_EquipF)
        {
            maxCellBagCount = SanguoPlayer.instance.equipCount;

            for (int i = 0; i < m_listEquipF.Count; i++)
            {
                SanguoItem bufferItem = m_listEquipF[i].Value;
                ItemBox bufferBox = null;
                CommonCacheData<ItemBox> cacheData = setItemBox(bufferItem, ref bufferBox);
                cacheData.gameObj.transform.localPosition = new Vector3((i % cellListNumber) * cellSize.x, -(i / cellListNumber) * cellSize.y, 0);
                cellArray.Add(cacheData);
                
                bufferBox.setFunctionHint(m_renrelioBagType, FunctionHintComn.FunctionHintType.FHT_Bag_EquipF);
            }
        }
        else if (m_renrelioPagType == RENRELIOBagPagType.WQPBPT_Gem)
        {
            maxCellBagCount = SanguoPlayer.instance.equipCount;

            for (int i = 0; i < m_listGem.Count; i++)
            {
                SanguoItem bufferItem = m_listGem[i].Value;
                ItemBox bufferBox = null;
                CommonCacheData<ItemBox> cacheData = setItemBox(bufferItem, ref bufferBox);
                cacheData.gameObj.transform.localPosition = new Vector3((i % cellListNumber) * cellSize.x, -(i / cellListNumber) * cellSize.y, 0);
                cellArray.Add(cacheData);
            }
        }
        else
        {
            // An unrecognized tab only logs and leaves the grid empty, so updatePagUI finds
            // cellBagCount at 0.
            maxCellBagCount = 0;
            SanguoPlayer.RENRELIODebug("未知背包类型 " + m_renrelioPagType);
        }

        cellBagCount = cellArray.Count;
        // ResetPosition scrolls back to the start now that the content has changed. The LeanTween
        // delayed call runs allUpdate 0.01 seconds later, once the new cells are in place.
        m_scrollView.ResetPosition();
        LeanTween.delayedCall(gameObject, 0.01f, allUpdate);
    }

    /// <summary>
    /// Deactivating and reactivating the panel runs OnDisable and OnEnable on its active components
    /// without recreating them.
    /// </summary>
    void allUpdate()
    {
        gameObject.SetActive(false);
        gameObject.SetActive(true);
    }

    /// <summary>
    /// Borrows a box from CacheManage, parents it under rootNode at 0.75 scale and fills it with
    /// the item. The box comes back through the ref parameter and the cache entry as the result, so
    /// callers can position the entry and still configure the box.
    /// </summary>
    CommonCacheData<ItemBox> setItemBox(SanguoItem item, ref ItemBox box)
    {
        CommonCacheData<ItemBox> cacheData = CacheManage.getInstance.getItembox();
        GameObject obj = cacheData.gameObj;
        obj.transform.parent = rootNode.transform;
        obj.transform.localScale = new Vector3(0.75f, 0.75f, 1);
        ItemBox itembox = cacheData.component;
        itembox.setItem(item,-1);
        itembox.setBagStage();
        itembox.showSelect(false);
        // Only the Hero tab shows stars and marks heroes listed in the team's helper list hbList;
        // this needs teamFormation from the Formation mode.
        if (m_renrelioPagType == RENRELIOBagPagType.WQPBPT_Hero)
        {
            itembox.setStars();
            
            for (int i = 0; i < teamFormation.hbList.Count; i++)
            {
                if (item.id == teamFormation.hbList[i])
                {
                    itembox.HelperTagSprite.SetActive(true);
                }
            }
        }

        box = itembox;

        // A null item leaves callback1 unset, so clicking that box does not reach
        // OnItemBoxClicked.
        if (item != null)
        {
            itembox.callback1 = OnItemBoxClicked;
        }
        else
        {
            itembox.callback1 = null;
        }
        return cacheData;
    }

    /// <summary>
    /// Highlights the current tab, shows or hides the batch-sell button, then picks which cell to
    /// select after a rebuild.
    /// </summary>
    void updatePagUI()
    {
        for (int i = 0; i < pagGameObject.Length; i++)
        {
            if (i == (int)m_renrelioPagType)
            {
                pagHiSprite[i].SetActive(true);
            }
            else
            {
                pagHiSprite[i].SetActive(false);
            }
        }

        // Batch selling is offered only on the Equip tab of the main mode.
        if (m_renrelioBagType == RENRELIOBagOpenType.WQPBOT_Main && m_renrelioPagType == RENRELIOBagPagType.WQPBPT_Equip)
        {
            BatchSellButton.SetActive(true);
        }
        else
        {
            BatchSellButton.SetActive(false);
        }

        // The Hero tab selects nothing here and closes the details panel instead.
        if (m_renrelioPagType == RENRELIOBagPagType.WQPBPT_Hero)
        {
            RENRELIOBagDetailsPanel.instance.OnBackClicked();
        }
        else if (m_renrelioBagType == RENRELIOBagOpenType.WQPBOT_EquipDress)
        {
            // Selection rule after a rebuild, the same in this branch and the next: with no
            // previous selection the first cell is clicked; otherwise the cell with the same id is
            // clicked, falling back to the first cell when none matches. An empty grid closes the
            // details panel.
            if (cellBagCount > 0)
            {
                if (m_pitchOnItem == null)
                {
                    CommonCacheData<ItemBox> bufferCache = (CommonCacheData<ItemBox>)(cellArray[0]);
                    ItemBox bufferItemBox = bufferCache.gameObj.GetComponent<ItemBox>();
                    OnItemBoxClicked(bufferItemBox);
                }
                else
                {
                    // m_pitchOnItem is nulled before the click so setSelectSprite takes its
                    // no-selection path and highlights the box, which fits because every rebuilt
                    // box starts unselected. For example, if the item with id 42 now sits in cell
                    // 3, the loop stops at m = 3 and the selection is restored on the new object.
                    int m;
                    for (m = 0; m < cellBagCount; m++)
                    {
                        CommonCacheData<ItemBox> bufferCache = (CommonCacheData<ItemBox>)(cellArray[m]);
                        ItemBox bufferItemBox = bufferCache.gameObj.GetComponent<ItemBox>();
                        if (bufferItemBox.item.id == m_pitchOnItem.id)
                        {
                            m_pitchOnItem = null;
                            OnItemBoxClicked(bufferItemBox);
                            break;
                        }
                    }
                    // m reaches cellBagCount only when the loop ran out without a break, meaning
                    // no cell carries the old id.
                    if (m >= cellBagCount)
                    {
                        m_pitchOnItem = null;
                        CommonCacheData<ItemBox> bufferCache = (CommonCacheData<ItemBox>)(cellArray[0]);
                        ItemBox bufferItemBox = bufferCache.gameObj.GetComponent<ItemBox>();
                        OnItemBoxClicked(bufferItemBox);
                    }

                }
            }
            else
            {
                RENRELIOBagDetailsPanel.instance.OnBackClicked();
            }
        }
        else
        {
            if (cellBagCount > 0)
            {
                if (m_pitchOnItem == null)
                {
                    CommonCacheData<ItemBox> bufferCache = (CommonCacheData<ItemBox>)(cellArray[0]);
                    ItemBox bufferItemBox = bufferCache.gameObj.GetComponent<ItemBox>();
                    OnItemBoxClicked(bufferItemBox);
                }
                else
                {
                    int m;
                    for (m = 0; m < cellBagCount; m++)
                    {
                        CommonCacheData<ItemBox> bufferCache = (CommonCacheData<ItemBox>)(cellArray[m]);
                        ItemBox bufferItemBox = bufferCache.gameObj.GetComponent<ItemBox>();
                        if (bufferItemBox.item.id == m_pitchOnItem.id)
                        {
                            m_pitchOnItem = null;
                            OnItemBoxClicked(bufferItemBox);
                            break;
                        }
                    }
                    if (m >= cellBagCount)
                    {
                        m_pitchOnItem = null;
                        CommonCacheData<ItemBox> bufferCache = (CommonCacheData<ItemBox>)(cellArray[0]);
                        ItemBox bufferItemBox = bufferCache.gameObj.GetComponent<ItemBox>();
                        OnItemBoxClicked(bufferItemBox);
                    }
                }
            }
            else
            {
                RENRELIOBagDetailsPanel.instance.OnBackClicked();
            }
        }
    }

    /// <summary>
    /// Closes the bag: pops the UI id pushed in the main mode, runs the close callback, then
    /// returns every cell to the pool. It leaves m_pitchOnItem set. GotoIntensify, equipItReturn
    /// and unequipItReturn also call it to finish their flows.
    /// </summary>
    public void OnBackClicked()
    {
        if (m_renrelioBagType == RENRELIOBagOpenType.WQPBOT_Main)
        {
            WQPUIManage.Instance.PopUIID();
        }

        if (m_bagBackCall != null)
        {
            m_bagBackCall();
        }
        for (int i = 0; i < cellArray.Count; i++)
        {
            CommonCacheData<ItemBox> cacheData = (CommonCacheData<ItemBox>)cellArray[i];
            CacheManage.getInstance.cacheRecycleItembox(cacheData);
        }
        cellArray.Clear();
    }

    /// <summary>
    /// Does nothing when the tab is already shown. Otherwise it rebuilds the grid, clears the
    /// selection and calls updatePagUI, which then selects the first cell. The other six tab
    /// handlers below follow the same pattern. Sort flags are not reset, so a tab sorted since the
    /// last updateUI is shown in that order.
    /// </summary>
    public void OnHeroClicked()
    {
        if (m_renrelioPagType != RENRELIOBagPagType.WQPBPT_Hero)
        {
            m_renrelioPagType = RENRELIOBagPagType.WQPBPT_Hero;
            scrollViewUI();
            m_pitchOnItem = null;
            updatePagUI();
        }
    }

    public void OnEquipClicked()
    {
        if (m_renrelioPagType != RENRELIOBagPagType.WQPBPT_Equip)
        {
            m_renrelioPagType = RENRELIOBagPagType.WQPBPT_Equip;
            scrollViewUI();
            m_pitchOnItem = null;
            updatePagUI();
        }
    }

    public void OnCapClicked()
    {
        if (m_renrelioPagType != RENRELIOBagPagType.WQPBPT_Cap)
        {
            m_renrelioPagType = RENRELIOBagPagType.WQPBPT_Cap;
            scrollViewUI();
            m_pitchOnItem = null;
            updatePagUI();
        }
    }

    public void OnToolClicked()
    {
        if (m_renrelioPagType != RENRELIOBagPagType.WQPBPT_Tool)
        {
            m_renrelioPagType = RENRELIOBagPagType.WQPBPT_Tool;
            scrollViewUI();
            m_pitchOnItem = null;
            updatePagUI();
        }
    }

    public void OnHeroFClicked()
    {
        if (m_renrelioPagType != RENRELIOBagPagType.WQPBPT_HeroF)
        {
            m_renrelioPagType = RENRELIOBagPagType.WQPBPT_HeroF;
            scrollViewUI();
            m_pitchOnItem = null;
            updatePagUI();
        }
    }

    public void OnEquipFClicked()
    {
        if (m_renrelioPagType != RENRELIOBagPagType.WQPBPT_EquipF)
        {
            m_renrelioPagType = RENRELIOBagPagType.WQPBPT_EquipF;
            scrollViewUI();
            m_pitchOnItem = null;
            updatePagUI();
        }
    }

    public void OnGemClicked()
    {
        if (m_renrelioPagType != RENRELIOBagPagType.WQPBPT_Gem)
        {
            m_renrelioPagType = RENRELIOBagPagType.WQPBPT_Gem;
            scrollViewUI();
            m_pitchOnItem = null;
            updatePagUI();
        }
    }

    /// <summary>
    /// Keeps the highlight in step with m_pitchOnItem. With nothing selected it stores the item and
    /// highlights the first box with its id. When a different object is passed, it turns off the
    /// old highlight and turns on the new one, stopping after both are found. Passing the object
    /// already selected changes nothing. After any of these paths m_pitchOnItem refers to the
    /// passed item.
    /// </summary>
    void setSelectSprite(SanguoItem item)
    {
        if (m_pitchOnItem == null)
        {
            m_pitchOnItem = item;
            for (int i = 0; i < cellBagCount; i++)
            {
                CommonCacheData<ItemBox> bufferCache = (CommonCacheData<ItemBox>)(cellArray[i]);
                ItemBox bufferItemBox = bufferCache.gameObj.GetComponent<ItemBox>();
                if (m_pitchOnItem.id == bufferItemBox.item.id)
                {
                    bufferItemBox.showSelect(true);
                    return;
                }
            }
        }
        else if (m_pitchOnItem != item)
        {
            // Counts the two boxes still to update. For example, with the old item in cell 5 and
            // the new one in cell 2, cell 2 brings the count to 1 and cell 5 brings it to 0,
            // ending the loop.
            int bufferCont = 2;
            for (int i = 0; i < cellBagCount; i++)
            {
                CommonCacheData<ItemBox> bufferCache = (CommonCacheData<ItemBox>)(cellArray[i]);
                ItemBox bufferItemBox = bufferCache.gameObj.GetComponent<ItemBox>();
                // The comparison here is by id while the branch test above compares references, so
                // a different object with the same id turns that box off and then on again,
                // leaving it highlighted.
                if (m_pitchOnItem.id == bufferItemBox.item.id)
                {
                    bufferItemBox.showSelect(false);
                    bufferCont--;
                    if (bufferCont <= 0)
                    {
                        break;
                    }
                }
                if (item.id == bufferItemBox.item.id)
                {
                    bufferItemBox.showSelect(true);
                    bufferCont--;
                    if (bufferCont <= 0)
                    {
                        break;
                    }
                }
            }
            m_pitchOnItem = item;
        }
    }

    /// <summary>
    /// Dispatches a click by mode and tab. setSelectSprite runs first and leaves m_pitchOnItem
    /// equal to item.item, which the actions below read. Each setInfoAndCallbackForDetail call gets
    /// three text-and-callback pairs, with nulls where a case passes no action. The details panel
    /// is then filled with the item, except for main-mode heroes and the Formation mode, which
    /// return early.
    /// </summary>
    void OnItemBoxClicked(ItemBox item)
    {
        setSelectSprite(item.item);

        if (m_renrelioBagType == RENRELIOBagOpenType.WQPBOT_Main)
        {
            if (m_renrelioPagType == RENRELIOBagPagType.WQPBPT_Hero)
            {
                // Hero details go through SanguoHome, and the return skips the details panel.
                SanguoHome.instance.onEnterBagHeroDetail(m_pitchOnItem.id);
                return;
            }
            else if (m_renrelioPagType == RENRELIOBagPagType.WQPBPT_Equip)
            {
                // A positive result from getEquipOnHero leaves the second callback null, so
                // userConsumeSell is not offered for that equipment; the third pair goes to
                // GotoIntensify in both cases.
                long heroid = SanguoPlayer.instance.getEquipOnHero(item.item.id);
                if (heroid > 0)
                {
                    RENRELIOBagDetailsPanel.instance.setInfoAndCallbackForDetail(
                        LocalizationLoader.getNS(40240),
                        lookSource,
                        LocalizationLoader.getNS(40241),
                        null,
                        LocalizationLoader.getNS(40155),
                        GotoIntensify);
                }
                else
                {
                    RENRELIOBagDetailsPanel.instance.setInfoAndCallbackForDetail(
                        LocalizationLoader.getNS(40240),
                        lookSource,
                        LocalizationLoader.getNS(40241),
                        userConsumeSell,
                        LocalizationLoader.getNS(40155),
                        GotoIntensify);
                }
            }
            else if (m_renrelioPagType == RENRELIOBagPagType.WQPBPT_Cap)
            {
                // Same rule as the Equip tab, but without the GotoIntensify pair.
                long heroid = SanguoPlayer.instance.getEquipOnHero(item.item.id);
                if (heroid > 0)
                {
                    RENRELIOBagDetailsPanel.instance.setInfoAndCallbackForDetail(
                        LocalizationLoader.getNS(40240),
                        lookSource,
                        LocalizationLoader.getNS(40241),
                        null,
                        null,
                        null);
                }
                else
                {
                    RENRELIOBagDetailsPanel.instance.setInfoAndCallbackForDetail(
                        LocalizationLoader.getNS(40240),
                        lookSource,
                        LocalizationLoader.getNS(40241),
                        userConsumeSell,
                        null,
                        null);
                }
            }
            else if (m_renrelioPagType == RENRELIOBagPagType.WQPBPT_Tool)
            {
                // Items of type 4 get the use action and others get the sell action. When the
                // template's isBatchUse is 1, a second label offers up to ten uses at once: num 23
                // shows 10, and num 6 shows 6.
                if (item.item.type == 4)
                {
                    BaseEquipTemplate tmp = SanguoPlayer.getSidOnBaseEquipTemplate(item.item.sid);
                    if (tmp.isBatchUse == 1)
                    {
                        int bufferOut = (item.item.num > 10 ? 10 : item.item.num);
                        RENRELIOBagDetailsPanel.instance.setInfoAndCallbackForDetail(
                            LocalizationLoader.getNS(40240),
                            lookSource,
                            LocalizationLoader.getNS(40221),
                            userConsume,
                            string.Format(LocalizationLoader.getNS(40702), bufferOut),
                            BatchUseuserConsume);
                    }
                    else
                    {
                        RENRELIOBagDetailsPanel.instance.setInfoAndCallbackForDetail(
                            LocalizationLoader.getNS(40240),
                            lookSource,
                            LocalizationLoader.getNS(40221),
                            userConsume,
                            null,
                            null);
                    }
                }
                else
                {
                    RENRELIOBagDetailsPanel.instance.setInfoAndCallbackForDetail(
                        LocalizationLoader.getNS(40240),
                        lookSource,
                        LocalizationLoader.getNS(40241),
                        userConsumeSell,
                        null,
                        null);
                }
            }
            else if (m_renrelioPagType == RENRELIOBagPagType.WQPBPT_HeroF)
            {
                PetFragmentTemplate template = PetFragmentTemplate.getTemplate(item.item.sid);
                int itemCout = item.item.num;
                if (itemCout < template.fuseNum)
                {
                    RENRELIOBagDetailsPanel.instance.setInfoAndCallbackForDetail(
                        LocalizationLoader.getNS(40240),
                        lookSource,
                        null,
                        null,
                        null,
                        null);
                }
                else
                {
                    RENRELIOBagDetailsPanel.instance.setInfoAndCallbackForDetail(
                        LocalizationLoader.getNS(40240),
                        lookSource,
                        null,
                        null,
                        null,
                        null);
                }
            }
            else if (m_renrelioPagType == RENRELIOBagPagType.WQPBPT_EquipF)
            {
                // The combine action userConsumeEquipF is passed only when num reaches the
                // template's fuseNum; with fuseNum 30 and num 25 that pair stays null.
                EquipFragmentTemplate template = EquipFragmentTemplate.getTemplate(item.item.sid);
                int itemCout = item.item.num;
                if (itemCout < template.fuseNum)
                {
                    RENRELIOBagDetailsPanel.instance.setInfoAndCallbackForDetail(
                        LocalizationLoader.getNS(40240),
                        lookSource,
                        LocalizationLoader.getNS(30074),
                        null,
                        null,
                        null);
                }
                else
                {
                    RENRELIOBagDetailsPanel.instance.setInfoAndCallbackForDetail(
                        LocalizationLoader.getNS(40240),
                        lookSource,
                        LocalizationLoader.getNS(30074),
                        userConsumeEquipF,
                        null,
                        null);
                }
            }
            else if (m_renrelioPagType == RENRELIOBagPagType.WQPBPT_Gem)
            {
                RENRELIOBagDetailsPanel.instance.setInfoAndCallbackForDetail(
                    LocalizationLoader.getNS(40240),
                    lookSource,
                    LocalizationLoader.getNS(40241),
                    userConsumeSell,
                    null,
                    null);
            }
        }
        else if (m_renrelioBagType == RENRELIOBagOpenType.WQPBOT_Formation)
        {
            // The Formation mode turns the click into a team change and does not fill the details
            // panel.
            setFormation();
            return;
        }
        else if (m_renrelioBagType == RENRELIOBagOpenType.WQPBOT_EquipDress)
        {
            // Reads the hero being dressed. When its slot at the tag index is filled, the selected
            // item is checked against every slot of that hero to choose between unequipIt and
            // equipIt. An empty slot or a missing hero offers equipIt, with another label.
            long id = HeroFunctionWidget.instance.getHeroID();
            SanguoHero hero = SanguoPlayer.instance.getHero(id);
            bool isWear = false;
            if (hero != null && (long)hero.equipList[m_renrelioBagTag] > 0)
            {
                for (int i = 0; i < hero.equipList.Count; i++)
                {
                    long tmp = (long)(hero.equipList[i]);
                    if (tmp == m_pitchOnItem.id)
                    {
                        isWear = true;
                        break;
                    }
                }
                if (isWear)
                {
                    RENRELIOBagDetailsPanel.instance.setInfoAndCallbackForDetail(
                        LocalizationLoader.getNS(40240), 
                        lookSource, 
                        LocalizationLoader.getNS(40242),
                        unequipIt, 
                        null, 
                        null);
                }
                else
                {
                    RENRELIOBagDetailsPanel.instance.setInfoAndCallbackForDetail(
                        LocalizationLoader.getNS(40240),
                        lookSource, 
                        LocalizationLoader.getNS(40243),
                        equipIt, 
                        null, 
                        null);
                }
            }
            else
            {
                RENRELIOBagDetailsPanel.instance.setInfoAndCallbackForDetail(
                LocalizationLoader.getNS(40240),
                lookSource, 
                LocalizationLoader.getNS(40688),
                equipIt, 
                null, 
                null);
            }
        }
        
        // Runs for every path that did not return above.
        RENRELIOBagDetailsPanel.instance.initWidget(item.item);
    }

    /// <summary>
    /// Checks the stamina cap before using one item. levelUpExpsInts is read as pairs of sid and
    /// gain. When the selected sid matches a pair and stamina already reaches TiliMaxMax, a message
    /// is shown and nothing is sent. When stamina plus gain would pass it, a popup is shown
    /// carrying CallUserConsume as its callback: stamina 95, gain 10 and cap 100 gives 105, so the
    /// popup appears. Any other case sends at once.
    /// </summary>
    void userConsume()
    {
        PlayerTemplate template = PlayerTemplate.getTemplate(PlayerTemplate.sanguoTiliToolSid);

        for (int i = 0; i < template.levelUpExpsInts.Length; i += 2)
        {
            if (m_pitchOnItem.sid == template.levelUpExpsInts[i])
            {
                if (SanguoPlayer.instance.stamina >= SanguoPlayer.instance.TiliMaxMax)
                {
                    PopupLayer.instance.initWidget(LocalizationLoader.getNS(40668));
                    return;
                }
                else if (SanguoPlayer.instance.stamina + template.levelUpExpsInts[i + 1] > SanguoPlayer.instance.TiliMaxMax)
                {
                    PopupLayer.instance.initWidget(LocalizationLoader.getNS(40669), CallUserConsume);
                    return;
                }
            }
        }

        CallUserConsume();
    }

    /// <summary>
    /// shengyushuliang is the count left after the current batch; isBatchUseuser tells
    /// returnUseItem whether to list the rewards as a batch.
    /// </summary>
    int shengyushuliang;
    bool isBatchUseuser;

    /// <summary>
    /// Uses at most ten at a time and records how many remain: with num 23 it sends 10 and keeps 13
    /// for the next round.
    /// </summary>
    void BatchUseuserConsume()
    {
        int thisCount = m_pitchOnItem.num > 10 ? 10 : m_pitchOnItem.num;
        shengyushuliang = m_pitchOnItem.num - thisCount;

        isBatchUseuser = true;
        SanguoNetEquipBag message = new SanguoNetEquipBag();
        message.useItem(0, m_pitchOnItem.sid, thisCount, returnUseItem);
    }

    /// <summary>
    /// Single use; clears the batch flag so the reply is shown as plain rewards.
    /// </summary>
    void CallUserConsume()
    {
        isBatchUseuser = false;
        SanguoNetEquipBag message = new SanguoNetEquipBag();
        message.useItem(0, m_pitchOnItem.sid, 1, returnUseItem);
    }

    /// <summary>
    /// Parses the use reply: a leading byte that is skipped, a short count, then for each entry a
    /// flag followed by a reward only when the flag is true. Batch replies number each reward from
    /// 1 in order of arrival, while single replies add it to the list as is. Afterwards the hint
    /// data is refreshed and updateUI rebuilds the grid.
    /// </summary>
    void returnUseItem(NetMessageModel message)
    {
        message.ReadByte();

        //物品信息
        ArrayList awards = new ArrayList();
        int length = message.ReadShort();
        int count = 0;
        for (int i = 0; i < length; i++)
        {
            bool isOpen = message.ReadBool();
            if (isOpen)
            {
                if (isBatchUseuser)
                {
                    SanguoReward reward = message.ReadReward();
                    SanguoToolUse bufferToolUse = new SanguoToolUse();
                    bufferToolUse.reward = reward;
                    bufferToolUse.title = string.Format(LocalizationLoader.getNS(40704), (count + 1));
                    awards.Add(bufferToolUse);
                    count++;
                }
                else
                {
                    SanguoReward reward = message.ReadReward();
                    awards.Add(reward);
                    // The popup is refreshed inside the loop, each time with the list collected so
                    // far.
                    AwardPopupPanel.instance.initWidget(awards, null, AwardPopupPanel.AwakePopupType.APT_Node);
                }
            }
        }

        // After a batch the rewards go to MailAllLQPanel. With items left it offers a single use
        // through CallUserConsume and another batch of at most ten: 13 left offers 10, then 3.
        // With none left only an operation label is set.
        if (isBatchUseuser)
        {
            MailAllLQPanel.instance.initWidget(awards, MailAllLQPanel.DataSourceType.DST_Tool);
            if (shengyushuliang <= 0)
            {
                MailAllLQPanel.instance.setOperation(LocalizationLoader.getNS(40705));
            }
            else
            {
                int thisCount = shengyushuliang > 10 ? 10 : shengyushuliang;
                string infoStr = string.Format(LocalizationLoader.getNS(40702), thisCount);
                MailAllLQPanel.instance.setOperation(null, LocalizationLoader.getNS(40221), CallUserConsume, infoStr, BatchUseuserConsume);
            }
        }

        FunctionHintComn.getInstance.setIsUpdateData();
        FunctionHintComn.getInstance.initBagData();
        FunctionHintComn.getInstance.updateUI();

        updateUI();
    }

    bool isBatchSell;

    /// <summary>
    /// Clears the selection list and passes it by reference to NewIntensifySelectPanel, which
    /// reports its answer through callBatchSell.
    /// </summary>
    public void OnBatchSellClicked()
    {
        bufferBatchSell.Clear();
        NewIntensifySelectPanel.instance.initWidget(ref bufferBatchSell, callBatchSell, NewIntensifySelectPanel.IntensifySelectType.IST_BatchSell);
    }

    /// <summary>
    /// true confirms the sale, with a warning popup first when IsSellTishi finds a matching item;
    /// false discards the chosen ids.
    /// </summary>
    void callBatchSell(bool b)
    {
        if (b)
        {
            if (IsSellTishi())
            {
                PopupLayer.instance.initWidget(LocalizationLoader.getNS(40708), callBatchSellQR);
            }
            else
            {
                callBatchSellQR();
            }
        }
        else
        {
            bufferBatchSell.Clear();
        }
    }

    /// <summary>
    /// Returns true when any chosen equipment has template quality 4 or more, or a level above 0; a
    /// level 0 item of quality 3 on its own gives false. Every id must resolve through getEquip.
    /// </summary>
    bool IsSellTishi()
    {
        for (int i = 0; i < bufferBatchSell.Count; i++)
        {
            SanguoEquip bufferEquip = SanguoPlayer.instance.getEquip(bufferBatchSell[i]);
            EquipTemplate bufferTemplate = EquipTemplate.getTemplate(bufferEquip.sid);
            if (bufferTemplate.quality >= 4 || bufferEquip.level > 0)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// The flag is set before sending so returnUseItemSell clears the list and refreshes the select
    /// panel.
    /// </summary>
    void callBatchSellQR()
    {
        isBatchSell = true;
        SanguoNetEquipBag netKit = new SanguoNetEquipBag();
        netKit.getSellItem(bufferBatchSell, returnUseItemSell);
    }

    /// <summary>
    /// Equipment ids chosen for batch selling; shared with NewIntensifySelectPanel through the ref
    /// in OnBatchSellClicked.
    /// </summary>
    List<long> bufferBatchSell = new List<long>();

    /// <summary>
    /// Single sale of the selected item. Items whose template type is 3 are cast to SanguoEquip and
    /// checked for gems: with gems a popup replaces the sale, otherwise the price is shown for
    /// confirmation. The flag reset keeps returnUseItemSell out of batch handling.
    /// </summary>
    void userConsumeSell()
    {
        isBatchSell = false;
        BaseEquipTemplate sellItem = SanguoPlayer.getSidOnBaseEquipTemplate(m_pitchOnItem.sid);
        if (sellItem.type == 3)
        {
            SanguoEquip equip = (SanguoEquip)m_pitchOnItem;
            if (equip.IsOnGem())
            {
                NoCallUserConsumeSell();
                return;
            }
            else
            {
                YesCallUserConsumeSell();
                return;
            }
        }
        else
        {
            YesCallUserConsumeSell();
        }
    }

    void NoCallUserConsumeSell()
    {
        PopupLayer.instance.initWidget(LocalizationLoader.getNS(40698), EquipSellGoto);
    }

    void EquipSellGoto()
    {
    }

    /// <summary>
    /// Computes the sale price for the confirmation. Template type 3 in position 5 or 6 asks the
    /// equipment for getEquipQianghuaMoney. Other positions add sellPrice to the first level
    /// entries of intensifyMoneyInts, so sellPrice 100, level 2 and entries 50 and 80 give 230, and
    /// intensifyMoneyInts must have at least level entries. Other items sell for num times
    /// sellPrice: 7 at 20 gives 140.
    /// </summary>
    void YesCallUserConsumeSell()
    {
        BaseEquipTemplate sellItem = SanguoPlayer.getSidOnBaseEquipTemplate(m_pitchOnItem.sid);
        int sellGold = 0;
        if (sellItem.type == 3)
        {
            EquipTemplate equips = EquipTemplate.getTemplate(sellItem.sid);
            SanguoEquip bufferEquip = (SanguoEquip)m_pitchOnItem;
            if ((equips.position == 5) || (equips.position == 6))
            {
                sellGold = bufferEquip.getEquipQianghuaMoney();
            }
            else {
                sellGold += equips.sellPrice;
                for (int i = 0; i < bufferEquip.level; i++)
                {
                    sellGold += equips.intensifyMoneyInts[i];
                }
            }
        }
        else
        {
            sellGold = m_pitchOnItem.num * sellItem.sellPrice;
        }

        // The template name is parsed as a localization key, so a non-numeric name throws
        // FormatException; the resolved name is colored by quality.
        string name = SanguoPlayer.getNameQuaColor(LocalizationLoader.getNS(int.Parse(sellItem.name)), sellItem.quality);
        PopupLayer.instance.initWidget(string.Format(LocalizationLoader.getNS(40244), m_pitchOnItem.num, name, sellGold), callUserConsumeSell);
    }

    /// <summary>
    /// Sells the one selected item through the same request and reply used for batch selling.
    /// </summary>
    void callUserConsumeSell()
    {
        List<long> tmp = new List<long>();
        tmp.Add(m_pitchOnItem.id);
        SanguoNetEquipBag message = new SanguoNetEquipBag();
        message.getSellItem(tmp, returnUseItemSell);
    }

    /// <summary>
    /// Reads the gold total after a skipped byte and shows it as one reward. Hint data is refreshed
    /// only when m_pitchOnItem has type 4 or 3; after a batch sale that is the item selected in the
    /// grid, not the items sold. A batch sale also clears the chosen ids and refreshes the select
    /// panel before the grid is rebuilt.
    /// </summary>
    void returnUseItemSell(NetMessageModel message)
    {
        message.ReadByte();
        int goldNum = message.ReadInt();

        ArrayList reward = new ArrayList();
        SanguoReward bufferReward = new SanguoReward();
        bufferReward.gold = goldNum;
        reward.Add(bufferReward);
        AwardPopupPanel.instance.initWidget(reward, null, AwardPopupPanel.AwakePopupType.APT_Node);

        if ((m_pitchOnItem.type == 4) ||
            (m_pitchOnItem.type == 3))
        {
            FunctionHintComn.getInstance.setIsUpdateData();
            FunctionHintComn.getInstance.initBagData();
            FunctionHintComn.getInstance.updateUI();
        }

        if (isBatchSell)
        {
            bufferBatchSell.Clear();
            NewIntensifySelectPanel.instance.updateUI();
        }

        updateUI();
    }

    /// <summary>
    /// Asks the server to combine the selected fragment with a count of 1.
    /// </summary>
    void userConsumeEquipF()
    {
        SanguoNetQianghua message = new SanguoNetQianghua();
        message.getCompEquip(m_pitchOnItem.id, 1, returnUserConsumeEquipF);
    }

    /// <summary>
    /// The reward shown is built locally from the template's fuseEquipSid and the count 1 sent with
    /// the request; nothing after the leading byte is read.
    /// </summary>
    void returnUserConsumeEquipF(NetMessageModel message)
    {
        message.ReadByte();

        EquipFragmentTemplate template = EquipFragmentTemplate.getTemplate(m_pitchOnItem.sid);
        ArrayList reward = new ArrayList();
        SanguoReward bufferReward = new SanguoReward();
        bufferReward.itemSIDs = new int[] { template.fuseEquipSid, 1 };
        reward.Add(bufferReward);
        AwardPopupPanel.instance.initWidget(reward, null, AwardPopupPanel.AwakePopupType.APT_Node);

        FunctionHintComn.getInstance.setIsUpdateData();
        FunctionHintComn.getInstance.initBagData();
        FunctionHintComn.getInstance.updateUI();

        updateUI();
    }

    void userConsumeHeroF()
    {
        SanguoNetGetHeroBag message = new SanguoNetGetHeroBag();
        message.getCompHero(m_pitchOnItem.id, returnUserConsumeHeroF);
    }

    void returnUserConsumeHeroF(NetMessageModel message)
    {
        message.ReadByte();

        PetFragmentTemplate template = PetFragmentTemplate.getTemplate(m_pitchOnItem.sid);

        FunctionHintComn.getInstance.setIsUpdateData();
        FunctionHintComn.getInstance.initBagData();
        FunctionHintComn.getInstance.updateUI();

        UIDialogManager.getInstance().ShowGetNewHeroUI(SanguoHome.instance.UI_camera.gameObject, template.fusePetSid, null);

        updateUI();
    }

    /// <summary>
    /// Opens the source panel for the selected item.
    /// </summary>
    void lookSource()
    {
        NewThingsDropPanel.instance.initWidget(m_pitchOnItem);
    }

    /// <summary>
    /// Picks the smithing page by template position: position 5 uses FS_Desc and NewIntensifyPanel,
    /// and any other position uses FS_Equip and EquipUpgradeWidget. The ids go into static fields
    /// before the bag closes and the shortcut runs.
    /// </summary>
    void GotoIntensify()
    {
        SanguoEquip bufferEquip = SanguoPlayer.instance.getEquip(m_pitchOnItem.id);
        EquipTemplate bufferTem = EquipTemplate.getTemplate(bufferEquip.sid);
        if (bufferTem.position == 5)
        {
            QianghuaWidget.TiejiangType = FunctionState.FS_Desc;
            NewIntensifyPanel.IntensifyObjId = m_pitchOnItem.id;
        }
        else
        {
            QianghuaWidget.TiejiangType = FunctionState.FS_Equip;
            EquipUpgradeWidget.IntensifyObjId = m_pitchOnItem.id;
        }
        OnBackClicked();
        SanguoHome.shortcut(SanguoHome.instance.gameObject, "shortcutSlideSmith/checkNPC_blacksmith");
    }

    /// <summary>
    /// Working state shared by setFormation, SendFormation and returnFormation.
    /// </summary>
    bool isHelper;
    int beforeForce;
    SanguoFormation bufferFormation;

    /// <summary>
    /// Builds a changed copy of the team in bufferFormation for the highlighted slot and either
    /// sends it or asks first. beforeForce is taken before any change so returnFormation can show
    /// the difference.
    /// </summary>
    void setFormation()
    {
        bufferFormation = new SanguoFormation();
        // The hero id in the highlighted slot; 0 or less counts as empty.
        long curTag = teamFormation.memList[SanguoHeroPanel.instance.highlightedHeroIndex];
        beforeForce = ForceRegister.getForceForTeam(teamIndex, false);
        for (int i = 0; i < teamFormation.memList.Count; i++)
        {
            bufferFormation.memList.Add(teamFormation.memList[i]);
        }
        for (int i = 0; i < teamFormation.hbList.Count; i++)
        {
            bufferFormation.hbList.Add(teamFormation.hbList[i]);
        }
        // Five outcomes. A hero already in this slot gives a message and sends nothing. A hero
        // elsewhere in the team with an empty target slot moves there: memList [11, -1, 12] with
        // slot 1 highlighted and hero 12 becomes [11, 12, -1]. A hero elsewhere with a filled
        // target swaps with it after a confirmation. A hero in hbList leaves the helpers after a
        // confirmation. Otherwise the hero replaces whatever occupies the slot.
        for (int i = 0; i < teamFormation.memList.Count; i++)
        {
            if (teamFormation.memList[i] == m_pitchOnItem.id)
            {
                if (SanguoHeroPanel.instance.highlightedHeroIndex == i)
                {
                    PopupLayer.instance.initWidget(LocalizationLoader.getNS(40245));
                    return;
                }
                else if (curTag <= 0)
                {
                    isHelper = false;
                    bufferFormation.memList[SanguoHeroPanel.instance.highlightedHeroIndex] = m_pitchOnItem.id;
                    bufferFormation.memList[i] = -1;
                    SendFormation();
                    return;
                }
                else
                {
                    isHelper = false;
                    bufferFormation.memList[SanguoHeroPanel.instance.highlightedHeroIndex] = teamFormation.memList[i];
                    bufferFormation.memList[i] = teamFormation.memList[SanguoHeroPanel.instance.highlightedHeroIndex];
                    HeroTemplate h = HeroTemplate.getTemplate(m_pitchOnItem.sid);
                    string thistishi = string.Format(LocalizationLoader.getNS(40246), SanguoPlayer.getNameQuaColor(LocalizationLoader.getNS(int.Parse(h.name)), h.quality));
                    PopupLayer.instance.initWidget(thistishi, SendFormation);
                    return;
                }
            }
        }

        for (int i = 0; i < teamFormation.hbList.Count; i++)
        {
            if (teamFormation.hbList[i] == m_pitchOnItem.id)
            {
                isHelper = true;
                bufferFormation.hbList[i] = -1;
                bufferFormation.memList[SanguoHeroPanel.instance.highlightedHeroIndex] = m_pitchOnItem.id;
                PopupLayer.instance.initWidget(LocalizationLoader.getNS(40745), SendFormation);
                return;
            }
        }

        isHelper = false;
        bufferFormation.memList[SanguoHeroPanel.instance.highlightedHeroIndex] = m_pitchOnItem.id;
        SendFormation();
    }

    void SendFormation()
    {
        SanguoNetFormations netKit = new SanguoNetFormations();
        // When teamIndex equals formMaxCount the request carries -1 instead of the index.
        if (SanguoPlayer.instance.formMaxCount == teamIndex)
        {
            netKit.setFormationsInit(1, -1, bufferFormation, returnFormation);
        }
        else
        {
            netKit.setFormationsInit(1, teamIndex, bufferFormation, returnFormation);
        }
        // A hero taken from the helper list triggers a second request with 2 as the first argument
        // and the same copy; each reply calls returnFormation.
        if (isHelper)
        {
            SanguoNetFormations netKit2 = new SanguoNetFormations();
            if (SanguoPlayer.instance.formMaxCount == teamIndex)
            {
                netKit2.setFormationsInit(2, -1, bufferFormation, returnFormation);
            }
            else
            {
                netKit2.setFormationsInit(2, teamIndex, bufferFormation, returnFormation);
            }
        }
    }

    /// <summary>
    /// Applies the confirmed copy to the local model slot by slot, members with false and helpers
    /// with true, then refreshes the hints and the grid. It then shows the force change: 5000
    /// before and 5600 after shows +600.
    /// </summary>
    void returnFormation()
    {
        homeCharacter.setCharacter((SanguoHero)m_pitchOnItem, false, false);
        for (int i = 0; i < bufferFormation.memList.Count; i++)
        {
            SanguoPlayer.instance.setHeroInFormation(teamIndex, i, bufferFormation.memList[i], false);
        }
        for (int i = 0; i < bufferFormation.hbList.Count; i++)
        {
            SanguoPlayer.instance.setHeroInFormation(teamIndex, i, bufferFormation.hbList[i], true);
        }
        FunctionHintComn.getInstance.setIsUpdateData();
        FunctionHintComn.getInstance.initBagData();
        FunctionHintComn.getInstance.updateUI();

        updateUI();

        int afterForce = ForceRegister.getForceForTeam(teamIndex, true);
        List<KeyValuePair<CharacterDataModel.PropertyType, int>> propertCurrent = new List<KeyValuePair<CharacterDataModel.PropertyType, int>>();
        propertCurrent.Add(new KeyValuePair<CharacterDataModel.PropertyType, int>(CharacterDataModel.PropertyType.PT_force, afterForce - beforeForce));
        UIDialogManager.getInstance().showEffectOfPowerChange(propertCurrent);
        SanguoHome.instance.forceRefreshAllPowerLalbes();
        SanguoHome.instance.forceRefreshAllPowerLalbes();
        SanguoHeroPanel.instance.init();
    }



    /// <summary>
    /// State kept between equipIt and equipItReturn: tmpHero1 is the hero being dressed, tmpHero2
    /// the hero that wore the item before or null, tmpEquip a copy of the chosen equipment, and
    /// tmpEquipOld a copy of what was in the slot or null.
    /// </summary>
    SanguoHero tmpHero1;
    SanguoHero tmpHero2;
    SanguoEquip tmpEquip;
    SanguoEquip tmpEquipOld;

    /// <summary>
    /// Equips the selected item on the hero that HeroFunctionWidget reports.
    /// </summary>
    public void equipIt()
    {
        long tmpHeroID = HeroFunctionWidget.instance.getHeroID();
        SanguoHero bufferHero = SanguoPlayer.instance.getHero(tmpHeroID);
        HeroTemplate heroTmp = HeroTemplate.getTemplate(bufferHero.sid);
        EquipTemplate equipTmp = EquipTemplate.getTemplate(m_pitchOnItem.sid);
        int index;
        // The scan succeeds at the first entry equal to the hero's profession or equal to 0. Only
        // when it passes every entry is the item refused, with a message listing the names of all
        // entries: entries 3 and 5 with profession 2 are refused and both names are listed.
        for (index = 0; index < equipTmp.professionIns.Length; index++)
        {
            if (equipTmp.professionIns[index] == 0)
            {
                break;
            }
            if (heroTmp.profession == equipTmp.professionIns[index])
            {
                break;
            }
        }
        if (index >= equipTmp.professionIns.Length)
        {
            string str = string.Empty;
            str += SanguoPlayer.getOccName(equipTmp.professionIns[0]);
            for (index = 1; index < equipTmp.professionIns.Length; index++)
            {
                str = str + "," + SanguoPlayer.getOccName(equipTmp.professionIns[index]);
            }

            PopupLayer.instance.initWidget(string.Format(LocalizationLoader.getNS(40248), str));
            return;
        }
        SanguoEquip bufferSEquip = (SanguoEquip)m_pitchOnItem;
        tmpEquip = new SanguoEquip();
        tmpEquip.cloneBy(bufferSEquip);
        // The slot for the item is its template position.
        long oldID = (long)(bufferHero.equipList[equipTmp.position]);
        if (oldID > 0)
        {
            tmpEquipOld = new SanguoEquip();
            tmpEquipOld.cloneBy(SanguoPlayer.instance.getEquip(oldID));
        }
        else
        {
            tmpEquipOld = null;
        }
        // A negative result is clamped to 0, and 0 is what goes to setHeroEquip when nobody wears
        // the item.
        long lastID = SanguoPlayer.instance.getEquipOnHero(bufferSEquip.id);
        if (lastID < 0) lastID = 0;
        tmpHero1 = SanguoPlayer.instance.getHero(tmpHeroID);
        if (lastID > 0)
        {
            tmpHero2 = SanguoPlayer.instance.getHero(lastID);
        }
        else
        {
            tmpHero2 = null;
        }
        // The hero's state before the change is recorded so equipItReturn can compute the power
        // difference.
        ForceComparator.setBeforeHero(bufferHero);
        SanguoNetGetHeroBag message = new SanguoNetGetHeroBag();
        message.setHeroEquip(tmpHeroID, bufferSEquip.id, lastID, equipItReturn);
    }

    /// <summary>
    /// When the reply arrives, writes the copies back, puts the item in the slot and empties the
    /// same slot on the previous wearer. It then rebuilds the grid and refreshes power, hints,
    /// model and character before closing the bag.
    /// </summary>
    public void equipItReturn()
    {
        if (tmpEquipOld != null)
        {
            SanguoPlayer.instance.updateItem(tmpEquipOld);
        }

        SanguoPlayer.instance.updateItem(tmpEquip);
        EquipTemplate equipTmp = EquipTemplate.getTemplate(tmpEquip.sid);
        tmpHero1.equipList[equipTmp.position] = tmpEquip.id;
        if (tmpHero2 != null)
        {
            tmpHero2.equipList[equipTmp.position] = -1L;
        }
        updateUI();
        SanguoPlayer.instance.forceExecuteHeroCallbackList();
        List<KeyValuePair<CharacterDataModel.PropertyType, int>> powerChanges = ForceComparator.compareWith(tmpHero1);
        UIDialogManager.getInstance().showEffectOfPowerChange(powerChanges);
        SanguoHome.instance.forceRefreshAllPowerLalbes();
        if (tmpHero2 != null)
        {
            ForceRegister.getForceForHeroByID(tmpHero2.id, true);
        }
        FunctionHintComn.getInstance.setIsUpdateData();
        FunctionHintComn.getInstance.initBagData();
        FunctionHintComn.getInstance.updateUI();
        HeroFunctionWidget.instance.updateHintUI();
        SanguoEquipPanel.instance.updateModel();
        SanguoHome.instance.forceRefreshAllPowerLalbes();
        SanguoHome.instance.mainCharacter.refreshFX();
        SanguoHome.instance.mainCharacter.refreshHat();
        SanguoHome.instance.mainCharacter.gameObject.SetActive(false);
        SanguoHome.instance.mainCharacter.gameObject.SetActive(true);
        OnBackClicked();
    }

    /// <summary>
    /// Slot sent with the unequip request and cleared in the reply; -1 until the first unequip.
    /// </summary>
    int tmpPositionForUnequip = -1;
    /// <summary>
    /// Removes the selected item from the dressed hero's slot given by its template position.
    /// </summary>
    public void unequipIt()
    {
        long tmpHeroID = HeroFunctionWidget.instance.getHeroID();
        tmpHero1 = SanguoPlayer.instance.getHero(tmpHeroID);
        SanguoEquip bufferSEquip = (SanguoEquip)m_pitchOnItem;
        EquipTemplate equipTmp = EquipTemplate.getTemplate(bufferSEquip.sid);
        tmpPositionForUnequip = equipTmp.position;
        ForceComparator.setBeforeHero(tmpHero1);
        SanguoNetGetHeroBag message = new SanguoNetGetHeroBag();
        message.unequip(tmpHeroID, tmpPositionForUnequip, unequipItReturn);
    }

    /// <summary>
    /// Empties the slot locally, rebuilds the grid and refreshes power and display as equipItReturn
    /// does, then closes the bag.
    /// </summary>
    public void unequipItReturn()
    {
        tmpHero1.equipList[tmpPositionForUnequip] = -1L;
        updateUI();

        SanguoPlayer.instance.forceExecuteHeroCallbackList();

        List<KeyValuePair<CharacterDataModel.PropertyType, int>> bufferList = ForceComparator.compareWith(tmpHero1);
        UIDialogManager.getInstance().showEffectOfPowerChange(bufferList);
        SanguoHome.instance.forceRefreshAllPowerLalbes();
        FunctionHintComn.getInstance.setIsUpdateData();
        FunctionHintComn.getInstance.initBagData();
        FunctionHintComn.getInstance.updateUI();
        HeroFunctionWidget.instance.updateHintUI();
        SanguoEquipPanel.instance.updateModel();
        SanguoHome.instance.forceRefreshAllPowerLalbes();
        SanguoHome.instance.mainCharacter.refreshFX();
        SanguoHome.instance.mainCharacter.refreshHat();
        SanguoHome.instance.mainCharacter.gameObject.SetActive(false);
        SanguoHome.instance.mainCharacter.gameObject.SetActive(true);
        OnBackClicked();
    }

    /// <summary>
    /// Returns the id of the hero before id in the sorted Hero list, or -1 when id is first or
    /// absent: with ids 7, 3, 9, the id 3 gives 7 and the id 7 gives -1.
    /// </summary>
    public long setBagLeftHero(long id)
    {
        for (int i = 0; i < m_listHero.Count; i++)
        {
            if (id == m_listHero[i].Value.id)
            {
                if (i - 1 >= 0)
                {
                    return m_listHero[i - 1].Value.id;
                }
                else
                {
                    return -1;
                }
            }
        }
        return -1;
    }

    /// <summary>
    /// Mirror of setBagLeftHero: with ids 7, 3, 9, the id 3 gives 9 and the id 9 gives -1.
    /// </summary>
    public long setBagRightHero(long id)
    {
        for (int i = 0; i < m_listHero.Count; i++)
        {
            if (id == m_listHero[i].Value.id)
            {
                if (i + 1 < m_listHero.Count)
                {
                    return m_listHero[i + 1].Value.id;
                }
                else
                {
                    return -1;
                }
            }
        }
        return -1;
    }

    /// <summary>
    /// Reports whether a neighbour exists on each side of id in the same sorted order; both stay
    /// false when id is absent.
    /// </summary>
    public void setFunctionLRsprite(long id, ref bool isLeft, ref bool isRight)
    {
        isLeft = false;
        isRight = false;
        for (int i = 0; i < m_listHero.Count; i++)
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



    void filtrateData()
    {

    }

    /// <summary>
    /// Sorts only the current tab and only when its flag is clear, then sets the flag; the other
    /// lists keep whatever they held.
    /// </summary>
    void sortAll()
    {
        if (m_renrelioPagType == RENRELIOBagPagType.WQPBPT_Hero && !isSortList[0])
        {
            sortHero();
            isSortList[0] = true;
            return;
        }
        else if (m_renrelioPagType == RENRELIOBagPagType.WQPBPT_Equip && !isSortList[1])
        {
            sortEquip();
            isSortList[1] = true;
            return;
        }
        else if (m_renrelioPagType == RENRELIOBagPagType.WQPBPT_Cap && !isSortList[2])
        {
            sortCap();
            isSortList[2] = true;
            return;
        }
        else if (m_renrelioPagType == RENRELIOBagPagType.WQPBPT_Tool && !isSortList[3])
        {
            sortTool();
            isSortList[3] = true;
            return;
        }
        else if (m_renrelioPagType == RENRELIOBagPagType.WQPBPT_HeroF && !isSortList[4])
        {
            sortHeroF();
            isSortList[4] = true;
            return;
        }
        else if (m_renrelioPagType == RENRELIOBagPagType.WQPBPT_EquipF && !isSortList[5])
        {
            sortEquipF();
            isSortList[5] = true;
            return;
        }
        else if (m_renrelioPagType == RENRELIOBagPagType.WQPBPT_Gem && !isSortList[6])
        {
            sortGem();
            isSortList[6] = true;
            return;
        }
    }

    /// <summary>
    /// Order: the hero whose id equals duizhangId, then heroes on a formation, then awakenCount /
    /// 10 descending, level descending, star descending and sid ascending. The division groups
    /// counts, so 25 and 29 both give 2 and tie on that key. A pair equal on every key returns -1.
    /// </summary>
    void sortHero()
    {
        m_listHero.Clear();
        List<KeyValuePair<long, SanguoHero>> bufferListHero = new List<KeyValuePair<long, SanguoHero>>(SanguoPlayer.instance.heroList);
        SanguoPlayer.mySortList<KeyValuePair<long, SanguoHero>>(bufferListHero, delegate(KeyValuePair<long, SanguoHero> s1, KeyValuePair<long, SanguoHero> s2)
            {
                HeroTemplate tmp1 = HeroTemplate.getTemplate(s1.Value.sid);
                HeroTemplate tmp2 = HeroTemplate.getTemplate(s2.Value.sid);
                bool oncurr1 = SanguoPlayer.instance.getHeroOnFormatio(s1.Key);
                bool oncurr2 = SanguoPlayer.instance.getHeroOnFormatio(s2.Key);

                if (s2.Value.id == SanguoPlayer.instance.duizhangId)
                {
                    return 1;
                }
                if (s1.Value.id == SanguoPlayer.instance.duizhangId)
                {
                    return -1;
                }
                if (!oncurr1 && oncurr2)
                {
                    return 1;
                }
                if (oncurr1 && !oncurr2)
                {
                    return -1;
                }
                if ((s1.Value.awakenCount / 10) < (s2.Value.awakenCount / 10))
                {
                    return 1;
                }
                if ((s1.Value.awakenCount / 10) > (s2.Value.awakenCount / 10))
                {
                    return -1;
                }
                if (s1.Value.level < s2.Value.level)
                {
                    return 1;
                }
                if (s1.Value.level > s2.Value.level)
                {
                    return -1;
                }
                if (s1.Value.star < s2.Value.star)
                {
                    return 1;
                }
                if (s1.Value.star > s2.Value.star)
                {
                    return -1;
                }
                if (s1.Value.sid > s2.Value.sid)
                {
                    return 1;
                }

                return -1;
            });

        // During a guide with a positive target sid, the first hero with that sid is swapped with
        // entry 0; the rest keep their sorted places apart from the old first entry.
        bool isPaly = GuideManage.getInstance.hasGuide();
        if (isPaly)
        {
            int tmpHeroSid = GuideManage.getInstance.getGuideOperObjSid();
            if (tmpHeroSid > 0)
            {
                for (int index = 0; index < bufferListHero.Count; index++)
                {
                    if (bufferListHero[index].Value.sid == tmpHeroSid)
                    {
                        KeyValuePair<long, SanguoHero> tmpCurr = bufferListHero[index];
                        bufferListHero[index] = bufferListHero[0];
                        bufferListHero[0] = tmpCurr;
                        break;
                    }
                }
            }
        }

        // Replaces the list object; the Clear above only empties the previous one.
        m_listHero = bufferListHero;
    }

    /// <summary>
    /// The main mode drops position 4 equipment, which the Cap tab shows; EquipDress keeps only the
    /// position equal to the tag; Formation keeps all.
    /// </summary>
    void sortEquip()
    {
        m_listEquip.Clear();
        List<KeyValuePair<long, SanguoEquip>> bufferListEquip = new List<KeyValuePair<long, SanguoEquip>>(SanguoPlayer.instance.equipList);
        if (m_renrelioBagType == RENRELIOBagOpenType.WQPBOT_Main)
        {
            // The index advances only when nothing is removed, since RemoveAt shifts later entries
            // down.
            for (int i = 0; i < bufferListEquip.Count; )
            {
                KeyValuePair<long, SanguoEquip> data = bufferListEquip[i];
                EquipTemplate equipTemplate = EquipTemplate.getTemplate(data.Value.sid);
                if (equipTemplate.position == 4)
                {
                    bufferListEquip.RemoveAt(i);
                }
                else
                {
                    i++;
                }
            }
        }
        else if (m_renrelioBagType == RENRELIOBagOpenType.WQPBOT_EquipDress)
        {
            for (int i = 0; i < bufferListEquip.Count; )
            {
                KeyValuePair<long, SanguoEquip> data = bufferListEquip[i];
                EquipTemplate equipTemplate = EquipTemplate.getTemplate(data.Value.sid);
                if (equipTemplate.position != m_renrelioBagTag)
                {
                    bufferListEquip.RemoveAt(i);
                }
                else
                {
                    i++;
                }
            }
        }

        // In EquipDress the item in the hero's tag slot goes first, then quality, level and gem
        // count descending, position ascending and sid ascending. Without a hero, bufferEquipId
        // stays -1.
        if (m_renrelioBagType == RENRELIOBagOpenType.WQPBOT_EquipDress)
        {
            SanguoHero bufferHero = SanguoPlayer.instance.getHero(HeroFunctionWidget.instance.getHeroID());
            long bufferEquipId = -1;
            if (bufferHero != null)
            {
                bufferEquipId = (long)bufferHero.equipList[m_renrelioBagTag];
            }
            SanguoPlayer.mySortList<KeyValuePair<long, SanguoEquip>>(bufferListEquip, delegate(KeyValuePair<long, SanguoEquip> s1, KeyValuePair<long, SanguoEquip> s2)
            {
                EquipTemplate et1 = EquipTemplate.getTemplate(s1.Value.sid);
                EquipTemplate et2 = EquipTemplate.getTemplate(s2.Value.sid);

                if (bufferEquipId == s2.Key)
                {
                    return 1;
                }
                if (bufferEquipId == s1.Key)
                {
                    return -1;
                }
                if (et1.quality < et2.quality)
                {
                    return 1;
                }
                if (et1.quality > et2.quality)
                {
                    return -1;
                }
                if (s1.Value.level < s2.Value.level)
                {
                    return 1;
                }
                if (s1.Value.level > s2.Value.level)
                {
                    return -1;
                }
                int i1 = SanguoPlayer.instance.getEquipOnGemCount(s1.Value);
                int i2 = SanguoPlayer.instance.getEquipOnGemCount(s2.Value);
                if (i1 < i2)
                {
                    return 1;
                }
                if (i1 > i2)
                {
                    return -1;
                }
                if (et1.position > et2.position)
                {
                    return 1;
                }
                if (et1.position < et2.position)
                {
                    return -1;
                }
                if (s1.Value.sid > s2.Value.sid)
                {
                    return 1;
                }

                return -1;
            });
        }
        else
        {
            // Same keys without the pinned item.
            SanguoPlayer.mySortList<KeyValuePair<long, SanguoEquip>>(bufferListEquip, delegate(KeyValuePair<long, SanguoEquip> s1, KeyValuePair<long, SanguoEquip> s2)
            {
                EquipTemplate et1 = EquipTemplate.getTemplate(s1.Value.sid);
                EquipTemplate et2 = EquipTemplate.getTemplate(s2.Value.sid);

                if (et1.quality < et2.quality)
                {
                    return 1;
                }
                if (et1.quality > et2.quality)
                {
                    return -1;
                }
                if (s1.Value.level < s2.Value.level)
                {
                    return 1;
                }
                if (s1.Value.level > s2.Value.level)
                {
                    return -1;
                }
                int i1 = SanguoPlayer.instance.getEquipOnGemCount(s1.Value);
                int i2 = SanguoPlayer.instance.getEquipOnGemCount(s2.Value);
                if (i1 < i2)
                {
                    return 1;
                }
                if (i1 > i2)
                {
                    return -1;
                }
                if (et1.position > et2.position)
                {
                    return 1;
                }
                if (et1.position < et2.position)
                {
                    return -1;
                }
                if (s1.Value.sid > s2.Value.sid)
                {
                    return 1;
                }

                return -1;
            });
        }

        m_listEquip = bufferListEquip;
    }

    /// <summary>
    /// Keeps only position 4 equipment and pins the item in the hero's tag slot in the EquipDress
    /// mode. It then orders by quality descending and sid ascending.
    /// </summary>
    void sortCap()
    {
        m_listCap.Clear();
        List<KeyValuePair<long, SanguoEquip>> bufferListEquip = new List<KeyValuePair<long, SanguoEquip>>(SanguoPlayer.instance.equipList);
        for (int i = 0; i < bufferListEquip.Count; )
        {
            KeyValuePair<long, SanguoEquip> data = bufferListEquip[i];
            EquipTemplate equipTemplate = EquipTemplate.getTemplate(data.Value.sid);
            if (equipTemplate.position != 4)
            {
                bufferListEquip.RemoveAt(i);
            }
            else
            {
                i++;
            }
        }

        SanguoHero bufferHero = SanguoPlayer.instance.getHero(HeroFunctionWidget.instance.getHeroID());
        long bufferEquipId = -1;
        if (bufferHero != null && m_renrelioBagType == RENRELIOBagOpenType.WQPBOT_EquipDress)
        {
            bufferEquipId = (long)bufferHero.equipList[m_renrelioBagTag];
        }

        if (m_renrelioBagType == RENRELIOBagOpenType.WQPBOT_EquipDress)
        {
            SanguoPlayer.mySortList<KeyValuePair<long, SanguoEquip>>(bufferListEquip, delegate(KeyValuePair<long, SanguoEquip> s1, KeyValuePair<long, SanguoEquip> s2)
            {
                EquipTemplate et1 = EquipTemplate.getTemplate(s1.Value.sid);
                EquipTemplate et2 = EquipTemplate.getTemplate(s2.Value.sid);

                if (bufferEquipId == s2.Key)
                {
                    return 1;
                }
                if (bufferEquipId == s1.Key)
                {
                    return -1;
                }
                if (et1.quality < et2.quality)
                {
                    return 1;
                }
                if (et1.quality > et2.quality)
                {
                    return -1;
                }
                if (s1.Value.sid > s2.Value.sid)
                {
                    return 1;
                }

                return -1;
            });
        }
        else
        {
            SanguoPlayer.mySortList<KeyValuePair<long, SanguoEquip>>(bufferListEquip, delegate(KeyValuePair<long, SanguoEquip> s1, KeyValuePair<long, SanguoEquip> s2)
            {
                EquipTemplate et1 = EquipTemplate.getTemplate(s1.Value.sid);
                EquipTemplate et2 = EquipTemplate.getTemplate(s2.Value.sid);

                if (et1.quality < et2.quality)
                {
                    return 1;
                }
                if (et1.quality > et2.quality)
                {
                    return -1;
                }
                if (s1.Value.sid > s2.Value.sid)
                {
                    return 1;
                }

                return -1;
            });
        }

        m_listCap = bufferListEquip;
    }

    /// <summary>
    /// Drops item types 2, 5 and 6, which the Gem, HeroF and EquipF tabs show. The map ranks
    /// template types 4, 7 and 1 in that order, and any other template type left in the list makes
    /// the lookup throw KeyNotFoundException. Ties go to quality descending, sid ascending and num
    /// descending.
    /// </summary>
    void sortTool()
    {
        m_listTool.Clear();
        List<KeyValuePair<long, SanguoItem>> bufferListTool = new List<KeyValuePair<long, SanguoItem>>(SanguoPlayer.instance.itemList);
        for (int i = 0; i < bufferListTool.Count; )
        {
            KeyValuePair<long, SanguoItem> data = bufferListTool[i];
            if (data.Value.type == 2 || data.Value.type == 5 || data.Value.type == 6)
            {
                bufferListTool.RemoveAt(i);
            }
            else
            {
                i++;
            }
        }
        Dictionary<int, int> map = new Dictionary<int, int>();
        map.Add(4, 1);
        map.Add(7, 2);
        map.Add(1, 3);

        SanguoPlayer.mySortList<KeyValuePair<long, SanguoItem>>(bufferListTool, delegate(KeyValuePair<long, SanguoItem> s1, KeyValuePair<long, SanguoItem> s2)
        {
            BaseEquipTemplate et1 = SanguoPlayer.getSidOnBaseEquipTemplate(s1.Value.sid, s1.Value.type);
            BaseEquipTemplate et2 = SanguoPlayer.getSidOnBaseEquipTemplate(s2.Value.sid, s2.Value.type);

            if (map[et1.type] > map[et2.type])
            {
                return 1;
            }
            if (map[et1.type] < map[et2.type])
            {
                return -1;
            }
            if (et1.quality < et2.quality)
            {
                return 1;
            }
            if (et1.quality > et2.quality)
            {
                return -1;
            }
            if (s1.Value.sid > s2.Value.sid)
            {
                return 1;
            }
            if (s1.Value.sid < s2.Value.sid)
            {
                return -1;
            }
            if (s1.Value.num < s2.Value.num)
            {
                return 1;
            }

            return -1;
        });

        m_listTool = bufferListTool;
    }

    /// <summary>
    /// Keeps type 5; fragments whose num reaches fuseNum come first, then quality descending and
    /// sid ascending. With fuseNum 10, a stack of 12 comes before a stack of 5 even if the 5 has
    /// higher quality.
    /// </summary>
    void sortHeroF()
    {
        m_listHeroF.Clear();
        List<KeyValuePair<long, SanguoItem>> bufferListHeroF = new List<KeyValuePair<long, SanguoItem>>(SanguoPlayer.instance.itemList);
        for (int i = 0; i < bufferListHeroF.Count; )
        {
            KeyValuePair<long, SanguoItem> data = bufferListHeroF[i];

            if (data.Value.type != 5)
            {
                bufferListHeroF.RemoveAt(i);
            }
            else
            {
                i++;
            }
        }

        SanguoPlayer.mySortList<KeyValuePair<long, SanguoItem>>(bufferListHeroF, delegate(KeyValuePair<long, SanguoItem> s1, KeyValuePair<long, SanguoItem> s2)
        {
            PetFragmentTemplate tmplate1 = PetFragmentTemplate.getTemplate(s1.Value.sid);
            PetFragmentTemplate tmplate2 = PetFragmentTemplate.getTemplate(s2.Value.sid);
            if (s1.Value.num < tmplate1.fuseNum && s2.Value.num >= tmplate2.fuseNum)
            {
                return 1;
            }
            if (s1.Value.num >= tmplate1.fuseNum && s2.Value.num < tmplate2.fuseNum)
            {
                return -1;
            }

            if (tmplate1.quality < tmplate2.quality)
            {
                return 1;
            }
            if (tmplate1.quality > tmplate2.quality)
            {
                return -1;
            }
            if (s1.Value.sid > s2.Value.sid)
            {
                return 1;
            }

            return -1;
        });

        m_listHeroF = bufferListHeroF;
    }

    /// <summary>
    /// Same rule for type 6 fragments, using EquipFragmentTemplate.
    /// </summary>
    void sortEquipF()
    {
        m_listEquipF.Clear();
        List<KeyValuePair<long, SanguoItem>> bufferListEquip = new List<KeyValuePair<long, SanguoItem>>(SanguoPlayer.instance.itemList);
        for (int i = 0; i < bufferListEquip.Count; )
        {
            KeyValuePair<long, SanguoItem> data = bufferListEquip[i];
            if (data.Value.type != 6)
            {
                bufferListEquip.RemoveAt(i);
            }
            else
            {
                i++;
            }
        }

        SanguoPlayer.mySortList<KeyValuePair<long, SanguoItem>>(bufferListEquip, delegate(KeyValuePair<long, SanguoItem> s1, KeyValuePair<long, SanguoItem> s2)
        {
            EquipFragmentTemplate eft1 = EquipFragmentTemplate.getTemplate(s1.Value.sid);
            EquipFragmentTemplate eft2 = EquipFragmentTemplate.getTemplate(s2.Value.sid);
            if (s1.Value.num < eft1.fuseNum && s2.Value.num >= eft2.fuseNum)
            {
                return 1;
            }
            if (s1.Value.num >= eft1.fuseNum && s2.Value.num < eft2.fuseNum)
            {
                return -1;
            }

            if (eft1.quality < eft2.quality)
            {
                return 1;
            }
            if (eft1.quality > eft2.quality)
            {
                return -1;
            }
            if (s1.Value.sid > s2.Value.sid)
            {
                return 1;
            }

            return -1;
        });

        m_listEquipF = bufferListEquip;
    }

    /// <summary>
    /// Keeps type 2, ordered by sid ascending and then num descending, so larger stacks of the same
    /// sid come first.
    /// </summary>
    void sortGem()
    {
        m_listGem.Clear();
        List<KeyValuePair<long, SanguoItem>> bufferListGem = new List<KeyValuePair<long, SanguoItem>>(SanguoPlayer.instance.itemList);
        for (int i = 0; i < bufferListGem.Count; )
        {
            KeyValuePair<long, SanguoItem> data = bufferListGem[i];
            if (data.Value.type != 2)
            {
                bufferListGem.RemoveAt(i);
            }
            else
            {
                i++;
            }
        }

        SanguoPlayer.mySortList<KeyValuePair<long, SanguoItem>>(bufferListGem, delegate(KeyValuePair<long, SanguoItem> s1, KeyValuePair<long, SanguoItem> s2)
        {
            if (s1.Value.sid > s2.Value.sid)
            {
                return 1;
            }
            if (s1.Value.sid < s2.Value.sid)
            {
                return -1;
            }
            if (s1.Value.num < s2.Value.num)
            {
                return 1;
            }

            return -1;
        });

        m_listGem = bufferListGem;
    }
}
