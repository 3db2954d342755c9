/*
 * Drives a two-tab panel of daily tasks and achievements, plus an activity-points bar with reward
 * chests. initWidget must run first: it filters the shared static daily-mission list, finds every
 * widget by name, wires the tab buttons and builds both lists and the chest row. A claim click
 * sends a network request and stores the requested sid or threshold in a field. The matching
 * handler reads that field to mark the entry claimed, show the reward popup and rebuild the
 * affected list and red dots. Status values are 0 unfinished, 1 claimable and 2 claimed
 * throughout.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class RenwuChengjiuPanel : SanguoPanel
{
	/// <summary>
	/// Set in Awake, so the last panel to wake is the one other code reaches through this field.
	/// </summary>
	public static RenwuChengjiuPanel instance = null;
	
	private GameObject btn_renwu;
	private GameObject btn_chengjiu;
	
	private GameObject Sprite_light1;
	private GameObject Sprite_light2;
	
	private GameObject obj_renwu;
	private GameObject obj_chengjiu;
	
	private GameObject BackButton;
	
	/// <summary>
	/// Red-dot markers on the two tab buttons, shown by RefreshDia when either list has a claimable
	/// entry.
	/// </summary>
	private GameObject spriteDiaRenwu;
	private GameObject spriteDiaChengjiu;
	
	/// <summary>
	/// Template for the header rows that split the achievement list into level groups and a claimed
	/// section.
	/// </summary>
	private GameObject ItemLevelDia;
	
	//------每日任务---------
	private GameObject scrollRoot;
	private GameObject Item;
	public UILabel labelDayMission;
	public UILabel labelCj;
	/// <summary>
	/// Sid of the daily mission whose award was last requested; -1 means none was recorded, and
	/// HandleMsgOfGetdalyAward logs an error in that case.
	/// </summary>
	private short m_curRequestGetSid = -1;
	//-----------------------
	//------成就-------------
	private GameObject scrollRoot2;
	private GameObject Item2;
	/// <summary>
	/// Sid of the achievement whose award was last requested, read by HandMsgOfAchievementAward to
	/// mark it claimed; -1 means none.
	/// </summary>
	private short m_curRequestGetAchSid = -1;
	//-----------------------
	public UILabel LabelCurAcNum;
	public UILabel LabelLongPress;
	private UISprite SpriteAcJinDu;
	
	/// <summary>
	/// Static, so the filtering done by TcDailyList and the status changes made by the award
	/// handlers carry over to every later opening of the panel.
	/// </summary>
	public static List<DalyMissionInfo> m_dalymissionList = new List<DalyMissionInfo>();
	public static List<AchieveMentInfo> m_achievementList = new List<AchieveMentInfo>();
	//具体每个任务
	public List<AchieveMentInfo> m_doIngList = new List<AchieveMentInfo>();
	//已领取
	private List<AchieveMentInfo> m_getedList = new List<AchieveMentInfo>();
	
	/// <summary>
	/// Running y offset for manually placed achievement rows: each header takes 50 units and each
	/// item 115, counting down from 0.
	/// </summary>
	private int AchListCur_Y = 0;
	
	private GameObject BtnGetAcAward;
	private GameObject BoxRoot;
	private GameObject ObjACBtn;
	/// <summary>
	/// Activity thresholds (keys of AcValueAndAward) whose chests have been claimed; InitAcAwardUI
	/// shows these as state 2.
	/// </summary>
	public List<int> getedAcAwardList = new List<int>();
	public List<SanguoReward> m_curLqReward = new List<SanguoReward>();
	/// <summary>
	/// Threshold of the chest last requested, set by GetActivityBtnClick and added to
	/// getedAcAwardList when the reply arrives.
	/// </summary>
	public int m_currentGetKey = 0;
	
	void Awake()
	{
        instance = this;
		onExit(false);
	}
	
	public void initWidget()
	{
		// The UI id pushed here is popped again by closeSelf.
		WQPUIManage.Instance.PushUIID(WQPUIID.UIIDMeiriRenwu);
		onEnter(false, false);
		updateUI();
		// Filtering runs before InitDalyMissionGrid so removed missions never get a row.
		TcDailyList();
		
		BoxRoot = SanguoPlayer.getObjByName(gameObject, "BoxRoot");
		ObjACBtn = SanguoPlayer.getObjByName(gameObject, "ObjACBtn");
		
		labelDayMission = SanguoPlayer.getObjByName(gameObject, "labelDayMission").GetComponent<UILabel>();
        labelCj = SanguoPlayer.getObjByName(gameObject, "labelCj").GetComponent<UILabel>();
        labelDayMission.text = LocalizationLoader.manager[30029];
        labelCj.text = LocalizationLoader.manager[30030];
		
		LabelLongPress = SanguoPlayer.getObjByName(gameObject, "LabelLongPress").GetComponent<UILabel>();
		ItemLevelDia = SanguoPlayer.getObjByName(gameObject, "ItemLevelDia");
		
		spriteDiaRenwu = SanguoPlayer.getObjByName(gameObject, "spriteDiaRenwu");
		spriteDiaChengjiu = SanguoPlayer.getObjByName(gameObject, "spriteDiaChengjiu");
		
		scrollRoot2 = SanguoPlayer.getObjByName(gameObject,"scrollRoot2");
		btn_renwu = SanguoPlayer.getObjByName(gameObject, "btn_renwu");
		btn_chengjiu = SanguoPlayer.getObjByName(gameObject, "btn_chengjiu");
		
		Sprite_light1 = SanguoPlayer.getObjByName(gameObject, "Sprite_light1");
		Sprite_light2 = SanguoPlayer.getObjByName(gameObject, "Sprite_light2");
		
		obj_renwu = SanguoPlayer.getObjByName(gameObject, "obj_renwu");
		obj_chengjiu = SanguoPlayer.getObjByName(gameObject, "obj_chengjiu");
		
		BackButton = SanguoPlayer.getObjByName(gameObject, "BackButton");
		
		 scrollRoot = SanguoPlayer.getObjByName(gameObject, "scrollRoot");
		 Item = SanguoPlayer.getObjByName(gameObject, "Item");
		
		 Item2 = SanguoPlayer.getObjByName(gameObject,"Item2");
		
		UIEventListener.Get(btn_renwu).onClick = FunOnClick;
		UIEventListener.Get(btn_chengjiu).onClick = FunOnClick;
		UIEventListener.Get(BackButton).onClick = FunOnClick;
		// Must come after the spriteDia lookups above, since RefreshDia toggles those objects.
		RefreshDia();
		
        switchbtnStatue(1);
		
		InitDalyMissionGrid();
		// Builds the achievement list with manual y positions; it does not use a UIGrid.
		InitAchievementGrid();
        // Needs BoxRoot and ObjACBtn, which are looked up earlier in this method.
        InitAcAwardUI();

        TopComPrefab tp = SanguoPlayer.getObjByName(gameObject, "TopComPrefab").GetComponent<TopComPrefab>();
        // The top bar's close action is closeSelf, which also pops the UI id pushed at the start.
        tp.initWidget(TopComType.TCT_RenWuChengJiu, closeSelf, LocalizationLoader.getNS(30294));
        
	}
    void closeSelf()
    {
        WQPUIManage.Instance.PopUIID();
        gameObject.SetActive(false);
    }
    public void InitAcAwardUI()
    {
        LabelCurAcNum = SanguoPlayer.getObjByName(gameObject, "LabelCurAcNum").GetComponent<UILabel>();
        SpriteAcJinDu = SanguoPlayer.getObjByName(gameObject, "SpriteAcJinDu").GetComponent<UISprite>();
        LabelCurAcNum.text = SanguoPlayer.instance.activityValue.ToString();
        // Template 3001 supplies the bar's maximum and the threshold-to-award pairs for the
        // chests.
        AcRewardTemplate t = AcRewardTemplate.getAcRewardTemplate(3001);
        // The bar fills by x scale, capped at 1; e.g. 60 points against a maxValue of 120 gives a
        // scale of 0.5, and 150 points gives 1.
        if (SanguoPlayer.instance.activityValue <= t.maxValue)
        {
            SpriteAcJinDu.gameObject.transform.localScale = new Vector3(((float)SanguoPlayer.instance.activityValue) / ((float)t.maxValue), 1, 1);
        }
        else
        {
            SpriteAcJinDu.gameObject.transform.localScale = new Vector3(1, 1, 1);
        }

        // Old chests are found even when inactive and destroyed immediately, so the lookup on the
        // next refresh cannot pick up buttons that are still waiting for deferred removal.
        ObjAcBtnStatue[] list1 = BoxRoot.GetComponentsInChildren<ObjAcBtnStatue>(true);
        for (int i = 0; i < list1.Length; i++)
        {
            DestroyImmediate(list1[i].gameObject);
        }


        // 1-based position in AcValueAndAward enumeration order; it is sent to the server as the
        // chest index, and GetActivityBtnClick maps it back to a key by the same order.
        int idx=1;
        foreach (KeyValuePair<int, int> info in t.AcValueAndAward)
        {
            GameObject go = Instantiate(ObjACBtn) as GameObject;
            go.transform.parent = BoxRoot.transform;
            go.transform.localScale = Vector3.one;
            // The chest's x position is proportional to its threshold across an 899-unit bar
            // starting at -388; e.g. threshold 60 with maxValue 120 gives -388 + 0.5 × 899 = 61.5.
            go.transform.localPosition = new Vector3((-388 + ((float)info.Key / (float)t.maxValue) * 899),-5,0);
            go.SetActive(true);

            ObjAcBtnStatue oac = go.AddComponent<ObjAcBtnStatue>();
            oac.m_info = info;
            oac.index = idx;
            SanguoPlayer.getObjByName(go, "box_ani").transform.localPosition = Vector3.zero;
            // Claimed (2) takes precedence over reached (1); otherwise the chest is locked (0).
            if (getedAcAwardList.Contains(info.Key))
            {
                oac.statue = 2;
            }
            else if (SanguoPlayer.instance.activityValue >= info.Key)
            {
                oac.statue = 1;
            }
            else
            {
                oac.statue=0;
            }

            oac.RefreshInfo();
            idx++;
        }
    }

    /// <summary>
    /// Counts entries with status 1 in each static list, shows or hides that tab's dot, and sets
    /// SanguoHome's flag when either count is above zero.
    /// </summary>
    public void RefreshDia() {
		int dayMissionDia = 0;
		int achievement = 0;
		for (int i = 0; i < m_dalymissionList.Count; i++)
		{
			if (m_dalymissionList[i].statue == 1)
			{
				dayMissionDia += 1;
			}
		}
		
		if (dayMissionDia == 0)
		{
			spriteDiaRenwu.SetActive(false);
		}
		else {
			spriteDiaRenwu.SetActive(true);
		}

		for (int i = 0; i < m_achievementList.Count; i++)
		{
			if (m_achievementList[i].statue == 1)
			{
				achievement += 1;
			}
		}
		
		if (achievement == 0)
		{
			spriteDiaChengjiu.SetActive(false);
		}
		else {
			spriteDiaChengjiu.SetActive(true);
		}
		
		if (dayMissionDia > 0 || achievement > 0)
		{
			SanguoHome.isRenwuChengjiuDia = true;
		}
		else {
			SanguoHome.isRenwuChengjiuDia = false;
		}
	}
	
	public void updateUI(){

		
	}
	
	/// <summary>
	/// Dispatches on the clicked object's name, so renaming btn_renwu, btn_chengjiu or BackButton
	/// in the prefab silently breaks these cases.
	/// </summary>
	public void FunOnClick(GameObject obj) {
		AudioSourcePrefab.instance.audio[12].Play();
		switch (obj.name) {
		
			case "btn_renwu":
			switchbtnStatue(1);
			break;
			
			case "btn_chengjiu":
			switchbtnStatue(2);
			break;
			
			case "BackButton":
			gameObject.SetActive(false);
			break;
		}
    }
    public void GetActivityBtnClick(GameObject obj)
    {
        // The clicked button sits four levels below the chest object that holds ObjAcBtnStatue, so
        // changing the chest prefab's hierarchy breaks this lookup.
        ObjAcBtnStatue newobj = obj.transform.parent.parent.parent.parent.gameObject.GetComponent<ObjAcBtnStatue>();
        // Only reached, unclaimed chests (state 1) send a request; other states do nothing.
        if (newobj.statue == 1)
        {
            SanguoNetTask task = new SanguoNetTask();
            task.getActivityReward((byte)newobj.index, HandleActivityRMsg);
            AcRewardTemplate t = AcRewardTemplate.getAcRewardTemplate(3001);
            // Converts the 1-based index back to a key by walking AcValueAndAward in the same
            // order InitAcAwardUI used; e.g. index 2 selects the second key. HandleActivityRMsg
            // reads m_currentGetKey, so this key must be set before that handler runs.
            int i2 = newobj.index - 1;
            int icount = 0;
            foreach (KeyValuePair<int, int> info in t.AcValueAndAward)
            {
                if (icount == i2)
                {
                    m_currentGetKey = info.Key;
                    break;
                }
                icount++;
            }

        }
    }
    public void HandleActivityRMsg(NetMessageModel message)
    {
        // The list is cleared and then holds exactly the one reward read from the message.
        m_curLqReward.Clear();
        
        // The leading byte of the reply is read and discarded before the reward.
        message.ReadByte();
        m_curLqReward.Add(message.ReadReward());
        // A single reward goes to AwardPopupPanel; with more than one, each is wrapped in a
        // SanguoMail titled with string 30228 and passed to MailAllLQPanel.
        if (m_curLqReward.Count==1)
        {

            ArrayList temp1 = new ArrayList();

            SanguoReward temp = m_curLqReward[0] as SanguoReward;
            temp1.Add(temp);
            AwardPopupPanel.instance.initWidget(temp1, null, AwardPopupPanel.AwakePopupType.APT_Node);
        }else
            if (m_curLqReward.Count>1)
            {
                ArrayList temp = new ArrayList();
                for (int i = 0; i < m_curLqReward.Count; i++)
                {
                    SanguoMail m = new SanguoMail();
                    m.reward = m_curLqReward[i];
                    m.title = LocalizationLoader.getNS(30228);

                    temp.Add(m);
                }
                MailAllLQPanel.instance.initWidget(temp, MailAllLQPanel.DataSourceType.DST_Mail);
            }

            // Records the claimed threshold once, so the rebuild below shows that chest as state
            // 2.
            if (!getedAcAwardList.Contains(m_currentGetKey))
            {
                getedAcAwardList.Add(m_currentGetKey);
            }
        
        
        InitAcAwardUI(); //刷新活动界面
    }

    /// <summary>
    /// 1 selects the daily task tab and 2 the achievement tab; any other value leaves the tabs
    /// unchanged but still resets both scroll lists.
    /// </summary>
    public void switchbtnStatue(int i)
    {
        if(i==1)
        {
            Sprite_light1.SetActive(true);
            Sprite_light2.SetActive(false);
            
            obj_renwu.SetActive(true);
            obj_chengjiu.SetActive(false);
        }else
            if(i==2)
            {
                Sprite_light1.SetActive(false);
                Sprite_light2.SetActive(true);
                
                obj_renwu.SetActive(false);
                obj_chengjiu.SetActive(true);
            }
        
        // Adds a SpringPanel if none exists and points both scroll roots at fixed positions,
        // returning the lists to their starting scroll position on every tab switch.
        SpringPanel sp = scrollRoot.GetComponent<SpringPanel>();
        if (sp == null)
        {
            sp = scrollRoot.AddComponent<SpringPanel>(); 
        }
        sp.target = new Vector3(-103, 219, 0);
        sp.enabled = true;
        SpringPanel sp2 = scrollRoot2.GetComponent<SpringPanel>();
        if (sp2 == null)
        {
            sp2 = scrollRoot2.AddComponent<SpringPanel>();
        }
        sp2.target = new Vector3(-104, 208, 0);
        sp2.enabled = true;
    }
	
    
	//过滤送水活动
	public void TcDailyList()
	{
		 for (int i = 0; i < m_dalymissionList.Count; i++)
		 {
			 DalyMissionInfo info = m_dalymissionList[i];
			
			DayTask temp = DayTask.getDayTaskBySid(info.sid);
			
			// Missions whose DayTask jumpValue is 10023 are checked against the time conditions of
			// GameActivityTemplate 11, and those with 10024 against template 10.
			if (temp.jumpValue==10023)
			{
				GameActivityTemplate at = GameActivityTemplate.getTemplate(11);
				for (int j = 0;j<at.timeconditionsInt.Length;j++)
				{
					// Any condition that is not satisfied removes the mission; i is decremented so
					// the entry that shifts into slot i is still checked, and break stops testing
					// the removed entry.
					if (!SanguoPlayer.getConditionSidState(at.timeconditionsInt[j], false))
					{
						m_dalymissionList.Remove(m_dalymissionList[i]);
						i--;
						break;
					}

				}
				
			}
			else if (temp.jumpValue == 10024)
			{
				 GameActivityTemplate at = GameActivityTemplate.getTemplate(10);
				for (int j = 0;j<at.timeconditionsInt.Length;j++)
				{
					if (!SanguoPlayer.getConditionSidState(at.timeconditionsInt[j], false))
					{
						m_dalymissionList.Remove(m_dalymissionList[i]);
						i--;
						break;
					}
				}
			}
		 }
	}
    

	//-------------------------UI------------------------------
	public void InitDalyMissionGrid() {
		if (scrollRoot != null && Item != null)
		{
			// Without the includeInactive flag only active rows are found, so inactive ones are
			// not destroyed here; Destroy is deferred until the end of the frame.
			DalyMissonItemStatue [] bgs = scrollRoot.GetComponentsInChildren<DalyMissonItemStatue>();
			for (int i = 0; i < bgs.Length; i++) {
				Destroy(bgs[i].gameObject);
			}
			
			List<DalyMissionInfo> tempMissonList = getChongPaiList();
			
			// The loop count comes from m_dalymissionList but indexes the reordered list, which
			// has the same length only while every status is 0, 1 or 2.
			for (int i = 0; i < m_dalymissionList.Count; i++)
			{
				DalyMissionInfo info = tempMissonList[i];
				
				GameObject go = GameObject.Instantiate(Item) as GameObject;
				go.transform.parent = scrollRoot.transform;
				go.transform.localScale = Vector3.one;
				go.transform.localPosition = Vector3.zero;
				
				DalyMissonItemStatue emis = go.AddComponent<DalyMissonItemStatue>();
				emis.iteminfo = info;
				
				go.SetActive(true);
				emis.RefreshItemInfo();
			}
			
			UIGrid uig = scrollRoot.GetComponent<UIGrid>();
			// Rows are created at the origin; UIGrid lays them out in hierarchy order on its next
			// update.
			uig.repositionNow = true;
		}
		else {
			Debug.LogError("每日任务列表初始化UI出错...");
		}
	}
	
	public void InitAchievementGrid()
	{
		
		// Positions restart from the top, since every row below is placed by AchListCur_Y.
		AchListCur_Y = 0;
        if (scrollRoot2 != null && Item2 != null)
		{
			AchievementItemStatue [] bgs = scrollRoot2.GetComponentsInChildren<AchievementItemStatue>(true);
			for (int i = 0; i < bgs.Length; i++) {
				Destroy(bgs[i].gameObject);
			}
			
			// Returns the claimable achievements and, as a side effect, fills m_doIngList and
			// m_getedList, which the code below reads; it must stay before them.
			List<AchieveMentInfo> temp = getCanShowAchievementList(m_achievementList);
			
			for (int i = 0; i < temp.Count; i++)
			{
				addAchItem(temp[i]);
			}

            List<int> levelList = new List<int>();


            // Collects each distinct finishLevel among the unclaimed, unclaimable achievements to
            // form one header per level.
            for (int i = 0; i < m_doIngList.Count; i++)
            {
                AchievementTemplate t = AchievementTemplate.getAchievementTemplate(m_doIngList[i].sid);
                if (!levelList.Contains(t.finishLevel))
                {
                    levelList.Add(t.finishLevel);
                }
               
            }

            //--------排序冒泡法---------------------
            for (int i = levelList.Count; i > 0; i--)
            {
                for (int j = 0; j < i - 1; j++)
                {
                    // Adjacent pairs swap when the left value is greater or equals -1; the order
                    // that results is the order of the level headers.
                    if (levelList[j] == -1 || levelList[j] > levelList[j + 1])
                    {
                        int temp1 = 0;
                        temp1 = levelList[j];
                        levelList[j] = levelList[j + 1];
                        levelList[j + 1] = temp1;
                    }
                }
            }
            //---------------------------------
            for (int i = 0; i < levelList.Count; i++)
            {
                if (ItemLevelDia != null)
                {
                    GameObject go = GameObject.Instantiate(ItemLevelDia) as GameObject;
                    // Headers get an AchievementItemStatue so the cleanup at the top of the next
                    // rebuild also destroys them.
                    go.AddComponent<AchievementItemStatue>();
                    go.transform.parent = scrollRoot2.transform;
                    go.transform.localScale = Vector3.one;
                    go.transform.localPosition = new Vector3(0, AchListCur_Y, 0);
                    AchListCur_Y -= 50;
                    UILabel label2 = SanguoPlayer.getObjByName(go, "LabelItemOther").GetComponent<UILabel>();
                    UILabel label3 = SanguoPlayer.getObjByName(go, "LabelItemLevel").GetComponent<UILabel>();
                    // A level of -1 shows localized text 30185 instead of "Lv.N".
                    if (levelList[i] != -1)
                    {
                        label3.gameObject.SetActive(true);
                        label3.text = "Lv." + levelList[i];
                        label2.gameObject.SetActive(false);
                    }
                    else
                    {
                        label3.gameObject.SetActive(false);
                        label2.gameObject.SetActive(true);
                        label2.text = LocalizationLoader.getNS(30185);
                    }
                    go.SetActive(true);
                }
                // After each header, every unclaimed achievement with that finishLevel is added,
                // keeping m_doIngList order within the group.
                for (int j = 0; j < m_doIngList.Count; j++)
                {
                    AchievementTemplate t = AchievementTemplate.getAchievementTemplate(m_doIngList[j].sid);
                    if (t.finishLevel == levelList[i])
                    {
                        addAchItem(m_doIngList[j]);
                    }
                }
            }

            // A green-tagged header (text 40388) opens the claimed section only when there is at
            // least one claimed achievement.
            if (m_getedList.Count > 0)
            {
                GameObject go = GameObject.Instantiate(ItemLevelDia) as GameObject;
                go.AddComponent<AchievementItemStatue>();
                go.transform.parent = scrollRoot2.transform;
                go.transform.localScale = Vector3.one;
                go.transform.localPosition = new Vector3(0, AchListCur_Y, 0);
                AchListCur_Y -= 50;
                UILabel label2 = SanguoPlayer.getObjByName(go, "LabelItemOther").GetComponent<UILabel>();
                UILabel label3 = SanguoPlayer.getObjByName(go, "LabelItemLevel").GetComponent<UILabel>();
                label3.gameObject.SetActive(false);
                label2.text = "[00ff00]" + LocalizationLoader.getNS(40388) + "[-]";
                go.SetActive(true);
                
            }
            for (int j = 0; j < m_getedList.Count; j++)
            {
                addAchItem(m_getedList[j]);
            }
			
		}
		else {
			Debug.LogError("成就列表初始化UI出错...");
		}
	}
	/// <summary>
	/// Adds one achievement row at the current y and moves the offset down by 115; templates with a
	/// nonzero carnival value or eventType 30 to 34 are skipped without moving the offset.
	/// </summary>
	public void addAchItem(AchieveMentInfo info)
	{
		AchievementTemplate  t = AchievementTemplate.getAchievementTemplate(info.sid);
		if (t.carnival != 0||t.eventType == 30||t.eventType == 31||t.eventType == 32||t.eventType == 33 || t.eventType == 34)
				{
					return;
				}
		
		GameObject go = GameObject.Instantiate(Item2) as GameObject;
		go.transform.parent = scrollRoot2.transform;
		go.transform.localScale = Vector3.one;
		go.transform.localPosition = new Vector3(0, AchListCur_Y, 0);
		AchListCur_Y -= 115;
		
		AchievementItemStatue emis = go.AddComponent<AchievementItemStatue>();
		emis.iteminfo = info;
		
		go.SetActive(true);
		GameObject btn_lingqu = SanguoPlayer.getObjByName(go, "btn_lingqu");
		// The claim button reports to AchievemnentGetAward, which finds the row through the
		// button's parent.
		UIEventListener.Get(btn_lingqu).onClick = AchievemnentGetAward;
		
		emis.RefreshItemInfo();
	}
    /// <summary>
    /// Picks one representative achievement per event type and splits the results: claimable ones
    /// are returned, the rest go to m_doIngList, and claimed ones from the input go to m_getedList.
    /// </summary>
    public List<AchieveMentInfo> getCanShowAchievementList(List<AchieveMentInfo> _list)//成就列表获得
    {
        List<AchieveMentInfo> temp = new List<AchieveMentInfo>();//返回的列表
        List<AchieveMentInfo> achIList = new List<AchieveMentInfo>();
        List<AchieveMentInfo> hideach_andDoing = new List<AchieveMentInfo>();
        List<AchieveMentInfo> ach_andDoing = new List<AchieveMentInfo>();
        List<AchieveMentInfo> getedList = new List<AchieveMentInfo>();
        List<AchievementTemplate> TempAchList = new List<AchievementTemplate>();
        List<AchieveMentInfo> doingListTemp = new List<AchieveMentInfo>();

        List<int> EventTypeList = new List<int>();
        //------领取没领取列表分开---------------
        for (int i = 0; i < _list.Count; i++)
        {
            if (_list[i].statue == 2)
            {
                getedList.Add(_list[i]);//已领取
            }

            if (_list[i].statue == 1)
            {
                doingListTemp.Add(_list[i]);//没领取
            }
        }

        //------不区分已开启或者未开启列表分开-

        foreach (AchievementTemplate t in AchievementTemplate.manager.Values)
        {
            if (!EventTypeList.Contains(t.eventType))
            {
                EventTypeList.Add(t.eventType);
            }
        }
        for (int i2 = 0; i2 < EventTypeList.Count; i2++)
        {
            AchievementTemplate temp2=null;
            // First choice per type is the first unclaimed template in manager.Values order; the
            // next loop replaces it with the first unclaimed one that is claimable. For example,
            // with A claimed, B unknown to the server and C claimable, C is chosen; without C, B
            // is chosen. A type whose templates are all claimed contributes nothing.
            foreach (AchievementTemplate t in AchievementTemplate.manager.Values)
            {
                if (!IsSidContain(getedList, t.sid) && t.eventType == EventTypeList[i2])
                {
                    temp2 = t;
                    break;
                }
            }
            foreach (AchievementTemplate t in AchievementTemplate.manager.Values)
            {
                if(!IsSidContain(getedList, t.sid) && t.eventType == EventTypeList[i2] && IsSidContain(doingListTemp, t.sid))
                {
                    temp2 = t;
                    break;
                }
            }
            if (temp2 != null)
            {
                TempAchList.Add(temp2);
            }
        }
        for (int i2 = 0; i2 < TempAchList.Count; i2++)
        {
            // Uses the server's entry when one exists; otherwise a stub with status 0 and num 0 is
            // created so the template still shows as not started.
            if (IsSidContain(_list, TempAchList[i2].sid))
            {
                achIList.Add(getAchieveMentInfoBytemSid(_list, TempAchList[i2].sid));
            }
            else
            {
                AchieveMentInfo temp3 = new AchieveMentInfo();
                temp3.sid = (short)TempAchList[i2].sid;
                temp3.statue = 0;
                temp3.num = 0;
                achIList.Add(temp3);
            }
        }



        for (int i = 0; i < achIList.Count; i++)
        {

            // Status 1 entries are the returned list (they carry red dots); every other chosen
            // entry, including stubs, becomes the doing list.
            if (achIList[i].statue == 1)
            {
                hideach_andDoing.Add(achIList[i]);
            }
            else
                {
                    ach_andDoing.Add(achIList[i]);
                }

        }
        temp.AddRange(hideach_andDoing);//添加有红点的
        m_doIngList = ach_andDoing;
        m_getedList= getedList;
		return temp;
	}


    /// <summary>
    /// Linear scan for an entry with the given sid.
    /// </summary>
    public bool IsSidContain(List<AchieveMentInfo> _list, int id)
    {
        for (int i = 0; i < _list.Count; i++)
        {
            if (_list[i].sid == id)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Returns the first entry with the given sid, or null if none matches.
    /// </summary>
    public AchieveMentInfo getAchieveMentInfoBytemSid(List<AchieveMentInfo> _list , int id)
    {
        for (int i = 0; i < _list.Count; i++)
        {
            if (_list[i].sid == id)
            {
                return _list[i];
            }
        }
        return null;
    }

	//刷新每日任务UI显示
	public void RefreshDalyMissionGrid()
	{
		// Updates the existing rows in place instead of recreating them, so it requires exactly
		// one row per mission.
		DalyMissonItemStatue [] bgs = scrollRoot.GetComponentsInChildren<DalyMissonItemStatue>();
		
		if (bgs.Length!=m_dalymissionList.Count)
		{
			Debug.LogError("刷新数据出错");
			return;
		}
		
		List<DalyMissionInfo> tempMissonList = getChongPaiList();
		
		for (int i = 0; i < bgs.Length; i++) {
			// Reordered data is assigned to rows in hierarchy order, so claimed missions move to
			// the end without any objects being moved.
			bgs[i].iteminfo = tempMissonList[i];
			bgs[i].RefreshItemInfo();
		}
	}
	
	//每日任务领取按下触发-----------------------
	public void FunItemOnClick(GameObject obj)
	{
		AudioSourcePrefab.instance.audio[12].Play();
		
		// The claim button's parent must carry the row's DalyMissonItemStatue.
		if (obj.transform.parent.gameObject.GetComponent<DalyMissonItemStatue>() != null)
		{
			DalyMissonItemStatue temp = obj.transform.parent.gameObject.GetComponent<DalyMissonItemStatue>();
			// Only status 1 sends a request; the sid is stored for HandleMsgOfGetdalyAward to mark
			// claimed.
			if (temp.iteminfo.statue == 1)
			{
				SanguoNetTask task = new SanguoNetTask();
				task.getDalyMissionAward(temp.iteminfo.sid, HandleMsgOfGetdalyAward);
				m_curRequestGetSid = temp.iteminfo.sid;
            }
            else
            {
                Debug.Log("每日任务奖励item数据领取状态异常");
            }
        }
        else
        {
            Debug.Log("每日任务奖励item数据为空");
        }
    }
	//每日任务条目点击触发-----------------------
	#region 
	public void FunDailyMissionJump(GameObject obj)
	{
		AudioSourcePrefab.instance.audio[12].Play();
		
			DalyMissonItemStatue temp = obj.transform.parent.gameObject.GetComponent<DalyMissonItemStatue>();
			DayTask info = DayTask.getDayTaskBySid(temp.iteminfo.sid);
			
			// jumpType 1 sends the player to a stage: type 5 uses stages with citytype 1 and type
			// 6 uses citytype 2 through the elite stage path; other jump types go through
			// BtnFunManager.
			if (info.jumpType == 1)
			{
				if (info.type == 5)
				{
					// The first owned stage of this kind with zero stars, in stageList key order,
					// is the target; onExit and the bag panel's back action run before the
					// shortcut.
					foreach (int id in SanguoPlayer.instance.stageList.Keys)
					{
						StageTemplate t = StageTemplate.getTemplate(id);
						if (t.citytype == 1 && SanguoPlayer.instance.stageList[id].getStageStar() == 0)
						{
							onExit(false);
							RENRELIOBagPanel.instance.OnBackClicked();
							StageTemplate st = StageTemplate.getTemplate(id);
							SanguoHome.shortcut(SanguoHome.instance.gameObject, "shortcutSlideCenter/main_stage_open/guide_map_" + st.providedMapSid + "/checkpoint" + st.sid);
							return;
						}
					}
					List<int> timeList = new List<int>();
					foreach (int id in SanguoPlayer.instance.stageList.Keys)
					{
						StageTemplate t = StageTemplate.getTemplate(id);
						if (t.citytype == 1)
						{
							timeList.Add(id);
						}
					}
					// If every such stage has stars, the one with the highest id is used instead.
					int max = 0;
					for (int i = 0; i < timeList.Count; i++)
					{
						max = timeList[i] > max ? timeList[i] : max;
					}
					
					onExit(false);
					RENRELIOBagPanel.instance.OnBackClicked();
					StageTemplate st1 = StageTemplate.getTemplate(max);
					SanguoHome.shortcut(SanguoHome.instance.gameObject, "shortcutSlideCenter/main_stage_open/guide_map_" + st1.providedMapSid + "/checkpoint" + st1.sid);
				}
				else if (info.type == 6)
				{
					
					int jycount = 0;
					foreach (int id in SanguoPlayer.instance.stageList.Keys)
					{
						StageTemplate t = StageTemplate.getTemplate(id);
						if (t.citytype == 2)
						{
							jycount++;
							if (SanguoPlayer.instance.stageList[id].getStageStar() == 0)
							{
								onExit(false);
								RENRELIOBagPanel.instance.OnBackClicked();
								StageTemplate st = StageTemplate.getTemplate(id);
								SanguoHome.shortcut(SanguoHome.instance.gameObject, "shortcutSlideCenter/main_stage_open/EliteStageButton/guide_map_" + st.providedMapSid + "/checkpoint" + st.sid);
								return;
							}
						}
					}

                    
					// When the player has no stage of this kind, a single-button popup with text
					// 40805 is shown and no jump happens.
					if (jycount==0)
					{
                        PopupLayer.instance.initWidget(LocalizationLoader.getNS(40805),null,null);
                        PopupLayer.instance.setShow2Button(false);
						return;
					}
					List<int> timeList = new List<int>();
					foreach (int id in SanguoPlayer.instance.stageList.Keys)
					{
						StageTemplate t =StageTemplate.getTemplate(id);
						if (t.citytype == 2)
						{
							timeList.Add(id);
						}
					}
					int max = 0;
					for (int i = 0; i < timeList.Count; i++)
					{
						max = timeList[i] > max ? timeList[i] : max;
					}
					
					onExit(false);
					RENRELIOBagPanel.instance.OnBackClicked();
					StageTemplate st1 = StageTemplate.getTemplate(max);
					SanguoHome.shortcut(SanguoHome.instance.gameObject, "shortcutSlideCenter/main_stage_open/EliteStageButton/guide_map_" + st1.providedMapSid + "/checkpoint" + st1.sid);
				}
			}
			else
			{
				// A result of 1 allows the jump to the function given by jumpValue; 10030 shows
				// text 21381; any other result shows the error text whose id is parsed from the
				// NewFunOpenTemplate errorDes for jumpValue.
				int count1 = BtnFunManager.getInstance().CheckIsFunOpenByMissionType(info.type);
			
				if (count1==1)
				{
					onExit(false);
					RENRELIOBagPanel.instance.OnBackClicked();
					BtnFunManager.getInstance().RunFunBysid(info.jumpValue);
				}
                else if (count1==10030)
                {
                    PopupLayer.instance.initWidget(LocalizationLoader.getNS(21381), null, null);
                }
                else 
				{
					PopupLayer.instance.initWidget(LocalizationLoader.getNS(int.Parse(NewFunOpenTemplate.getNewFunTemplateBySid(info.jumpValue).errorDes)), null, null);
				}
			}
	}
	#endregion
	
	public void AchievemnentGetAward(GameObject obj)
	{
		AudioSourcePrefab.instance.audio[12].Play();
		
		if (obj.transform.parent.gameObject.GetComponent<AchievementItemStatue>() != null)
		{
			AchievementItemStatue temp = obj.transform.parent.gameObject.GetComponent<AchievementItemStatue>();
			// Only status 1 sends a request, and the sid is stored for the reply handler.
			if (temp.iteminfo.statue == 1) {
				SanguoNetAchievement task = new SanguoNetAchievement();
				task.getAchievementAward(temp.iteminfo.sid,  HandMsgOfAchievementAward);
				m_curRequestGetAchSid = temp.iteminfo.sid;
			}
			else {
				Debug.Log("成就奖励item数据领取状态异常");
			}
		}
		else {
			Debug.Log("成就奖励item数据为空");
		}
	}
	
	public void HandMsgOfAchievementAward(NetMessageModel message)
	{
        // The leading byte is skipped and a single reward is read and shown.
        message.ReadByte();
			

		SanguoReward tempSr = message.ReadReward();
        ArrayList temp1 = new ArrayList();
        temp1.Add(tempSr);
        AwardPopupPanel.instance.initWidget(temp1, null, AwardPopupPanel.AwakePopupType.APT_Node); //-------------领取成就弹出道具界面-------------

		// Start and done events are both reported at claim time with the stored sid.
		ReYun.Game_Quest(m_curRequestGetAchSid.ToString(), QuestStatus.reyun_start, "成就任务");
		ReYun.Game_Quest(m_curRequestGetAchSid.ToString(), QuestStatus.reyun_done, "成就任务");
		
		if (m_curRequestGetAchSid != -1) {
			for (int i = 0; i < m_achievementList.Count; i++)
			{
				if (m_achievementList[i].sid == m_curRequestGetAchSid)
				{
					// Marks the entry claimed in the shared static list, which both RefreshDia and
					// the rebuild read.
					m_achievementList[i].statue = 2;
				}
			}
		}
		else {
			Debug.LogError("成就奖励绑定信息出错");
		}
		
		
		RefreshDia();
		
		
		// Started by name, so renaming initGridOnCallBack breaks this call without a compile
		// error.
		StartCoroutine("initGridOnCallBack");
	}
	
	private  IEnumerator initGridOnCallBack()
	{
		// Waits briefly, then rebuilds the whole achievement list rather than updating rows in
		// place.
		yield return new WaitForSeconds(0.01f);
		
		InitAchievementGrid();
	}
	
	public void HandleMsgOfGetdalyAward(NetMessageModel message)
	{
        message.ReadByte();
		SanguoReward temp = message.ReadReward();
		
        ArrayList temp1 = new ArrayList();
        temp1.Add(temp);
        AwardPopupPanel.instance.initWidget(temp1, null, AwardPopupPanel.AwakePopupType.APT_Node); //-------------领取每日任务弹出道具界面-------------
		if (m_curRequestGetSid != -1) {
			for (int i = 0; i < m_dalymissionList.Count; i++)
			{
				if (m_dalymissionList[i].sid == m_curRequestGetSid)
				{
					m_dalymissionList[i].statue = 2;
					// Started once for each entry matching the sid; the delayed refresh reuses the
					// existing rows and reorders the data.
					StartCoroutine("initMissionGridOnCallBack");
				}
			}
		}
		else {
			Debug.LogError("获取每日任务奖励绑定信息出错");
		}
		
		//刷新红点
		RefreshDia();
				
		// Redraws the activity bar and chests from SanguoPlayer.instance.activityValue after a
		// daily claim.
		InitAcAwardUI(); //刷新活动界面
		ReYun.Game_Quest(m_curRequestGetSid.ToString(), QuestStatus.reyun_start, "每日任务");
		ReYun.Game_Quest(m_curRequestGetSid.ToString(), QuestStatus.reyun_done, "每日任务");
	}
	
	private  IEnumerator initMissionGridOnCallBack()
	{
		yield return new WaitForSeconds(0.01f);
		
		RefreshDalyMissionGrid();
	}
	#region 
	//--------------重拍-------------------------
	public List<DalyMissionInfo> getChongPaiList()
	{
		List<DalyMissionInfo> temp = new List<DalyMissionInfo>();
		List<DalyMissionInfo> chachList = new List<DalyMissionInfo>();
		List<DalyMissionInfo> completeList = new List<DalyMissionInfo>();//完成可领取
		List<DalyMissionInfo> canGoList = new List<DalyMissionInfo>();//已领取
		foreach (DalyMissionInfo info in m_dalymissionList)
		{
			 if(info.statue == 0)//未完成
			{
				chachList.Add(info);
			}else
				if (info.statue == 1)//可领取
				{
					completeList.Add(info);
				}else
					if (info.statue == 2)//已领取
				{
						canGoList.Add(info);
				}
		}
		temp.AddRange(ReSortByWidget(completeList));
		temp.AddRange(ReSortByWidget(chachList));
		temp.AddRange(ReSortByWidget(canGoList));
			
			return temp;
	}
	/// <summary>
	/// Selection by descending DayTask.weight: it repeatedly takes the heaviest remaining entry,
	/// keeping the earlier one on ties, so weights 3, 7a, 7b come out as 7a, 7b, 3. It empties the
	/// list it is given, which is safe because callers pass temporary lists.
	/// </summary>
	public List<DalyMissionInfo> ReSortByWidget(List<DalyMissionInfo> _list)//根据权重重排序
	{
		List<DalyMissionInfo> temp = new List<DalyMissionInfo>();
		DalyMissionInfo max = new DalyMissionInfo();
		int i = 0;
		// i stays 0; each pass removes the chosen entry, so the loop ends when the list is empty.
		while (i < _list.Count)
		{
			max = _list[i];
			DayTask task = DayTask.getDayTaskBySid(_list[i].sid);
			for (int j = i + 1; j < _list.Count; j++)
			{
				DayTask newtask = DayTask.getDayTaskBySid(_list[j].sid);
				if (newtask.weight > task.weight)
				{
					max = _list[j];
					task = DayTask.getDayTaskBySid(_list[j].sid);
				}
			}

			temp.Add(max);
			_list.Remove(max);
			max = null;
		}
		return temp;
	}
    #endregion
}
