/*
 * Runs the recruit screen, which has four tiers: gold, diamond, super diamond and friendship.
 * initWidget finds the child objects by name, works out each tier's free-draw cooldown from the
 * player's daily state, lays out the tier cards and resets the horizontally paged scroll view.
 * After that, Update ticks the cooldowns and refreshes a tier when its countdown ends. Button
 * clicks are routed by object name to per-tier handlers. Each handler sets m_recruitType, checks
 * free draws or cost, may ask for confirmation, and sends a request. The reply comes back in
 * returnZhaomuGet, which reads m_recruitType to decide how to decode it, which counts to update
 * and what to report.
 */
using System.Collections;
using UnityEngine;

public class TavrenLayer : SanguoPanel
{
    /// <summary>
    /// True when the request being answered was a free single draw. returnZhaomuGet sets it from
    /// the counts and cooldown as they stood before the reply overwrote them, and uses it only to
    /// choose between the free and paid economy reports.
    /// </summary>
    private bool CurIsFree;

    /// <summary>
    /// Set in Awake to the instance that woke most recently, so other code can reach the panel
    /// without holding a reference. Nothing here clears it.
    /// </summary>
    public static TavrenLayer instance;

    private GameObject TopComObj;
    private GameObject TavrenScrollView;
    private GameObject TavrenScrollHintPrefab;
    private GameObject RecruitListObj;
    private GameObject RecruitShowObj;
    private GameObject PTZhaomuBut1;
    private GameObject PTYesMoney;
    private GameObject PTZhaomuBut2;
    private GameObject PTZhekouBg2;
    private GameObject PTZhaomuListButton;
    private GameObject PTZhaomuNode;
    private GameObject recruiting_recruiting;
    private GameObject GJYesMoney;
    private GameObject GJZhaomuBut2;
    private GameObject GJZhekouBg2;
    private GameObject GJZhaomuListButton;
    private GameObject GJZhaomuNode;
    private GameObject CJYesMoney;
    private GameObject CJZhaomuBut1;
    private GameObject CJZhaomuBut2;
    private GameObject CJZhekouBg2;
    private GameObject CJZhaomuListButton;
    private GameObject CJZhaomuNode;
    private GameObject YQZhaomuBut1;
    private GameObject YQZhaomuListButton;
    private GameObject YQZhaomuNode;
    private GameObject PTRedHintSprite;
    private GameObject GJRedHintSprite;
    private GameObject CJRedHintSprite;

    private UILabel PTTitleLabel;
    private UILabel PTNoMoney;
    private UILabel PTZhaomuLabel1;
    private UILabel PTZhaomuLabel2;
    private UILabel PTZhekouLabel2;
    private UILabel PTFreeLabel;
    private UILabel PTZhaomuListLabel;
    private UILabel PTDescLabel;
    private UILabel PTFreeTimeLabel1;
    private UILabel PTFreeTimeLabel2;
    private UILabel GJTitleLabel;
    private UILabel GJNoMoney;
    private UILabel GJZhaomuLabel1;
    private UILabel GJZhaomuLabel2;
    private UILabel GJZhekouLabel2;
    private UILabel GJFreeLabel;
    private UILabel GJZhaomuListLabel;
    private UILabel GJDescLabel;
    private UILabel GJFreeTimeLabel1;
    private UILabel GJFreeTimeLabel2;
    private UILabel GJZhaomutishiLabel1;
    private UILabel GJZhaomutishiLabel2;
    private UILabel CJTitleLabel;
    private UILabel CJNoMoney;
    private UILabel CJZhaomuLabel1;
    private UILabel CJZhaomuLabel2;
    private UILabel CJZhekouLabel2;
    private UILabel CJFreeLabel;
    private UILabel CJZhaomuListLabel;
    private UILabel CJDescLabel;
    private UILabel CJFreeTimeLabel1;
    private UILabel CJFreeTimeLabel2;
    private UILabel CJZhaomutishiLabel1;
    private UILabel CJZhaomutishiLabel2;
    private UILabel YQTitleLabel;
    private UILabel YQZhaomuLabel1;
    private UILabel YQZhaomuListLabel;
    private UILabel YQDescLabel;
    private UILabel YQZhaomutishiLabel;

    /// <summary>
    /// The four tier cards. updateUI places them 420 units apart, the same step onDragFinished
    /// pages by. tavrenwidget3 is the card hidden when the super tier is off.
    /// </summary>
    private GameObject tavrenwidget1;
    private GameObject tavrenwidget2;
    private GameObject tavrenwidget3;
    private GameObject tavrenwidget4;

    private UIScrollView scrollView;
    private SpringPanel springPanel;
    private UIPanel scrollViewPanel;
    private RecruitListPanel recruitListCode;
    private RecruitShowPanel recruitShowCode;
    private TopComPrefab topComPrefab;

    private GameObject PTObjItembox;
    private GameObject GJObjItembox;
    private GameObject CJObjItembox;
    private GameObject YQObjItembox;
    private ItemBox PTItembox;
    private ItemBox GJItembox;
    private ItemBox CJItembox;
    private ItemBox YQItembox;

    /// <summary>
    /// Tier of the most recent click. Every click handler sets it before opening a request or list,
    /// and it is read back when the reply arrives. If it changes between a request and its reply,
    /// the reply is decoded as the other tier.
    /// </summary>
    public RecruitListType m_recruitType;

    /// <summary>
    /// Companion panel. OnBackClicked moves it back to the origin while moving this panel off to x
    /// = -1300.
    /// </summary>
    public UIWidget jiuguanAndShopPanel;

    /// <summary>
    /// 已拥有武将sid列表
    /// </summary>
    private System.Collections.Generic.List<int> HeroSid = new System.Collections.Generic.List<int>();

    /// <summary>
    /// 是否显示超级钻石招募
    /// </summary>
    private bool isShowCJZM = true;
    /// <summary>
    /// 是否显示普通招募的时间面板标记
    /// </summary>
    private bool isShowPTTime;

    /// <summary>
    /// 是否显示钻石招募的时间面板标记
    /// </summary>
    private bool isShowGJTime;

    /// <summary>
    /// 是否显示超级钻石招募的时间面板标记
    /// </summary>
    private bool isShowCJTime;

    /// <summary>
    /// 普通招募的倒计时（秒）
    /// </summary>
    private int freeBuyPTTime;

    /// <summary>
    /// 钻石招募的倒计时（秒）
    /// </summary>
    private int freeBuyGJTime;

    /// <summary>
    /// 超级钻石招募的倒计时（秒）
    /// </summary>
    private int freeBuyCJTime;

    /// <summary>
    /// Effect objects shown on a tier card when a free draw is ready or when the player can afford
    /// one paid draw. Each updateUI* method hides its own effect first and then decides whether to
    /// show it.
    /// </summary>
    public GameObject ptZhaomuTX;
    public GameObject gjZhaomuTX;
    public GameObject cjZhaomuTX;

    /// <summary>
    /// Target x of the scroll panel for the current page: 0 for the first page, then -420, then
    /// -840. onDragFinished steps it, and onFinished shows the scroll hint only while it is 0.
    /// </summary>
    private float scrollXX;

    /// <summary>
    /// Frame time collected toward the next one-second tick of each tier's countdown. The
    /// update*Time methods subtract whole seconds and keep the fraction.
    /// </summary>
    private float cdBufferPT;
    private float cdBufferGJ;
    private float cdBufferCJ;

    /// <summary>
    /// Copy of the FRIST_BUY_GOLD_PET daily-state value, taken just before each paid or free
    /// recruit request. All three paid tiers read that same key. The field is public and is only
    /// written in this class.
    /// </summary>
    public int zhaomuCount;

    private static System.Collections.Generic.Dictionary<string, int> fw;

    ///<summary>
    ///是否存在武将
    /// </summary>
    public bool IsExistEqualHero(int sid)
    {
        // Linear scan of the owned-hero sids. A miss also records the sid, so the answer for a
        // given sid is false only the first time it is asked. Starting from owned {101}, asking
        // 205 returns false and adds it; asking 205 again returns true. InitHeroSid resets the
        // list on each initWidget.
        for (int i = 0; i < HeroSid.Count; i++)
        {
            if (HeroSid[i] == sid)
            {
                return true;
            }
        }
        HeroSid.Add(sid);
        return false;
    }

    /// <summary>
    /// Rebuilds HeroSid from the player's current hero list. Several heroes with the same sid add
    /// repeated entries, which does not change IsExistEqualHero's answers.
    /// </summary>
    private void InitHeroSid()
    {
        HeroSid.Clear();

        foreach (System.Collections.Generic.KeyValuePair<long, SanguoHero> hero in SanguoPlayer.instance.heroList)
        {
            HeroSid.Add(hero.Value.sid);
        }
    }

    /// <summary>
    /// Fills the fixed text of all four tiers from localized strings. It runs at the end of initUI,
    /// after every label field has been found. The changing text (free counts, timers, hints) is
    /// set later by the updateUI* methods.
    /// </summary>
    void initLabel()
    {
        PTTitleLabel.text = LocalizationLoader.getNS(40640);//普通招募

        GJTitleLabel.text = LocalizationLoader.getNS(40641);//高级招募

        CJTitleLabel.text = LocalizationLoader.getNS(40696);//至尊招募

        YQTitleLabel.text = LocalizationLoader.getNS(40642);//友情招募

        PTDescLabel.text = LocalizationLoader.getNS(40111);//使用金币小概率出现高级武将
        PTZhaomuListLabel.text = LocalizationLoader.getNS(40112);//招募规则
        PTZhaomuLabel1.text = LocalizationLoader.getNS(40661);//单次招募
        PTZhaomuLabel2.text = LocalizationLoader.getNS(40662);
        PTFreeTimeLabel1.text = LocalizationLoader.getNS(40115);//免费招募倒计时：
        PTNoMoney.text = LocalizationLoader.getNS(40117);//招募数量：
        GJDescLabel.text = LocalizationLoader.getNS(40116);//使用钻石出现高级武将
        GJZhaomuListLabel.text = LocalizationLoader.getNS(40112);//招募规则
        GJZhaomuLabel1.text = LocalizationLoader.getNS(40663);//单次招募
        GJFreeTimeLabel1.text = LocalizationLoader.getNS(40115);//免费招募倒计时：
        GJNoMoney.text = LocalizationLoader.getNS(40117);//招募数量：
        CJDescLabel.text = LocalizationLoader.getNS(40716);
        CJZhaomuListLabel.text = LocalizationLoader.getNS(40112);//招募规则
        CJZhaomuLabel1.text = LocalizationLoader.getNS(40694);//单次招募
        CJZhaomuLabel2.text = LocalizationLoader.getNS(40695);
        CJFreeTimeLabel1.text = LocalizationLoader.getNS(40115);//免费招募倒计时：
        CJNoMoney.text = LocalizationLoader.getNS(40117);//招募数量：
        YQZhaomuLabel1.text = LocalizationLoader.getNS(40665);//单次招募
        YQZhaomuListLabel.text = LocalizationLoader.getNS(40112);//招募规则
    }

    /// <summary>
    /// Registers the static instance and calls onExit at creation, so the panel stays exited until
    /// initWidget calls onEnter.
    /// </summary>
    void Awake()
    {
        this.setSanguoPanelInitData();
        instance = this;
        this.onExit(false);
    }

    /// <summary>
    /// Runs the three countdowns every frame. Each returns at once unless its isShow*Time flag was
    /// raised by the matching updateUI* call, so the friendship tier never has a timer.
    /// </summary>
    void Update()
    {
        this.updatePTTime();
        this.updateGJTime();
        this.updateCJTime();
    }

    /// <summary>
    /// Entry point for opening the screen, and the steps must run in this order. The UI id is
    /// pushed (OnBackClicked pops it again). initUI finds the fields before anything uses them.
    /// HeroSid is rebuilt and the three cooldowns are computed, and only then does updateUI read
    /// them.
    /// </summary>
    public void initWidget()
    {
        WQPUIManage wqpuim = WQPUIManage.Instance;
        wqpuim.PushUIID(WQPUIID.UIIDZhaomu);
        this.onEnter(false, false);
        this.m_recruitType = RecruitListType.RT_Diamond;

        this.initUI();

        this.InitHeroSid();

        this.isShowPTTime = false;
        this.isShowGJTime = false;
        this.isShowCJTime = false;
        // Remaining cooldown per tier. The stored daily-state value is multiplied by 1000 before
        // the current timestamp is subtracted, and the result is divided by 1000 further down.
        long firstTime = SanguoPlayer.instance.getStageDictValue(DailyState.SHOP_FREE_MONEY_PET_CD) * 1000L - SanguoPlayer.getCurrentTimestamp();
        long secondTime = SanguoPlayer.instance.getStageDictValue(DailyState.SHOP_FREE_GOLD_PET_CD) * 1000L - SanguoPlayer.getCurrentTimestamp();
        long thirdTime = SanguoPlayer.instance.getStageDictValue(DailyState.SHOP_FREE_SUPER_GOLD_PET_CD) * 1000L - SanguoPlayer.getCurrentTimestamp();

        // A cooldown that has already passed comes out negative and is clamped to 0, which the
        // updateUI* methods treat as a ready free draw.
        firstTime = firstTime > 0 ? firstTime : 0;
        secondTime = secondTime > 0 ? secondTime : 0;
        thirdTime = thirdTime > 0 ? thirdTime : 0;

        this.freeBuyPTTime = (int)firstTime;
        this.freeBuyGJTime = (int)secondTime;
        this.freeBuyCJTime = (int)thirdTime;

        // Integer division by 1000 drops the remainder, so 90500 becomes 90 seconds of countdown.
        this.freeBuyPTTime = this.freeBuyPTTime > 0 ? this.freeBuyPTTime / 1000 : 0;
        this.freeBuyGJTime = this.freeBuyGJTime > 0 ? this.freeBuyGJTime / 1000 : 0;
        this.freeBuyCJTime = this.freeBuyCJTime > 0 ? this.freeBuyCJTime / 1000 : 0;

        this.updateUI();

        // The scroll view is paged by hand in onDragFinished. Its own clamping and smooth drag
        // start are turned off, and its drag-finish callback is replaced.
        this.scrollView.restrictWithinPanel = false;
        this.scrollView.smoothDragStart = false;
        this.scrollView.onDragFinished = new UIScrollView.OnDragNotification(this.onDragFinished);
        // Every opening returns to the first page. The page target, the panel position and the
        // clip offset are all zeroed together so that they agree.
        this.scrollXX = 0f;
        this.scrollViewPanel.transform.localPosition = new Vector3(0f, 0f, 0f);
        this.scrollViewPanel.clipOffset = new Vector2(0f, 0f);

        // Called here so the scroll hint appears for the first page.
        this.onFinished();
    }

    /// <summary>
    /// Looks up every child by its GameObject name. The button names must stay identical to the
    /// case labels in ButFunClicked, because clicks are routed by name. The single diamond recruit
    /// button is the object named recruiting_recruiting.
    /// </summary>
    private void initUI()
    {
        this.TopComObj = SanguoPlayer.getObjByName(base.gameObject, "TopComPrefab");
        this.TavrenScrollView = SanguoPlayer.getObjByName(base.gameObject, "TavrenScrollView");
        this.PTZhaomuBut1 = SanguoPlayer.getObjByName(base.gameObject, "PTZhaomuBut1");
        this.PTYesMoney = SanguoPlayer.getObjByName(base.gameObject, "PTYesMoney");
        this.PTZhaomuBut2 = SanguoPlayer.getObjByName(base.gameObject, "PTZhaomuBut2");
        this.PTZhekouBg2 = SanguoPlayer.getObjByName(base.gameObject, "PTZhekouBg2");
        this.PTZhaomuListButton = SanguoPlayer.getObjByName(base.gameObject, "PTZhaomuListButton");
        this.PTZhaomuNode = SanguoPlayer.getObjByName(base.gameObject, "PTZhaomuNode");
        this.recruiting_recruiting = SanguoPlayer.getObjByName(base.gameObject, "recruiting_recruiting");
        this.GJYesMoney = SanguoPlayer.getObjByName(base.gameObject, "GJYesMoney");
        this.GJZhaomuBut2 = SanguoPlayer.getObjByName(base.gameObject, "GJZhaomuBut2");
        this.GJZhekouBg2 = SanguoPlayer.getObjByName(base.gameObject, "GJZhekouBg2");
        this.GJZhaomuListButton = SanguoPlayer.getObjByName(base.gameObject, "GJZhaomuListButton");
        this.GJZhaomuNode = SanguoPlayer.getObjByName(base.gameObject, "GJZhaomuNode");
        this.CJYesMoney = SanguoPlayer.getObjByName(base.gameObject, "CJYesMoney");
        this.CJZhaomuBut1 = SanguoPlayer.getObjByName(base.gameObject, "CJZhaomuBut1");
        this.CJZhaomuBut2 = SanguoPlayer.getObjByName(base.gameObject, "CJZhaomuBut2");
        this.CJZhekouBg2 = SanguoPlayer.getObjByName(base.gameObject, "CJZhekouBg2");
        this.CJZhaomuListButton = SanguoPlayer.getObjByName(base.gameObject, "CJZhaomuListButton");
        this.CJZhaomuNode = SanguoPlayer.getObjByName(base.gameObject, "CJZhaomuNode");
        this.YQZhaomuBut1 = SanguoPlayer.getObjByName(base.gameObject, "YQZhaomuBut1");
        this.YQZhaomuListButton = SanguoPlayer.getObjByName(base.gameObject, "YQZhaomuListButton");
        this.YQZhaomuNode = SanguoPlayer.getObjByName(base.gameObject, "YQZhaomuNode");
        this.TavrenScrollHintPrefab = SanguoPlayer.getObjByName(base.gameObject, "TavrenScrollHintPrefab");
        this.RecruitListObj = SanguoPlayer.getObjByName(base.gameObject, "RecruitListPanel");
        this.RecruitShowObj = SanguoPlayer.getObjByName(base.gameObject, "RecruitShowPanel");
        this.tavrenwidget1 = SanguoPlayer.getObjByName(base.gameObject, "tavrenwidget1");
        this.tavrenwidget2 = SanguoPlayer.getObjByName(base.gameObject, "tavrenwidget2");
        this.tavrenwidget3 = SanguoPlayer.getObjByName(base.gameObject, "tavrenwidget3");
        this.tavrenwidget4 = SanguoPlayer.getObjByName(base.gameObject, "tavrenwidget4");
        this.PTRedHintSprite = SanguoPlayer.getObjByName(base.gameObject, "PTRedHintSprite");
        this.GJRedHintSprite = SanguoPlayer.getObjByName(base.gameObject, "GJRedHintSprite");
        this.CJRedHintSprite = SanguoPlayer.getObjByName(base.gameObject, "CJRedHintSprite");

        this.PTTitleLabel = SanguoPlayer.getObjByName(base.gameObject, "PTTitleLabel").GetComponent<UILabel>();
        this.PTNoMoney = SanguoPlayer.getObjByName(base.gameObject, "PTNoMoney").GetComponent<UILabel>();
        this.PTZhaomuLabel1 = SanguoPlayer.getObjByName(base.gameObject, "PTZhaomuLabel1").GetComponent<UILabel>();
        this.PTZhaomuLabel2 = SanguoPlayer.getObjByName(base.gameObject, "PTZhaomuLabel2").GetComponent<UILabel>();
        this.PTZhekouLabel2 = SanguoPlayer.getObjByName(base.gameObject, "PTZhekouLabel2").GetComponent<UILabel>();
        this.PTFreeLabel = SanguoPlayer.getObjByName(base.gameObject, "PTFreeLabel").GetComponent<UILabel>();
        this.PTZhaomuListLabel = SanguoPlayer.getObjByName(base.gameObject, "PTZhaomuListLabel").GetComponent<UILabel>();
        this.PTDescLabel = SanguoPlayer.getObjByName(base.gameObject, "PTDescLabel").GetComponent<UILabel>();
        this.PTFreeTimeLabel1 = SanguoPlayer.getObjByName(base.gameObject, "PTFreeTimeLabel1").GetComponent<UILabel>();
        this.PTFreeTimeLabel2 = SanguoPlayer.getObjByName(base.gameObject, "PTFreeTimeLabel2").GetComponent<UILabel>();
        this.GJTitleLabel = SanguoPlayer.getObjByName(base.gameObject, "GJTitleLabel").GetComponent<UILabel>();
        this.GJNoMoney = SanguoPlayer.getObjByName(base.gameObject, "GJNoMoney").GetComponent<UILabel>();
        this.GJZhaomuLabel1 = SanguoPlayer.getObjByName(base.gameObject, "GJZhaomuLabel1").GetComponent<UILabel>();
        this.GJZhaomuLabel2 = SanguoPlayer.getObjByName(base.gameObject, "GJZhaomuLabel2").GetComponent<UILabel>();
        this.GJZhekouLabel2 = SanguoPlayer.getObjByName(base.gameObject, "GJZhekouLabel2").GetComponent<UILabel>();
        this.GJFreeLabel = SanguoPlayer.getObjByName(base.gameObject, "GJFreeLabel").GetComponent<UILabel>();
        this.GJZhaomuListLabel = SanguoPlayer.getObjByName(base.gameObject, "GJZhaomuListLabel").GetComponent<UILabel>();
        this.GJDescLabel = SanguoPlayer.getObjByName(base.gameObject, "GJDescLabel").GetComponent<UILabel>();
        this.GJFreeTimeLabel1 = SanguoPlayer.getObjByName(base.gameObject, "GJFreeTimeLabel1").GetComponent<UILabel>();
        this.GJFreeTimeLabel2 = SanguoPlayer.getObjByName(base.gameObject, "GJFreeTimeLabel2").GetComponent<UILabel>();
        this.GJZhaomutishiLabel1 = SanguoPlayer.getObjByName(base.gameObject, "GJZhaomutishiLabel1").GetComponent<UILabel>();
        this.GJZhaomutishiLabel2 = SanguoPlayer.getObjByName(base.gameObject, "GJZhaomutishiLabel2").GetComponent<UILabel>();
        this.CJTitleLabel = SanguoPlayer.getObjByName(base.gameObject, "CJTitleLabel").GetComponent<UILabel>();
        this.CJNoMoney = SanguoPlayer.getObjByName(base.gameObject, "CJNoMoney").GetComponent<UILabel>();
        this.CJZhaomuLabel1 = SanguoPlayer.getObjByName(base.gameObject, "CJZhaomuLabel1").GetComponent<UILabel>();
        this.CJZhaomuLabel2 = SanguoPlayer.getObjByName(base.gameObject, "CJZhaomuLabel2").GetComponent<UILabel>();
        this.CJZhekouLabel2 = SanguoPlayer.getObjByName(base.gameObject, "CJZhekouLabel2").GetComponent<UILabel>();
        this.CJFreeLabel = SanguoPlayer.getObjByName(base.gameObject, "CJFreeLabel").GetComponent<UILabel>();
        this.CJZhaomuListLabel = SanguoPlayer.getObjByName(base.gameObject, "CJZhaomuListLabel").GetComponent<UILabel>();
        this.CJDescLabel = SanguoPlayer.getObjByName(base.gameObject, "CJDescLabel").GetComponent<UILabel>();
        this.CJFreeTimeLabel1 = SanguoPlayer.getObjByName(base.gameObject, "CJFreeTimeLabel1").GetComponent<UILabel>();
        this.CJFreeTimeLabel2 = SanguoPlayer.getObjByName(base.gameObject, "CJFreeTimeLabel2").GetComponent<UILabel>();
        this.CJZhaomutishiLabel1 = SanguoPlayer.getObjByName(base.gameObject, "CJZhaomutishiLabel1").GetComponent<UILabel>();
        this.CJZhaomutishiLabel2 = SanguoPlayer.getObjByName(base.gameObject, "CJZhaomutishiLabel2").GetComponent<UILabel>();
        this.YQTitleLabel = SanguoPlayer.getObjByName(base.gameObject, "YQTitleLabel").GetComponent<UILabel>();
        this.YQZhaomuLabel1 = SanguoPlayer.getObjByName(base.gameObject, "YQZhaomuLabel1").GetComponent<UILabel>();
        this.YQZhaomuListLabel = SanguoPlayer.getObjByName(base.gameObject, "YQZhaomuListLabel").GetComponent<UILabel>();
        this.YQDescLabel = SanguoPlayer.getObjByName(base.gameObject, "YQDescLabel").GetComponent<UILabel>();
        this.YQZhaomutishiLabel = SanguoPlayer.getObjByName(base.gameObject, "YQZhaomutishiLabel").GetComponent<UILabel>();

        // All eleven buttons share one handler, which tells them apart by obj.name.
        UIEventListener.Get(this.PTZhaomuBut1).onClick = this.ButFunClicked;
        UIEventListener.Get(this.PTZhaomuBut2).onClick = this.ButFunClicked;
        UIEventListener.Get(this.PTZhaomuListButton).onClick = this.ButFunClicked;
        UIEventListener.Get(this.recruiting_recruiting).onClick = this.ButFunClicked;
        UIEventListener.Get(this.GJZhaomuBut2).onClick = this.ButFunClicked;
        UIEventListener.Get(this.GJZhaomuListButton).onClick = this.ButFunClicked;
        UIEventListener.Get(this.CJZhaomuBut1).onClick = this.ButFunClicked;
        UIEventListener.Get(this.CJZhaomuBut2).onClick = this.ButFunClicked;
        UIEventListener.Get(this.CJZhaomuListButton).onClick = this.ButFunClicked;
        UIEventListener.Get(this.YQZhaomuBut1).onClick = this.ButFunClicked;
        UIEventListener.Get(this.YQZhaomuListButton).onClick = this.ButFunClicked;

        this.topComPrefab = this.TopComObj.GetComponent<TopComPrefab>();
        // The top bar's back action is OnBackClicked, which undoes what initWidget set up.
        this.topComPrefab.initWidget(TopComType.TCT_Tavren, new Callback(this.OnBackClicked), LocalizationLoader.getNS(40639));
        // scrollView, springPanel and scrollViewPanel are three components on the same
        // TavrenScrollView object.
        this.scrollView = this.TavrenScrollView.GetComponent<UIScrollView>();
        this.springPanel = this.TavrenScrollView.GetComponent<SpringPanel>();
        this.scrollViewPanel = this.TavrenScrollView.GetComponent<UIPanel>();

        this.recruitListCode = this.RecruitListObj.GetComponent<RecruitListPanel>();
        this.recruitShowCode = this.RecruitShowObj.GetComponent<RecruitShowPanel>();

        this.initLabel();
    }

    /// <summary>
    /// Turning the panel's own GameObject off and on makes Unity run OnDisable and then OnEnable on
    /// it and its active children. The hint prefab is visible only while scrollXX is 0; the small
    /// tolerance absorbs float error. It therefore disappears once the player pages away from the
    /// first cards.
    /// </summary>
    private void onFinished()
    {
        base.gameObject.SetActive(false);
        base.gameObject.SetActive(true);
        if (this.scrollXX > -0.0001f)
        {
            this.TavrenScrollHintPrefab.SetActive(true);
        }
        else
        {
            this.TavrenScrollHintPrefab.SetActive(false);
        }
    }

    /// <summary>
    /// Snaps the scroll to whole pages of 420 units after a drag. num is where the panel was
    /// released. Comparing it with the current target scrollXX gives the direction, and a movement
    /// of 20 units or less snaps back to the current page.
    /// </summary>
    private void onDragFinished()
    {
        float num = this.scrollViewPanel.transform.localPosition.x;
        Vector3 vector;
        float yuzuo = 0;
        float yuyou;
        // yuyou is how far the pages may travel, as a positive distance, and yuzuo = 0 is the
        // other edge. yuyou matches the x of the last card: 1050 with the super tier shown, 630
        // without it.
        if (this.isShowCJZM)
        {
            yuyou = 1050;
        }
        else
        {
            yuyou = 630;
        }
        float scaleXX = 420f;
        // Dragged leftward by more than 20: move one page further to scrollXX - 420, as long as
        // the new distance does not pass yuyou. Example: from 0 released at -50, 50 > 20 and 420
        // <= 1050, so the target becomes -420. With yuyou 630, the step from -420 needs 840 <=
        // 630, which fails, so the page stays.
        if (this.scrollXX - num > 20f && -1f * (this.scrollXX - scaleXX) <= yuyou + 0.0001f)
        {
            vector = new Vector3(this.scrollXX - scaleXX, 0f, 0f);
        }
        else if (this.scrollXX - num < -20f && this.scrollXX + scaleXX <= yuzuo + 0.0001f)
        {
            vector = new Vector3(this.scrollXX + scaleXX, 0f, 0f);
        }
        else
        {
            vector = new Vector3(this.scrollXX, 0f, 0f);
        }
        // The chosen target becomes the new page before the spring starts, so the next drag is
        // measured from it rather than from where the panel happens to be mid-animation.
        this.scrollXX = vector.x;
        // SpringPanel.Begin animates the panel toward the target with strength 13, and the
        // returned spring's strength is then set to 8.
        SpringPanel.Begin(this.scrollViewPanel.gameObject, vector, 13f).strength = 8f;
        this.onFinished();
    }

    /// <summary>
    /// Lays out the cards and refreshes every tier. The super tier shows only when the VIP
    /// privilege value is exactly 1. Any other value hides tavrenwidget3 and moves tavrenwidget4
    /// into its 630 slot, which is why onDragFinished lowers its limit to 630 in that case.
    /// </summary>
    public void updateUI()
    {
        if (VipConfigTemplate.getPriviValueByType(VipPriviType.VPT_superZM) == 1)
        {
            isShowCJZM = true;
        }
        else
        {
            isShowCJZM = false;
        }

        if (isShowCJZM)
        {
            tavrenwidget1.transform.localPosition = new Vector3(-210, -75, 0);
            tavrenwidget2.transform.localPosition = new Vector3(210, -75, 0);
            tavrenwidget3.transform.localPosition = new Vector3(630, -75, 0);
            tavrenwidget4.transform.localPosition = new Vector3(1050, -75, 0);
            tavrenwidget3.SetActive(true);
        }
        else
        {
            tavrenwidget1.transform.localPosition = new Vector3(-210, -75, 0);
            tavrenwidget2.transform.localPosition = new Vector3(210, -75, 0);
            tavrenwidget4.transform.localPosition = new Vector3(630, -75, 0);
            tavrenwidget3.SetActive(false);
        }

        this.updateUIPT();
        this.updateUIGJ();
        this.updateUICJ();
        this.updateUIYQ();
    }

    /// <summary>
    /// Puts the gold card into one of three states, based on the free draws left and the cooldown.
    /// A ready free draw shows the free label and red hint with no timer. No free draws left shows
    /// the price with no timer. Free draws left but cooling down shows the price with a running
    /// timer and raises isShowPTTime so Update ticks it.
    /// </summary>
    public void updateUIPT()
    {
        ptZhaomuTX.SetActive(false);

        this.PTRedHintSprite.SetActive(false);
        // Free draws left is the daily maximum minus the draws used. For example, max 5 with 3
        // used leaves 2, shown as 2/5 in the free label.
        int freeBuyPTCount = SanguoPlayer.instance.freeMaxPTCount - SanguoPlayer.instance.freeBuyPTCount;
        if (freeBuyPTCount > 0 && this.freeBuyPTTime <= 0)
        {
            PTRedHintSprite.SetActive(true);
            ptZhaomuTX.SetActive(true);
            this.isShowPTTime = false;

            this.PTNoMoney.gameObject.SetActive(true);
            this.PTYesMoney.SetActive(false);
            this.PTFreeTimeLabel1.gameObject.SetActive(false);
            this.PTFreeLabel.gameObject.SetActive(true);
            this.PTFreeLabel.text = "[C69E6B]" + LocalizationLoader.getNS(40106) + "[-]" + "[94E134]" + freeBuyPTCount + "/" + SanguoPlayer.instance.freeMaxPTCount + "[-]";
            this.PTZhaomuLabel1.gameObject.SetActive(false);
        }
        else if (freeBuyPTCount <= 0)
        {
            if (SanguoPlayer.instance.money >= SanguoPlayer.instance.PT1money)
            {
                ptZhaomuTX.SetActive(true);
            }

            this.isShowPTTime = false;
            this.PTNoMoney.gameObject.SetActive(false);
            this.PTYesMoney.SetActive(true);

            this.PTFreeTimeLabel1.gameObject.SetActive(false);
            this.PTFreeLabel.gameObject.SetActive(false);
            this.PTZhaomuLabel1.gameObject.SetActive(true);
        }
        else
        {
            if (SanguoPlayer.instance.money >= SanguoPlayer.instance.PT1money)
            {
                ptZhaomuTX.SetActive(true);
            }
            this.isShowPTTime = true;

            this.PTNoMoney.gameObject.SetActive(false);
            this.PTYesMoney.SetActive(true);

            this.PTFreeTimeLabel1.gameObject.SetActive(true);
            this.PTFreeLabel.gameObject.SetActive(false);
            // Seconds formatted as two-digit hours, minutes and seconds: 3725 becomes 01:02:05.
            // Hours are not capped at 24, so 90000 shows as 25:00:00.
            this.PTFreeTimeLabel2.text = (this.freeBuyPTTime / 3600).ToString("D2") + ":" + ((this.freeBuyPTTime / 60) % 60).ToString("D2") + ":" + (this.freeBuyPTTime % 60).ToString("D2");
            this.PTZhaomuLabel1.gameObject.SetActive(true);
        }

        // The ten-draw discount badge appears only when ten draws cost less than ten singles. With
        // a single at 100 and ten at 900, the saving is 100. The ratio 900 / 1000 = 0.9 is scaled
        // by 1000 to 900 and formatted into the localized text. Equal or higher ten-draw pricing
        // hides the badge.
        int onePT = SanguoPlayer.instance.PT1money;
        int tenPT = SanguoPlayer.instance.PT10money;
        int oneTenyoude = onePT * 10 - tenPT;
        if (oneTenyoude > 0)
        {
            float zhekouXXX = (float)tenPT / (float)(onePT * 10);
            string ptzhekouLabel2 = SanguoPlayer.getAttrValueToString(zhekouXXX * 1000, 1);
            this.PTZhekouLabel2.text = string.Format(LocalizationLoader.getNS(40107), ptzhekouLabel2);//10连抽享受A折
            this.PTZhekouBg2.SetActive(true);
        }
        else
        {
            this.PTZhekouBg2.SetActive(false);
        }
    }

    /// <summary>
    /// Same layout as the gold card, but with two states: a ready free draw, or the diamond price
    /// with the countdown shown and isShowGJTime raised, whatever the remaining count.
    /// Affordability is checked against diamonds rather than money.
    /// </summary>
    public void updateUIGJ()
    {
        // cout2 is the running count of single diamond draws. The hint shows how many remain to
        // the next multiple of 10: 13 draws gives 10 - 3 = 7, and 20 draws gives 10, not 0.
        int cout2 = SanguoPlayer.instance.getStageDictValue(DailyState.SHOP_GOLD_PET_ONE_COUNT);
        this.GJRedHintSprite.SetActive(false);
        string ns = LocalizationLoader.getNS(40418);
        // The localized hint is split on '*'. The first part is a format string whose {0} receives
        // the coloured number, and the optional second part goes to the second label. Without a
        // '*', the second label keeps its previous text.
        string[] splitTemp = ns.Split('*');
        this.GJZhaomutishiLabel1.text = "[D6C7A5]" + string.Format(splitTemp[0], "[F4471C]" + (10 - (cout2 % 10)) + "[-]") + "[-]";
        if (splitTemp.Length > 1)
        {
            this.GJZhaomutishiLabel2.text = "[D6C7A5]" + splitTemp[1] + "[-]";
        }

        this.gjZhaomuTX.SetActive(false);
        int freeBuyGJCount = SanguoPlayer.instance.freeMaxGJCount - SanguoPlayer.instance.freeBuyGJCount;
        if (freeBuyGJCount > 0 && this.freeBuyGJTime <= 0)
        {
           
            this.GJRedHintSprite.SetActive(true);
            gjZhaomuTX.SetActive(true);
            this.isShowGJTime = false;

            this.GJNoMoney.gameObject.SetActive(true);
            this.GJYesMoney.gameObject.SetActive(false);
            this.GJFreeTimeLabel1.gameObject.SetActive(false);
            this.GJFreeLabel.gameObject.SetActive(true);
            this.GJFreeLabel.text = "[C69E6B]" + LocalizationLoader.getNS(40106) + "[-]" + "[94E134]" + freeBuyGJCount + "/" + SanguoPlayer.instance.freeMaxGJCount + "[-]";
            this.GJZhaomuLabel1.gameObject.SetActive(false);
        }
        else
        {
            if (SanguoPlayer.instance.diamond >= SanguoPlayer.instance.GJ1money)
            {
                gjZhaomuTX.SetActive(true);
            }
            this.isShowGJTime = true;

            this.GJNoMoney.gameObject.SetActive(false);
            this.GJYesMoney.gameObject.SetActive(true);
            this.GJFreeTimeLabel1.gameObject.SetActive(true);
            this.GJFreeLabel.gameObject.SetActive(false);
            this.GJFreeTimeLabel2.text = (this.freeBuyGJTime / 3600).ToString("D2") + ":" + ((this.freeBuyGJTime / 60) % 60).ToString("D2") + ":" + (this.freeBuyGJTime % 60).ToString("D2");
            this.GJZhaomuLabel1.gameObject.SetActive(true);
        }

        int onePT = SanguoPlayer.instance.GJ1money;
        int tenPT = SanguoPlayer.instance.GJ10money;
        int oneTenyoude = onePT * 10 - tenPT;
        if (oneTenyoude > 0)
        {
            float zhekouXXX = (float)tenPT / (float)(onePT * 10);
            string ptzhekouLabel2 = SanguoPlayer.getAttrValueToString(zhekouXXX * 1000, 1);
            this.GJZhekouLabel2.text = string.Format(LocalizationLoader.getNS(40107), ptzhekouLabel2);//10连抽享受A折
            this.GJZhekouBg2.SetActive(true);
        }
        else
        {
            this.GJZhekouBg2.SetActive(false);
        }
        // The ten-draw button text is set here on every refresh, not in initLabel.
        this.GJZhaomuLabel2.text = LocalizationLoader.getNS(40664);
    }

    /// <summary>
    /// Mirrors updateUIGJ for the super diamond card, with its own daily counter, hint text, prices
    /// and timer. updateUI calls it even when the card is hidden.
    /// </summary>
    private void updateUICJ()
    {
        int cout2 = SanguoPlayer.instance.getStageDictValue(DailyState.SHOP_SUPER_GOLD_PET_ONE_COUNT);
        this.CJRedHintSprite.SetActive(false);
        string ns = LocalizationLoader.getNS(40715);
        string[] splitTemp = ns.Split('*');
        this.CJZhaomutishiLabel1.text = "[D6C7A5]" + string.Format(splitTemp[0], "[F4471C]" + (10 - (cout2 % 10)) + "[-]") + "[-]";
        if (splitTemp.Length > 1)
        {
            this.CJZhaomutishiLabel2.text = "[D6C7A5]" + splitTemp[1] + "[-]";
        }

        cjZhaomuTX.SetActive(false);
        int freeBuyCJCount = SanguoPlayer.instance.freeMaxCJCount - SanguoPlayer.instance.freeBuyCJCount;
        if (freeBuyCJCount > 0 && this.freeBuyCJTime <= 0)
        {
            this.CJRedHintSprite.SetActive(true);
            cjZhaomuTX.SetActive(true);
            this.isShowCJTime = false;

            this.CJNoMoney.gameObject.SetActive(true);
            this.CJYesMoney.gameObject.SetActive(false);
            this.CJFreeTimeLabel1.gameObject.SetActive(false);
            this.CJFreeLabel.gameObject.SetActive(true);
            this.CJFreeLabel.text = "[C69E6B]" + LocalizationLoader.getNS(40106) + "[-]" + "[94E134]" + freeBuyCJCount + "/" + SanguoPlayer.instance.freeMaxCJCount + "[-]";
            this.CJZhaomuLabel1.gameObject.SetActive(false);
        }
        else
        {
            if (SanguoPlayer.instance.diamond >= SanguoPlayer.instance.CJ1money)
            {
                cjZhaomuTX.SetActive(true);
            }
            this.isShowCJTime = true;
            this.CJNoMoney.gameObject.SetActive(false);
            this.CJYesMoney.gameObject.SetActive(true);
            this.CJFreeTimeLabel1.gameObject.SetActive(true);
            this.CJFreeLabel.gameObject.SetActive(false);
            this.CJFreeTimeLabel2.text = (this.freeBuyCJTime / 3600).ToString("D2") + ":" + ((this.freeBuyCJTime / 60) % 60).ToString("D2") + ":" + (this.freeBuyCJTime % 60).ToString("D2");
            this.CJZhaomuLabel1.gameObject.SetActive(true);
        }

        int onePT = SanguoPlayer.instance.CJ1money;
        int tenPT = SanguoPlayer.instance.CJ10money;
        int oneTenyoude = onePT * 10 - tenPT;
        if (oneTenyoude > 0)
        {
            float zhekouXXX = (float)tenPT / (float)(onePT * 10);
            string ptzhekouLabel2 = SanguoPlayer.getAttrValueToString(zhekouXXX * 1000, 1);
            this.CJZhekouLabel2.text = string.Format(LocalizationLoader.getNS(40107), ptzhekouLabel2);//10连抽享受A折
            this.CJZhekouBg2.SetActive(true);
        }
        else
        {
            this.CJZhekouBg2.SetActive(false);
        }
    }

    /// <summary>
    /// The friendship card has no free draws or countdown, so its refresh only sets the two
    /// description labels.
    /// </summary>
    public void updateUIYQ()
    {
        this.YQDescLabel.text = LocalizationLoader.getNS(40439);//使用友情点抽取友情将领，有概率获得启蒙限定英雄
        this.YQZhaomutishiLabel.text = LocalizationLoader.getNS(40440);//成功获得启蒙限定英雄后，将获得启蒙限定珍宝宝箱碎片的额外奖励
    }

    /// <summary>
    /// Counts the gold cooldown down in whole seconds from collected frame time. With 10 s left and
    /// 2.3 s buffered after a long frame, the loop runs twice, leaving 8 s and 0.3 s of carry, so a
    /// stall does not lose seconds. At 0, the buffer and flag are cleared and updateUIPT switches
    /// the card state.
    /// </summary>
    private void updatePTTime()
    {
        if (this.isShowPTTime)
        {
            this.cdBufferPT += Time.deltaTime;
            // Because the test is a strict > 1, the label changes only on frames where more than a
            // full second has built up.
            if (this.cdBufferPT > 1f)
            {
                while (this.freeBuyPTTime > 0 && this.cdBufferPT > 1f)
                {
                    this.freeBuyPTTime--;
                    this.cdBufferPT -= 1f;
                }
                this.PTFreeTimeLabel2.text = (this.freeBuyPTTime / 3600).ToString("D2") + ":" + ((this.freeBuyPTTime / 60) % 60).ToString("D2") + ":" + (this.freeBuyPTTime % 60).ToString("D2");
                if (this.freeBuyPTTime <= 0)
                {
                    this.cdBufferPT = 0f;
                    this.freeBuyPTTime = 0;
                    this.isShowPTTime = false;
                    this.updateUIPT();
                }
            }
        }
    }

    /// <summary>
    /// The same one-second countdown for the diamond tier. On reaching 0 it clears its state and
    /// calls updateUIGJ, which decides whether the timer keeps running.
    /// </summary>
    private void updateGJTime()
    {
        if (this.isShowGJTime)
        {
            this.cdBufferGJ += Time.deltaTime;
            if (this.cdBufferGJ > 1f)
            {
                while (this.freeBuyGJTime > 0 && this.cdBufferGJ > 1f)
                {
                    this.freeBuyGJTime--;
                    this.cdBufferGJ -= 1f;
                }
                this.GJFreeTimeLabel2.text = (this.freeBuyGJTime / 3600).ToString("D2") + ":" + ((this.freeBuyGJTime / 60) % 60).ToString("D2") + ":" + (this.freeBuyGJTime % 60).ToString("D2");
                if (this.freeBuyGJTime <= 0)
                {
                    this.cdBufferGJ = 0f;
                    this.freeBuyGJTime = 0;
                    this.isShowGJTime = false;
                    this.updateUIGJ();
                }
            }
        }
    }

    /// <summary>
    /// The same countdown for the super diamond tier, ending with updateUICJ.
    /// </summary>
    private void updateCJTime()
    {
        if (this.isShowCJTime)
        {
            this.cdBufferCJ += Time.deltaTime;
            if (this.cdBufferCJ > 1f)
            {
                while (this.freeBuyCJTime > 0 && this.cdBufferCJ > 1f)
                {
                    this.freeBuyCJTime--;
                    this.cdBufferCJ -= 1f;
                }
                this.CJFreeTimeLabel2.text = (this.freeBuyCJTime / 3600).ToString("D2") + ":" + ((this.freeBuyCJTime / 60) % 60).ToString("D2") + ":" + (this.freeBuyCJTime % 60).ToString("D2");
                if (this.freeBuyCJTime <= 0)
                {
                    this.cdBufferCJ = 0f;
                    this.freeBuyCJTime = 0;
                    this.isShowCJTime = false;
                    this.updateUICJ();
                }
            }
        }
    }

    /// <summary>
    /// Handles every recruit reply, reading fields in a fixed order. First comes a leading byte,
    /// which is skipped. For every tier but friendship, two ints follow: the used free-draw count
    /// and the new cooldown. Then comes an item count byte and that many short/int pairs.
    /// m_recruitType decides both whether the two ints are read and which tier they update.
    /// </summary>
    public void returnZhaomuGet(NetMessageModel message)
    {
        message.ReadByte();

        // CurIsFree is taken before the two ints below overwrite the free count and cooldown, so
        // it describes the draw just made rather than the state after it.
        if (m_recruitType == RecruitListType.RT_Gold)
        {
            CurIsFree = SanguoPlayer.instance.freeMaxPTCount - SanguoPlayer.instance.freeBuyPTCount > 0 && this.freeBuyPTTime <= 0 ? true : false;
        }
        else if (m_recruitType == RecruitListType.RT_Diamond)
        {
            CurIsFree = SanguoPlayer.instance.freeMaxGJCount - SanguoPlayer.instance.freeBuyGJCount > 0 && this.freeBuyGJTime <= 0 ? true : false;
        }
        else if (m_recruitType == RecruitListType.RT_Chaoji)
        {
            CurIsFree = SanguoPlayer.instance.freeMaxCJCount - SanguoPlayer.instance.freeBuyCJCount > 0 && this.freeBuyCJTime <= 0 ? true : false;
        }

        if (this.m_recruitType != RecruitListType.RT_Youqing)
        {
            int freeNum = message.ReadInt();
            int freeTime = message.ReadInt();

            if (m_recruitType == RecruitListType.RT_Gold)
            {
                SanguoPlayer.instance.freeBuyPTCount = freeNum;
                // The reply's cooldown goes straight into the countdown field, and updateUIPT then
                // picks the card state and timer from it.
                this.freeBuyPTTime = freeTime;
                this.updateUIPT();
            }
            else if (m_recruitType == RecruitListType.RT_Diamond)
            {
                SanguoPlayer.instance.freeBuyGJCount = freeNum;
                this.freeBuyGJTime = freeTime;
                this.updateUIGJ();
            }
            else if (m_recruitType == RecruitListType.RT_Chaoji)
            {
                SanguoPlayer.instance.freeBuyCJCount = freeNum;
                this.freeBuyCJTime = freeTime;
                this.updateUICJ();
            }
        }

        // The item count is a single byte. An entry whose sid is 6 becomes one IT_NormalWuJiang
        // whose sid is the int; any other sid is an IT_Good with the int as its amount. For
        // example, (6, 1203) and (17, 50) become 1203 ×1 and 17 ×50.
        int count2 = message.ReadByte();
        ArrayList recruitNetDataList = new ArrayList();
        for (int i = 0; i < count2; i++)
        {
            RecruitNetData recruitData = new RecruitNetData();

            int sid = message.ReadShort();
            int num = message.ReadInt();
            if (sid == 6)
            {
                recruitData.sid = num;
                recruitData.num = 1;
                recruitData.type = (int)ItemType.IT_NormalWuJiang;
            }
            else
            {
                recruitData.sid = sid;
                recruitData.num = num;
                recruitData.type = (int)ItemType.IT_Good;
            }
            recruitNetDataList.Add(recruitData);
        }

        // The result panel gets the decoded list plus a fixed number chosen by tier.
        if (this.m_recruitType == RecruitListType.RT_Gold)
        {
            this.recruitShowCode.initWidget(recruitNetDataList, 23000);
        }
        if (this.m_recruitType == RecruitListType.RT_Diamond)
        {
            this.recruitShowCode.initWidget(recruitNetDataList, 23001);
        }
        if (this.m_recruitType == RecruitListType.RT_Chaoji)
        {
            this.recruitShowCode.initWidget(recruitNetDataList, 23002);
        }
        if (this.m_recruitType == RecruitListType.RT_Youqing)
        {
            this.recruitShowCode.initWidget(recruitNetDataList, 111);
        }
        // Reports an economy event. One result means a single draw, reported at cost 0 if it was
        // free and at the single price otherwise. Any other count is reported at the ten-draw
        // price. The friendship branch always reports YQmoney.
        if (m_recruitType == RecruitListType.RT_Gold)
        {
            if (count2 == 1)
            {
                if (CurIsFree)
                {
                    ReYun.Game_SetEconomy("英雄单次金币招募(免费)", 1, 0f, SanguoPlayer.instance.level);
                }
                else
                {
                    ReYun.Game_SetEconomy("英雄单次金币招募", 1, SanguoPlayer.instance.PT1money, SanguoPlayer.instance.level);
                }
            }
            else
            {
                ReYun.Game_SetEconomy("英雄10次金币招募", 1, SanguoPlayer.instance.PT10money, SanguoPlayer.instance.level);
            }
        }
        else if (m_recruitType == RecruitListType.RT_Diamond)
        {
            if (count2 == 1)
            {
                if (CurIsFree)
                {
                    ReYun.Game_SetEconomy("英雄单次钻石招募(免费)", 1, 0f, SanguoPlayer.instance.level);
                }
                else
                {
                    ReYun.Game_SetEconomy("英雄单次钻石招募", 1, SanguoPlayer.instance.GJ1money, SanguoPlayer.instance.level);
                }
            }
            else
            {
                ReYun.Game_SetEconomy("英雄10次钻石招募", 1, SanguoPlayer.instance.GJ10money, SanguoPlayer.instance.level);
            }

        }
        else if (m_recruitType == RecruitListType.RT_Chaoji)
        {
            if (count2 == 1)
            {
                if (CurIsFree)
                {
                    ReYun.Game_SetEconomy("英雄单次高级钻石招募(免费)", 1, 0f, SanguoPlayer.instance.level);
                }
                else
                {
                    ReYun.Game_SetEconomy("英雄单次高级钻石招募", 1, SanguoPlayer.instance.CJ1money, SanguoPlayer.instance.level);
                }
            }
            else
            {
                ReYun.Game_SetEconomy("英雄10次高级钻石招募", 1, SanguoPlayer.instance.CJ10money, SanguoPlayer.instance.level);
            }
        }
        else
        {
            ReYun.Game_SetEconomy("英雄友情点招募", 1, SanguoPlayer.instance.YQmoney, SanguoPlayer.instance.level);
        }
    }


    /// <summary>
    /// Plays entry 12 of the shared audio list and then routes by the clicked object's name. A name
    /// with no matching case only plays the sound.
    /// </summary>
    private void ButFunClicked(GameObject obj)
    {
        AudioSourcePrefab.instance.audio[12].Play();
        switch (obj.name)
        {
            case "PTZhaomuBut1":
                this.OnZhaomu1PTClicked();
                break;
            case "PTZhaomuBut2":
                this.OnZhaomu10PTClicked();
                break;
            case "PTZhaomuListButton":
                this.OnZhaomuListPTClicked();
                break;
            case "recruiting_recruiting":
                this.OnZhaomu1GJClicked();
                break;
            case "GJZhaomuBut2":
                this.OnZhaomu10GJClicked();
                break;
            case "GJZhaomuListButton":
                this.OnZhaomuListGJClicked();
                break;
            case "CJZhaomuBut1":
                this.OnZhaomu1CJClicked();
                break;
            case "CJZhaomuBut2":
                this.OnZhaomu10CJClicked();
                break;
            case "CJZhaomuListButton":
                this.OnZhaomuListCJClicked();
                break;
            case "YQZhaomuBut1":
                this.OnZhaomuYQClicked();
                break;
            case "YQZhaomuListButton":
                this.OnZhaomuListYQClicked();
                break;
        }
    }

    /// <summary>
    /// Reverses initWidget. It leaves the NPC scene state, exits this panel, returns the camera and
    /// re-enables the home touch panel, swaps positions with jiuguanAndShopPanel, and pops the UI
    /// id that initWidget pushed.
    /// </summary>
    private void OnBackClicked()
    {
        SanguoHome.instance.setEnterNPCSceneStage(false);
        this.onExit(false);
        SanguoHome.instance.currentTarget.moveCameraBackFromPivot(true);
        SanguoHome.instance.touchPanel.onEnter(false, false);
        base.gameObject.transform.localPosition = new Vector3(-1300, 0, 0);
        this.jiuguanAndShopPanel.transform.localPosition = new Vector3(0, 0, 0);
        NPCTalkRandPanel.instance.initWidget(3);
        WQPUIManage wqpuim = WQPUIManage.Instance;
        wqpuim.PopUIID();
    }

    /// <summary>
    /// Stops only when no free draws remain and gold does not cover a single draw. A finished
    /// cooldown goes straight to callZhaomuPT. A running cooldown asks for confirmation first,
    /// because the draw will be paid.
    /// </summary>
    public void OnZhaomu1PTClicked()
    {
        this.m_recruitType = RecruitListType.RT_Gold;
        int surplusTimes = SanguoPlayer.instance.freeMaxPTCount - SanguoPlayer.instance.freeBuyPTCount;
        if (surplusTimes <= 0 && !SanguoPlayer.instance.IsGoldEnoughFor(SanguoPlayer.instance.PT1money))
        {
            return;
        }
        if (this.freeBuyPTTime <= 0)
        {
            callZhaomuPT();
        }
        else
        {
            PopupLayer.instance.initWidget(LocalizationLoader.getNS(40599), new Callback(this.callZhaomuPT), null);
        }
    }

    /// <summary>
    /// The ten-draw never uses free draws. It needs gold for the ten price and always asks for
    /// confirmation.
    /// </summary>
    public void OnZhaomu10PTClicked()
    {
        this.m_recruitType = RecruitListType.RT_Gold;
        if (!SanguoPlayer.instance.IsGoldEnoughFor(SanguoPlayer.instance.PT10money))
        {
            return;
        }
        PopupLayer.instance.initWidget(LocalizationLoader.getNS(40110), new Callback(this.callZhaomuPT10), null);//是否消耗定额点数招募 10次
    }

    /// <summary>
    /// Re-checks the state because it may run later from the popup. A ready free draw is requested
    /// directly; otherwise gold is checked again and the request is sent only if it suffices. Both
    /// branches send the same single-draw request, and if neither condition holds nothing is sent.
    /// </summary>
    public void callZhaomuPT()
    {
        int freeBuyPTCount = SanguoPlayer.instance.freeMaxPTCount - SanguoPlayer.instance.freeBuyPTCount;
        if (freeBuyPTCount > 0 && this.freeBuyPTTime <= 0)
        {
            this.zhaomuCount = SanguoPlayer.instance.getStageDictValue(DailyState.FRIST_BUY_GOLD_PET);
            SanguoNetZhaomu instance = new SanguoNetZhaomu();
            instance.putongZhaomu(false, new Callback<NetMessageModel>(this.returnZhaomuGet));
        }
        else
        {
            if (SanguoPlayer.instance.IsGoldEnoughFor(SanguoPlayer.instance.PT1money))
            {
                this.zhaomuCount = SanguoPlayer.instance.getStageDictValue(DailyState.FRIST_BUY_GOLD_PET);
                SanguoNetZhaomu instance = new SanguoNetZhaomu();
                instance.putongZhaomu(false, new Callback<NetMessageModel>(this.returnZhaomuGet));
            }
        }
    }

    /// <summary>
    /// Sends the ten-draw gold request with no further check, relying on the gold check in
    /// OnZhaomu10PTClicked.
    /// </summary>
    public void callZhaomuPT10()
    {
        this.zhaomuCount = SanguoPlayer.instance.getStageDictValue(DailyState.FRIST_BUY_GOLD_PET);
        SanguoNetZhaomu instance = new SanguoNetZhaomu();
        instance.putongZhaomu(true, new Callback<NetMessageModel>(this.returnZhaomuGet));
    }

    /// <summary>
    /// The diamond senders do not re-check anything. OnZhaomu1GJClicked and OnZhaomu10GJClicked do
    /// the checks before calling directly or through the confirmation popup.
    /// </summary>
    public void callZhaomuGJ()
    {
        this.zhaomuCount = SanguoPlayer.instance.getStageDictValue(DailyState.FRIST_BUY_GOLD_PET);
        SanguoNetZhaomu instance = new SanguoNetZhaomu();
        instance.gaojiZhaomu(false, new Callback<NetMessageModel>(this.returnZhaomuGet));
    }

    public void callZhaomuGJ10()
    {
        this.zhaomuCount = SanguoPlayer.instance.getStageDictValue(DailyState.FRIST_BUY_GOLD_PET);
        SanguoNetZhaomu instance = new SanguoNetZhaomu();
        instance.gaojiZhaomu(true, new Callback<NetMessageModel>(this.returnZhaomuGet));
    }

    /// <summary>
    /// Same flow as the gold single draw, with the check made against diamonds and GJ1money.
    /// </summary>
    public void OnZhaomu1GJClicked()
    {
        this.m_recruitType = RecruitListType.RT_Diamond;
        int surplusTimes = SanguoPlayer.instance.freeMaxGJCount - SanguoPlayer.instance.freeBuyGJCount;
        if (surplusTimes <= 0 && !SanguoPlayer.instance.IsDiamonEnoughFor(SanguoPlayer.instance.GJ1money))
        {
            return;
        }
        if (this.freeBuyGJTime <= 0)
        {
            callZhaomuGJ();
        }
        else
        {
            PopupLayer.instance.initWidget(LocalizationLoader.getNS(40599), new Callback(this.callZhaomuGJ), null);
        }
    }

    /// <summary>
    /// Confirms through SanguoHome's popup rather than PopupLayer.instance, and only when diamonds
    /// cover the ten price. Otherwise the click does nothing here.
    /// </summary>
    public void OnZhaomu10GJClicked()
    {
        this.m_recruitType = RecruitListType.RT_Diamond;
        if (SanguoPlayer.instance.IsDiamonEnoughFor(SanguoPlayer.instance.GJ10money))
        {
            SanguoHome.instance.popupLayerCode.initWidget(LocalizationLoader.getNS(40110), new Callback(this.callZhaomuGJ10), null);//是否消耗定额点数招募 10次
        }
    }

    /// <summary>
    /// Super diamond single draw: same checks as the diamond single, against CJ1money and the super
    /// tier's own free counts and cooldown.
    /// </summary>
    public void OnZhaomu1CJClicked()
    {
        this.m_recruitType = RecruitListType.RT_Chaoji;
        int surplusTimes = SanguoPlayer.instance.freeMaxCJCount - SanguoPlayer.instance.freeBuyCJCount;
        if (surplusTimes <= 0 && !SanguoPlayer.instance.IsDiamonEnoughFor(SanguoPlayer.instance.CJ1money))
        {
            return;
        }
        if (this.freeBuyCJTime <= 0)
        {
            callZhaomuCJ();
        }
        else
        {
            PopupLayer.instance.initWidget(LocalizationLoader.getNS(40599), new Callback(this.callZhaomuCJ), null);
        }
    }

    public void OnZhaomu10CJClicked()
    {
        this.m_recruitType = RecruitListType.RT_Chaoji;
        if (SanguoPlayer.instance.IsDiamonEnoughFor(SanguoPlayer.instance.CJ10money))
        {
            SanguoHome.instance.popupLayerCode.initWidget(LocalizationLoader.getNS(40110), new Callback(this.callZhaomuCJ10), null);//是否消耗定额点数招募 10次
        }
    }

    /// <summary>
    /// Like the diamond senders, these store the FRIST_BUY_GOLD_PET value in zhaomuCount and pass
    /// false for one draw or true for ten.
    /// </summary>
    public void callZhaomuCJ()
    {
        this.zhaomuCount = SanguoPlayer.instance.getStageDictValue(DailyState.FRIST_BUY_GOLD_PET);
        SanguoNetZhaomu instance = new SanguoNetZhaomu();
        instance.chaojiZhaomu(false, new Callback<NetMessageModel>(this.returnZhaomuGet));
    }

    public void callZhaomuCJ10()
    {
        this.zhaomuCount = SanguoPlayer.instance.getStageDictValue(DailyState.FRIST_BUY_GOLD_PET);
        SanguoNetZhaomu instance = new SanguoNetZhaomu();
        instance.chaojiZhaomu(true, new Callback<NetMessageModel>(this.returnZhaomuGet));
    }

    /// <summary>
    /// The friendship draw compares friendship points with YQmoney directly. If the player is
    /// short, it shows a message and stops; otherwise it sends at once with no confirmation. It
    /// does not update zhaomuCount.
    /// </summary>
    public void OnZhaomuYQClicked()
    {
        this.m_recruitType = RecruitListType.RT_Youqing;
        if (SanguoPlayer.instance.friendshipDot < SanguoPlayer.instance.YQmoney)
        {
            SanguoHome.instance.popupLayerCode.initWidget(LocalizationLoader.getNS(40438), null, null);
            return;
        }
        SanguoNetZhaomu instance = new SanguoNetZhaomu();
        instance.youqingZhaomu(new Callback<NetMessageModel>(this.returnZhaomuGet));
    }

    /// <summary>
    /// The list buttons set m_recruitType before opening the rules list.
    /// RecruitListPanel.initWidget takes no argument, so the chosen tier is carried only in
    /// m_recruitType.
    /// </summary>
    public void OnZhaomuListPTClicked()
    {
        this.m_recruitType = RecruitListType.RT_Gold;
        this.recruitListCode.initWidget();
    }

    public void OnZhaomuListGJClicked()
    {
        this.m_recruitType = RecruitListType.RT_Diamond;
        this.recruitListCode.initWidget();
    }

    public void OnZhaomuListCJClicked()
    {
        this.m_recruitType = RecruitListType.RT_Chaoji;
        this.recruitListCode.initWidget();
    }

    public void OnZhaomuListYQClicked()
    {
        this.m_recruitType = RecruitListType.RT_Youqing;
        this.recruitListCode.initWidget();
    }

    /// <summary>
    /// Opens the recharge screen through SanguoHome.
    /// </summary>
    public void diamondTopupCall()
    {
        SanguoHome.instance.OnRechargeClicked();
    }
}
