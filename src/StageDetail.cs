/*
 * Shows the details of one stage and launches battles and repeated runs of it. initWidget must be
 * called first: it stores the stage, its template and the static m_guankaSid, builds the formation
 * prefab, wires the reset button and then calls updateUI, and every click handler and network
 * callback depends on that state. updateUI fills the name, stars, enemy and reward icons, attempt
 * counts, button states and the top time and combo rank entries; updateTili also runs whenever the
 * player monitor reports a stamina purchase. Battle, reset and ergodic clicks send requests
 * through SanguoNetStage, and the callbacks read the reply fields in a fixed order before loading
 * the battle scene, opening a popup or refreshing the panel.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using LitJson;
using System;

public class StageDetail : SanguoPanel {
	/// <summary>
	/// Static, so it holds the sid of the stage last passed to initWidget, across instances; every
	/// handler and callback sends or reads this value rather than stage.sid.
	/// </summary>
	public static int m_guankaSid;
	public GameObject cellObject;
	public GameObject direnPoint;
	public GameObject wupingPoint;
	public UILabel duiwuNameLabel;
	public GameObject formationObject;
	public GameObject rootNode;
	private GameObject formationArray;

	private FormationPrefab formationPre;
	public GameObject duiwuSprite;
	public GameObject stagePopupPanel;
	public GameObject haoyouPopupPanel;
	public UISprite stageSprite1;
	public UISprite stageSprite2;
	public UISprite stageSprite3;
	public UILabel guankeNameLabel;
	public UILabel battleCountLabel;
	public UILabel tiliCountLabel;
	public StageRankPanel stageRankPanel;

	public GameObject timeChampNode;
	private GameObject timeChampObject;
	public UILabel timeChampName;
	public UILabel timeChampTime;
	public GameObject comboChampNode;
	private GameObject comboChampObject;
	public UILabel comboChampName;
	public UILabel comboChampTime;

	public GameObject saodangOpenLabel;
	public GameObject saodang1Button;
	public GameObject saodang10Button;
	public GameObject saodang1NoButton;
	public GameObject saodang10NoButton;

	public UILabel saodang10Label;
	/// <summary>
	/// Count sent by OnSaodang10Clicked; recomputed in updateTili, capped at 10, and also the
	/// number shown on both saodang10 labels.
	/// </summary>
	private int saodang10Count;
	public UILabel saodangLabel;
	public UILabel saodang1NoLabel;
    public UILabel saodang10NoLabel;

	public SanguoStage stage;
	private MapEvent eve;
	public StageTemplate stageTemp;
	/// <summary>
	/// These lists hold the cells instantiated by the last refresh so the next refresh can destroy
	/// them first; saodangArray holds the SanguoErgodic entries of the last reply.
	/// </summary>
	private ArrayList direnArray = new ArrayList();
	private ArrayList wupingArray = new ArrayList();
	private ArrayList saodangArray = new ArrayList ();
    public UILabel ketiaozhanLabel;
    public UILabel difangLabel;
    public UILabel kehuodeLabel;
    public UILabel xinjitiaojianLabel;
    public UILabel paiqianduiwuLabel;
    public UILabel chuangguanLabel;
    public UILabel sanxintongguanLabel;
    public UILabel shijianzuiduanLabel;
    public UILabel lianjizuigaoLabel;

	/// <summary>
	/// Count of the last sendSaodang request, used only to build the event name in returnSaodang.
	/// </summary>
	private int currentSDCount;

    /// <summary>
    /// initWidget resets this to false, so updateUI calls onEnter only on its first run after each
    /// initWidget; later refreshes from callbacks skip it.
    /// </summary>
    private bool isLockEnter = false;
    private GameObject StageResetButton;
    private GameObject StageResetLabel;

	void initLabel(){
		ketiaozhanLabel.text = LocalizationLoader.getNS (40187);
		difangLabel.text = LocalizationLoader.getNS (40189);
        kehuodeLabel.text = LocalizationLoader.getNS(40190);
		xinjitiaojianLabel.text = LocalizationLoader.getNS(40202);
		saodangLabel.text = LocalizationLoader.getNS(40192);
		saodang1NoLabel.text = LocalizationLoader.getNS(40192);
		paiqianduiwuLabel.text = LocalizationLoader.getNS(30021);
		chuangguanLabel.text = LocalizationLoader.getNS(40191);
		sanxintongguanLabel.text = LocalizationLoader.getNS(40349);
		shijianzuiduanLabel.text = LocalizationLoader.getNS(40477);
		lianjizuigaoLabel.text = LocalizationLoader.getNS(40478);
	}

	void Start ()
	{
		initLabel ();
	}

	/// <summary>
	/// Set in Awake, so it points at the most recently awakened panel.
	/// </summary>
	public static StageDetail instance = null;

	/// <summary>
	/// onExit(false) keeps the panel in its exited state until updateUI calls onEnter.
	/// </summary>
	void Awake(){
		instance = this;
		setSanguoPanelInitData();
		onExit (false);
	}

	void OnDestroy() {
		AddTiliCall ();
	}
	/// <summary>
	/// Removes the updateTili monitor that initWidget registers; it runs on destroy and on back so
	/// the callback stops reaching a closed panel.
	/// </summary>
	void AddTiliCall() {
		if(SanguoPlayer.instance != null) {
			SanguoPlayer.instance.DelMonitorDict("体力购买", updateTili);
		}
	}

	/// <summary>
	/// Order matters: the monitor is registered, the sid, stage, event and template are stored,
	/// then setDuiwuList creates formationPre and initUI finds StageResetButton before updateUI,
	/// whose updateTili toggles that button.
	/// </summary>
	public void initWidget(SanguoStage stage){
		if(SanguoPlayer.instance != null) {
			SanguoPlayer.instance.AddMonitorDict("体力购买", updateTili);
		}

		WorldPanel.instance.hideUIFX ();
		stageRankPanel.OnBackClicked ();
		m_guankaSid = stage.sid;
		this.stage = stage;
		if(MapEvent.manager.ContainsKey(m_guankaSid)){
			eve = MapEvent.manager[m_guankaSid];
		}
		stageTemp = StageTemplate.getTemplate(m_guankaSid);

        isLockEnter = false;

		// The top bar's back action is OnBackClicked, so leaving via the top bar also removes the
		// monitor.
		SanguoPlayer.getObjByName(gameObject, "TopComPrefab").GetComponent<TopComPrefab>().initWidget(TopComType.TCT_StageDetail, 
		                                                                                              OnBackClicked,
		                                                                                              LocalizationLoader.getNS(40488));
		setDuiwuList();
		initUI();
		updateUI();
	}

    /// <summary>
    /// Looks the reset button and label up by object name on every initWidget and routes clicks to
    /// ButFunClicked.
    /// </summary>
    void initUI() {
        StageResetButton = SanguoPlayer.getObjByName(gameObject, "StageResetButton");
        StageResetLabel = SanguoPlayer.getObjByName(gameObject, "StageResetLabel");
        StageResetLabel.GetComponent<UILabel>().text = LocalizationLoader.getNS(40680);
        UIEventListener.Get(StageResetButton).onClick = ButFunClicked;
    }

    /// <summary>
    /// Dispatches on the clicked object's name; only StageResetButton is handled, after the audio
    /// clip at index 12 plays.
    /// </summary>
    void ButFunClicked(GameObject obj) {
        AudioSourcePrefab.instance.audio[12].Play();
        switch (obj.name) {
            case "StageResetButton":
                OnBuyClicked();
                break;
        }
    }

    //剩余的购买次数
    int GetResidueBuyNum() {
        // Remaining purchases are the VIP maximum minus resets already used, floored at 0; with a
        // maximum of 3 and resetNum 1 the result is 2, and with resetNum 5 it is 0.
        if (GetBuyMaxNum() <= stage.resetNum) {
            return 0;
        }
        return GetBuyMaxNum() - stage.resetNum;
    }
    
    //可购买的总次数
    int GetBuyMaxNum() {
        return VipConfigTemplate.getPriviValueByType(VipPriviType.VPT_jyStageCount);
    }

    /// <summary>
    /// With nothing left to buy, the popup's callback opens the recharge panel; otherwise the cost
    /// comes from the current resetNum and a confirm popup (cost, remaining) calls CallBuyClicked,
    /// but only when the diamonds suffice.
    /// </summary>
    void OnBuyClicked() {
        if (GetResidueBuyNum() <= 0) {
            PopupLayer.instance.initWidget(LocalizationLoader.getNS(30307), UIDialogManager.getInstance().ShowChongZhiPanelRENRELIO);
            return;
        }

        int num = SanguoPlayer.getStageReset(stage.resetNum);
        if (SanguoPlayer.instance.IsDiamonEnoughFor(num)) {
            string content = string.Format(LocalizationLoader.getNS(40699), num, GetResidueBuyNum());
            PopupLayer.instance.initWidget(content, CallBuyClicked);
            PopupLayer.instance.setShowPivot(UIWidget.Pivot.Center);
        }
    }

    void CallBuyClicked() {
        SanguoNetStage netStage = new SanguoNetStage();
        netStage.getStageReset(stage.sid, returnBuy);
    }

    /// <summary>
    /// The reset is applied locally: resetNum grows by one, the leading byte is read and discarded,
    /// the used attempts drop to 0, and the panel is refreshed.
    /// </summary>
    void returnBuy(NetMessageModel message) {
        stage.resetNum++;

        byte ignorNum = message.ReadByte();
        stage.alreadyAttackTimes = 0;
        updateUI();
    }

	void updateTili() {
		setTiliCount ();
		setBattleCount ();
        // The reset button appears only when mapType is 2, the VIP allows at least one reset, and
        // the used attempts equal maxCount.
        if (WorldPanel.instance.mapType != 2 ||
            GetBuyMaxNum() <= 0 ||
            stageTemp.maxCount != stage.alreadyAttackTimes) {
            StageResetButton.SetActive(false);
        } else {
            StageResetButton.SetActive(true);
        }
		// The ergodic buttons show only with a VIP value of at least 1; with 0 stars the open
		// label replaces them, with 3 stars the 10-button count is computed, and with 1 or 2 stars
		// the 10-button is disabled under its No overlay.
		if(VipConfigTemplate.getPriviValueByType(VipPriviType.VPT_gksdCount) >= 1) {
			if(stage.getStageStar() == 0) {
				saodang1Button.SetActive(false);
				saodang10Button.SetActive(false);
				saodangOpenLabel.SetActive(true);
			} else {
				saodangOpenLabel.SetActive(false);
				if(stage.getStageStar() == 3) {
					saodang1Button.SetActive(true);
					saodang10Button.SetActive(true);
					saodang1NoButton.SetActive(false);
					saodang1Button.GetComponent<UIButton>().enabled = true;
					// Integer division, so decrForce must be nonzero; stamina 75 with decrForce 6
					// gives 12, which an unlimited stage caps to 10, while maxCount 5 with 2 used
					// caps it to 3.
					saodang10Count = SanguoPlayer.instance.stamina / stageTemp.decrForce;
					//saodang10Count当前体力可进行的战斗次数
					if(stageTemp.maxCount == -1) {
						saodang10Count = saodang10Count>10?10:saodang10Count;
					} else {
						int countSy = stageTemp.maxCount - stage.alreadyAttackTimes;
						saodang10Count = (saodang10Count>countSy?countSy:saodang10Count);
						saodang10Count = (saodang10Count>10?10:saodang10Count);
					}
					
					// With no run affordable, the labels still show a fallback count (10, or
					// maxCount capped at 10, e.g. 5 for maxCount 5) while the button is disabled
					// and the No overlay shown.
					if(saodang10Count == 0) {
						if(stageTemp.maxCount == -1) {
							saodang10Count = 10;
						} else {
							saodang10Count = (stageTemp.maxCount>10?10:stageTemp.maxCount);
						}
						
						saodang10NoButton.SetActive(true);
						saodang10Button.GetComponent<UIButton>().enabled = false;
						saodang10Label.text = string.Format(LocalizationLoader.getNS(40181), saodang10Count);
                        saodang10NoLabel.text = string.Format(LocalizationLoader.getNS(40181), saodang10Count);
					} else {
						saodang10NoButton.SetActive(false);
						saodang10Button.GetComponent<UIButton>().enabled = true;
						saodang10Label.text = string.Format(LocalizationLoader.getNS(40181), saodang10Count);
                        saodang10NoLabel.text = string.Format(LocalizationLoader.getNS(40181), saodang10Count);
					}
				} else {
					saodang10Count = 10;
					saodang1Button.SetActive(true);
					saodang10Button.SetActive(true);
					saodang1NoButton.SetActive(false);
					saodang10NoButton.SetActive(true);
					saodang1Button.GetComponent<UIButton>().enabled = true;
					saodang10Button.GetComponent<UIButton>().enabled = false;
					saodang10Label.text = string.Format(LocalizationLoader.getNS(40181), saodang10Count);
                    saodang10NoLabel.text = string.Format(LocalizationLoader.getNS(40181), saodang10Count);
				}
			}
		} else {
			saodang1Button.SetActive(false);
			saodang10Button.SetActive(false);
		}
	}

	/// <summary>
	/// Refresh order: the name, stars, enemy and reward cells and the counts and buttons come
	/// first, then each rank node is rebuilt from the first entry of its list or, if the list is
	/// null or empty, from placeholder text and an empty cell.
	/// </summary>
	public void updateUI(){
		setGuankeName();
		setStageCount();
		setDifangList();
		setJiangliList();
		updateTili ();

		if(stage.stageRankTime != null && stage.stageRankTime.Count > 0) {
			int iconSid = stage.stageRankTime[0].DZsid;
			timeChampName.text = stage.stageRankTime[0].name;
			int time = stage.stageRankTime[0].value;
			// The value is in seconds and shown as two-digit minutes:seconds, so 125 becomes
			// "02:05".
			timeChampTime.text = (time / 60).ToString("D2") + ":" + (time % 60).ToString("D2");
			// The old cell is destroyed first so each champion node holds exactly one cell after
			// every refresh.
			if(timeChampObject != null) {
				Destroy(timeChampObject);
			}
			timeChampObject = Instantiate(cellObject) as GameObject;
			timeChampObject.transform.parent = timeChampNode.transform;
			timeChampObject.transform.localScale = new Vector3( 1, 1, 1);
			timeChampObject.transform.localPosition = new Vector3(0, 0, 0);
			ItemBox box = timeChampObject.GetComponent<ItemBox>();
			SanguoItem item = SanguoPlayer.getFlaseSanguoItem(99, iconSid, 1);
			box.setItem(item);
			box.setDepth(24);
			box.setTouchEnabled(false);
			box.setLvlLabel(false);
		} else {
			timeChampName.text = LocalizationLoader.getNS(40178);
			timeChampTime.text = LocalizationLoader.getNS(40179);
			if(timeChampObject != null) {
				Destroy(timeChampObject);
			}
			timeChampObject = Instantiate(cellObject) as GameObject;
			timeChampObject.transform.parent = timeChampNode.transform;
			timeChampObject.transform.localScale = new Vector3( 1, 1, 1);
			timeChampObject.transform.localPosition = new Vector3(0, 0, 0);
			ItemBox box = timeChampObject.GetComponent<ItemBox>();
			SanguoItem item = null;
			box.setItem(item);
			box.setDepth(24);
			box.setTouchEnabled(false);
			box.setLvlLabel(false);
		}

		if(stage.stageRankHit != null && stage.stageRankHit.Count > 0) {
			int iconSid = stage.stageRankHit[0].DZsid;
			comboChampName.text = stage.stageRankHit[0].name;
			comboChampTime.text = (stage.stageRankHit[0].value).ToString();
			if(comboChampObject != null) {
				Destroy(comboChampObject);
			}
			comboChampObject = Instantiate(cellObject) as GameObject;
			comboChampObject.transform.parent = comboChampNode.transform;
			comboChampObject.transform.localScale = new Vector3( 1, 1, 1);
			comboChampObject.transform.localPosition = new Vector3(0, 0, 0);
			ItemBox box = comboChampObject.GetComponent<ItemBox>();
			SanguoItem item = SanguoPlayer.getFlaseSanguoItem(99, iconSid, 1);
			box.setItem(item);
			box.setDepth(24);
			box.setTouchEnabled(false);
			box.setLvlLabel(false);
		} else {
			comboChampName.text = LocalizationLoader.getNS(40180);
			comboChampTime.text = LocalizationLoader.getNS(40179);
			if(comboChampObject != null) {
				Destroy(comboChampObject);
			}
			comboChampObject = Instantiate(cellObject) as GameObject;
			comboChampObject.transform.parent = comboChampNode.transform;
			comboChampObject.transform.localScale = new Vector3( 1, 1, 1);
			comboChampObject.transform.localPosition = new Vector3(0, 0, 0);
			ItemBox box = comboChampObject.GetComponent<ItemBox>();
			SanguoItem item = null;
			box.setItem(item);
			box.setDepth(24);
			box.setTouchEnabled(false);
			box.setLvlLabel(false);
		}
		// Only the first updateUI after initWidget enters the panel and moves it to z -800.
		if (!isLockEnter) {
			isLockEnter = true;
			onEnter(false, false);
			gameObject.transform.localPosition = new Vector3(0f, 0f, -800f);
		}	
	}

	public void OnStarDetailClicked(){
		stagePopupPanel.GetComponent<StageConditionPopup>().initWidget(m_guankaSid);
	}

	/// <summary>
	/// Nothing happens without enough stamina or if the formation check fails; when the button with
	/// sid 10014 is open, the helper list is fetched first, otherwise the battle is requested
	/// directly with -1 in the helper slot.
	/// </summary>
	public void OnChuangguanClicked(){
		if(SanguoPlayer.instance.IsTiliEnoughFor(stageTemp.decrForce)){
			if(!SanguoPlayer.isBattle(formationPre.getFormationIndex()))
			{
				return;
			}
			if(BtnFunManager.getInstance().CheckBtnIsOpenBySid(10014,false))
			{
				SanguoNetStage stage = new SanguoNetStage();
				stage.getHelperList(helperreturn);
			}
			else
			{
				SanguoNetStage netstage = new SanguoNetStage();
				netstage.getZhandou(false, m_guankaSid, -1, formationPre.getFormationIndex(), returnZhuzhengHaoyou);
			}
		}
	}

	/// <summary>
	/// Skips the reply's leading byte, then parses the rest as a battle reply.
	/// </summary>
	public void returnZhuzhengHaoyou(NetMessageModel message){
		byte ignorNum = message.ReadByte();
		readBattleMessage(message);
	}

	/// <summary>
	/// Field.reward is cleared first so a reward from an earlier battle is never reused; if the
	/// first flag is set the remainder is invasion data and no battle starts, otherwise an optional
	/// reward follows and its chest count goes into the battle info.
	/// </summary>
	public void readBattleMessage(NetMessageModel message) {
		Field.reward = null;
		bool isDaozhe = message.ReadBool();
		if(isDaozhe) {
			showDaozhe(message);
			return;
		}
		bool hasReward = message.ReadBool();
		if(hasReward){
			SanguoReward reward = message.ReadReward ();
			Field.reward = reward;
		}
		int chestItemCount = 0;
		if(Field.reward != null) {
			chestItemCount = Field.reward.getChestCount();
		}
		
		// Stores the chosen formation on the player before switching to the loading scene.
		setMorenDuiwu();
		Field.battleInfo = BattleInfo.createTUITU(null, -1, null, m_guankaSid,
		                                          1, 0, formationPre.getFormationIndex(),
		                                          chestItemCount);
		Field.battleInfo.isPopHelper = false;
		Field.battleInfo.helperPlayerName = string.Empty;
		LoadSceneData.loadSceneName = "sanguofx";
		LoadScene.setNoteTypeAndStageID (NoteType.Type_stage, m_guankaSid);
		Application.LoadLevel ("LoadScene");
		StageTemplate stemp = StageTemplate.getTemplate(m_guankaSid);
		ReYun.Game_Quest (stemp.nameInMap, QuestStatus.reyun_start, "关卡推图");
        SanguoPlayer.instance.setMaxStageSid();
	}
    /// <summary>
    /// Skips the leading byte; the helper count is one byte, so at most 255 helpers are read and
    /// passed to the popup with the stage sid and formation index.
    /// </summary>
    public void helperreturn(NetMessageModel message) {
		byte ignorNum = message.ReadByte();
        byte helpersCount = message.ReadByte();
        ArrayList helpersList = new ArrayList();
        for (int helperIndex = 0; helperIndex < helpersCount; ++helperIndex) {
			Helper helper = message.ReadHelper();
			helpersList.Add(helper);
		}
        haoyouPopupPanel.GetComponent<HaoyouPopup>().initHaoyouPopup(m_guankaSid, formationPre.getFormationIndex(), helpersList);
    }
	/// <summary>
	/// Removes the monitor, restores the world effects, moves the stage select back to the origin,
	/// exits this panel and asks the stage select to close it.
	/// </summary>
	public void OnBackClicked(){
		AddTiliCall ();
		WorldPanel.instance.showUIFX ();
		SanguoStageSelect.instance.gameObject.transform.localPosition = new Vector3 (0, 0, 0);
		onExit (false);
		SanguoStageSelect.instance.closeDetail ();
	}

	/// <summary>
	/// Mode 0 opens the rank panel for the combo ranking; OnTimeRankClicked uses mode 1.
	/// </summary>
	public void OnHitRankClicked() {
		StageTemplate temp = StageTemplate.getTemplate(m_guankaSid);
		stageRankPanel.initWidget(temp, 0);
	}

	public void OnTimeRankClicked() {
		StageTemplate temp = StageTemplate.getTemplate(m_guankaSid);
		stageRankPanel.initWidget(temp, 1);
	}

	/// <summary>
	/// Reads the first three entries of stars, so stars needs at least three elements; a value of 1
	/// shows the matching sprite.
	/// </summary>
	private void setStageCount(){
		if(stage != null){
			if(stage.stars[0] == 1){
				stageSprite1.gameObject.SetActive(true);
			}else{
				stageSprite1.gameObject.SetActive(false);
			}
			if(stage.stars[1] == 1){
				stageSprite2.gameObject.SetActive(true);
			}else{
				stageSprite2.gameObject.SetActive(false);
			}
			if(stage.stars[2] == 1){
				stageSprite3.gameObject.SetActive(true);
			}else{
				stageSprite3.gameObject.SetActive(false);
			}
		}

	}

    /// <summary>
    /// The template name holds a numeric localization key; int.Parse throws if it is not numeric.
    /// </summary>
    private void setGuankeName() {
        int nameint = int.Parse(stageTemp.name);
        string name = LocalizationLoader.getNS(nameint);
        guankeNameLabel.text = name;
    }
	/// <summary>
	/// An unlimited stage (maxCount -1) shows fixed text; otherwise remaining/max, e.g. maxCount 5
	/// with 2 used shows "3/5".
	/// </summary>
	public void setBattleCount() {
        if (stageTemp.maxCount == -1) {
			battleCountLabel.text = LocalizationLoader.getNS(40185);
        } else if (stage != null) {
            battleCountLabel.text = (stageTemp.maxCount - stage.alreadyAttackTimes) + "/" + stageTemp.maxCount;
        } else {
			Debug.Log("异常");
        }
	}

    private void setTiliCount() {
        tiliCountLabel.text = stageTemp.decrForce.ToString();
    }

    /// <summary>
    /// Rebuilds one cell per monster sid as item type 199, scaled 0.75 and spaced 100 units along
    /// x.
    /// </summary>
    private void setDifangList() {
        for (int n = 0; n < direnArray.Count; n++) {
            Destroy((GameObject)direnArray[n]);
        }
        direnArray.Clear();
        for (int i = 0; i < stageTemp.showMonsterSids.Length; ++i) {
            int shituSid = stageTemp.showMonsterSids[i];
            int type = 199;
            SanguoItem item = SanguoPlayer.getFlaseSanguoItem(type, shituSid, 0);
            GameObject dizuo = Instantiate(cellObject) as GameObject;
            dizuo.transform.parent = direnPoint.transform;
            dizuo.transform.localScale = new Vector3(0.75f, 0.75f, 1f);
            dizuo.transform.localPosition = new Vector3(i * 100, 0, 0);
            ItemBox box = dizuo.GetComponent<ItemBox>();
            box.setItem(item);
            box.setTouchEnabled(false);
            box.setAttrSprite(true);
            direnArray.Add(dizuo);
        }
    }

    /// <summary>
    /// Orders rewards by getSortNum rank; ArrayList.Sort is not stable, so items of equal rank may
    /// come out in any order.
    /// </summary>
    class SortPositionId : IComparer {
        int IComparer.Compare(object a, object b) {
            return getSortNum(((SanguoItem)a).type) - getSortNum(((SanguoItem)b).type);
        }
    }

	/// <summary>
	/// Maps item types to display rank; types not listed get 1, the same as type 5, so [1, 3, 5]
	/// ranks 7, 2, 1 and sorts as 5, 3, 1.
	/// </summary>
	private static int getSortNum(int type){
		if(type == 5){
			return 1;
		}else if(type == 3){
			return 2;
		}else if(type == 6){
			return 3;
		}else if(type == 2){
			return 4;
		}else if(type == 4){
			return 5;
		}else if(type == 7){
			return 6;
		}else if(type == 1){
			return 7;
		}
		return 1;
	}

    /// <summary>
    /// showAwardSids is a flat list of (type, sid) pairs, so it needs an even length; the pairs
    /// become items, are sorted by type rank, then laid out like the enemy cells.
    /// </summary>
    private void setJiangliList() {
        for (int n = 0; n < wupingArray.Count; n++) {
            Destroy((GameObject)wupingArray[n]);
        }
        wupingArray.Clear();
        ArrayList wupingShowArray = new ArrayList();
        for (int i = 0; i < stageTemp.showAwardSids.Length; i += 2) {
            int type = stageTemp.showAwardSids[i];
            int sid = stageTemp.showAwardSids[i + 1];
            SanguoItem item = SanguoPlayer.getFlaseSanguoItem(type, sid, 0);
            wupingShowArray.Add(item);
        }
		SortPositionId sm = new SortPositionId();
		wupingShowArray.Sort(sm);
		for(int i = 0; i < wupingShowArray.Count; i ++){
			SanguoItem item = (SanguoItem)wupingShowArray[i];
            GameObject wupin = Instantiate(cellObject) as GameObject;
            wupin.transform.parent = wupingPoint.transform;
			wupin.transform.localScale = new Vector3(0.75f, 0.75f, 1f);
			wupin.transform.localPosition = new Vector3(i * 100, 0, 0);
			ItemBox box = wupin.GetComponent<ItemBox>();
			box.setItem(item);
			int doubleNum = 0;
			// The double-activity number depends on the map type, and when positive every reward
			// cell gets the same "X" label.
			if(WorldPanel.instance.mapType == 2) {
				doubleNum = SanguoPlayer.instance.getDoubleActivityNumber(2);
			} else {
				doubleNum = SanguoPlayer.instance.getDoubleActivityNumber(1);
			}
			if(doubleNum > 0) {
				box.setDoubleHintLabel("X" + doubleNum);
			}
			wupingArray.Add(wupin);
        }
    }

    /// <summary>
    /// Replaces any previous formation prefab; updateDuiwu is passed in as its change callback.
    /// </summary>
    private void setDuiwuList() {
        if (formationArray != null) {
            Destroy(formationArray);
        }
        formationArray = Instantiate(formationObject) as GameObject;
        formationArray.transform.parent = rootNode.transform;
        formationArray.transform.localScale = new Vector3(1, 1, 1);
        formationArray.transform.localPosition = new Vector3(0, 0, 0);
        formationPre = formationArray.GetComponent<FormationPrefab>();
        formationPre.initWidget(updateDuiwu);
    }

    /// <summary>
    /// Shows the selected formation's name and points the power display at that formation index.
    /// </summary>
    private void updateDuiwu() {
        duiwuNameLabel.text = SanguoPlayer.getFormationName(formationPre.getFormationIndex());
        UIDialogManager.getInstance().setRefreshPowerID(gameObject, formationPre.getFormationIndex());
    }

	/// <summary>
	/// Requires 3 stars; one run is allowed if the stage is unlimited or has attempts left,
	/// otherwise a popup explains, and stamina for decrForce times that count must suffice.
	/// </summary>
	public void OnSaodang1Clicked(){
		if(stage.getStageStar() < 3) {
            PopupLayer.instance.initWidget(LocalizationLoader.getNS(40183), null);
			return;
		}

		int count;
		
		if(stageTemp.maxCount == -1) {
			count = 1;
		} else {
			count = (stageTemp.maxCount - stage.alreadyAttackTimes);
			if(count > 0){
				count = 1;
			}else{
				count = 0;
			}
		}
		
		if(count == 0) {
            PopupLayer.instance.initWidget(LocalizationLoader.getNS(40184), null);
			return;
		}
		
		if(SanguoPlayer.instance.IsTiliEnoughFor(stageTemp.decrForce * count)){
			sendSaodang(1);
		}
    }

	/// <summary>
	/// Sends the count last computed by updateTili, the same number shown on the button label.
	/// </summary>
	public void OnSaodang10Clicked() {
		sendSaodang(saodang10Count);
	}

	/// <summary>
	/// Stops if the formation check fails, then remembers the count for the event name and sends
	/// the request with the stage sid and formation index.
	/// </summary>
	void sendSaodang(int count) {
		if(!SanguoPlayer.isBattle(formationPre.getFormationIndex()))
		{
			return;
		}
		SanguoNetStage stage = new SanguoNetStage();
		currentSDCount = count;
		stage.getErgodic(m_guankaSid, count, formationPre.getFormationIndex(), returnSaodang);
	}

	/// <summary>
	/// The reply is read in a fixed order: a skipped byte, a one-byte run count, a reward flag and
	/// optional reward per run, then an invasion flag with fields in the same order as showDaozhe;
	/// the panel refreshes before the results panel opens.
	/// </summary>
	private void returnSaodang(NetMessageModel message) {
		ReYun.Game_SetEvent("扫荡关卡"+m_guankaSid.ToString()+currentSDCount+"次", new Dictionary<string, string>());
        setMorenDuiwu();
		saodangArray.Clear ();
		byte ignorNum = message.ReadByte();
        byte num = message.ReadByte();
		for(int i = 0; i < num; i ++) {
			SanguoErgodic ergodic = new SanguoErgodic();
			ergodic.index = i;
			bool hasReward = message.ReadBool();
			if(hasReward) {
				SanguoReward reward = message.ReadReward();
				ergodic.reward = reward;
			} else {
				ergodic.reward = null;
			}
			saodangArray.Add(ergodic);
		}
		bool isDaozhe = message.ReadBool();
		if(isDaozhe) {
			UiInvasion.InvasionCDTime = message.ReadInt();
			UiInvasion.m_selfInvasion = new InvasionInfo() { m_id = message.ReadLong(), m_type = message.ReadInt(), m_level = message.ReadInt(), 
				m_finderId = message.ReadLong(),m_monsterHead = message.ReadShort(), m_monsterSid = message.ReadShort(), m_finderName = message.ReadString(), 
				m_finderHead = message.ReadShort(), m_lastHurtName = message.ReadString(), m_totalBlood = message.ReadInt(), 
				m_fightTotalNum = message.ReadInt(), m_findTime = message.ReadInt(), m_cdTime = message.ReadInt()
			};
		}
		updateUI();
		StageErgodicPanel.instance.initWidget(saodangArray);
	}

	/// <summary>
	/// Reads the cooldown and then every invasion field in a fixed order that must match the reply
	/// layout, then opens the invasion UI in mode 2.
	/// </summary>
	public void showDaozhe(NetMessageModel message) {
		UiInvasion.InvasionCDTime = message.ReadInt();
		UiInvasion.m_selfInvasion = new InvasionInfo() { m_id = message.ReadLong(), m_type = message.ReadInt(), m_level = message.ReadInt(), 
			m_finderId = message.ReadLong(),m_monsterHead = message.ReadShort(), m_monsterSid = message.ReadShort(), m_finderName = message.ReadString(), 
			m_finderHead = message.ReadShort(), m_lastHurtName = message.ReadString(), m_totalBlood = message.ReadInt(), 
			m_fightTotalNum = message.ReadInt(), m_findTime = message.ReadInt(), m_cdTime = message.ReadInt()
		};
		
		UIDialogManager.getInstance().ShowInvasionUI(2);
	}

	/// <summary>
	/// Stores the current formation index on the player; both battle and ergodic replies call this.
	/// </summary>
	public void setMorenDuiwu() {
		SanguoPlayer.instance.morenIndex = formationPre.getFormationIndex();
	}
}
