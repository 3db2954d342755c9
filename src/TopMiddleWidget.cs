/*
 * Shows the player's diamond, money, stamina and friendship counts along the top of the screen.
 * updateUI is added to SanguoPlayer.instance.stateCallbackList on every onEnter through
 * setNetCall, and removed in OnDestroy, so state changes refresh the counts. setShowType chooses
 * which counters are visible. onPress and onRelease work with Update to make a long press that
 * shows a stamina tip.
 */
using UnityEngine;
using System;

public class TopMiddleWidget : SanguoPanel {

    public enum TopMiddleShowType
    {
        TMST_Node = 0,
        TMST_Zhaomu,
    }

    public static TopMiddleWidget instance = null;

    public UILabel zhuanshiLabel;
    public UILabel jinbiLabel;
    public UILabel tiliLabel;
    public UILabel youqingLabel;

    public GameObject zhuanshiObj;
    public GameObject jinbiObj;
    public GameObject tiliObj;
    public GameObject youqingObj;

    public GameObject TipsWidget;
    public UILabel TipsLabel;

    /// <summary>
    /// Seconds held so far. Update adds to it only while isLongPressing is true.
    /// </summary>
    float longPressAcc;
    bool isLongPressing;
    /// <summary>
    /// A press must last 0.2 seconds before the tip appears.
    /// </summary>
    float longPressDuration = 0.2f;

    void Awake()
    {
        instance = this;
        setSanguoPanelInitData();
        onExit(false);
    }

    public void onPress()
    {
        isLongPressing = true;
        longPressAcc = 0;
    }

    public void onRelease()
    {
        // Releasing before the duration cancels the tip, and releasing after it hides the tip.
        TipsWidget.SetActive(false);
        longPressAcc = 0;
        isLongPressing = false;
    }

    void longPress()
    {
        // Passes stamina and TiliMaxMax as format arguments 0 and 1 of the localized text 40670.
        TipsLabel.text = string.Format(LocalizationLoader.getNS(40670), SanguoPlayer.instance.stamina, SanguoPlayer.instance.TiliMaxMax);
        TipsWidget.SetActive(true);
    }

    void Update()
    {
        if (isLongPressing)
        {
            longPressAcc += Time.deltaTime;
            // The flag is cleared here, so one press shows the tip once and does not keep
            // re-firing.
            if (longPressAcc >= longPressDuration)
            {
                longPressAcc = 0;
                isLongPressing = false;
                longPress();
            }
        }
    }

    void OnDestroy()
    {
        if (SanguoPlayer.instance != null && SanguoPlayer.instance.stateCallbackList.Contains(new Callback(updateUI)))
        {
            SanguoPlayer.instance.stateCallbackList.Remove(new Callback(updateUI));
        }
    }

    public override void onEnter(bool b, bool m = false)
    {
        // Registers the callback before the base onEnter runs. The Contains check in setNetCall
        // keeps repeated entries from adding duplicates.
        setNetCall();
        base.onEnter(b, m);
    }

    public void setNetCall()
    {
        if (SanguoPlayer.instance != null && !SanguoPlayer.instance.stateCallbackList.Contains(new Callback(updateUI)))
        {
            SanguoPlayer.instance.stateCallbackList.Add(new Callback(updateUI));
        }
    }

    public void initWidget(TopMiddleShowType type = TopMiddleShowType.TMST_Node)
    {
        onEnter(true);
        TipsWidget.SetActive(false);
        updateUI();
        this.gameObject.SetActive(false);
        // With the preceding SetActive(false), this fires OnDisable and OnEnable on the components
        // again.
        this.gameObject.SetActive(true);
        setShowType(type);
    }

    void updateUI()
    {
        zhuanshiLabel.text = SanguoPlayer.instance.diamond.ToString();
        jinbiLabel.text = SanguoPlayer.getLocalNumberToString(SanguoPlayer.instance.money);
        // Shows current and max stamina, e.g. 80/120, using TiliMax. The long-press tip uses
        // TiliMaxMax instead.
        tiliLabel.text = SanguoPlayer.instance.stamina.ToString() + "/" + SanguoPlayer.instance.TiliMax;
        youqingLabel.text = SanguoPlayer.instance.friendshipDot.ToString();
    }

    void setShowType(TopMiddleShowType type = TopMiddleShowType.TMST_Node)
    {
        // The two modes differ only in whether youqingObj is shown. Any other value changes
        // nothing.
        if (type == TopMiddleShowType.TMST_Node)
        {
            zhuanshiObj.SetActive(true);
            jinbiObj.SetActive(true);
            tiliObj.SetActive(true);
            youqingObj.SetActive(false);
        }
        else if (type == TopMiddleShowType.TMST_Zhaomu)
        {
            zhuanshiObj.SetActive(true);
            jinbiObj.SetActive(true);
            tiliObj.SetActive(true);
            youqingObj.SetActive(true);
        }
    }
}
