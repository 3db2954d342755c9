/*
 * Drives a hero's skill panel: it lists the hero's regular and wake skills as stacked cells, shows
 * the player's skill dots out of 20 with a countdown to the next dot, and lets the player buy dots
 * with diamonds. initWidget or updateUI(long) loads the hero and its template, scrollViewUI
 * rebuilds the cells, and updateSkillUI refreshes the cells and the dot, timer and buy widgets.
 * Each cell calls updateSkillUI back after it changes. Update counts the timer down once per
 * second and refreshes on each 600-second cycle. A purchase runs OnBuyClicked, a confirm popup,
 * callBuyClicked, then returnBuySkill, which rebuilds the UI.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class HeroSkillPanel : SanguoPanel
{
    public enum SkillEnterType
    {
        SET_Hero,                   //按钮注册门打开英雄界面
        SET_HeroBag,                //背包进入打开英雄界面
    }

    public static HeroSkillPanel instance = null;

    /// <summary>
    /// Cell size in pixels; only y is used, as the vertical step between stacked cells.
    /// </summary>
    Vector2 cellSize = new Vector2(556, 136);

    public UnityEngine.GameObject touchWidget;
    public UnityEngine.GameObject bgNode;
    public UIScrollView scrollView;
    public UnityEngine.GameObject cellObject;
    public UnityEngine.GameObject rootNode;
    public UILabel skillDotLabel;
    public UILabel skillUpTimeLabel;
    public UnityEngine.GameObject widget1;
    public UnityEngine.GameObject widget2;
    
    /// <summary>
    /// Holds the instantiated cell GameObjects, each carrying a HeroSkillPrefab; it is emptied and
    /// refilled by scrollViewUI.
    /// </summary>
    ArrayList cellArray = new ArrayList();
    /// <summary>
    /// Seconds left in the current dot cycle, shown as mm:ss by Update.
    /// </summary>
    int skillTime;
    
    //最大计时
    int maxtime = 10 * 60;

    long m_heroId;
    HeroTemplate m_heroTemp;
    SanguoHero m_sanguoHero;
    /// <summary>
    /// True until the first scrollViewUI after initWidget, which then runs the enter animation
    /// once.
    /// </summary>
    bool isOne;
    Callback m_backCall;
    /// <summary>
    /// ShowSkillData entries for the cells, rebuilt and sorted on every scrollViewUI.
    /// </summary>
    ArrayList skillSids;

    public UILabel goumaiLabel;
    public UILabel jinengdianLabel;
    public UILabel huifutishiLabel;
    #region Unity
    void initLabel()
    {
        //设置固定的文字描述
        goumaiLabel.text = LocalizationLoader.getNS(30059);
        //技能点数：
        jinengdianLabel.text = LocalizationLoader.getNS(40088) + ":";
        //技能点会自动产生，武将上阵或者出系统英雄背包都可以获得技能点，即使你没有上阵或打开英雄背包，游戏也会自动增加技能点。
        string fewfew = "[D6C7A5]" + string.Format(LocalizationLoader.getNS(40089), "[F79229]1[-]") + "[-]";
        huifutishiLabel.text = fewfew;
    }

    /// <summary>
    /// Accumulates frame time so the countdown drops by whole seconds only.
    /// </summary>
    float bufTime = 0;

    void Start()
    {
        initLabel();
    }

    bool isUpdatetime = true;


    void Update()
    {
        // The tick runs while the flag is set or the player holds fewer than 20 dots.
        if (isUpdatetime || SanguoPlayer.instance.skillDot < 20)
        {
            bufTime += Time.deltaTime;
            if (bufTime >= 1.0f)
            {
                // Drains one second per loop, so a long frame catches up several seconds at once;
                // it stops at zero and keeps any leftover time in bufTime.
                while (bufTime >= 1.0f && skillTime > 0)
                {
                    skillTime--;
                    bufTime -= 1f;
                }
                skillUpTimeLabel.text = (string.Empty +
                       (skillTime / 60).ToString("D2") + ":" +
                       (skillTime % 60).ToString("D2"));

                // At the end of a cycle the timer restarts from 600 and the UI is refreshed,
                // because the dot count may have changed.
                if (skillTime <= 0 )
                {
                    skillTime = maxtime;
                    updateSkillUI();
                }
            }
        }
    }

    /// <summary>
    /// Recomputes the countdown from the server timestamp, registered as the "启动游戏" monitor
    /// callback in initWidget.
    /// </summary>
    void updateTime()
    {
        isUpdatetime = false;
        bufTime = 0;
        // Seconds elapsed since the last dot refresh time; the timestamp is in milliseconds, hence
        // the division by 1000.
        skillTime = (int)((SanguoPlayer.getCurrentTimestamp() / 1000) - SanguoPlayer.instance.getStageDictValue(DailyState.LAST_RE_SKILLEXP_TIME));
        // Takes the time left in the current 600-second cycle: 1234 s elapsed gives 1234 % 600 =
        // 34, so 566 s, shown as 09:26.
        skillTime = maxtime - skillTime % maxtime;
        skillDotLabel.text = SanguoPlayer.instance.skillDot.ToString() + "/20";
        isUpdatetime = true;
    }
    #endregion

    /// <summary>
    /// 更新技能点ui
    /// </summary>
    void updateSkillUI()
    {
        // Each cell refreshes itself first, then the shared widgets below are set for the current
        // dot count.
        for (int i = 0; i < cellArray.Count; i++)
        { //更新刷新的ui
            HeroSkillPrefab hp = ((GameObject)cellArray[i]).GetComponent<HeroSkillPrefab>();
            hp.updateUI();
        }
        jinengdianLabel.gameObject.SetActive(true);
        skillDotLabel.gameObject.SetActive(true);
        // Below 20 the countdown shows; at 0 dots the dot count labels hide, and the buy button
        // shows only if the VIP buy limit is above zero.
        if (SanguoPlayer.instance.skillDot < 20)
        {
            skillUpTimeLabel.gameObject.SetActive(true);
            if (SanguoPlayer.instance.skillDot <= 0)
            {
                widget1.SetActive(true);
                widget2.SetActive(true);
                if (GetBuyMaxNum()<=0)
                {
                    buyButton.SetActive(false);
                }
                else
                {
                    buyButton.SetActive(true);
                }
                jinengdianLabel.gameObject.SetActive(false);
                skillDotLabel.gameObject.SetActive(false);
            }
            else
            {
                widget1.SetActive(true);
                widget2.SetActive(true);
                buyButton.SetActive(false);
            }
        }
        else
        {
            skillUpTimeLabel.gameObject.SetActive(false);
            widget1.SetActive(true);
            widget2.SetActive(false);
        }

        skillDotLabel.text = SanguoPlayer.instance.skillDot.ToString() + "/20";
        HeroFunctionWidget.instance.updateUI();
    }

    // Use this for initialization
    void Awake()
    {
        setSanguoPanelInitData();
        instance = this;
        // The panel is set up with onExit(false) before any initWidget call.
        onExit(false);
    }


    void OnDestroy()
    {
        // Unregisters the callback added in initWidget, so the monitor no longer calls into a
        // destroyed panel.
        SanguoPlayer.instance.DelMonitorDict("启动游戏", updateTime);
    }

    /// <summary>
    /// Entry point: the entry type picks slide direction, touch blocker and background offset, then
    /// the hero is loaded and the list built. initUI must run before updateUI because updateSkillUI
    /// uses buyButton.
    /// </summary>
    public void initWidget(long id, SkillEnterType type = SkillEnterType.SET_Hero, Callback call = null)
    {
        SanguoPlayer.instance.AddMonitorDict("启动游戏", updateTime);
        if (type == SkillEnterType.SET_Hero)
        {
            moveDirection = SanguoPanel.MoveDirection.MD_You;
            touchWidget.SetActive(false);
            initPos = new Vector3(0, 0, 0);
            bgNode.transform.localPosition = new Vector3(273, -48, 0);
        }
        else
        {
            moveDirection = SanguoPanel.MoveDirection.MD_Shang;
            touchWidget.SetActive(true);
            initPos = new Vector3(0, 0, 0);
            bgNode.transform.localPosition = new Vector3(0, -43, 0);
        }

        m_backCall = call;
        m_heroId = id;
        m_sanguoHero = SanguoPlayer.instance.getHero(m_heroId);
        m_heroTemp = (HeroTemplate)HeroTemplate.manager[m_sanguoHero.sid];
        // Arms the one-time enter animation that scrollViewUI triggers.
        isOne = true;

        // Same cycle calculation as updateTime.
        skillTime = (int)((SanguoPlayer.getCurrentTimestamp() / 1000) - SanguoPlayer.instance.getStageDictValue(DailyState.LAST_RE_SKILLEXP_TIME));
        skillTime = maxtime - skillTime % maxtime;

        initUI();
        updateUI();
    }

    GameObject buyButton;
    void initUI()
    {
        buyButton = SanguoPlayer.getObjByName(this.gameObject, new string[] { "buyButton" });
    }

    /// <summary>
    /// Switches to another hero without re-running the entry setup; isOne is not reset, so the
    /// enter animation does not replay.
    /// </summary>
    public void updateUI(long id)
    {
        m_heroId = id;
        m_sanguoHero = SanguoPlayer.instance.getHero(m_heroId);
        m_heroTemp = (HeroTemplate)HeroTemplate.manager[m_sanguoHero.sid];

        //英雄ui
        updateUI();    //出售后字段中刷新数据
    }

    void updateUI()
    {
        // m_sanguoHero is set to null by OnBackClicked, so refreshes after leaving do nothing.
        if (m_sanguoHero == null)
        {
            return;
        }

        scrollViewUI();

        updateSkillUI();
    }
    /// <summary>
    /// 列表cell刷新
    /// </summary>
    void scrollViewUI()
    {
        //清空
        for (int i = 0; i < cellArray.Count; i++)
        {
            // Old cells are destroyed before the list is rebuilt, so each refresh starts from an
            // empty root node.
            UnityEngine.Object.Destroy((GameObject)cellArray[i]);
        }
        cellArray.Clear();

        //创建数据
        skillSids = new ArrayList();
        // skillmoneySidsInt is read at the same index, so it must be at least as long as
        // skillSidsInt.
        for (int i = 0; i < m_heroTemp.skillSidsInt.Length; i++)
        {
            SkillTemplate st = SkillTemplate.getTemplate(m_heroTemp.skillSidsInt[i]);
            if (st== null || st.priorityLevel==100)   //普攻
            {
                continue;
            }

            ShowSkillData skillData = new ShowSkillData();
            skillData.skillSid = m_heroTemp.skillSidsInt[i];
            skillData.upMoneySid = m_heroTemp.skillmoneySidsInt[i];
            skillData.isWakeSkill = false;
            // Regular skills also record their own array index in wakeSkillIndex.
            skillData.wakeSkillIndex = i;
            skillSids.Add(skillData);
        }

        // Chooses which wake skills to show from the hero's big wake count. With 3 wake skills: a
        // count of 3 or more shows index 2 only; a count of 1 shows index 0 and index 1 (if its
        // sid is above 0); a count of 0 shows index 0 only, if its sid is above 0.
        int bigCount = SanguoPlayer.getHeroBigWakeCount(m_sanguoHero.awakenCount);
        if (bigCount >= m_heroTemp.wakeSkillsInts.Length)
        {
            ShowSkillData skillData = new ShowSkillData();
            skillData.skillSid = m_heroTemp.wakeSkillsInts[m_heroTemp.wakeSkillsInts.Length - 1];
            // Wake skills carry -1 as their cost sid; sortSkill uses this to tell them apart from
            // regular skills.
            skillData.upMoneySid = -1;
            skillData.isWakeSkill = true;
            skillData.wakeSkillIndex = m_heroTemp.wakeSkillsInts.Length - 1;
            skillSids.Add(skillData);
        }
        else
        {
            if (bigCount - 1 >= 0)
            {
                ShowSkillData skillData = new ShowSkillData();
                skillData.skillSid = m_heroTemp.wakeSkillsInts[bigCount - 1];
                skillData.upMoneySid = -1;
                skillData.isWakeSkill = true;
                skillData.wakeSkillIndex = bigCount - 1;
                skillSids.Add(skillData);
            }

            if (m_heroTemp.wakeSkillsInts[bigCount ] > 0)
            {
                ShowSkillData skillData = new ShowSkillData();
                skillData.skillSid = m_heroTemp.wakeSkillsInts[bigCount ];
                skillData.upMoneySid = -1;
                skillData.isWakeSkill = true;
                skillData.wakeSkillIndex = bigCount ;
                skillSids.Add(skillData);
            }
        }
        sortSkill();
        
       

        // Cells stack downward by 136 px, so the third cell sits at y = -272. Its upgrade button
        // is named with the same index.
        int index = 0;
        for (int i = 0; i < skillSids.Count; i++)
        {
            ShowSkillData skillData = (ShowSkillData)skillSids[i];

            GameObject go = (GameObject)UnityEngine.Object.Instantiate(cellObject);
            go.transform.parent = rootNode.transform;
            go.transform.localScale = new Vector3(1, 1, 1);
            go.transform.localPosition = new Vector3(0, -cellSize.y * index, 0);

            HeroSkillPrefab hp = go.GetComponent<HeroSkillPrefab>();
            hp.initWidget(skillData, m_sanguoHero);
            // Lets a cell refresh the shared dot widgets after an upgrade.
            hp.setCallBack(updateSkillUI);
            String upButton = "upskillButton" + index;
            hp.setUpSkillButtonName(upButton);
            
            cellArray.Add(go);
            index++;
        }

        scrollView.ResetPosition();
        // Runs only on the first build after initWidget; updateEnterCall runs when the panel
        // enters.
        if (isOne)
        {
            isOne = false;
            m_enterCall = updateEnterCall;
            onEnter(true, false);
        }
    }

    /// <summary>
    /// Copies the entries into a List, sorts it with mySortList, and writes the result back into
    /// skillSids.
    /// </summary>
    void sortSkill()
    {
      List<ShowSkillData> showList = new List<ShowSkillData>();
      for (int i = 0; i < skillSids.Count; i++)
      {
          showList.Add((ShowSkillData)skillSids[i]);
      }
      skillSids.Clear();
      SanguoPlayer.mySortList(showList, (ShowSkillData s1, ShowSkillData s2) =>
      {
          PlayerTemplate pt1 = PlayerTemplate.getTemplate(s1.upMoneySid);
          PlayerTemplate pt2 = PlayerTemplate.getTemplate(s2.upMoneySid);
          // Returns 1, meaning s1 goes after s2, when only s2 has a positive cost sid, or when
          // both do and s1's PlayerTemplate key is larger. Otherwise it returns -1. Under the
          // usual comparer convention this puts regular skills, ordered by ascending key, ahead of
          // wake skills.
          if (s2.upMoneySid > 0 && s1.upMoneySid <= 0 || s1.upMoneySid>0&&s2.upMoneySid>0 && pt1.key > pt2.key)
          {
              return 1;
          }
          return -1;
      }
      );

      for (int i = 0; i < showList.Count; i++)
      {
          skillSids.Add(showList[i]);
      }
    }

    /// <summary>
    ///  ** 进入时回调调用在这里
    /// </summary>
    void updateEnterCall()
    {
        // Turning the object off and on runs its OnDisable and OnEnable again before the scroll
        // position is reset.
        gameObject.SetActive(false);
        gameObject.SetActive(true);
        scrollView.ResetPosition();
    }

    public void BuySkillDot()
    {
        // The diamond price depends on how many dots were already bought today; the popup also
        // shows the buys left, and confirming calls callBuyClicked.
        int needdiamon = SanguoPlayer.getSkillDotBuy(GetBuyNum());
        PopupLayer.instance.initWidget(String.Format(LocalizationLoader.getNS(40087), needdiamon, GetResidueBuyNum()), callBuyClicked, null);
        PopupLayer.instance.setBut2Layer(LocalizationLoader.getNS(40113));
        PopupLayer.instance.setShowPivot(UIWidget.Pivot.Center);
         
    }

    public void OnBackClicked()
    {
        // The bag hint data is rebuilt only when FunctionHintComn reports it needs an update.
        if (FunctionHintComn.getInstance.getIsUpdateData())
        {
            FunctionHintComn.getInstance.initBagData();
            HeroFunctionWidget.instance.updateHintUI();
        }
        HeroFunctionWidget.instance.popupWidgetType = HeroFunctionWidget.PopupWidgetType.PWT_Node;
        onExit(true);
        // Clearing the hero makes later updateUI calls return early, until initWidget or
        // updateUI(long) sets it again.
        m_sanguoHero = null;
        if (m_backCall != null)
        {
            m_backCall();
        }
    }

    int GetResidueBuyNum()
    {
        // Clamped at zero: a limit of 5 with 7 bought gives 0, and with 2 bought gives 3.
        if (GetBuyMaxNum() <= GetBuyNum())
            return 0;
        return GetBuyMaxNum() - GetBuyNum();
    }

    int GetBuyNum()
    {
        return SanguoPlayer.instance.getStageDictValue(DailyState.SKILL_EXP_BUY_COUNT);
    }

    int GetBuyMaxNum()
    {
        return VipConfigTemplate.getPriviValueByType(VipPriviType.VPT_skillCount);
    }

    public void OnBuyClicked()
    {
        // With no buys left, a recharge prompt is shown instead of the purchase.
        if (GetResidueBuyNum() <= 0)
        {
            //购买次数不足，提升VIP开放更多购买次数。
            PopupLayer.instance.initWidget(LocalizationLoader.getNS(30307), UIDialogManager.getInstance().ShowChongZhiPanelRENRELIO, null);
            return;
        }

        int neednum = SanguoPlayer.getSkillDotBuy(GetBuyNum());
        // The confirm popup opens only when the player has enough diamonds; otherwise nothing else
        // happens here.
        if (SanguoPlayer.instance.IsDiamonEnoughFor(neednum))
        {
            BuySkillDot();
        }
        
        
    }

    //购买技能点
    void callBuyClicked()
    {
        SanguoNetShop ssp = new SanguoNetShop();
        ssp.getBuySkill(returnBuySkill);
    }

    //购买技能点
    void returnBuySkill(NetMessageModel message)
    {
        // The first byte of the reply is read and its value is not used.
        message.ReadByte();

        updateUI();

        // Reports the purchase through Game_SetEconomy, with the player's level.
        ReYun.Game_SetEconomy("技能点数", 1, 20f, SanguoPlayer.instance.level);
    }
}
