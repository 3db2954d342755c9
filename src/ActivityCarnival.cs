/*
 * Runs a four-day event panel of achievement tasks. initWidget builds localized names and groups
 * every achievement template by its carnival day into m_CurShowList, using state from
 * m_achievementList where present. It binds the left day buttons and up to three top category
 * buttons, lists the selected day and category through the initGrid coroutine, and marks days that
 * have claimable tasks. Days after m_curServerDay are locked. A buy view can replace the task list
 * to offer a pack priced from a player template. Update ticks that view's remaining-time label and
 * the panel's end countdown.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

public class ActivityCarnival : MonoBehaviour {
    public static ActivityCarnival instance = null;

    /// <summary>
    /// Keyed by achievement sid. FiltAchList takes each task's state from here, and any sid missing
    /// from it is listed with statue 0.
    /// </summary>
    public Dictionary<int, AchieveMentInfo> m_achievementList = new Dictionary<int, AchieveMentInfo>();
    /// <summary>
    /// Days 1 through m_curServerDay are open. Later day buttons only raise a toast, and their
    /// tasks are never checked for claimable markers.
    /// </summary>
    public int m_curServerDay;

    /// <summary>
    /// Day buttons keyed by their m_curDay, rebuilt in initWidget. Two buttons with the same day
    /// would make Dictionary.Add throw.
    /// </summary>
    public Dictionary<int, CarnivalBtnInfo> m_btnsInfoList = new Dictionary<int, CarnivalBtnInfo>();

    public GameObject ObjBtnRoot;
    public GameObject BtnNewPlayerAward;
    /// <summary>
    /// One-based selected day. It is the key into m_btnsInfoList and m_CurShowList, and minus one
    /// it is the row of m_funNames.
    /// </summary>
    public int yetSelectDay = 1; 
    public GameObject CarnivalScrollRoot;
    public GameObject CarnivalItem;

    public GameObject TypeBtn01;
    public GameObject TypeBtn02;
    public GameObject TypeBtn03;
    public List<GameObject> m_FunList = new List<GameObject>();
    public string[] btnNames;
    /// <summary>
    /// Index into the selected day's m_InsideType, matched against each top button's m_funIndex.
    /// </summary>
    public int yetSelectFun = 0;
    /// <summary>
    /// One row per day and one column per category. An empty string fills the slot where a day has
    /// only two categories.
    /// </summary>
    public string[,] m_funNames;
    /// <summary>
    /// Maps day 1 to 4 to that day's tasks. It is rebuilt by FiltAchList and read by the top
    /// buttons, the grid and the day markers.
    /// </summary>
    public Dictionary<int, List<AchieveMentInfo>> m_CurShowList = new Dictionary<int, List<AchieveMentInfo>>();
    /// <summary>
    /// Seconds of frame time curDetal must exceed before the buy-view timer label is rewritten.
    /// </summary>
    public float m_refreshDetal = 1.0f;

    public GameObject obj_right;
    public GameObject obj_BuyLB;

    public UILabel LabelTimeCount;
    /// <summary>
    /// Price and prize sid of the pack, both parsed in InitAndShowBuyView from the same template
    /// string.
    /// </summary>
    public int m_buLbCast;
    public int m_lbPrizeSid;
    public float curDetal = 0;
    /// <summary>
    /// End of the pack's timer, built from the same stage value that m_isBuyedLb tests.
    /// </summary>
    public DateTime m_timeOut;

    /// <summary>
    /// Any nonzero stage value counts as bought; zero means not bought.
    /// </summary>
    public bool m_isBuyedLb { get {
            if (SanguoPlayer.instance.getStageDictValue(DailyState.CARNIVAL_NOVICE_PACKS_CD) == 0)
                return false;
            return true;
        } 
    }

    public UILabel labelCountDown;
    public UILabel labelOpenTime;
    public bool beginCount;
    public float countFloat = 0;
    public GameObject m_curDia = null;
    /// <summary>
    /// One marker per day button, in the order GetComponentsInChildren returned them. FiltDia
    /// indexes it 0 to 3.
    /// </summary>
    public List<GameObject> m_leftDia = new List<GameObject>();

    public UILabel LabelWTitle;
    void Awake()
    {
        instance = this;
        // Hidden far off screen; initWidget moves it back into view.
        this.gameObject.transform.localPosition = new Vector3(5000, 5000, 0);
    }

    void Start()
    {

    }

    /// <summary>
    /// Set only through hideRightOrShow and cleared by OnBackClicked.
    /// </summary>
    public bool isInBuyView = false;
    void Update()
    {
        // The timer label is only maintained while the buy view is open and the pack is bought.
        if (isInBuyView && m_isBuyedLb)
        {
            if (SanguoPlayer.getConvertFromUnixTimestamp() < m_timeOut)
            {
                curDetal += Time.deltaTime;
                if (curDetal > m_refreshDetal)
                {
                    // Example: 1 day 2 h 3 min 4 s left shows as the localized prefix, "1", the
                    // day word, then "02:03:04" because of the D2 padding.
                    TimeSpan dspan = (m_timeOut - SanguoPlayer.getConvertFromUnixTimestamp());
                    LabelTimeCount.text = LocalizationLoader.getNS(30440) + dspan.Days + LocalizationLoader.getNS(40776) + dspan.Hours.ToString("D2") + ":" + dspan.Minutes.ToString("D2") + ":" + dspan.Seconds.ToString("D2");
                }
            }
            else
            {
                // The timer has run out, so a fixed localized text replaces the countdown.
                LabelTimeCount.text = LocalizationLoader.getNS(40001);
            }
        }

        if (beginCount)
            beginCount = RunActivityPanel.instance.EndTimeCountDown(ref countFloat, RunActivityPanel.HideTime_Carnival, labelCountDown);
    }
    public void initWidget()
    {
        // Labels for the day buttons, given out in the order the buttons are found under
        // ObjBtnRoot, so child order decides each day's label.
        btnNames = new string[] { LocalizationLoader.getNS(30427), LocalizationLoader.getNS(30428), LocalizationLoader.getNS(30429), LocalizationLoader.getNS(2099) };
        m_funNames = new string[,] { { LocalizationLoader.getNS(30430), LocalizationLoader.getNS(30431), LocalizationLoader.getNS(30432) }, { LocalizationLoader.getNS(30433), LocalizationLoader.getNS(30434), LocalizationLoader.getNS(30435) }, { LocalizationLoader.getNS(30436), LocalizationLoader.getNS(30437), "" }, { LocalizationLoader.getNS(30438), LocalizationLoader.getNS(30439), "" } };
        this.gameObject.transform.localPosition = new Vector3(-110, 0, 0);
        // Must run before InitTopBtn, initGrid and FiltDia, which all read m_CurShowList.
        FiltAchList();
        obj_right = SanguoPlayer.getObjByName(gameObject, "obj_right");
        obj_BuyLB = SanguoPlayer.getObjByName(gameObject, "obj_BuyLB");

        m_FunList.Clear();

        TypeBtn01 = SanguoPlayer.getObjByName(gameObject, "TypeBtn01");
        TypeBtn02 = SanguoPlayer.getObjByName(gameObject, "TypeBtn02");
        TypeBtn03 = SanguoPlayer.getObjByName(gameObject, "TypeBtn03");

        LabelWTitle = SanguoPlayer.getObjByName(gameObject, "LabelWTitle").GetComponent<UILabel>();
        labelCountDown = SanguoPlayer.getObjByName(gameObject, "labelCountDown").GetComponent<UILabel>();

        UIEventListener.Get(TypeBtn01).onClick = BtnTopClick;
        UIEventListener.Get(TypeBtn02).onClick = BtnTopClick;
        UIEventListener.Get(TypeBtn03).onClick = BtnTopClick;
        m_FunList.Add(TypeBtn01);
        m_FunList.Add(TypeBtn02);
        m_FunList.Add(TypeBtn03);

        // Each opening resets the selection to day 1 and the first category.
        yetSelectDay = 1; yetSelectFun = 0;
        UIEventListener.Get(TypeBtn01).onClick = BtnTopClick;
        CarnivalScrollRoot = SanguoPlayer.getObjByName(gameObject, "CarnivalScrollRoot");
        CarnivalItem = SanguoPlayer.getObjByName(gameObject, "CarnivalItem");
        ObjBtnRoot = SanguoPlayer.getObjByName(gameObject, "ObjBtnRoot");
        BtnNewPlayerAward = SanguoPlayer.getObjByName(gameObject, "BtnNewPlayerAward");

        SanguoPlayer.getObjByName(BtnNewPlayerAward, "Label").GetComponent<UILabel>().text = LocalizationLoader.getNS(30441);
        UIEventListener.Get(BtnNewPlayerAward).onClick = BtnFunClick;

        m_btnsInfoList.Clear();
        // Passing true includes inactive day buttons, so hidden ones are still registered and
        // labelled.
        CarnivalBtnInfo[] btninfos = ObjBtnRoot.GetComponentsInChildren<CarnivalBtnInfo>(true);
        m_leftDia.Clear();
        for (int i = 0; i < btninfos.Length; i++)
        {
            m_btnsInfoList.Add(btninfos[i].m_curDay, btninfos[i]);
            SanguoPlayer.getObjByName(btninfos[i].gameObject, "Label").GetComponent<UILabel>().text = btnNames[i];
            m_leftDia.Add(SanguoPlayer.getObjByName(btninfos[i].gameObject, "Sprite"));
            UIEventListener.Get(btninfos[i].gameObject).onClick = FunLeftClick;
        }
        LabelTimeCount = SanguoPlayer.getObjByName(gameObject, "LabelTimeCount").GetComponent<UILabel>();
        labelOpenTime = SanguoPlayer.getObjByName(gameObject, "labelOpenTime").GetComponent<UILabel>();
        // createPlayerTime is in seconds and is scaled to milliseconds for the converter. The
        // label shows the creation date, a separator, then on a new line the event end date.
        labelOpenTime.text = SanguoPlayer.getConvertFromUnixTimestamp(SanguoPlayer.instance.createPlayerTime * 1000L).ToString("yyyy-MM-dd") + LocalizationLoader.getNS(30315) + "\n" + RunActivityPanel.HideTime_Carnival.ToString("yyyy-MM-dd");
        LabelWTitle.text = LocalizationLoader.getNS(30442);
        InitTopBtn();
        setLeftBtn();
        setTopBtn();
        // Opens on the task list, not the buy view.
        hideRightOrShow(false);
        countFloat = 0;
        beginCount = true;

        // The grid fills on a later frame, while FiltDia below updates the day markers right away.
        StartCoroutine(initGrid(yetSelectDay, yetSelectFun));
        FiltDia();
    }

    public void BtnFunClick(GameObject obj)
    {
        // One handler serves two buttons, told apart by GameObject name.
        switch (obj.name)
        {
            case "BtnNewPlayerAward":
                hideRightOrShow(true);
                InitAndShowBuyView();
                break;
            case "BtnBuyLb":
                // With too few diamonds nothing happens here. With enough, VIP level 1 or more
                // opens a confirm popup that calls SureToBuy, and VIP 0 only gets a toast.
                if (SanguoPlayer.instance.IsDiamonEnoughFor(m_buLbCast))
                {
                    if (SanguoPlayer.instance.vipLevel >= 1)
                        PopupLayer.instance.initWidget(string.Format(LocalizationLoader.getNS(30445), m_buLbCast), SureToBuy, null);
                    else
                        SanguoHome.xialaList.Add(LocalizationLoader.getNS(30447));
                }
                break;
        }
    }

    public void SureToBuy()
    {
        SanguoNetGameActivity netActivity = new SanguoNetGameActivity();
        netActivity.BuyCarnivalNew(HandleMsgOfBuyLb);
    }
    public void HandleMsgOfBuyLb(NetMessageModel message)
    {
        // The leading byte is skipped. The shown reward is built from the pack's prize template,
        // with its gold mapped to diamonds and its money to gold.
        message.ReadByte();
        PrizeTemplate prize = PrizeTemplate.getPrizeTemplate(m_lbPrizeSid);

        ArrayList arr = new ArrayList();
        SanguoReward rw = new SanguoReward();
        rw.diamond = prize.gold;
        rw.gold = prize.money;

        arr.Add(rw);
        AwardPopupPanel.instance.initWidget(arr, null, AwardPopupPanel.AwakePopupType.APT_Node);

        // Rebuilds the buy view so the button and bought label follow the current stage value.
        InitAndShowBuyView();
    }

    public void InitAndShowBuyView()
    {
        // The stage value is in seconds and is scaled to milliseconds, as with the creation time.
        m_timeOut = SanguoPlayer.getConvertFromUnixTimestamp(SanguoPlayer.instance.getStageDictValue(DailyState.CARNIVAL_NOVICE_PACKS_CD) * 1000L);
        GameObject BtnBuyLb = SanguoPlayer.getObjByName(obj_BuyLB, "BtnBuyLb");
        UILabel LabelCast = SanguoPlayer.getObjByName(obj_BuyLB, "LabelCast").GetComponent<UILabel>();
        UILabel LabelTitle = SanguoPlayer.getObjByName(obj_BuyLB, "LabelTitle").GetComponent<UILabel>();

        UILabel LabelTitle01 = SanguoPlayer.getObjByName(obj_BuyLB, "LabelTitle01").GetComponent<UILabel>();
        UILabel LabelTitle02 = SanguoPlayer.getObjByName(obj_BuyLB, "LabelTitle02").GetComponent<UILabel>();
        UILabel LabelTitle03 = SanguoPlayer.getObjByName(obj_BuyLB, "LabelTitle03").GetComponent<UILabel>();
        UILabel LabelTitle04 = SanguoPlayer.getObjByName(obj_BuyLB, "LabelTitle04").GetComponent<UILabel>();
        UILabel LabelTitle05 = SanguoPlayer.getObjByName(obj_BuyLB, "LabelTitle05").GetComponent<UILabel>();
        UILabel LabelTitle06 = SanguoPlayer.getObjByName(obj_BuyLB, "LabelTitle06").GetComponent<UILabel>();
        UILabel LabelBuyed = SanguoPlayer.getObjByName(obj_BuyLB, "LabelBuyed").GetComponent<UILabel>();
        LabelBuyed.text = LocalizationLoader.getNS(30060);
        // Template 3009's levelUpExps holds "prizeSid,price". Example: "501,200" shows prize 501's
        // gold and money and sets the cost to 200.
        PlayerTemplate playerTem = PlayerTemplate.getTemplate(3009);
        string[] t_pris = playerTem.levelUpExps.Split(',');
        PrizeTemplate prize = PrizeTemplate.getPrizeTemplate(Int32.Parse(t_pris[0]));
        LabelTitle01.text = LocalizationLoader.getNS(30443);
        LabelTitle02.text = LocalizationLoader.getNS(2802) + "+" + prize.gold;
        LabelTitle03.text = LocalizationLoader.getNS(2800) + "+" + prize.money;

        m_lbPrizeSid = Int32.Parse(t_pris[0]);
        m_buLbCast = Int32.Parse(t_pris[1]);
        LabelCast.text = t_pris[1];
        LabelTitle.text = LocalizationLoader.getNS(30059);

        LabelTitle04.text = LocalizationLoader.getNS(30441);
        LabelTitle05.text = LocalizationLoader.getNS(30444);
        LabelTitle06.text = LocalizationLoader.getNS(30447);

        // Once bought, the button and its hint are hidden and the bought label shows. The click
        // binding is only set while the pack can still be bought.
        if (m_isBuyedLb)
        {
            BtnBuyLb.SetActive(false);
            LabelBuyed.gameObject.SetActive(true);
            LabelTitle06.gameObject.SetActive(false);
        }
        else
        {
            BtnBuyLb.SetActive(true);
            LabelBuyed.gameObject.SetActive(false);
            LabelTitle06.gameObject.SetActive(true);
            UIEventListener.Get(BtnBuyLb).onClick = BtnFunClick;
        }
    }

    /// <summary>
    /// Shows either the task list or the buy view and keeps isInBuyView in step for Update.
    /// </summary>
    public void hideRightOrShow(bool _isHide)
    {
        obj_right.SetActive(!_isHide);
        obj_BuyLB.SetActive(_isHide);
        isInBuyView = _isHide;
    }

    /// <summary>
    /// For each of the four days, shows its marker if the day is open and any of its tasks has
    /// statue 1. Returns whether any day got one. Needs m_CurShowList keys 1 to 4 and at least four
    /// markers.
    /// </summary>
    public bool FiltDia()
    {
        bool ret = false;
        for (int i = 0; i < 4; i++)
        {
            bool yetShow = false;
            if (i < m_curServerDay)
            {
                List<AchieveMentInfo> _items = m_CurShowList[i + 1];
                for (int j = 0; j < _items.Count; j++)
                {
                    if (_items[j].statue == 1)
                    {
                        yetShow = true; ret = true; break;
                    }
                }
            }
            m_leftDia[i].SetActive(yetShow);
        }
        return ret;
    }

    public void FiltAchList()
    {
        // Scans every template once per day. A task's place in a day's list follows the
        // dictionary's enumeration order.
        m_CurShowList.Clear();
        for (int i = 1; i <= 4; i++)
        {
            List<AchieveMentInfo> onlyList = new List<AchieveMentInfo>();
            foreach (AchievementTemplate item in AchievementTemplate.manager.Values)
            {
                if (item.carnival == i)
                {
                    AchieveMentInfo _achInfo;
                    if (m_achievementList.ContainsKey(item.sid))
                        _achInfo = m_achievementList[item.sid];
                    else
                    {
                        // Placeholder for a task with no stored state. It is not added back to
                        // m_achievementList.
                        _achInfo = new AchieveMentInfo();
                        _achInfo.sid = (Int16)item.sid;
                        _achInfo.statue = 0;
                    }
                    onlyList.Add(_achInfo);
                }
            }
            m_CurShowList.Add(i, onlyList);
        }
    }

    /// <summary>
    /// Shows as many top buttons as the selected day has categories and gives each its event type
    /// and label. A button's marker is set when the day is open and any task of that event type has
    /// statue 1. Extra buttons are hidden.
    /// </summary>
    public void InitTopBtn()
    {
        CarnivalBtnInfo curSelect = m_btnsInfoList[yetSelectDay];
        for (int i = 0; i < m_FunList.Count; i++)
        {
            if (i < curSelect.m_InsideType.Count)
            {
                m_FunList[i].SetActive(true);
                m_FunList[i].GetComponent<CarnivalBtnInfo>().m_AchType = curSelect.m_InsideType[i];
                SanguoPlayer.getObjByName(m_FunList[i].gameObject, "Label").GetComponent<UILabel>().text = m_funNames[yetSelectDay - 1, i];
                bool yetShow = false;
                if (curSelect.m_curDay <= m_curServerDay)
                {
                    List<AchieveMentInfo> _items = m_CurShowList[yetSelectDay];
                    for (int j = 0; j < _items.Count; j++)
                    {
                        AchievementTemplate acTem = AchievementTemplate.getAchievementTemplate(_items[j].sid);
                        if (acTem.eventType == m_FunList[i].GetComponent<CarnivalBtnInfo>().m_AchType)
                        {
                            if (_items[j].statue == 1)
                            {
                                yetShow = true; break;
                            }
                        }
                    }
                }
                SanguoPlayer.getObjByName(m_FunList[i], "Sprite").SetActive(yetShow);
            }
            else { m_FunList[i].SetActive(false); }
        }
    }
    /// <summary>
    /// Lists the tasks of the given day whose event type matches category _fun, sorted by
    /// ReSortAchList. A full build replaces every existing row. A refresh rewrites existing rows in
    /// order and stops when rows run out, leaving any extra rows as they are.
    /// </summary>
    public IEnumerator initGrid(int _day, int _fun,bool isRefresh = false)
    {
        // Defers the rebuild to a later frame instead of running inside the click or initWidget
        // call.
        yield return new WaitForSeconds(0.001f);
        List<AchieveMentInfo> _ReSortList = ReSortAchList(m_CurShowList[_day]);
        
        CarnivalItemStatue[] statues = CarnivalScrollRoot.GetComponentsInChildren<CarnivalItemStatue>(true);

        if (!isRefresh)
        {
            // DestroyImmediate removes the old rows now, whereas Destroy would leave them in the
            // hierarchy until the end of the frame.
            for (int i = 0; i < statues.Length; i++)
                DestroyImmediate(statues[i].gameObject);
            for (int i = 0; i < _ReSortList.Count; i++)
            {
                AchievementTemplate tem = AchievementTemplate.getAchievementTemplate(_ReSortList[i].sid);
                if (tem != null && tem.eventType == m_btnsInfoList[yetSelectDay].m_InsideType[_fun])
                {
                    GameObject item = Instantiate(CarnivalItem) as GameObject;
                    item.transform.parent = CarnivalScrollRoot.transform;
                    item.transform.localScale = Vector3.one;
                    item.transform.localPosition = Vector3.zero;
                    item.SetActive(true);
                    // The component is added at runtime, and it is how later initGrid calls find
                    // these rows.
                    CarnivalItemStatue script = item.AddComponent<CarnivalItemStatue>();
                    script.m_info = _ReSortList[i];
                    script.RefreshItemInfo();
                }
            }
        }
        else
        {
            int ss = 0;
            for (int i = 0; i < _ReSortList.Count; i++)
            {
                AchievementTemplate tem = AchievementTemplate.getAchievementTemplate(_ReSortList[i].sid);
                if (tem != null && tem.eventType == m_btnsInfoList[yetSelectDay].m_InsideType[_fun] && ss < statues.Length)
                {
                    statues[ss].m_info = _ReSortList[i];
                    statues[ss].RefreshItemInfo();
                    ss++;
                }
            }
        }
        CarnivalScrollRoot.GetComponent<UIGrid>().repositionNow = true;
        SpringPanel panel = CarnivalScrollRoot.GetComponent<SpringPanel>();
        if (panel == null) { panel = CarnivalScrollRoot.AddComponent<SpringPanel>(); }
        // Springs the list back to a fixed position, so each rebuild starts at the top.
        panel.target = new Vector3(-4, 67, 0);
        panel.enabled = true;
    }

    /// <summary>
    /// Groups tasks by statue: 1 first, then 0, then 2, keeping input order within each group.
    /// Other values are dropped. Example: statues [0,2,1,0] become [1,0,0,2].
    /// </summary>
    public List<AchieveMentInfo> ReSortAchList(List<AchieveMentInfo> _list)
    {
        List<AchieveMentInfo> ret = new List<AchieveMentInfo>();
        List<AchieveMentInfo> achList = new List<AchieveMentInfo>();
        List<AchieveMentInfo> wccList = new List<AchieveMentInfo>();
        List<AchieveMentInfo> fljList = new List<AchieveMentInfo>();
        for (int i = 0; i < _list.Count; i++)
        {
            if (_list[i].statue == 0) { wccList.Add(_list[i]); continue; }
            if (_list[i].statue == 1) { achList.Add(_list[i]); continue; }
            if (_list[i].statue == 2) { fljList.Add(_list[i]); continue; }
        }
        ret.AddRange(achList);
        ret.AddRange(wccList);
        ret.AddRange(fljList);
        return ret;
    }

    public void BtnTopClick(GameObject obj)
    {
        CarnivalBtnInfo btnInfo = obj.GetComponent<CarnivalBtnInfo>();
        // Clicking the category that is already selected does nothing.
        if (yetSelectFun != btnInfo.m_funIndex)
        {
            yetSelectFun = btnInfo.m_funIndex;
            StartCoroutine(initGrid(yetSelectDay, yetSelectFun));
            setTopBtn();
        }
    }

    public void FunLeftClick(GameObject obj)
    {
        // Any day click returns to the task list, even for the current or a locked day.
        hideRightOrShow(false);
        CarnivalBtnInfo btnInfo = obj.GetComponent<CarnivalBtnInfo>();
        if (yetSelectDay != btnInfo.m_curDay)
        {
            if (btnInfo.m_curDay <= m_curServerDay)
            {
                yetSelectDay = btnInfo.m_curDay;
                yetSelectFun = 0;
                InitTopBtn();
                StartCoroutine(initGrid(yetSelectDay, yetSelectFun));
                setLeftBtn();
                setTopBtn();
            }
            else
            {
                // A locked day raises a toast with that day's number and keeps the current
                // selection.
                SanguoHome.xialaList.Add(string.Format(LocalizationLoader.getNS(30446), btnInfo.m_curDay));
            }
        }

    }

    /// <summary>
    /// Three sprites mark each day button: selected, open, or locked.
    /// </summary>
    public void setLeftBtn()
    {
        foreach (CarnivalBtnInfo item in m_btnsInfoList.Values)
        {
            if (item.m_curDay == yetSelectDay)
                item.gameObject.GetComponent<UISprite>().spriteName = "anjian0111";
            else if ((item.m_curDay) <= m_curServerDay)
                item.gameObject.GetComponent<UISprite>().spriteName = "anjian0112";
            else
                item.gameObject.GetComponent<UISprite>().spriteName = "anjian0112a";
        }
    }

    /// <summary>
    /// Highlights the button whose m_funIndex matches the selection and records its marker in
    /// m_curDia.
    /// </summary>
    public void setTopBtn()
    {
        for (int i = 0; i < m_FunList.Count; i++)
        {
            CarnivalBtnInfo tempInfo = m_FunList[i].GetComponent<CarnivalBtnInfo>();
            if (tempInfo.m_funIndex == yetSelectFun)
            {
                m_FunList[i].GetComponent<UISprite>().spriteName = "anjian2";
                m_curDia = SanguoPlayer.getObjByName(m_FunList[i], "Sprite");
            }
            else { m_FunList[i].GetComponent<UISprite>().spriteName = "anjian3"; }
        }
    }

    public void OnBackClicked()
    {
        // Clearing the flag stops Update from ticking the buy-view timer while the panel is off
        // screen.
        isInBuyView = false;
        this.gameObject.transform.localPosition = new Vector3(5000, 5000, 0);
    }
}
