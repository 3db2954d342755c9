/*
 * ShopLayer runs a shop panel with three tabs, each listing ShopTemplate entries from one
 * SanguoPlayer list (gameShopGift, gameShopGem or gameShopTool). initWidget picks the tab from the
 * static ShopLayerPageIndex. It then either chains three network init requests (gem, then gift,
 * then tool) before updateUI, or calls updateUI at once when the cached gift list is filled and
 * not due for update. updateUI rebuilds a grid of item cells; a cell click opens a purchase popup
 * whose confirm calls OnGaomaiClick, which sends a buy request for the active tab and updates
 * local purchase state in the reply before redrawing. TavrenAndShopLayer is the entry panel:
 * callShop reaches this panel through ShopLayer.instance, so Awake must already have run.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ShopLayer : SanguoPanel {

    /// <summary>
    /// Set in Awake; TavrenAndShopLayer.callShop reaches this panel only through this field.
    /// </summary>
    public static ShopLayer instance = null;

    /// <summary>
    /// Read once per opening by initWidget: 0 or below selects ST_Libao, 1 selects ST_Baoshi,
    /// anything else ST_Daoju (for example 2). initWidget then resets it to 0, so the next opening
    /// falls back to ST_Libao unless a caller sets it again.
    /// </summary>
    public static int ShopLayerPageIndex = -1;

    /// <summary>
    /// OnBackClicked moves this widget back to the local origin when the shop closes.
    /// </summary>
    public UIWidget jiuguanAndShopPanel;

    private GameObject TopComObj;

    private GameObject InlayButtonSprite;

    private GameObject ShopScrollView;

    private GameObject RootNode;

    private GameObject LeftMaxBackButton;
    private GameObject GiftBagButton;
    private GameObject GemButton;
    private GameObject ToolButton;
    private GameObject GiftBagHiSprite;
    private GameObject GemHiSprite;
    private GameObject ToolHiSprite;

    private GameObject CellObject;

    private GameObject UpdateButtonSprite;

    private UILabel InlayLabel;

    private UILabel GiftBagHiLabel;
    private UILabel GemHiLabel;
    private UILabel ToolHiLabel;

    private UILabel GiftBagNoLabel;
    private UILabel GemNoLabel;
    private UILabel ToolNoLabel;

    private UILabel UpdateButtonLabel;

    private UILabel UpdateMoneyLabel;

    private UILabel UpdateHintLabel;

    private TopComPrefab topComPre;

    /// <summary>
    /// Columns per grid row; cell i goes to column i % 4 and row i / 4.
    /// </summary>
    private int cellListNumber = 4;

    private Vector2 cellSize = new Vector2(183, 242);

    /// <summary>
    /// Cell GameObjects currently on screen; updateUI destroys every one before building the new
    /// set.
    /// </summary>
    private ArrayList cellArray = new ArrayList();

    private UIScrollView scrollView;

    /// <summary>
    /// Active tab. It starts as ST_Node, which matches none of updateUI's highlight branches, and
    /// initWidget replaces it before the first redraw.
    /// </summary>
    private ShopType shopType = ShopType.ST_Node;
    /// <summary>
    /// Prefab for the purchase popup that onItemClicked instantiates.
    /// </summary>
    public GameObject shopCellObject;

    /// <summary>
    /// Sorted entries of the active tab, rebuilt by sortShop; updateUI creates one cell per entry.
    /// </summary>
    private List<ShopTemplate> m_listShop = new List<ShopTemplate>();

    public enum ShopType
    {
        ST_Node,
        ST_Libao,
        ST_Baoshi,
        ST_Daoju
    }
    #region init

    /// <summary>
    /// Runs at the end of initUI because the labels must be looked up first; both labels of each
    /// tab get the same localized string.
    /// </summary>
    void initLabel()
    {
        //礼包
        GiftBagHiLabel.text = LocalizationLoader.getNS(40122);
        GiftBagNoLabel.text = LocalizationLoader.getNS(40122);

        //宝石
        GemHiLabel.text = LocalizationLoader.getNS(40123);
        GemNoLabel.text = LocalizationLoader.getNS(40123);

        //道具
        ToolHiLabel.text = LocalizationLoader.getNS(40124);
        ToolNoLabel.text = LocalizationLoader.getNS(40124);

        InlayLabel.text = LocalizationLoader.getNS(40125);

        UpdateButtonLabel.text = LocalizationLoader.getNS(30048);

        UpdateHintLabel.text = LocalizationLoader.getNS(40897);
    }

    /// <summary>
    /// Finds children by name on every opening. All six buttons share ButFunClicked, which
    /// dispatches on the GameObject name, so renaming a child in the prefab breaks both the lookup
    /// here and the dispatch there.
    /// </summary>
    void initUI()
    {
        TopComObj = SanguoPlayer.getObjByName(gameObject, "TopComPrefab");

        InlayButtonSprite = SanguoPlayer.getObjByName(gameObject, "InlayButtonSprite");

        ShopScrollView = SanguoPlayer.getObjByName(gameObject, "ShopScrollView");

        RootNode = SanguoPlayer.getObjByName(gameObject, "RootNode");

        LeftMaxBackButton = SanguoPlayer.getObjByName(gameObject, "LeftMaxBackButton");
        GiftBagButton = SanguoPlayer.getObjByName(gameObject, "GiftBagButton");
        GemButton = SanguoPlayer.getObjByName(gameObject, "GemButton");
        ToolButton = SanguoPlayer.getObjByName(gameObject, "ToolButton");

        GiftBagHiSprite = SanguoPlayer.getObjByName(gameObject, "GiftBagHiSprite");
        GemHiSprite = SanguoPlayer.getObjByName(gameObject, "GemHiSprite");
        ToolHiSprite = SanguoPlayer.getObjByName(gameObject, "ToolHiSprite");

        UpdateButtonSprite = SanguoPlayer.getObjByName(gameObject, "UpdateButtonSprite");

        InlayLabel = SanguoPlayer.getObjByName(gameObject, "InlayLabel").GetComponent<UILabel>();

        GiftBagHiLabel = SanguoPlayer.getObjByName(gameObject, "GiftBagHiLabel").GetComponent<UILabel>();
        GemHiLabel = SanguoPlayer.getObjByName(gameObject, "GemHiLabel").GetComponent<UILabel>();
        ToolHiLabel = SanguoPlayer.getObjByName(gameObject, "ToolHiLabel").GetComponent<UILabel>();

        GiftBagNoLabel = SanguoPlayer.getObjByName(gameObject, "GiftBagNoLabel").GetComponent<UILabel>();
        GemNoLabel = SanguoPlayer.getObjByName(gameObject, "GemNoLabel").GetComponent<UILabel>();
        ToolNoLabel = SanguoPlayer.getObjByName(gameObject, "ToolNoLabel").GetComponent<UILabel>();

        UpdateButtonLabel = SanguoPlayer.getObjByName(gameObject, "UpdateButtonLabel").GetComponent<UILabel>();

        UpdateMoneyLabel = SanguoPlayer.getObjByName(gameObject, "UpdateMoneyLabel").GetComponent<UILabel>();

        UpdateHintLabel = SanguoPlayer.getObjByName(gameObject, "UpdateHintLabel").GetComponent<UILabel>();

        UIEventListener.Get(InlayButtonSprite).onClick = ButFunClicked;
        UIEventListener.Get(GiftBagButton).onClick = ButFunClicked;
        UIEventListener.Get(GemButton).onClick = ButFunClicked;
        UIEventListener.Get(ToolButton).onClick = ButFunClicked;
        UIEventListener.Get(LeftMaxBackButton).onClick = ButFunClicked;
        UIEventListener.Get(UpdateButtonSprite).onClick = ButFunClicked;

        scrollView = ShopScrollView.GetComponent<UIScrollView>();

        topComPre = TopComObj.GetComponent<TopComPrefab>();
        // The top bar's back action is OnBackClicked, the same path as LeftMaxBackButton.
        topComPre.initWidget(TopComType.TCT_Shop, OnBackClicked, LocalizationLoader.getNS(21316));
        CellObject = SanguoPlayer.getPrefabGameObject("UI/Prefab/shopItem");
        initLabel();
    }

    /// <summary>
    /// Registers the singleton, then calls onExit(false) so the panel starts exited until
    /// initWidget calls onEnter.
    /// </summary>
    void Awake()
    {
        setSanguoPanelInitData();
        instance = this;
        onExit(false);
    }

    /// <summary>
    /// Pushes a UI id that OnBackClicked pops, so every opening must be matched by one close.
    /// </summary>
    public void initWidget()
    {
        WQPUIManage.Instance.PushUIID( WQPUIID.UIIDShangdian);
        initUI();
        onEnter(false);
        if (ShopLayerPageIndex <= 0)
        {
            shopType = ShopType.ST_Libao;
        }
        else if (ShopLayerPageIndex == 1)
        {
            shopType = ShopType.ST_Baoshi;
        }
        else
        {
            shopType = ShopType.ST_Daoju;
        }
        // Resetting here makes ShopLayerPageIndex a one-shot request for the next opening only.
        ShopLayerPageIndex = 0;
        //检查是否需要请求数据
        if (SanguoPlayer.instance.gameShopGift.Count <= 0 ||
            (SanguoPlayer.instance.gameShopGift.Count > 0 && SanguoPlayer.instance.IsUpdateGameShop(SanguoPlayer.instance.gameShopGift[0].dataTime)))
        {
            // The fetch runs when the gift list is empty, or when SanguoPlayer reports that the
            // first gift's dataTime is due for update; index 0 is only read after Count > 0 has
            // been checked.
            initData();
        }
        else
        {
            updateUI();
        }
    }

    /// <summary>
    /// Starts a chain: each callback sends the next request, so the gem, gift and tool lists load
    /// one after another, and updateUI runs only after the tool reply.
    /// </summary>
    void initData()
    {
        SanguoNetShop sns = new SanguoNetShop();
        sns.getGemShopInit(CallGemShopInit);
    }

    void CallGemShopInit(int code)
    {
        SanguoNetShop sns = new SanguoNetShop();
        sns.getGiftShopInit(CallGiftShopInit);
    }

    void CallGiftShopInit(int code)
    {
        SanguoNetShop sns = new SanguoNetShop();
        sns.getToolShopInit(CallToolShopInit);
    }

    void CallToolShopInit(int code)
    {
        updateUI();
    }



    /// <summary>
    /// Redraws the active tab: ST_Libao and ST_Daoju show the refresh button, while ST_Baoshi shows
    /// the inlay button instead.
    /// </summary>
    public void updateUI()
    {
        GiftBagHiSprite.gameObject.SetActive(false);
        GemHiSprite.gameObject.SetActive(false);
        ToolHiSprite.gameObject.SetActive(false);
        InlayButtonSprite.SetActive(false);
        UpdateButtonSprite.SetActive(false);
        if (shopType == ShopType.ST_Libao)
        {
            GiftBagHiSprite.gameObject.SetActive(true);
            UpdateButtonSprite.SetActive(true);
        }
        else if (shopType == ShopType.ST_Baoshi)
        {
            GemHiSprite.gameObject.SetActive(true);
            InlayButtonSprite.SetActive(true);
        }
        else if (shopType == ShopType.ST_Daoju)
        {
            ToolHiSprite.gameObject.SetActive(true);
            UpdateButtonSprite.SetActive(true);
        }

        // The refresh cost comes from a daily counter: the GIFT counter for ST_Libao and the PROP
        // counter for every other tab, including ST_Baoshi, whose refresh button is hidden.
        int updateCount = 0;

        if (shopType == ShopType.ST_Libao)
        {
            updateCount = SanguoPlayer.getUpdateCountShop(SanguoPlayer.instance.getStageDictValue(DailyState.REFRESHDISCOUNT_SHOP_GIFT_REFRESH_COUNT));
        }
        else
        {
            updateCount = SanguoPlayer.getUpdateCountShop(SanguoPlayer.instance.getStageDictValue(DailyState.REFRESHDISCOUNT_SHOP_PROP_REFRESH_COUNT));
        }
        UpdateMoneyLabel.text = updateCount.ToString();

        // Cells are destroyed and recreated on every redraw, not reused.
        for (int i = 0; i < cellArray.Count; i++)
        {
            Destroy((GameObject)cellArray[i]);
        }
        cellArray.Clear();

        sortShop();

        for (int i = 0; i < m_listShop.Count; i++)
        {
            GameObject obj = Instantiate(CellObject) as GameObject;
            obj.transform.parent = RootNode.transform;
            obj.transform.localScale = new Vector3(1, 1, 1);
            // Worked example: for i = 5, the cell is at column 1 and row 1, giving local position
            // (183, -242).
            obj.transform.localPosition = new Vector3((i % cellListNumber) * cellSize.x, -1 * (i / cellListNumber) * cellSize.y, 0);
            ShopItem item = obj.GetComponent<ShopItem>();
            item.initWidget(m_listShop[i], onItemClicked);
            cellArray.Add(obj);

        }
        // Scrolls back to the start, since the cell count may have changed.
        scrollView.ResetPosition();

    }

    /// <summary>
    /// Checks the remaining purchase limit before opening the popup. With no limits there is no
    /// check. With both limits set, only the history limit is checked here; OnGaomaiClick checks
    /// both later. When the remaining count is 0 or below, a one-button message is shown and no
    /// popup opens.
    /// </summary>
    public void onItemClicked(ShopTemplate data)
    {
        if (data.historyMaxCount <= 0 && data.todayMaxCount <= 0)
        {
        }
        else if (data.historyMaxCount > 0 && data.todayMaxCount <= 0)
        {
            int aaaa = data.historyMaxCount - data.historyBuy;
            if (aaaa <= 0)
            {
                SanguoHome.instance.popupLayerCode.initWidget(LocalizationLoader.getNS(40118), null, null);
                SanguoHome.instance.popupLayerCode.setShow2Button(false);
                return;
            }
        }
        else if (data.historyMaxCount <= 0 && data.todayMaxCount > 0)
        {
            int bbb = data.todayMaxCount - data.todayBuy;
            if (bbb <= 0)
            {
                SanguoHome.instance.popupLayerCode.initWidget(LocalizationLoader.getNS(40118), null, null);
                SanguoHome.instance.popupLayerCode.setShow2Button(false);
                return;
            }
        }
        else
        {
            int aaa = data.historyMaxCount - data.historyBuy;
            if (aaa <= 0)
            {
                SanguoHome.instance.popupLayerCode.initWidget(LocalizationLoader.getNS(40118), null, null);
                SanguoHome.instance.popupLayerCode.setShow2Button(false);
                return;
            }
        }
        // The popup is parented under this panel at its origin and calls OnGaomaiClick on confirm.
        GameObject obj = Instantiate(shopCellObject) as GameObject;
        obj.transform.parent = gameObject.transform;
        obj.transform.localScale = new Vector3(1, 1, 1);
        obj.transform.localPosition = new Vector3(0, 0, 0);
        ShopPopupLayer item = obj.GetComponent<ShopPopupLayer>();
        item.initWidget(OnGaomaiClick, data, 1);
    }
    #endregion

    /// <summary>
    /// Plays audio clip 12 before dispatching on the clicked object's name. The refresh button does
    /// not spend anything directly: it asks for confirmation with the cost formatted into the
    /// message, and CallUp runs on confirm.
    /// </summary>
    private void ButFunClicked(GameObject obj)
    {
        AudioSourcePrefab.instance.audio[12].Play();
        switch (obj.name)
        {
            case "GiftBagButton":
                OnLibaoButtonClicked();
                break;
            case "GemButton":
                OnZhuangbeiButtonClicked();
                break;
            case "ToolButton":
                OnDaojiButtonClicked();
                break;
            case "InlayButtonSprite":
                OnGotoXQClicked();
                break;
            case "LeftMaxBackButton":
                OnBackClicked();
                break;
            case "UpdateButtonSprite":
                if (shopType == ShopType.ST_Libao)
                {
                    int needDiamon = SanguoPlayer.getUpdateCountShop(SanguoPlayer.instance.getStageDictValue(DailyState.REFRESHDISCOUNT_SHOP_GIFT_REFRESH_COUNT));

                    PopupLayer.instance.initWidget(string.Format(LocalizationLoader.getNS(40896), needDiamon), CallUp, null);
                }
                else
                {
                    int needDiamon = SanguoPlayer.getUpdateCountShop(SanguoPlayer.instance.getStageDictValue(DailyState.REFRESHDISCOUNT_SHOP_PROP_REFRESH_COUNT));

                    PopupLayer.instance.initWidget(string.Format(LocalizationLoader.getNS(40896), needDiamon), CallUp, null);
                }
                
                break;
        }
    }

    /// <summary>
    /// Recomputes the cost at confirm time from the same counter updateUI uses, and sends the
    /// refresh request only when IsDiamonEnoughFor passes; the reply redraws through updateUI.
    /// </summary>
    void CallUp()
    {
        if (shopType == ShopType.ST_Libao)
        {
            int needDiamon = SanguoPlayer.getUpdateCountShop(SanguoPlayer.instance.getStageDictValue(DailyState.REFRESHDISCOUNT_SHOP_GIFT_REFRESH_COUNT));
            if (SanguoPlayer.instance.IsDiamonEnoughFor(needDiamon))
            {
                SanguoNetShop sns = new SanguoNetShop();
                sns.getGiftShopUp(callGiftShopUp);
            }
        }
        else
        {
            int needDiamon = SanguoPlayer.getUpdateCountShop(SanguoPlayer.instance.getStageDictValue(DailyState.REFRESHDISCOUNT_SHOP_PROP_REFRESH_COUNT));
            if (SanguoPlayer.instance.IsDiamonEnoughFor(needDiamon))
            {
                SanguoNetShop sns = new SanguoNetShop();
                sns.getToolShopUp(callGiftShopUp);
            }
        }
    }

    void callGiftShopUp(int code)
    {
        updateUI();
    }

    void callToolShopUp(int code)
    {
        updateUI();
    }


    /// <summary>
    /// The tab buttons only act when the tab actually changes, so clicking the active tab neither
    /// rebuilds cells nor scrolls.
    /// </summary>
    void OnLibaoButtonClicked()
    {
        if (shopType != ShopType.ST_Libao)
        {
            shopType = ShopType.ST_Libao;
            updateUI();
            scrollView.ResetPosition();
        }
    }

    void OnZhuangbeiButtonClicked()
    {
        if (shopType != ShopType.ST_Baoshi)
        {
            shopType = ShopType.ST_Baoshi;
            updateUI();
            scrollView.ResetPosition();
        }
    }

    void OnDaojiButtonClicked()
    {
        if (shopType != ShopType.ST_Daoju)
        {
            shopType = ShopType.ST_Daoju;
            updateUI();
            scrollView.ResetPosition();
        }
    }


    /// <summary>
    /// Reverses callShop: it restores the NPC scene state, returns the camera, re-enables touch,
    /// moves this panel off to x = 1300, brings jiuguanAndShopPanel back to the origin and pops the
    /// UI id pushed in initWidget. OnGotoXQClicked also closes through here.
    /// </summary>
    public void OnBackClicked()
    {
        SanguoHome.instance.setEnterNPCSceneStage(false);
        onExit(false);
        SanguoHome.instance.currentTarget.moveCameraBackFromPivot(true);
        SanguoHome.instance.touchPanel.onEnter(false);
        gameObject.transform.localPosition = new Vector3(1300, 0, 0);
        jiuguanAndShopPanel.transform.localPosition = new Vector3(0, 0, 0);
        NPCTalkRandPanel.instance.initWidget(3);
        WQPUIManage.Instance.PopUIID();
    }

    /// <summary>
    /// When a timed update is due, this reloads all three lists through initData and returns true
    /// so the caller drops the pending purchase.
    /// </summary>
    private bool IsUpdateGameShop()
    {
        if (SanguoPlayer.instance.IsUpdateGameShop(SanguoPlayer.instance.gameShopGift[0].dataTime))
        {
            Debug.Log("整点刷新数据");
            initData();
            return true;
        }
        return false;
    }

    /// <summary>
    /// Kept for the reply callbacks, which receive only a code or a message; a second purchase sent
    /// before the first reply arrives overwrites these.
    /// </summary>
    ShopTemplate buyShopTemp = null;
    int buyCount = 0;
    /// <summary>
    /// Validation order: history limit, today limit, then funds. moneyType 1 checks gold and 2
    /// checks diamonds, at money2 * num (for example 50 * 3 = 150); other moneyType values skip the
    /// funds check. The gem tab sends num, while the gift and tool requests send only sid and first
    /// test whether a timed update is due.
    /// </summary>
    public void OnGaomaiClick(ShopTemplate e, int num)
    {
        if (e.historyMaxCount > 0 && num > e.historyMaxCount - e.historyBuy)
        {
            SanguoHome.instance.popupLayerCode.initWidget(LocalizationLoader.getNS(40119), null, null);
            return;
        }
        if (e.todayMaxCount > 0 && num > e.todayMaxCount - e.todayBuy)
        {
            SanguoHome.instance.popupLayerCode.initWidget(LocalizationLoader.getNS(40120), null, null);
            return;
        }
        if (e.moneyType == 1 && !SanguoPlayer.instance.IsGoldEnoughFor(e.money2 * num))
        {
            return;
        }
        if (e.moneyType == 2 && !SanguoPlayer.instance.IsDiamonEnoughFor(e.money2 * num))
        {
            return;
        }
        
        buyShopTemp = e;
        buyCount = num;
        if (shopType == ShopType.ST_Libao)
        {
            if (IsUpdateGameShop())
            {
                return;
            }
            SanguoNetShop sns = new SanguoNetShop();
            sns.getGiftShopBuy(e.sid, callGiftShopBuy);
        }
        else if (shopType == ShopType.ST_Baoshi)
        {
            SanguoNetShop sns = new SanguoNetShop();
            sns.getGemShopBuy(e.sid, num, returnGaomaiShop);
        }
        else
        {
            if (IsUpdateGameShop())
            {
                return;
            }
            SanguoNetShop sns = new SanguoNetShop();
            sns.getToolShopBuy(e.sid, callToolShopBuy);
        }

        // Reported right after the request is sent, before any reply, and only for diamond
        // purchases.
        if (e.moneyType == 2)
        {
            ReYun.Game_SetEconomy(LocalizationLoader.getNS(e.name), num, e.money2 * num, SanguoPlayer.instance.level);
        }
    }

    /// <summary>
    /// Reads the reply as one skipped byte, an int count, then count pairs of (short sid, int num),
    /// stored flat as [sid0, num0, sid1, num1, ...]; a count of 2 gives an array of length 4. All
    /// pairs go into a single SanguoReward for the award popup.
    /// </summary>
    void returnGaomaiShop(NetMessageModel message)
    {
        message.ReadByte();
        int rewardCount = message.ReadInt();

        SanguoReward ward = new SanguoReward();

        ArrayList reArr = new ArrayList();
        reArr.Add(ward);

        ward.itemSIDs = new int[rewardCount * 2];
        for (int i = 0; i < rewardCount; i++)
        {
            int sid = message.ReadShort();
            int num = message.ReadInt();
            ward.itemSIDs[2 * i] = sid;
            ward.itemSIDs[2 * i + 1] = num;
        }
        AwardPopupPanel.instance.initWidget(reArr, null, AwardPopupPanel.AwakePopupType.APT_Node);

        // The history limit takes precedence over the daily limit. Once the bought count reaches
        // its limit, the entry with the same sid is removed from gameShopGem, so the next redraw
        // drops it.
        if (buyShopTemp.historyMaxCount > 0)
        {
            buyShopTemp.historyBuy += buyCount;
            if (buyShopTemp.historyBuy >= buyShopTemp.historyMaxCount)
            {
                for (int i = 0; i < SanguoPlayer.instance.gameShopGem.Count; i++)
                {
                    if (buyShopTemp.sid == SanguoPlayer.instance.gameShopGem[i].sid)
                    {
                        SanguoPlayer.instance.gameShopGem.RemoveAt(i);
                        break;
                    }
                }
            }
        }
        else if (buyShopTemp.todayMaxCount > 0)
        {
            buyShopTemp.todayBuy += buyCount;
            if (buyShopTemp.todayBuy >= buyShopTemp.todayMaxCount)
            {
                for (int i = 0; i < SanguoPlayer.instance.gameShopGem.Count; i++)
                {
                    if (buyShopTemp.sid == SanguoPlayer.instance.gameShopGem[i].sid)
                    {
                        SanguoPlayer.instance.gameShopGem.RemoveAt(i);
                        break;
                    }
                }
            }
        }
        updateUI();
    }

    /// <summary>
    /// Marks the matching gift entry as bought by sid instead of adjusting counters, then redraws.
    /// </summary>
    void callGiftShopBuy(int code)
    {
        for (int i = 0; i < SanguoPlayer.instance.gameShopGift.Count; i++)
        {
            if (buyShopTemp.sid == SanguoPlayer.instance.gameShopGift[i].sid)
            {
                SanguoPlayer.instance.gameShopGift[i].isBuy = true;
                break;
            }
        }
        updateUI();
    }

    /// <summary>
    /// Same as callGiftShopBuy, but for gameShopTool.
    /// </summary>
    void callToolShopBuy(int code)
    {
        for (int i = 0; i < SanguoPlayer.instance.gameShopTool.Count; i++)
        {
            if (buyShopTemp.sid == SanguoPlayer.instance.gameShopTool[i].sid)
            {
                SanguoPlayer.instance.gameShopTool[i].isBuy = true;
                break;
            }
        }
        updateUI();
    }

    /// <summary>
    /// Gated by function 10009. It clears gotoTagValue and closes the shop before following the
    /// shortcut path, so the shop's UI id is popped first.
    /// </summary>
    public void OnGotoXQClicked()
    {
        if (!BtnFunManager.getInstance().CheckBtnIsOpenBySid(10009))
        {
            return;
        }
        SanguoHome.gotoTagValue = -1;
        OnBackClicked();
        SanguoHome.shortcut(SanguoHome.instance.gameObject, "shortcutSlideSmith/checkNPC_FumoButton");
    }

    //整理排序
    void sortShop()
    {
        // Copies the active tab's list into a new list, sorts it, and replaces m_listShop, so the
        // SanguoPlayer lists keep their own order.
        m_listShop.Clear();
        List<ShopTemplate> listTemp = new List<ShopTemplate>();
        if (shopType == ShopType.ST_Libao)
        {
            for (int i = 0; i < SanguoPlayer.instance.gameShopGift.Count; i++)
            {
                listTemp.Add(SanguoPlayer.instance.gameShopGift[i]);
            }
        }
        else if (shopType == ShopType.ST_Baoshi)
        {
            for (int i = 0; i < SanguoPlayer.instance.gameShopGem.Count; i++)
            {
                listTemp.Add(SanguoPlayer.instance.gameShopGem[i]);
            }
        }
        else
        {
            for (int i = 0; i < SanguoPlayer.instance.gameShopTool.Count; i++)
            {
                listTemp.Add(SanguoPlayer.instance.gameShopTool[i]);
            }
        }

        // Returns 1 when s1.index is larger and -1 otherwise, so entries are sorted by ascending
        // index.
        SanguoPlayer.mySortList<ShopTemplate>(listTemp, (ShopTemplate s1, ShopTemplate s2) =>
        {

            if (s1.index > s2.index)
            {
                return 1;
            }
            return -1;
        });
        m_listShop = listTemp;
    }
}

/// <summary>
/// Entry panel with two NPC buttons and a shop update countdown. Each button opens its own layer,
/// and the panel moves aside while that layer is open.
/// </summary>
public class TavrenAndShopLayer : SanguoPanel
{
    GameObject TopComObj;

    TopComPrefab topComPrefab;

    RENRELIOTimeScript timeScript;

    GameObject ShopTimeObj;
    UILabel ShopTimeLabel1;
    UILabel ShopTimeLabel2;

    public UIWidget jiuguanPanel;
    public UIWidget shopPanel;

    GameObject checkNPC_pub;
    GameObject ShopEntranceButton;
    void Start()
    {
       
    }

    #region touch
    /// <summary>
    /// Gated by function 10018. When showNpcTalk returns true, callTavren stays as its callback;
    /// otherwise the pending callback is cleared, the NPC talk panel closes, and callTavren runs at
    /// once.
    /// </summary>
    void OnTavrenClicked(GameObject obj)
    {
        if (BtnFunManager.getInstance().CheckBtnIsOpenBySid(10018))
        {
            bool bo = TaskWidget.instance.showNpcTalk(1, callTavren);
            if (!bo)
            {
                TaskWidget.instance.finideCallBack = null;
                NPCTalkRandPanel.instance.OnBackClicked();
                callTavren();
            }
        }
    }

    /// <summary>
    /// Moves this panel off to x = 1300 and brings jiuguanPanel to the origin after moving the
    /// camera.
    /// </summary>
    void callTavren()
    {
        SanguoHome.instance.setEnterNPCSceneStage(true);
        SanguoHome.instance.npcMachao.play();
        SanguoHome.instance.currentTarget.moveCameraToPivot(SanguoHome.instance.cameraPivotItemShop);
        SanguoHome.instance.touchPanel.onExit(false);
        TavrenLayer.instance.initWidget();
        gameObject.transform.localPosition = new Vector3(1300, 0, 0);
        jiuguanPanel.transform.localPosition = new Vector3(0, 0, 0);
    }

    /// <summary>
    /// Same flow as OnTavrenClicked, with function 10017, talk id 3 and callShop.
    /// </summary>
    void OnShopClicked(GameObject obj)
    {
        if (BtnFunManager.getInstance().CheckBtnIsOpenBySid(10017))
        {
            bool bo = TaskWidget.instance.showNpcTalk(3, callShop);
            if (!bo)
            {
                TaskWidget.instance.finideCallBack = null;
                NPCTalkRandPanel.instance.OnBackClicked();
                callShop();
            }
        }
    }



    /// <summary>
    /// Public, so it can open the shop without the NPC talk step. It calls
    /// ShopLayer.instance.initWidget, then moves this panel off to x = 1300 and brings shopPanel to
    /// the origin.
    /// </summary>
    public void callShop()
    {
        SanguoHome.instance.setEnterNPCSceneStage(true);
        SanguoHome.instance.npcLaobanniang.play();
        SanguoHome.instance.currentTarget.moveCameraToPivot(SanguoHome.instance.cameraPivotHeroShop);
        SanguoHome.instance.touchPanel.onExit(false);
        ShopLayer.instance.initWidget();
        gameObject.transform.localPosition = new Vector3(1300, 0, 0);
        shopPanel.transform.localPosition = new Vector3(0, 0, 0);
    }


    #endregion

    /// <summary>
    /// Repeats the lookups and listener setup on every entry. The timer is paused here and
    /// restarted by initTime with a fresh value. CallShopTime is registered with SanguoHome only
    /// when that instance exists, and onExit clears it.
    /// </summary>
    public override void onEnter(bool animated, bool m = false)
    {
        timeScript = gameObject.GetComponent<RENRELIOTimeScript>();
        ShopTimeLabel1 = SanguoPlayer.getObjByName(gameObject, "ShopTimeLabel1").GetComponent<UILabel>();
        ShopTimeLabel2 = SanguoPlayer.getObjByName(gameObject, "ShopTimeLabel2").GetComponent<UILabel>();
        ShopTimeLabel1.text = LocalizationLoader.getNS(40898);
        ShopTimeObj = SanguoPlayer.getObjByName(gameObject, "ShopTimeObj");
        timeScript.Pause();

        GuideManage.getInstance.setCurrentScreneID(3); 

        base.onEnter(animated);
        NPCTalkRandPanel.instance.initWidget(3);
        TopComObj = SanguoPlayer.getObjByName(gameObject, "TopComPrefab");
        topComPrefab = TopComObj.GetComponent<TopComPrefab>();
        topComPrefab.initWidget(TopComType.TCT_Tavren, null, null);

        ShopEntranceButton = SanguoPlayer.getObjByName(gameObject, "ShopBut");
        UIEventListener.Get(ShopEntranceButton).onPress = onPress;
        UIEventListener.Get(ShopEntranceButton).onClick = OnShopClicked;

        checkNPC_pub = SanguoPlayer.getObjByName(gameObject, "checkNPC_pub");
        UIEventListener.Get(checkNPC_pub).onPress = onPress;
        UIEventListener.Get(checkNPC_pub).onClick = OnTavrenClicked;

        initTime();
        if (SanguoHome.instance != null)
        {
            SanguoHome.instance.setShopCall(CallShopTime);
        }
    }

    /// <summary>
    /// Forwards press and release on both NPC buttons to SanguoHome.
    /// </summary>
    void onPress(GameObject obj, bool b)
    {
        if (b)
        {
            SanguoHome.instance.onPress();
        }
        else
        {
            SanguoHome.instance.onRelease();
        }
    }

    /// <summary>
    /// Unregisters the shop-time callback before the base exit so SanguoHome stops toggling
    /// ShopTimeObj.
    /// </summary>
    public override void onExit(bool animated)
    {
        if (SanguoHome.instance != null)
        {
            SanguoHome.instance.setShopCall(null);
        }
        base.onExit(animated);

        if (NPCTalkRandPanel.instance != null)
        {
            NPCTalkRandPanel.instance.OnBackClicked();
        }
    }



    void CallShopTime(bool b)
    {
        ShopTimeObj.SetActive(b);
    }

    /// <summary>
    /// Starts the countdown from getUpdateGameShop, with UpdateTime as the tick callback.
    /// </summary>
    void initTime()
    {
        int leftTime = SanguoPlayer.instance.getUpdateGameShop();
        timeScript.InitData(leftTime, UpdateTime, true);
        timeScript.Play();
    }

    /// <summary>
    /// Formats t as seconds into HH:MM:SS. For example, 3725 gives 1 h, 2 m, 5 s, which prints as
    /// "01:02:05". Hours are not wrapped at 24, so 90000 prints as "25:00:00".
    /// </summary>
    void UpdateTime(int t)
    {
        int m_h = t / 3600;
        int m_m = t % 3600 / 60;
        int m_s = t % 3600 % 60;

        ShopTimeLabel2.text = m_h.ToString("D2") + ":" + m_m.ToString("D2") + ":" + m_s.ToString("D2");
    }
}
