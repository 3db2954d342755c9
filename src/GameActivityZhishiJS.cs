/*
 * Runs a ten-question daily quiz panel with a start page, a question page and an end page, keeping
 * the round in PlayerPrefs under keys prefixed with the player id so it can be resumed after
 * leaving the panel. initWidget builds the UI once and calls updateUI, which either resumes the
 * stored round with a per-question countdown or requests the quiz ranking, whose reply fills the
 * start page. Starting a round draws ten questions with shuffled options. Each answer or timeout
 * advances the stored progress and plays a right/wrong animation, and the animation's callback
 * loads the next question or submits the correct count. The server's reward is shown when the end
 * page is clicked.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GameActivityZhishiJS : SanguoPanel
{
    /// <summary>
    /// Set in Awake; the most recently awoken panel wins.
    /// </summary>
    static public GameActivityZhishiJS instance = null;

    private GameObject RankButtonSprite;
    private GameObject BeginButtonSprite;
    private GameObject BackButtonSprite;
    private GameObject BuyAnswerNumButton;

    private GameObject ZSJSUIWidget1;
    private GameObject ZSJSUIWidget2;
    private GameObject ZSJSEndWidget;

    private GameObject ConfirmButtonSprite;
    private GameObject ConfirmNoSprite;

    private GameObject DHMengban;
    private GameObject RightSprite;
    private GameObject ErrorSprite;

    private GameObject OptionADBSprite;
    private GameObject OptionBDBSprite;
    private GameObject OptionCDBSprite;
    private GameObject OptionDDBSprite;

    private UILabel GoodNumberLabel;
    private UILabel ZSJSRankLabel;
    private UILabel BeginButtonLabel;
    private UILabel RankButtonLabel;
    private UILabel EnterHintLabel;
    private UILabel TodayAnswerNumberLabel;

    private UILabel ZSJSTitleLabel;
    private UILabel IssueDetailsLabel;

    private UILabel PlanHintLabel;
    private UILabel PlanNumberLabel;

    private UILabel ConfirmHiLabel;
    private UILabel ConfirmNoLabel;

    private UILabel EndDescLabel1;
    private UILabel EndDescLabel2;

    private UILabel DownTimeLabel;

    private UILabel[] abcdLabel;
    private GameObject[] abcdHiObj;

    private RENRELIOTimeScript timeScript;

    /// <summary>
    /// Player's position in the quiz ranking, or -1 when the player's nickname was not in the
    /// returned list.
    /// </summary>
    private int rankNumber = -1;

    /// <summary>
    /// Displayed option position (0..3 for A..D) the player has picked, or -1 when nothing is
    /// picked; the confirm handler ignores clicks while it is -1.
    /// </summary>
    private int xuanzhongIndex = 0;
    /// <summary>
    /// Attempts left today, recomputed in updateUI as 2 plus purchased attempts minus attempts
    /// used.
    /// </summary>
    private int batCount = 0;

    /// <summary>
    /// Keeps the final correct count for the end page, because zhengqueCount is reset as soon as
    /// the result arrives.
    /// </summary>
    private int bufZQN = 0;
    /// <summary>
    /// Reward list handed to the award popup; filled by returnZhishiJS.
    /// </summary>
    private ArrayList rewList;

    /// <summary>
    /// One drawn question: answerSid is the AnswerTemplate id, abcdIndex[i] is the original answer
    /// index shown at position i, and correctIndex is the position where original answer 0 (the
    /// correct one) was placed.
    /// </summary>
    public class ZhishiJSData
    {
        public int answerSid;
        public int correctIndex;
        public List<int> abcdIndex = new List<int>();
    }
    private List<ZhishiJSData> zhishiJSData = new List<ZhishiJSData>();

    // Display Time
    int IssueShowMaxTime = 30;
    
    /// <summary>
    /// Seconds already spent on the current question, used to shorten the countdown when a round is
    /// resumed.
    /// </summary>
    int leaveIssueTime = 0;

    /// <summary>
    /// Guards initUI so the lookups and click bindings run only once per panel instance.
    /// </summary>
    bool isRead = false;

    void initUI()
    {
        // Later initWidget calls skip this, so listeners are never assigned twice.
        if (isRead)
            return;

        RankButtonSprite = SanguoPlayer.getObjByName(gameObject, "RankButtonSprite");
        BeginButtonSprite = SanguoPlayer.getObjByName(gameObject, "BeginButtonSprite");
        BackButtonSprite = SanguoPlayer.getObjByName(gameObject, "BackButtonSprite");
        BuyAnswerNumButton = SanguoPlayer.getObjByName(gameObject, "BuyAnswerNumButton");

        ZSJSUIWidget1 = SanguoPlayer.getObjByName(gameObject, "ZSJSUIWidget1");
        ZSJSUIWidget2 = SanguoPlayer.getObjByName(gameObject, "ZSJSUIWidget2");
        ZSJSEndWidget = SanguoPlayer.getObjByName(gameObject, "ZSJSEndWidget");

        ConfirmButtonSprite = SanguoPlayer.getObjByName(gameObject, "ConfirmButtonSprite");
        ConfirmNoSprite = SanguoPlayer.getObjByName(gameObject, "ConfirmNoSprite");

        DHMengban = SanguoPlayer.getObjByName(gameObject, "DHMengban");
        RightSprite = SanguoPlayer.getObjByName(gameObject, "RightSprite");
        ErrorSprite = SanguoPlayer.getObjByName(gameObject, "ErrorSprite");

        OptionADBSprite = SanguoPlayer.getObjByName(gameObject, "OptionADBSprite");
        OptionBDBSprite = SanguoPlayer.getObjByName(gameObject, "OptionBDBSprite");
        OptionCDBSprite = SanguoPlayer.getObjByName(gameObject, "OptionCDBSprite");
        OptionDDBSprite = SanguoPlayer.getObjByName(gameObject, "OptionDDBSprite");

        GoodNumberLabel = SanguoPlayer.getObjByName(gameObject, "GoodNumberLabel").GetComponent<UILabel>();
        ZSJSRankLabel = SanguoPlayer.getObjByName(gameObject, "ZSJSRankLabel").GetComponent<UILabel>();
        BeginButtonLabel = SanguoPlayer.getObjByName(gameObject, "BeginButtonLabel").GetComponent<UILabel>();
        RankButtonLabel = SanguoPlayer.getObjByName(gameObject, "RankButtonLabel").GetComponent<UILabel>();
        EnterHintLabel = SanguoPlayer.getObjByName(gameObject, "EnterHintLabel").GetComponent<UILabel>();
        TodayAnswerNumberLabel = SanguoPlayer.getObjByName(gameObject, "TodayAnswerNumberLabel").GetComponent<UILabel>();

        ZSJSTitleLabel = SanguoPlayer.getObjByName(gameObject, "ZSJSTitleLabel").GetComponent<UILabel>();
        IssueDetailsLabel = SanguoPlayer.getObjByName(gameObject, "IssueDetailsLabel").GetComponent<UILabel>();

        abcdLabel = new UILabel[4];
        abcdLabel[0] = SanguoPlayer.getObjByName(gameObject, "OptionADescLabel").GetComponent<UILabel>();
        abcdLabel[1] = SanguoPlayer.getObjByName(gameObject, "OptionBDescLabel").GetComponent<UILabel>();
        abcdLabel[2] = SanguoPlayer.getObjByName(gameObject, "OptionCDescLabel").GetComponent<UILabel>();
        abcdLabel[3] = SanguoPlayer.getObjByName(gameObject, "OptionDDescLabel").GetComponent<UILabel>();

        abcdHiObj = new GameObject[4];
        abcdHiObj[0] = SanguoPlayer.getObjByName(gameObject, "OptionAHiSprite");
        abcdHiObj[1] = SanguoPlayer.getObjByName(gameObject, "OptionBHiSprite");
        abcdHiObj[2] = SanguoPlayer.getObjByName(gameObject, "OptionCHiSprite");
        abcdHiObj[3] = SanguoPlayer.getObjByName(gameObject, "OptionDHiSprite");

        PlanHintLabel = SanguoPlayer.getObjByName(gameObject, "PlanHintLabel").GetComponent<UILabel>();
        PlanNumberLabel = SanguoPlayer.getObjByName(gameObject, "PlanNumberLabel").GetComponent<UILabel>();

        ConfirmHiLabel = SanguoPlayer.getObjByName(gameObject, "ConfirmHiLabel").GetComponent<UILabel>();
        ConfirmNoLabel = SanguoPlayer.getObjByName(gameObject, "ConfirmNoLabel").GetComponent<UILabel>();

        EndDescLabel1 = SanguoPlayer.getObjByName(gameObject, "EndDescLabel1").GetComponent<UILabel>();
        EndDescLabel2 = SanguoPlayer.getObjByName(gameObject, "EndDescLabel2").GetComponent<UILabel>();

        DownTimeLabel = SanguoPlayer.getObjByName(gameObject, "DownTimeLabel").GetComponent<UILabel>();
        timeScript = SanguoPlayer.getObjByName(gameObject, "RENRELIOTimeObject").GetComponent<RENRELIOTimeScript>();


        ZSJSTitleLabel.text = LocalizationLoader.getNS(40701);//"智识竞赛";

        // Every clickable object shares ButFunClicked, which dispatches on the GameObject name, so
        // these objects must keep the names looked up above.
        UIEventListener.Get(ZSJSEndWidget).onClick = ButFunClicked;

        UIEventListener.Get(RankButtonSprite).onClick = ButFunClicked;
        UIEventListener.Get(BeginButtonSprite).onClick = ButFunClicked;
        UIEventListener.Get(BuyAnswerNumButton).onClick = ButFunClicked;

        UIEventListener.Get(ConfirmButtonSprite).onClick = ButFunClicked;

        UIEventListener.Get(BackButtonSprite).onClick = ButFunClicked;

        UIEventListener.Get(OptionADBSprite).onClick = ButFunClicked;
        UIEventListener.Get(OptionBDBSprite).onClick = ButFunClicked;
        UIEventListener.Get(OptionCDBSprite).onClick = ButFunClicked;
        UIEventListener.Get(OptionDDBSprite).onClick = ButFunClicked;

        isRead = true;
        
    }

	// Use this for initialization
	void Start ()
    {
        initLabel();
	}
    void Awake()
    {
        // The panel is hidden right away; it only shows through initWidget's onEnter call.
        instance = this;
        onExit(false);
    }

    void initLabel()
    {
        
    }

    /// <summary>
    /// 暴露的唯一接口
    /// </summary>
    public void initWidget()
    {
        // Makes the next updateUI derive the elapsed question time from the stored start
        // timestamp, which is needed when the panel is reopened mid-round.
        enterInitWidget = true;
        //  现在策划需求默认显示
        onEnter(false, false);

        // initUI must run before updateUI, which uses the looked-up objects.
        initUI();
        updateUI();
    }

    int GetResidueBuyNum()
    {
        // Clamps at zero. Example: VIP max 5 and 5 bought gives 0, and 7 bought also gives 0
        // instead of -2.
        if (GetBuyMaxNum() <= GetBuyNum())
        {
            return 0;
        }
        return GetBuyMaxNum() - GetBuyNum();
    }
    int GetBuyNum()
    {
        return SanguoPlayer.instance.getStageDictValue(DailyState.QUIZ_BUY_COUNT);
    }
    int GetBuyMaxNum()
    {
        return VipConfigTemplate.getPriviValueByType(VipPriviType.VPT_dtCount);
    }
    int GetQUIZ_TOTAL_CORRECT()
    {
        return SanguoPlayer.instance.getStageDictValue(DailyState.QUIZ_TOTAL_CORRECT);
    }
    bool IsEnterAnswer()
    {
        // A round counts as in progress only if attempts remain, progress is not -1 and a draw
        // timestamp is stored.
        if (batCount > 0 && jinduIndex != -1 && timuTime != -1)
        {
            return true;
        }
        return false;
    }

    bool enterInitWidget = true;

    void updateUI()
    {
        // Example: 1 purchase and 2 rounds played today gives 2 + 1 - 2 = 1 attempt left.
        batCount = 2 + GetBuyNum() - SanguoPlayer.instance.getStageDictValue(DailyState.QUIZ_COUNT);
        if (IsEnterAnswer() && enterInitWidget)
        {
            // 处理终止游戏再次进入 剩余显示时间
            long f1 = SanguoPlayer.getCurrentTimestamp() - IssueShowBeginTime;
            // Treats the timestamp difference as milliseconds. Example: a question shown 12,500 ms
            // ago gives 12 seconds, leaving 18 of the 30; 45,000 ms is clamped to 30, leaving 0.
            leaveIssueTime = (int)(f1 / 1000);

            if (leaveIssueTime <= 0)
                leaveIssueTime = 0;

            leaveIssueTime = leaveIssueTime >= IssueShowMaxTime ? IssueShowMaxTime : leaveIssueTime;
        }
        // Only the first update after initWidget re-derives elapsed time; later calls keep
        // leaveIssueTime as set by next or OnBeginClicked.
        enterInitWidget = false;

        if (IsEnterAnswer())
        {
            
            // Time already ran out while the panel was closed, so the question is scored as wrong
            // without being shown.
            if (IssueShowMaxTime - leaveIssueTime <= 0)
            {
                timeScript.Pause();
                AutoQuedingClicked();
            }
            else
            {
                updateUI2();

                // The countdown reports remaining seconds to TimeCall, which auto-answers when it
                // reaches zero.
                timeScript.InitData(IssueShowMaxTime - leaveIssueTime, TimeCall, true);
                timeScript.Play();
            }

        }
        else
        {
            // Start page: the ranking request's reply (returnRankData) calls updateUI2 to fill the
            // labels.
            callRankData();
        }
    }
    
    void updateUI2()
    {

        // The buy button is shown only when the player's VIP level grants a purchase allowance.
        if (GetBuyMaxNum() <= 0)
        {
            BuyAnswerNumButton.SetActive(false);
        }
        else
        {
            BuyAnswerNumButton.SetActive(true);
        }

        showGouOrCuo(false,false);
        ZSJSEndWidget.SetActive(false);

        if (IsEnterAnswer())
        {
            // A round drawn on an earlier day is dropped; clearing progress makes the recursive
            // updateUI fall through to the start page.
            if (timuTime != -1 && !SanguoPlayer.getIsEqualDay(timuTime))
            {
                jinduIndex = -1;
                updateUI();
                return;
            }
            // All ten answered but not yet submitted (for example if the panel was left before the
            // result came back), so submit now.
            if (jinduIndex >= 10)
            {
                callZhishiJS();
                return;
            }
            xuanzhongIndex = -1;
            // Reloads the ten drawn questions from PlayerPrefs, since the in-memory list is empty
            // after the panel is reopened.
            readData();

            ZSJSUIWidget1.SetActive(false);
            ZSJSUIWidget2.SetActive(true);
            // 开始做题

            ZhishiJSData data = zhishiJSData[jinduIndex];
            AnswerTemplate at = AnswerTemplate.getTemplate(data.answerSid);
            string[] abcdstr = { "A.", "B.", "C.", "D." };
            for (int i = 0; i < at.answerList.Count; i++)
            {
                // Position i shows original answer abcdIndex[i], wrapped in NGUI colour markup;
                // e.g. abcdIndex 2,0,3,1 puts original answer 2 on A and the correct answer 0 on
                // B.
                abcdLabel[i].text = "[BFA089]" + abcdstr[i] + at.answerList[data.abcdIndex[i]] + "[-]";
            }

            IssueDetailsLabel.text = at.question;

            PlanHintLabel.text = string.Format(LocalizationLoader.getNS(40460), string.Empty);//"答题进度：";
            // jinduIndex is zero-based, so the first question shows 1/10.
            PlanNumberLabel.text = (jinduIndex + 1) + "/10";

            ConfirmHiLabel.text = LocalizationLoader.getNS(40104);//"确定";
            ConfirmNoLabel.text = LocalizationLoader.getNS(40104);//"确定";

            for (int i = 0; i < 4; i++)
            {
                abcdHiObj[i].SetActive(false);
            }

            // Confirm starts disabled with its greyed sprite shown until an option is picked in
            // OnABCDClicked.
            ConfirmButtonSprite.GetComponent<UIButton>().enabled = false;
            ConfirmNoSprite.SetActive(true);
        }
        else
        {
            ZSJSUIWidget1.SetActive(true);
            ZSJSUIWidget2.SetActive(false);
            
            EnterHintLabel.text = LocalizationLoader.getNS(40457);//"来一场比拼智商的答题吧！";
            GoodNumberLabel.text = "[F79229]" + string.Format(LocalizationLoader.getNS(40729), "[D6C7A5]" + GetQUIZ_TOTAL_CORRECT() + "[-]") + "[-]";//"累计正解数：" + ;
            if (rankNumber > 0)
                ZSJSRankLabel.text = "[F79229]" + string.Format(LocalizationLoader.getNS(40730), "[D6C7A5]" + rankNumber + "[-]") + "[-]";//"你的排行榜排名：第" + 
            else
                ZSJSRankLabel.text = "[F79229]" + LocalizationLoader.getNS(40731) + "[-]";//"你的排行榜排名：未上榜";

            // The attempt count is drawn in a different colour when no attempts remain.
            if (batCount > 0)
                TodayAnswerNumberLabel.text = "[C69E6B]" + string.Format(LocalizationLoader.getNS(40458), "[D6C7A5]" + batCount + " [-]") + "[-]";//"今日答题次数：" + 
            else
                TodayAnswerNumberLabel.text = "[C69E6B]" + string.Format(LocalizationLoader.getNS(40458), "[F4471C]" + batCount + " [-]") + "[-]";//"今日答题次数：" + 

            BeginButtonLabel.text = LocalizationLoader.getNS(40459);//"开启答题";
            RankButtonLabel.text = LocalizationLoader.getNS(40734);//"答题排行";
        }
    }
    // 正确图标
    void showGouOrCuo(bool b1,bool b2)
    {
        // b1 plays the correct icon and b2 the wrong icon; both false just hides the overlay and
        // both icons.
        if (b1 || b2)
        {
            GameObject obj;
            if (b1)
            {
                obj = RightSprite;
            }
            else
            {
                obj = ErrorSprite;
            }
            DHMengban.SetActive(true);
            obj.SetActive(true);
            // The icon pops from 5x down to normal size in 0.2 s, is shrunk to zero at 0.7 s, and
            // next is called at 0.7 s, which loads the following question or submits the round.
            obj.transform.localScale = new Vector3(5f, 5f, 5f);
            LeanTween.scale(obj, new Vector3(1f, 1f, 1f), 0.2f).setEase(LeanTweenType.notUsed);
            LeanTween.scale(obj, new Vector3(0f, 0f, 0f),0.01f ).setDelay(0.7f);
            LeanTween.delayedCall(obj, 0.7f, next);
        }
        else
        {
            DHMengban.SetActive(false);
            RightSprite.SetActive(false);
            ErrorSprite.SetActive(false);
        }
    }
    void TimeCall(int tt)
    {

        // tt is the remaining seconds; at zero the label is cleared and the question is scored as
        // wrong.
        if (tt <= 0)
        {
            DownTimeLabel.text = string.Empty;

            AutoQuedingClicked();
        }
        else
        {
            // Two-digit display: 7 seconds shows as 07.
            DownTimeLabel.text = "[F4471C]" + tt.ToString("D2") + "[-]";
        }
    }

    #region 数据获取
    /// <summary>
    /// Start time of the current question, stored as a string because PlayerPrefs has no long type;
    /// -1 when never set.
    /// </summary>
    long IssueShowBeginTime
    {
        get
        {
            string ss = PlayerPrefs.GetString(SanguoPlayer.instance.id + "IssueShowBeginTime", "-1");
            return long.Parse(ss);
        }
        set
        {
            PlayerPrefs.SetString(SanguoPlayer.instance.id + "IssueShowBeginTime", value.ToString());
        }
    }

    /// <summary>
    /// Time the current round was drawn, used to drop a round that was not finished on the same
    /// day.
    /// </summary>
    long timuTime
    {
        get
        {
            string ss = PlayerPrefs.GetString(SanguoPlayer.instance.id + "zhishiJSTimuTime", "-1");
            return long.Parse(ss);
        }
        set
        {
            PlayerPrefs.SetString(SanguoPlayer.instance.id + "zhishiJSTimuTime", value.ToString());
        }
    }

    /// <summary>
    /// Zero-based index of the current question; -1 means no round in progress. Reads and writes go
    /// straight to PlayerPrefs.
    /// </summary>
    int jinduIndex
    {
        get
        {
            return PlayerPrefs.GetInt(SanguoPlayer.instance.id + "zhishiJSBegin", -1);
        }
        set
        {
            PlayerPrefs.SetInt(SanguoPlayer.instance.id + "zhishiJSBegin", value);
        }
    }

    /// <summary>
    /// Correct answers so far in the current round, persisted so a resumed round keeps its score.
    /// </summary>
    int zhengqueCount
    {
        get
        {
            return PlayerPrefs.GetInt(SanguoPlayer.instance.id + "zhishiJSZhengque", 0);
        }
        set
        {
            PlayerPrefs.SetInt(SanguoPlayer.instance.id + "zhishiJSZhengque", value);
        }
    }

    void readData()
    {
        // Loads exactly ten entries; abcdIndex is stored as four comma-separated numbers such as
        // 2,0,3,1.
        if (jinduIndex != -1)
        {
            zhishiJSData.Clear();
            for (int index = 0; index < 10; index++)
            {
                ZhishiJSData data = new ZhishiJSData();
                data.answerSid = PlayerPrefs.GetInt(SanguoPlayer.instance.id + "answerSid_" + index);
                data.correctIndex = PlayerPrefs.GetInt(SanguoPlayer.instance.id + "correctIndex_" + index);
                string[] abcdstr = PlayerPrefs.GetString(SanguoPlayer.instance.id + "abcdIndex_" + index).Split(',');
                for (int i = 0; i < 4; i++)
                {
                    data.abcdIndex.Add(int.Parse(abcdstr[i]));
                }
                zhishiJSData.Add(data);
            }
        }
    }

    void saveData()
    {
        // Skipped when no round is in progress, so createData must set jinduIndex before calling
        // this.
        if (jinduIndex != -1)
        {
            for (int index = 0; index < 10; index++)
            {
                PlayerPrefs.SetInt(SanguoPlayer.instance.id + "answerSid_" + index, zhishiJSData[index].answerSid);
                PlayerPrefs.SetInt(SanguoPlayer.instance.id + "correctIndex_" + index, zhishiJSData[index].correctIndex);
                string ss = string.Empty;
                for (int i = 0; i < 4; i++)
                {
                    // No comma after the fourth index, matching the Split(',') in readData.
                    if (i == 3)
                    {
                        ss += zhishiJSData[index].abcdIndex[i].ToString();
                    }
                    else
                    {
                        ss += zhishiJSData[index].abcdIndex[i] + ",";
                    }
                }
                PlayerPrefs.SetString(SanguoPlayer.instance.id + "abcdIndex_" + index, ss);
            }
        }
    }

    void createData()
    {
        // A new round always starts with a zero score.
        zhengqueCount = 0;

        List<int> num = new List<int>();
        // Draws random positions in the template table and rejects repeats until ten distinct ones
        // are collected; the loop only ends if the table holds at least ten templates.
        do
        {
            int n = Random.Range(0, AnswerTemplate.manager.Count);
            for (int i = 0; i < num.Count; i++)
            {
                if (num[i] == n)
                {
                    n = -1;
                    break;
                }
            }
            if (n != -1)
            {
                num.Add(n);
            }
        } while (num.Count < 10);

        zhishiJSData.Clear();

        // The table is copied to a list so the drawn positions can be used as indexes.
        List<KeyValuePair<int, BaseTemplate>> list = new List<KeyValuePair<int, BaseTemplate>>(AnswerTemplate.manager);
        for (int i = 0; i < num.Count; i++)
        {
            AnswerTemplate at = (AnswerTemplate)list[num[i]].Value;

            ZhishiJSData data = new ZhishiJSData();
            data.answerSid = at.sid;

            List<int> li = new List<int>();
            for (int j = 0; j < 4; j++)
            {
                li.Add(j);
            }
            // Shuffles original answers 0..3 by repeatedly taking a random remaining one; j is
            // never incremented, the loop ends when li is empty. Example: picks 2,0,3,1 give
            // abcdIndex 2,0,3,1 and correctIndex 1, because original answer 0 landed at position
            // B.
            for (int j = 0; j < li.Count; )
            {
                int id = Random.Range(0, li.Count);
                data.abcdIndex.Add(li[id]);
                if (li[id] == 0)
                {
                    data.correctIndex = data.abcdIndex.Count - 1;
                }
                li.RemoveAt(id);
            }

            zhishiJSData.Add(data);
        }

        // Setting progress to 0 here is what lets saveData write the round.
        jinduIndex = 0;
        timuTime = SanguoPlayer.getCurrentTimestamp();

        saveData();
    }

    void next()
    {
        // jinduIndex was already advanced by the answer handlers, so 10 here means the last
        // question was just answered.
        if (jinduIndex >= 10)
        {
            // 完成
            callZhishiJS();
        }
        else
        {
            // 做下一条
            IssueShowBeginTime = SanguoPlayer.getCurrentTimestamp();
            // A fresh question gets the full 30 seconds.
            leaveIssueTime = 0;
            updateUI();
        }
    }
    #endregion
    #region function

    void callRankData()
    {
        SanguoNetAllRank panelCall = new SanguoNetAllRank();
        panelCall.getAllRank(AllRankPanel.RANK_ACTIVITY_QUIZ, returnRankData);
    }

    void returnRankData(NetMessageModel message)
    {
        rankNumber = -1;


        // The status byte, stage flag and timestamp are read only to advance the message to the
        // rank entries.
        byte ret = message.ReadByte();

        bool isStageRank = message.ReadBool();


        // 刷新礼包时间
        long todayTime = message.ReadLong();;

        byte rankSize = message.ReadByte();
        for (int i = 0; i < rankSize; i++)
        {
            AllRankBase arb = new AllRankBase();
            arb.name = message.ReadString();
            // Rank is taken from the entry's position in the list, starting at 1.
            arb.rank = i + 1;
            arb.iconSid = message.ReadInt();
            arb.value = message.ReadInt();
            arb.type = AllRankPanel.AllRankType.ART_ActivityZSJS;
            arb.zanValue = message.ReadInt();
            // Matches the player by nickname; reading stops at the match since later entries are
            // not needed.
            if (arb.name == SanguoPlayer.instance.nickname)
            {
                rankNumber = arb.rank;
                break;
            }
        }
        // Fills the start page now that the rank is known.
        updateUI2();
    }



    void callZhishiJS()
    {
        SanguoNetGameActivity panelCall = new SanguoNetGameActivity();
        // The round's correct count (0..10) is sent as a byte.
        panelCall.getZhishiJS((byte)zhengqueCount, returnZhishiJS);
    }

    void returnZhishiJS(NetMessageModel message)
    {
        byte ret = message.ReadByte();

        SanguoReward sr = message.ReadReward();

        rewList = new ArrayList();
        rewList.Add(sr);

        bufZQN = zhengqueCount;

        // Ends the round in PlayerPrefs before the end page is shown, so reopening the panel goes
        // back to the start page.
        jinduIndex = -1;
        zhengqueCount = 0;
        showEnd();
    }
    // 显示完成 奖励
    void showEnd()
    {
        ZSJSEndWidget.SetActive(true);
        EndDescLabel2.text = string.Format(LocalizationLoader.getNS(40461),bufZQN);//"你正确项：" + bufZQN + "题,获得奖励：";
        // Comment bands by correct count: 0, 1-3, 4-6, 7-9, and 10.
        if (bufZQN == 0)
        {
            EndDescLabel1.text = LocalizationLoader.getNS(40462);//"你是不是不仔细审题啊？";
        }
        else if (bufZQN >= 1 && bufZQN <= 3)
        {
            EndDescLabel1.text = LocalizationLoader.getNS(40463);//"不认真审题，多简单的题目也会错！";
        }
        else if (bufZQN >= 4 && bufZQN <= 6)
        {
            EndDescLabel1.text = LocalizationLoader.getNS(40464);//"你的智商只有这么高，需要加油啊！";
        }
        else if (bufZQN >= 7 && bufZQN <= 9)
        {
            EndDescLabel1.text = LocalizationLoader.getNS(40465);//"好厉害，再接再厉！";
        }
        else
        {
            EndDescLabel1.text = LocalizationLoader.getNS(40466);//"我有问题想要问，你到底是神还是人啊？";
        }
    }
    // 显示 完成后奖励
    void showReward()
    {
        ZSJSEndWidget.SetActive(false);
        // updateUI is the popup's callback, so closing it refreshes the panel back to the start
        // page with updated counts.
        AwardPopupPanel.instance.initWidget(rewList, updateUI, AwardPopupPanel.AwakePopupType.APT_Node);
    }
    void CallBuyClicked()
    {
        SanguoNetGameActivity panelCall = new SanguoNetGameActivity();
        // The reply only triggers updateUI, which recomputes batCount from the daily counters.
        panelCall.getZSJS(returnBuy);
    }

    void returnBuy(NetMessageModel message)
    {
        byte ret = message.ReadByte();
        updateUI();
    }
    #endregion
    #region Function

    void ButFunClicked(GameObject obj)
    {
        // Every click, on any of the bound objects, plays the same sound clip first.
        AudioSourcePrefab.instance.audio[12].Play();

        switch (obj.name)
        {
            case "BuyAnswerNumButton":
                {
                    OnBuyClicked();
                }
                break;
            case "ConfirmButtonSprite":
                {
                    OnQuedingClicked();
                }
                break;
            case "BackButtonSprite":
                {
                    OnBackClicked();
                }
                break;
            case "BeginButtonSprite":
                {
                    OnBeginClicked();
                }
                break;
            case "RankButtonSprite":
                {
                    OnRankClicked();
                }
                break;

            case "OptionADBSprite":
                {
                    OnABCDClicked("A");
                }
                break;
            case "OptionBDBSprite":
                {
                    OnABCDClicked("B");
                }
                break;
            case "OptionCDBSprite":
                {
                    OnABCDClicked("C");
                }
                break;
            case "OptionDDBSprite":
                {
                    OnABCDClicked("D");
                }
                break;
            case "ZSJSEndWidget":
                {
                    OnShowReward();
                }
                break;
            default:
                break;
        }
    }

    void OnBuyClicked()
    {
        // No purchases left at this VIP level, so the popup offers the recharge panel instead.
        if (GetResidueBuyNum() <= 0)
        {
            PopupLayer.instance.initWidget(LocalizationLoader.getNS(30307),//"您今日购买已达上限。\n是否前往充值中心升级VIP特权？"
                UIDialogManager.getInstance().ShowChongZhiPanelRENRELIO);
        }
        else
        {
            // The price depends on how many attempts were already bought today; the confirm popup
            // only appears if the player has enough diamonds.
            int count = SanguoPlayer.getBuyCountZSJS(GetBuyNum());
            if (SanguoPlayer.instance.IsDiamonEnoughFor(count))
            {
                PopupLayer.instance.initWidget(string.Format(LocalizationLoader.getNS(40692), count, GetResidueBuyNum()),
                    CallBuyClicked);
                PopupLayer.instance.setBut2Layer(LocalizationLoader.getNS(40113));//"购买");
                PopupLayer.instance.setShowPivot(UIWidget.Pivot.Center);
            }
        }
    }

    void OnBackClicked()
    {
        this.onExit(false);
        SanguoHome.instance.onExitGameActivityCom();
    }

    void OnBeginClicked()
    {
        // batCount was computed by the last updateUI; with none left only a notice popup is shown.
        if (this.batCount > 0)
        {
            createData();
            // Records when the first question is shown so the countdown can be resumed after the
            // panel is reopened.
            IssueShowBeginTime = SanguoPlayer.getCurrentTimestamp();
            leaveIssueTime = 0;
            updateUI();
        }
        else
        {
            PopupLayer.instance.initWidget(LocalizationLoader.getNS(40467),//"你今天的答题机会已经用完了~";
                null);
        }
    }

    void OnRankClicked()
    {
        AllRankPanel.instance.initWidget(AllRankPanel.AllRankType.ART_ActivityZSJS);
    }

    // 只有这i个选项显示正确错误图标状态等
    void OnQuedingClicked()
    {

        // Nothing happens until an option is picked; xuanzhongIndex is reset to -1 below, so
        // repeated clicks on the same question are ignored.
        if(xuanzhongIndex >= 0)
        {
            // 禁止按钮
            ConfirmButtonSprite.GetComponent<UIButton>().enabled = false;
            ConfirmNoSprite.SetActive(true);
            // 时间终止

            timeScript.Pause();

            // correctIndex is a displayed position, so it is compared directly with the picked
            // position.
            ZhishiJSData data = zhishiJSData[jinduIndex];
            if (data.correctIndex == xuanzhongIndex)
            {
                zhengqueCount += 1;
                jinduIndex += 1;
                showGouOrCuo(true, false);
            }
            else
            {
                jinduIndex += 1;
                showGouOrCuo(false, true);
            }

            xuanzhongIndex = -1;
        }
    }

    /// <summary>
    /// A timeout counts as a wrong answer: progress advances but the correct count does not change.
    /// </summary>
    void AutoQuedingClicked()
    {
        jinduIndex += 1;
        showGouOrCuo(false, true);
        xuanzhongIndex = -1;
    }

    void OnABCDClicked(string ss)
    {
        if (ss == "A")
        {
            xuanzhongIndex = 0;
        }
        if (ss == "B")
        {
            xuanzhongIndex = 1;
        }
        if (ss == "C")
        {
            xuanzhongIndex = 2;
        }
        if (ss == "D")
        {
            xuanzhongIndex = 3;
        }
        for (int i = 0; i < 4; i++)
        {
            abcdHiObj[i].SetActive(false);
        }
        // Only the picked option is highlighted, and confirming becomes possible.
        abcdHiObj[xuanzhongIndex].SetActive(true);
        ConfirmButtonSprite.GetComponent<UIButton>().enabled = true;
        ConfirmNoSprite.SetActive(false);
    }

    void OnShowReward()
    {
        showReward();
    }
    #endregion
}
