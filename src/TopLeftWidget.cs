/*
 * Fills the top-left player header: name, level, VIP level, experience bar and label, and two
 * timed activity entries. initWidget registers updateUI in
 * SanguoPlayer.instance.stateCallbackList, and OnDestroy removes it, so player-state changes
 * refresh the header. initUI looks up the activity objects once and is shared by initWidget and
 * updateActivity. updateActivity shows or hides the entries from RunActivityPanel.XSActivityDict
 * keys 19 and 18, and starts a countdown for key 19 whose ticks go to updateTime. The experience
 * label switches between a percentage and raw numbers, and the choice is stored per player id in
 * PlayerPrefs.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class TopLeftWidget : SanguoPanel {

    /// <summary>
    /// Set in Awake, so other code reaches the last woken instance through this field.
    /// </summary>
    public static TopLeftWidget instance = null;

    public UILabel nameLabel;
    public UILabel lvlLabel;
    public UISprite expPanel;
    public UILabel expLabel;

    public GameObject VIPDB;
    public UILabel VIPLabel;

    RENRELIOTimeScript timeScript;

    GameObject XGActivity;
    GameObject XSActivity;
    GameObject XGButtonSprite;
    GameObject XSButtonSprite;
    UILabel XGNameLabel;
    UILabel XSNameLabel;
    /// <summary>
    /// Set at the end of initUI, which makes later calls return at once.
    /// </summary>
    private bool isRead;

    // Use this for initialization
    void Awake()
    {
        instance = this;
        setSanguoPanelInitData();
        // The panel starts with onExit(false); initWidget later calls onEnter(true).
        onExit(false);
    }

    void OnDestroy()
    {
        // Delegate equality compares target and method, so a new Callback for updateUI matches the
        // one added in initWidget.
        if (SanguoPlayer.instance != null && SanguoPlayer.instance.stateCallbackList.Contains(new Callback(updateUI)))
        {
            SanguoPlayer.instance.stateCallbackList.Remove(new Callback(updateUI));
        }
    }

    void initUI()
    {
        if (isRead)
        {
            return;
        }
        // The lookups are by object name, so the scene must keep these exact names. The button
        // sprites are searched under their activity parents.
        XGActivity = SanguoPlayer.getObjByName(gameObject, "XGActivity");
        XSActivity = SanguoPlayer.getObjByName(gameObject, "XSActivity");
        XGButtonSprite = SanguoPlayer.getObjByName(XGActivity, "XGButtonSprite");
        XSButtonSprite = SanguoPlayer.getObjByName(XSActivity, "XSButtonSprite");
        timeScript = XSButtonSprite.GetComponent<RENRELIOTimeScript>();
        XGNameLabel = SanguoPlayer.getObjByName(XGActivity, "XGNameLabel").GetComponent<UILabel>();
        XSNameLabel = SanguoPlayer.getObjByName(XSActivity, "XSNameLabel").GetComponent<UILabel>();
        XSNameLabel.text = LocalizationLoader.getNS(40846);
        XGNameLabel.text = LocalizationLoader.getNS(40848);

        XGNameLabel.text = string.Empty;
        // Both buttons share ButClicked, which tells them apart by GameObject name.
        UIEventListener.Get(XGButtonSprite).onClick = ButClicked;
        UIEventListener.Get(XSButtonSprite).onClick = ButClicked;
        isRead = true;
    }

    public void initWidget()
    {
        // The Contains check keeps repeated initWidget calls from registering updateUI twice.
        if (SanguoPlayer.instance != null && !SanguoPlayer.instance.stateCallbackList.Contains(new Callback(updateUI)))
        {
            SanguoPlayer.instance.stateCallbackList.Add(new Callback(updateUI));
        }
        // initUI must run before updateUI or updateActivity use the looked-up objects. Its isRead
        // guard makes the repeat harmless.
        initUI();
        onEnter(true);
        updateUI();
        UIDialogManager.getInstance().setRefreshPowerID(gameObject, SanguoPlayer.instance.morenIndex);
        //小小逻辑修改 --- 钻石刷新
        this.gameObject.SetActive(false);
        // Together with the preceding SetActive(false), this fires OnDisable and OnEnable on the
        // object's components again.
        this.gameObject.SetActive(true);
    }

    void updateUI()
    {
        VIPLabel.text = SanguoPlayer.instance.vipLevel.ToString();
        setExpShow();

        nameLabel.text = SanguoPlayer.instance.nickname;
        lvlLabel.text = SanguoPlayer.instance.level.ToString();

        // The bar uses getPlayerMaxExp, while the label text in setExpShow uses the template
        // table.
        float percent = 0;
        float tempExp = SanguoPlayer.instance.exp;
        float tempMaxExp = SanguoPlayer.instance.getPlayerMaxExp();
        percent = tempExp / tempMaxExp;
        // The bar is never drawn below 2.5%. For example, 10 exp out of 1000 gives 0.01, which is
        // raised to 0.025.
        if (percent < 0.025f)
        {
            percent = 0.025f;
        }
        expPanel.fillAmount = percent;
    }

    /// <summary>
    /// The PlayerPrefs key is the player id followed by ExpShowMode. A missing key reads as 0,
    /// which means true, so percentages are the default.
    /// </summary>
    bool ExpShowMode
    {
        get
        {
            int b = PlayerPrefs.GetInt(SanguoPlayer.instance.id + "ExpShowMode", 0);
            if (b == 0)
            {
                return true;
            }
            return false;
        }
        set
        {
            if (value)
            {
                PlayerPrefs.SetInt(SanguoPlayer.instance.id + "ExpShowMode", 0);
            }
            else
            {
                PlayerPrefs.SetInt(SanguoPlayer.instance.id + "ExpShowMode", 1);
            }
        }
    }
    void setExpShow()
    {
        float percent = 0;
        float tempExp = SanguoPlayer.instance.exp;
        PlayerTemplate temp = (PlayerTemplate)PlayerTemplate.manager[8888];
        float tempMaxExp;
        // Takes the max exp for the current level from template 8888, indexed by level minus 1,
        // e.g. level 5 reads entry 4. Levels past the table use the last entry.
        if ((SanguoPlayer.instance.level - 1) < temp.levelUpExpsInts.Length)
        {
            tempMaxExp = temp.levelUpExpsInts[SanguoPlayer.instance.level - 1];
        }
        else
        {
            tempMaxExp = temp.levelUpExpsInts[temp.levelUpExpsInts.Length - 1];
        }
        percent = tempExp / tempMaxExp;
        // In percent mode, 250 of 1000 exp passes 25 to getFloatToString, so the text is that
        // value with a percent sign. Otherwise it shows both numbers, such as 250/1000.
        if (ExpShowMode)
        {
            expLabel.text = SanguoPlayer.getFloatToString(percent * 100, 1) + "%";
        }
        else
        {
            expLabel.text = SanguoPlayer.getLocalNumberToString((int)tempExp) + "/" + SanguoPlayer.getLocalNumberToString((int)tempMaxExp);
        }
    }
    //小小逻辑修改 --- 更新活动情况
    public void updateActivity()
    {
        // initUI runs here too, so updateActivity works even if initWidget has not run yet.
        initUI();
        // Entry 19 shows only while the LIMIT_GIFT_VALUE daily state is 0 or less and its time_end
        // is still ahead of the current time.
        if (RunActivityPanel.XSActivityDict.ContainsKey(19)
            && SanguoPlayer.instance.getStageDictValue(DailyState.LIMIT_GIFT_VALUE) <= 0/*购买按钮置灰*/
            && RunActivityPanel.XSActivityDict[19].time_end > SanguoPlayer.getConvertFromUnixTimestamp())
        {
            XSActivity.SetActive(true);
            xsShowTime();
        }
        else
        {
            XSActivity.SetActive(false);
        }
        // Entry 18 needs only that its key exists and its time_end has not passed.
        if (RunActivityPanel.XSActivityDict.ContainsKey(18)
            && RunActivityPanel.XSActivityDict[18].time_end > SanguoPlayer.getConvertFromUnixTimestamp())
        {
            XGActivity.SetActive(true);
        }
        else
        {
            XGActivity.SetActive(false);
        }
    }
    //小小逻辑修改 --- 倒计时
    void xsShowTime()
    {
        // Called only after updateActivity has confirmed that key 19 exists.
        DoubleXSActivityInfo i = RunActivityPanel.XSActivityDict[19];

        string[] cs = i.param.Split(new char[] { ',' });
        //倒计时
        TimeSpan span = i.time_end - SanguoPlayer.getConvertFromUnixTimestamp();
        // Turns the remaining span into whole seconds, e.g. 1 day 2 h 3 min 4 s gives 86400 + 7200
        // + 180 + 4 = 93784.
        downTime = (span.Days * 24 * 3600 + span.Hours * 3600 + span.Minutes * 60 + span.Seconds);

        // Hands updateTime to timeScript as its tick callback. The direct call below fills the
        // label before Play.
        timeScript.InitData(downTime, updateTime, true);
        updateTime(downTime);
        timeScript.Play();
    }
    int downTime;
    void updateTime(int t)
    {
        int sec = t;
        // For t = 90061: day = 1, hour = 3661 / 3600 = 1, left = 61, minute = 1, second = 1,
        // giving the day count, then the localized text 40776, then 01:01:01.
        int day = sec / 24 / 60 / 60;
        int hour = sec % (24 * 60 * 60) / (60 * 60);
        int left = sec % (60 * 60);
        int minute = left / 60;
        int second = sec % 60;

        XSNameLabel.text = day + LocalizationLoader.getNS(40776) + hour.ToString("D2") + ":" + minute.ToString("D2") + ":" + second.ToString("D2");

        // When the count reaches zero or less, the entry hides itself.
        if (t <= 0)
        {
            XSActivity.SetActive(false);
        }
    }
    public void OnExpClicked()
    {
        // Flips and stores the mode, then redraws only the label.
        ExpShowMode = !ExpShowMode;
        setExpShow();
    }
    public void OnHeroClicked()
    {
        PlayerDetailsPanel.instance.initWidget();
    }
    //小小逻辑修改 --- 添加事件
    void ButClicked(GameObject obj)
    {
        // Names that are neither button name are ignored.
        switch (obj.name)
        {
            case "XGButtonSprite":
                LimitMonthBuyActivityScript.instance.initWidget();
                break;
            case "XSButtonSprite":
                LimitTimeBuyActivityScript.instance.initWidget();
                break;
        }
    }
}
