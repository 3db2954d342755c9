/*
 * Runs the world-boss battle screen. It reads static fields (rank, damage, boss id and level,
 * remaining blood, cooldown seconds, time left, special heroes) that are set before initWidget
 * runs, and fills the widgets it finds by name: boss model, health bar, skills, special heroes and
 * the reward for the player's own rank. Every button is routed by GameObject name through
 * FunBtnClick, which sends network requests. Their replies update shared state: the ranking reply
 * fills m_rankingList, which InitRankObj and ShowAndInitRewardUI read, and isGetRankByBtn decides
 * whether the reward panel opens too. The fight reply builds a BattleInfo and loads the loading
 * scene.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class UIBossBattlePanel:SanguoPanel {
	
	/// <summary>
	/// Singleton set in Awake, so it points at the most recently awakened panel.
	/// </summary>
	public static UIBossBattlePanel instance=null;
	
	//我的排名
	public static int myRank=0;
	//我的伤害
	public static int myHurt=0;
	
	/// <summary>
	/// Key for BossBloodTemplate.getBossTemplate. With no matching template, InitPanelInfo logs an
	/// error and stops before the model, blood, skills and rankings are set up.
	/// </summary>
	public static int bossSID=0;
	
	//boss剩余血量
	public static int bossRestBlood=0;
	
	/// <summary>
	/// One-based index into the template's bloodList and damageList, so it must be between 1 and
	/// the list lengths. For example, level 3 reads bloodList[2].
	/// </summary>
	public static int bossLv=0;
	
	public static int bloodLeft=0;
	
	/// <summary>
	/// Remaining cooldown in seconds. Fighting is only allowed at 0. returnClearCdTime resets it to
	/// 0, and it is shown as minutes:seconds.
	/// </summary>
	public static int cdTime=0;

	/// <summary>
	/// benFight only checks that this is greater than 0. Otherwise it shows the 30015 popup instead
	/// of starting a fight.
	/// </summary>
	public static int overTime=0;
	
	/// <summary>
	/// Hero sids shown in the two boxes under objSpecialRoot and passed to the battle. Only the
	/// first two are displayed.
	/// </summary>
	public static List<short> m_specialHeroSid = new List <short>();
	
	/// <summary>
	/// Saved when the fight button is pressed, so returnGetIntoBossBattle uses the formation chosen
	/// at click time rather than reading it again.
	/// </summary>
	public int m_curFormationIndex = -1;
	
	/// <summary>
	/// The panel is hidden as soon as it wakes. It is shown only through initWidget.
	/// </summary>
	void Awake()
	{
		instance=this;
		onExit (false);
	}
	/// <summary>
	/// Entry point for showing the panel. All widgets and data are set up by InitPanelInfo before
	/// onEnter(true). Toggling the GameObject off and on makes Unity run OnDisable and OnEnable on
	/// its components again.
	/// </summary>
	public void initWidget()
	{	
		// Clears the flag that returnGetIntoBossBattle sets to true just before leaving for the
		// battle scene.
		SanguoHome.IsBackToBossBattleUI=false;
		
		InitPanelInfo ();
		
		m_enterCall=ddd;
		onEnter (true);
		gameObject.SetActive (false);
		gameObject.SetActive (true);
		// The shared top bar gets btnBack as its back action.
		TopComPrefab top = SanguoPlayer.getObjByName(gameObject, "TopComPrefab").GetComponent<TopComPrefab>();
		top.initWidget(TopComType.TCT_WORLDBOSS, btnBack, LocalizationLoader.getNS(40493));
	}	
	
	/// <summary>
	/// Re-enters the home touch panel and the center-right widget before hiding this panel.
	/// </summary>
	public void btnBack()
	{
		SanguoHome.instance.touchPanel.onEnter(false,false);
		SanguoHome.ObjCenterRightWidget.SetActive(true);
		CenterRightWidget.instance.onEnter(false,false);
		onExit(false);
	}
	
	/// <summary>
	/// Set as m_enterCall in initWidget, so entering the panel re-positions the formation widget.
	/// </summary>
	void ddd()
	{
		formationPrefab.updatePosition ();
	}
	
	/// <summary>
	/// Resources path of the item box prefab. It is instantiated for special heroes, skills, reward
	/// icons and ranking heads.
	/// </summary>
	private string ITEMBOX_PATH = "UI/prefab/itembox";
	
	private UILabel labelMyRankTitle = null;
	private UILabel labelMyHurtTitle = null;
	private UILabel LabelBloodPercent = null;
	
	private GameObject objSpecialRoot = null;
	
	private UILabel labelObjR01 = null;
	private UILabel LabelSTitle = null;
	private UILabel labelObjR02 = null;
	private UILabel labelObjR03 = null;
	private UILabel labelObjR04 = null;
	private UILabel labelCurrentReward = null;
	private UILabel labelObjRanking = null;
	private UILabel labelBtnRward = null;
	private UILabel labelRankBtn = null;
	
	private UILabel labelBtnFight = null;
	private UILabel labelXueliang = null;
	private UILabel labelPQ = null;
	
	/// <summary>
	/// Runs on every initWidget call. It looks up every widget by name again, sets localized texts,
	/// builds the special-hero boxes, the boss model, the health bar, skills and the cooldown
	/// label. It then requests the ranking list, shows the player's own reward and refreshes the
	/// formation power.
	/// </summary>
	public void InitPanelInfo()
	{
		WQPUIManage.Instance.PushUIID(WQPUIID.UIIDShijieBOSS);
		LabelSkillTitle = SanguoPlayer.getObjByName (gameObject, "LabelSkillTitle").GetComponent<UILabel> ();
		Label_restCDtime = SanguoPlayer.getObjByName (gameObject, "Label_restCDtime").GetComponent<UILabel> ();
		LabelSkillTitle.text = LocalizationLoader.getNS(30295);
		Label_restCDtime.text = LocalizationLoader.getNS(30296);
		labelMyRankTitle = SanguoPlayer.getObjByName (gameObject, "labelMyRankTitle").GetComponent<UILabel> ();
		labelMyHurtTitle = SanguoPlayer.getObjByName (gameObject, "labelMyHurtTitle").GetComponent<UILabel> ();
		LabelBloodPercent = SanguoPlayer.getObjByName (gameObject, "LabelBloodPercent").GetComponent<UILabel> ();
		
		objSpecialRoot = SanguoPlayer.getObjByName (gameObject, "objSpecialRoot");
		labelObjR01 = SanguoPlayer.getObjByName (gameObject, "labelObjR01").GetComponent<UILabel> ();
		LabelSTitle = SanguoPlayer.getObjByName (gameObject, "LabelSTitle").GetComponent<UILabel> ();
		labelObjR02 = SanguoPlayer.getObjByName (gameObject, "labelObjR02").GetComponent<UILabel> ();
		labelObjR03 = SanguoPlayer.getObjByName (gameObject, "labelObjR03").GetComponent<UILabel> ();
		labelObjR04 = SanguoPlayer.getObjByName (gameObject, "labelObjR04").GetComponent<UILabel> ();
		labelCurrentReward = SanguoPlayer.getObjByName (gameObject, "labelCurrentReward").GetComponent<UILabel> ();
		labelObjRanking = SanguoPlayer.getObjByName (gameObject, "labelObjRanking").GetComponent<UILabel> ();
		labelBtnRward = SanguoPlayer.getObjByName (gameObject, "labelBtnRward").GetComponent<UILabel> ();
		labelRankBtn = SanguoPlayer.getObjByName (gameObject, "labelRankBtn").GetComponent<UILabel> ();
		
		
		labelBtnFight = SanguoPlayer.getObjByName (gameObject, "labelBtnFight").GetComponent<UILabel> ();
		labelXueliang = SanguoPlayer.getObjByName (gameObject, "labelXueliang").GetComponent<UILabel> ();
		labelPQ = SanguoPlayer.getObjByName (gameObject, "labelPQ").GetComponent<UILabel> ();
		labelhurtJiac= SanguoPlayer.getObjByName (gameObject, "labelhurtJiac").GetComponent<UILabel> ();
		labelCanGetR= SanguoPlayer.getObjByName (gameObject, "labelCanGetR").GetComponent<UILabel> ();
		
		labelCanGetR.text = LocalizationLoader.manager[30019];
		labelhurtJiac.text = LocalizationLoader.manager[30020];
		labelPQ.text = LocalizationLoader.manager[30021];
		labelBtnFight.text = LocalizationLoader.manager[30023];
		labelRankBtn.text = LocalizationLoader.manager[30024];
		labelBtnRward.text = LocalizationLoader.manager[30025];
		labelObjRanking.text = LocalizationLoader.manager[30024];
		labelObjR01.text = LocalizationLoader.manager[30025];
		labelObjR02.text = LocalizationLoader.manager[30026];
		labelObjR03.text = LocalizationLoader.manager[30027];
		labelObjR04.text = LocalizationLoader.manager[30028];
		labelCurrentReward.text = LocalizationLoader.manager[30019];
		
		LabelSTitle.text = LocalizationLoader.getNS (40427);
		
		
		// Both lists are refilled below on each call. Clearing them keeps repeated openings from
		// adding duplicate entries.
		objItems.Clear ();
		m_itemBoxList.Clear ();
		
		// The two special-hero boxes are created only once and reused when the panel is opened
		// again.
		if(itemboxSpe1 == null)
		{
			itemboxSpe1 = GameObject.Instantiate(Resources.Load(ITEMBOX_PATH)) as GameObject;
			itemboxSpe1.transform.parent = objSpecialRoot.transform;
			itemboxSpe1.transform.localPosition = new Vector3 (-33,20,0);
			itemboxSpe1.transform.localScale = new Vector3 (0.7f, 0.7f,1);
			
		}
		
		if(itemboxSpe2 == null)
		{
			itemboxSpe2 = GameObject.Instantiate(Resources.Load(ITEMBOX_PATH)) as GameObject;
			itemboxSpe2.transform.parent = objSpecialRoot.transform;
			itemboxSpe2.transform.localPosition = new Vector3 (88f,20f,0f);
			itemboxSpe2.transform.localScale = new Vector3 (0.7f,0.7f,1);
			
		}
		
		m_itemBoxList.Add (itemboxSpe1.GetComponent<ItemBox>());
		m_itemBoxList.Add (itemboxSpe2.GetComponent<ItemBox>());
		
		// m_itemBoxList always has two boxes here. A box with no matching sid is hidden. When
		// HeroTemplate.getTemplate returns null, the box keeps whatever state it had before.
		for (int i = 0; i < m_itemBoxList.Count; i++) {
			if (i < m_specialHeroSid.Count){
				SanguoItem item = null;
				HeroTemplate heroTemplate = HeroTemplate.getTemplate(m_specialHeroSid [i]);
				if(heroTemplate != null)
				{
					item = SanguoPlayer.getFlaseSanguoItem (99, heroTemplate.sid, 1);
					if(i < 2)
					{
						//限制角色数量为2个
						m_itemBoxList [i].setItem (item);
						m_itemBoxList [i].gameObject.SetActive (true);
					}
				}
			} else {
				m_itemBoxList [i].gameObject.SetActive (false);
			}
		}
		
		spriteKilled = SanguoPlayer.getObjByName (gameObject, "spriteKilled");
		// The killed marker appears only when the remaining blood is exactly 0.
		if (bossRestBlood == 0) {
			spriteKilled.SetActive (true);
		} else {
			spriteKilled.SetActive (false);
		}
		//cleartimebutton
		btnBossBattleClearCdTime = SanguoPlayer.getObjByName (gameObject, "btnBossBattleClearCdTime");
		obj_bo_le_bottom = SanguoPlayer.getObjByName (gameObject, "obj_bo_le_bottom");
		
		objItem1 = SanguoPlayer.getObjByName (gameObject, "objItem1");
		objItem2 = SanguoPlayer.getObjByName (gameObject, "objItem2");
		objItem3 = SanguoPlayer.getObjByName (gameObject, "objItem3");
		
		objItems.Add (objItem1);
		objItems.Add (objItem2);
		objItems.Add (objItem3);
		
		objRanking = SanguoPlayer.getObjByName (gameObject, "objRanking");
		objReward = SanguoPlayer.getObjByName (gameObject, "objReward");
		
		formationPrefab = SanguoPlayer.getObjByName (gameObject, "FormationPrefab").GetComponent<FormationPrefab>();
		formationPrefab.initWidget (RefreshInfo);
		formationPrefab.updatePosition ();
		
		
		obj_bottomLeft = SanguoPlayer.getObjByName (gameObject, "obj_bottomLeft");
		spriteBossBlood = SanguoPlayer.getObjByName (gameObject, "spriteBossBlood").GetComponent<UISprite> ();
		homeCharacter = SanguoPlayer.getObjByName (gameObject, "BossModelRoot").GetComponent<HomeCharacter> ();
		
		btnRanking = SanguoPlayer.getObjByName (gameObject, "btnRanking");
		btnReward = SanguoPlayer.getObjByName (gameObject, "btnReward");
		BossModelRoot = SanguoPlayer.getObjByName (gameObject, "BossModelRoot");
		benFight = SanguoPlayer.getObjByName (gameObject, "benFight");
		SanguoHome.instance.btnBossFight = benFight.GetComponent<UISprite>();
		
		// The fight button sprite reflects the cooldown: "anjian1" when it has run out, "anjian3"
		// while it is still running. returnClearCdTime switches it back to "anjian1".
		if(cdTime <= 0)
		{
			SanguoHome.instance.btnBossFight.spriteName="anjian1";
		}else{
			SanguoHome.instance.btnBossFight.spriteName="anjian3";
		}
		
		benAutoFight = SanguoPlayer.getObjByName (gameObject, "benAutoFight");
		
		labelMyRank = SanguoPlayer.getObjByName (gameObject, "labelMyRank").GetComponent<UILabel> ();
		labelMyHurt = SanguoPlayer.getObjByName (gameObject, "labelMyHurt").GetComponent<UILabel> ();
		labelBossName = SanguoPlayer.getObjByName (gameObject, "labelBossName").GetComponent<UILabel> ();
		labelBossLeelv = SanguoPlayer.getObjByName (gameObject, "labelBossLeelv").GetComponent<UILabel> ();
		labelSkillName = SanguoPlayer.getObjByName (gameObject, "labelSkillName").GetComponent<UILabel> ();
		labelSkillDesc = SanguoPlayer.getObjByName (gameObject, "labelSkillDesc").GetComponent<UILabel> ();
		labelTiemRest = SanguoPlayer.getObjByName (gameObject, "labelTiemRest").GetComponent<UILabel> ();
		labelAutoFDes = SanguoPlayer.getObjByName (gameObject, "labelAutoFDes").GetComponent<UILabel> ();
		labelBloodLeft = SanguoPlayer.getObjByName (gameObject, "labelBloodLeft").GetComponent<UILabel> ();
		labelBloodRight = SanguoPlayer.getObjByName (gameObject, "labelBloodRight").GetComponent<UILabel> ();
		
		// All five buttons share FunBtnClick, which tells them apart by GameObject name, so
		// renaming them in the prefab breaks their handling.
		UIEventListener.Get(btnBossBattleClearCdTime).onClick = FunBtnClick;
		UIEventListener.Get (btnRanking).onClick = FunBtnClick;
		UIEventListener.Get (btnReward).onClick = FunBtnClick;
		UIEventListener.Get (benFight).onClick = FunBtnClick;
		UIEventListener.Get (benAutoFight).onClick = FunBtnClick;

		BossBloodTemplate template = BossBloodTemplate.getBossTemplate (bossSID);
		// Returning here skips the model, the labels, the skills, the cooldown label, the ranking
		// request, the own reward and RefreshInfo.
		if(template == null)
		{
			Debug.LogError("BOSS_SID " + bossSID + " 在配置表中为空!!");
			return;
		}
		
		homeCharacter.setIsMonster(true);
		homeCharacter.setCharacterBySID (template.monsterSid, 0, -1, true);
		homeCharacter.getCharGO().transform.localPosition = new Vector3 (-29.6f, -63.7f, -99);
		homeCharacter.getCharGO().transform.localScale = new Vector3 (130,130,130);
		homeCharacter.getCharGO().transform.localRotation = Quaternion.Euler (0, 150, 0);
		homeCharacter.getCharGO().SetActive(true);
		
		
		string strRank = string.Empty;
		if (myRank == -1) {
			strRank = "-";		
		} else {
			strRank = myRank.ToString ();
		}
		labelMyRank.text = strRank;
		labelMyHurt.text = myHurt.ToString ();
		labelMyRankTitle.text = LocalizationLoader.manager [30011];
		labelMyHurtTitle.text = LocalizationLoader.manager [30012];
		// The template name is a numeric localization key. int.Parse throws if it is not a number.
		labelBossName.text = LocalizationLoader.manager [int.Parse (template.name)];
		labelBossLeelv.text = bossLv.ToString ();
		// Full blood for the current level. For example, bossLv 2 reads bloodList[1].
		int norBlood = template.bloodList [bossLv - 1];
		labelBloodLeft.text = bossRestBlood.ToString ();
		labelBloodRight.text = norBlood.ToString ();
		
		labelXueliang.text = LocalizationLoader.manager [30022] + SanguoPlayer.getLocalNumberToString(bossRestBlood) + "/" + SanguoPlayer.getLocalNumberToString(norBlood);
		
		// The bar is scaled on x by the remaining fraction. For example, 2500 of 10000 gives a
		// scale of 0.25 and "25%". The percent is truncated, so 0.999 shows as 99%.
		spriteBossBlood.gameObject.transform.localScale = new Vector3 (bossRestBlood * 1.0f / norBlood, 1, 1);
		int showRestPercent = (int)(bossRestBlood * 1.0f / norBlood * 100);
		LabelBloodPercent.text = showRestPercent + "%";
		
		
		//技能 
		ItemBox[] obj_bottomLeftBox = obj_bottomLeft.GetComponentsInParent<ItemBox> (true);
		
		ItemBox[] boxes = new ItemBox[2];
		
		// GetComponentsInParent(true) checks obj_bottomLeft and its ancestors, including inactive
		// ones. When it finds none, two new boxes are created at x = 158 and 276 (158 + i*118).
		if (obj_bottomLeftBox.Length == 0) {
			for (int i = 0; i < 2; i++) {
				GameObject skillGo = GameObject.Instantiate (Resources.Load (ITEMBOX_PATH)) as GameObject;
				skillGo.transform.parent = obj_bottomLeft.transform;
				skillGo.transform.localPosition = new Vector3 (158+i*118, 88f, 0);
				skillGo.transform.localScale = new Vector3 (0.8f, 0.8f,1);			
				boxes [i] = skillGo.GetComponent<ItemBox> ();
			}
		} else {
			boxes=obj_bottomLeftBox;
		}
		
		
		
		// Fills at most two skill boxes with type-32 items carrying the skill sid. Boxes beyond
		// the template's skill count are left untouched.
		for (int i = 0; i < 2; i++) {
			if (i < template.skillSids.Count){
				SanguoItem item = new SanguoItem();
				item.type = 32;
				item.sid = template.skillSids[i];
				boxes [i].setItem (item);
				boxes [i].setTouchEnabled (true);
			}
		}
		
		Debug.Log("剩余秒数:" + cdTime);
		// Converts seconds for display. The hours part is dropped and seconds are not zero-padded,
		// so 125 shows as "2:5" and 3725 also shows as "2:5".
		System.TimeSpan ts = new System.TimeSpan (0, 0, cdTime);
		if(cdTime == 0)
		{
			labelTiemRest.gameObject.SetActive(false);
		}else{
			labelTiemRest.text = ts.Minutes + ":" + ts.Seconds;
		}
		// SanguoHome keeps a reference to this label, just as it does with btnBossFight above.
		SanguoHome.instance.labelTiemRest = labelTiemRest;
		
		//测试请求排行信息
		SanguoNetGameActivity changtask=new SanguoNetGameActivity();
		// isGetRankByBtn is false at this point, so the reply only fills the three top-name slots
		// through InitRankObj.
		changtask.getBossBattleRankingInfo(retunRequretGetBossBattleRankingInfo);
		
		//获取测试自己可领取的奖励
		IniMyRankReward ();
		
		
		//刷新战力
		RefreshInfo ();
	}
	
	/// <summary>
	/// Passed to formationPrefab.initWidget as a callback, so a formation change re-sends the
	/// current formation index for the power display.
	/// </summary>
	public void RefreshInfo()
	{	
		UIDialogManager.getInstance().setRefreshPowerID (this.gameObject, formationPrefab.getFormationIndex());
	}
	
	/// <summary>
	/// Rebuilds the own-rank reward row under obj_bo_le_bottom. Each gift count is base minus step
	/// times (myRank - minRank). For example, base 100, step 5, minRank 4 and myRank 6 give 90.
	/// When myHurt is nonzero, a gift template must exist for myRank.
	/// </summary>
	public void IniMyRankReward()
	{
		// Without the includeInactive flag, only active item boxes are found. DestroyImmediate
		// removes them now rather than at the end of the frame.
		ItemBox[] itemBoxArr = obj_bo_le_bottom.GetComponentsInChildren<ItemBox> ();
		for (int i = 0; i <itemBoxArr.Length;i++) {
			MonoBehaviour.DestroyImmediate(itemBoxArr[i].gameObject);
		}
		
		// With no damage dealt, only the labelCanGetR text is shown and no reward boxes are built.
		if (myHurt == 0) {
			SanguoPlayer.getObjByName (obj_bo_le_bottom, "labelCanGetR").SetActive (true);
		} else {
			SanguoPlayer.getObjByName (obj_bo_le_bottom, "labelCanGetR").SetActive (false);
			//显示指定名次得到的奖励
			BossBattleGiftTemplate giftTemp = BossBattleGiftTemplate.getBossBattleGiftTemplateByRank(myRank);
			
			for (int i = 0; i < giftTemp.giftsInts.Length; i++) {
				GameObject skillGo = GameObject.Instantiate (Resources.Load (ITEMBOX_PATH)) as GameObject;
				skillGo.transform.parent = obj_bo_le_bottom.transform;
				// Reward boxes are spaced 75 units apart: x = -18, 57, 132 and so on.
				skillGo.transform.localPosition = new Vector3 (-18+75*i, -2f, 0);
				skillGo.transform.localScale = new Vector3 (0.6f, 0.6f,1);
				
				//物品ID
				int giftId = giftTemp.giftsInts[i][0];
				int giftNum = giftTemp.giftsInts[i][1] - giftTemp.giftsInts[i][2] * (myRank - giftTemp.minRank);
				SanguoItem item = SanguoPlayer.getSidOnSanguoItem(giftId);
				item.num = giftNum;
				skillGo.GetComponent<ItemBox>().setItem(item);
			}
		}
	}
	
	void Start () {
	}
	
	/// <summary>
	/// Handles every registered button by its GameObject name. "btnReward" and "benAutoFight" do
	/// nothing here.
	/// </summary>
	public void FunBtnClick(GameObject obj)
	{
		switch(obj.name)
		{
		case "btn_close":
			WQPUIManage.Instance.PopUIID();
			onExit(false);
			break;
		case "btnRanking":
			//获取所有排行榜信息
			isGetRankByBtn = true;
			
			
			SanguoNetGameActivity netRank=new SanguoNetGameActivity();
			netRank.getBossBattleRankingInfo(retunRequretGetBossBattleRankingInfo);
			break;
		case "btnReward":
			break;
		case "benFight":
			// Checks run in this order: event time left, boss still alive, cooldown at 0,
			// formation usable. Each failure except the last shows its own popup. When the
			// formation is not usable, nothing happens here.
			if (overTime > 0) {
				if (bossRestBlood == 0) {
					PopupLayer.instance.initWidget(LocalizationLoader.manager[30013],null,null);
					PopupLayer.instance.setShow2Button(false);
					return;
				}
				if (cdTime == 0) {
					int formationIndex = formationPrefab.getFormationIndex();
					if(SanguoPlayer.isBattle(formationIndex))
					{
						SanguoNetGameActivity bossBatt = new SanguoNetGameActivity();
						m_curFormationIndex = (int)formationIndex;
						// The formation index is sent as a byte.
						bossBatt.getIntoBossBattle((byte)formationIndex,returnGetIntoBossBattle);
					}
				}else{
					PopupLayer.instance.initWidget(LocalizationLoader.manager[30014],null,null);
					PopupLayer.instance.setShow2Button(false);
				}
			} else {
				PopupLayer.instance.initWidget(LocalizationLoader.manager[30015],null,null);
				PopupLayer.instance.setShow2Button(false);
			}
			break;
		case "benAutoFight":
			//自动战斗
			break;
		case "btnRankingClose":
			objRanking.SetActive(false);
			break;
		case "btnRewardClose":
			objReward.SetActive(false);
			break;
		case "btn_close2":
			onExit(false);
			break;
		case "btnBossBattleClearCdTime":
			// The cost is (whole minutes + 1) * 5. For example, 125 s gives 2 minutes and 15
			// diamonds, and 59 s gives 5. The confirm popup calls ClearCdTime.
			System.TimeSpan ts = new System.TimeSpan (0, 0, cdTime);
			int needDiamon = (ts.Minutes+1) * 5;
			if(SanguoPlayer.instance.IsDiamonEnoughFor(needDiamon))
			{
				string str = string.Format(LocalizationLoader.manager[30016],needDiamon);
				PopupLayer.instance.initWidget (str,ClearCdTime);
			}
			break;
		}
	}
	
	/// <summary>
	/// Confirm callback of the clear-cooldown popup. The actual reset happens in returnClearCdTime.
	/// </summary>
	public void ClearCdTime()
	{
		SanguoNetGameActivity net=new SanguoNetGameActivity();
		net.requestClearCDTime(returnClearCdTime);
	}
	
	/// <summary>
	/// The first byte of the reply is read and ignored. The cost is recomputed from cdTime before
	/// cdTime is zeroed, so the ReYun economy record uses the same formula as the prompt.
	/// </summary>
	public void returnClearCdTime(NetMessageModel message)
	{
		Debug.Log("清除BOSS战斗CD返回");
		message.ReadByte();
		System.TimeSpan ts = new System.TimeSpan (0, 0, cdTime);
		int needDiamon = (ts.Minutes+1) * 5;
		ReYun.Game_SetEconomy ("清除世界BOSS战CD", 1, needDiamon, SanguoPlayer.instance.level);
		cdTime = 0;
		PopupLayer.instance.initWidget(LocalizationLoader.manager[30017],null,null);
		PopupLayer.instance.setShow2Button (false);
		labelTiemRest.gameObject.SetActive(false);
		SanguoHome.instance.btnBossFight.spriteName="anjian1";
	}
	
	
	/// <summary>
	/// Filled only by the ranking reply, in server order. InitRankObj, ShowAndInitRankingUI and
	/// ShowAndInitRewardUI all read from it.
	/// </summary>
	public List<BossBattleRankData> m_rankingList=new List<BossBattleRankData>();
	private bool isGetRankByBtn = false;//是否从展示面板中获得
	
	/// <summary>
	/// Own-reward clones built by ShowAndInitRewardUI. They are destroyed the next time that panel
	/// is built.
	/// </summary>
	List<GameObject> m_myRankRewardObj = new List<GameObject>();
	
	/// <summary>
	/// Reply layout: one ignored byte, a byte count (so at most 255 entries), then for each entry
	/// an int rank, a string name, an int headSid and an int hurt. The reads must keep this order.
	/// The list is cleared before it is refilled.
	/// </summary>
	public void retunRequretGetBossBattleRankingInfo(NetMessageModel message)
	{
		Debug.Log("BOSS战排行榜信息返回");
		message.ReadByte();
		byte size = message.ReadByte();
		m_rankingList.Clear();
		for (int i =0;i<size;i++) {
			BossBattleRankData rankData=new BossBattleRankData();
			rankData.rank=message.ReadInt();
			rankData.name=message.ReadString();
			rankData.headSid=message.ReadInt();
			rankData.hurt=message.ReadInt();
			m_rankingList.Add(rankData);
		}
		// A button request opens the reward panel first and then updates the three top names.
		// Other requests only update the names.
		if (isGetRankByBtn) {
			isGetRankByBtn = false;
			//加载内容
			ShowAndInitRewardUI();
			
			InitRankObj();
		} else {
			InitRankObj();
		}
	}
	
	/// <summary>
	/// Builds the boss as a SanguoHero from the template and the static level and blood. It then
	/// creates the battle info with this level's blood and damage entries and the special heroes.
	/// It sets the battle scene as the load target and marks IsBackToBossBattleUI so the home
	/// screen can return here.
	/// </summary>
	public void returnGetIntoBossBattle(NetMessageModel message)
	{	
		SanguoHero tehero = new SanguoHero();
		BossBloodTemplate template = BossBloodTemplate.getBossTemplate (bossSID);
		tehero.sid = template.monsterSid;
		tehero.blood = bossRestBlood;
		tehero.level = bossLv;
		
		List<int> listHIds = new List<int> ();
		// Copies the short sids into the int list that createSHIJIEBOSS takes.
		for (int i = 0; i < m_specialHeroSid.Count; i++) {
			listHIds.Add (m_specialHeroSid[i]);
		}
		
		SanguoPlayer.instance.morenIndex = m_curFormationIndex;
			
		Field.battleInfo = BattleInfo.createSHIJIEBOSS (tehero,60000,m_curFormationIndex, template.bloodList [bossLv - 1], template.damageList [bossLv - 1], listHIds);
		
		LoadSceneData.loadSceneName = "sanguofx";
		LoadScene.setNoteTypeAndStageID (NoteType.Type_bossBattle, -1);
		SanguoHome.IsBackToBossBattleUI=true;
		Application.LoadLevel ("LoadScene");
	}
	
	public List<GameObject> objItems = new List<GameObject>();
	
	private List<ItemBox> m_itemBoxList = new List<ItemBox>();
	
	/// <summary>
	/// 根据排行榜信息,显示排行榜
	/// </summary>
	public void ShowAndInitRankingUI()
	{
		// Fills at most 20 rows. After the last ranking entry it adds one placeholder row with
		// dashes and stops. For example, 3 entries give rows 1 to 3 plus a dashed row 4.
		GameObject btnRankingClose=SanguoPlayer.getObjByName(gameObject,"btnRankingClose");
		GameObject RankScrollRoot=SanguoPlayer.getObjByName(gameObject,"RankScrollRoot");
		
		GameObject RankingItem=SanguoPlayer.getObjByName(gameObject,"RankingItem");
		
		
		
		UIEventListener.Get(btnRankingClose).onClick =FunBtnClick;
		
		
		// Index 0 is RankScrollRoot's own transform, so only its descendants are destroyed.
		// Destroy is deferred until the end of the frame.
		Transform[] ts = RankScrollRoot.GetComponentsInChildren<Transform>(true);
		for (int i = 1; i < ts.Length; i++) {
			GameObject.Destroy (ts[i].gameObject);
		}
		
		for (int i = 0;i<20;i++) {
			GameObject rankItem=GameObject.Instantiate(RankingItem) as GameObject;
			rankItem.transform.parent=RankScrollRoot.transform;
			rankItem.transform.localScale = Vector3.one;
			rankItem.transform.localPosition = Vector3.zero;
			UILabel labelRankingNum=SanguoPlayer.getObjByName(rankItem,"labelRankingNum").GetComponent<UILabel>();
			UILabel labelRankingName=SanguoPlayer.getObjByName(rankItem,"labelRankingName").GetComponent<UILabel>();
			UILabel labelRankinHurt=SanguoPlayer.getObjByName(rankItem,"labelRankinHurt").GetComponent<UILabel>();
			if(i<m_rankingList.Count){
				labelRankingNum.text=m_rankingList[i].rank.ToString();
				labelRankingName.text=m_rankingList[i].name.ToString();
				labelRankinHurt.text=m_rankingList[i].hurt.ToString();
				rankItem.SetActive(true);
			}else{
				int showIndex=i+1;
				labelRankingNum.text=showIndex+string.Empty;
				labelRankingName.text="—————";
				labelRankinHurt.text="—————";
				rankItem.SetActive(true);
				break;
			}
		}
		// repositionNow makes the UIGrid lay out the new rows.
		RankScrollRoot.GetComponent<UIGrid>().repositionNow=true;
		objRanking.SetActive(true);
	}
	
	/// <summary>
	/// Writes names into the three top slots in objItems. Slots beyond the ranking count show
	/// dashes.
	/// </summary>
	public void InitRankObj()
	{
		for (int i = 0; i < objItems.Count; i++) {
			UILabel labelUName=SanguoPlayer.getObjByName(objItems[i],"labelUName").GetComponent<UILabel>();
			if(i<m_rankingList.Count){
				labelUName.text=m_rankingList[i].name.ToString();
			}else{
				labelUName.text="—————";
			}
		}
	}
	
	/// <summary>
	/// 根据排行榜获得奖励信息 显示奖励表
	/// </summary>
	public void ShowAndInitRewardUI()
	{
		
		// Builds one reward row per ranking entry, using the position i + 1 as the rank rather
		// than the entry's rank field. Entries with no gift template for that rank get no row.
		GameObject objIconAndValue = SanguoPlayer.getObjByName (gameObject, "objIconAndValue");
		GameObject btnRewardClose=SanguoPlayer.getObjByName(gameObject,"btnRewardClose");
		GameObject RewardScrollRoot=SanguoPlayer.getObjByName(gameObject,"RewardScrollRoot");
		
		GameObject RewardItem=SanguoPlayer.getObjByName(gameObject,"RewardItem");
		GameObject labelCurrentReward=SanguoPlayer.getObjByName(gameObject,"labelCurrentReward");
		GameObject objGetReward=SanguoPlayer.getObjByName(gameObject,"objGetReward");
		
		
		UIEventListener.Get(btnRewardClose).onClick =FunBtnClick;
		
		// Every transform except the one named "RewardScrollRoot" is destroyed, which keeps the
		// root itself alive.
		Transform[] ts = RewardScrollRoot.GetComponentsInChildren<Transform>(true);
		for (int i = 0; i < ts.Length; i++) {
			if(!ts[i].gameObject.name.Equals("RewardScrollRoot")){
				GameObject.Destroy (ts[i].gameObject);
			}
		}
		
		// The prefab is loaded once and instantiated for each head and each gift icon.
		GameObject tempItemBox = Resources.Load (ITEMBOX_PATH) as GameObject;
		
		for (int i = 0;i<m_rankingList.Count;i++) {
			int showRank = i+1;
			//根据名次获取奖励
			BossBattleGiftTemplate giftTemp = BossBattleGiftTemplate.getBossBattleGiftTemplateByRank(showRank);
			if (giftTemp != null) {
				GameObject rankItem = GameObject.Instantiate(RewardItem) as GameObject;
				rankItem.transform.parent = RewardScrollRoot.transform;
				rankItem.transform.localPosition = Vector3.zero;
				rankItem.transform.localScale = Vector3.one;
				
				UILabel labelRewardRank = SanguoPlayer.getObjByName(rankItem,"labelRewardRank").GetComponent<UILabel>();
				UISprite SpriteTopShree = SanguoPlayer.getObjByName(rankItem,"SpriteTopShree").GetComponent<UISprite>();
				UILabel LabelPlayerName = SanguoPlayer.getObjByName(rankItem,"LabelPlayerName").GetComponent<UILabel>();
				UILabel LabelPlayerLevel = SanguoPlayer.getObjByName(rankItem,"LabelPlayerLevel").GetComponent<UILabel>();
				
				//玩家头像
				GameObject playerHead = GameObject.Instantiate(tempItemBox) as GameObject;
				playerHead.transform.parent = rankItem.transform;
				playerHead.transform.localPosition = new Vector3(-203,0,0);
				playerHead.transform.localScale = new Vector3(0.6f,0.6f,1);
				playerHead.SetActive(true);
				SanguoHero hero = new SanguoHero();
				hero.type = 99;
				hero.sid = m_rankingList[i].headSid;
				playerHead.GetComponent<ItemBox>().setItem(hero);
				
				//排名
				if(showRank < 4){
					labelRewardRank.gameObject.SetActive(false);
					SpriteTopShree.gameObject.SetActive(true);
					SpriteTopShree.spriteName = "jingjichangpaihang" + showRank;
				}else{
					labelRewardRank.text = showRank + string.Empty;
					labelRewardRank.gameObject.SetActive(true);
					SpriteTopShree.gameObject.SetActive(false);
				}
				
				LabelPlayerName.text = m_rankingList[i].name;
				// [00ff00] and [-] are NGUI color tags around the damage value.
				LabelPlayerLevel.text = LocalizationLoader.getNS(40806) + "[00ff00]"+ m_rankingList[i].hurt.ToString()+"[-]";
				
				for (int j = 0;j<giftTemp.giftsInts.Length;j++) {
					GameObject objIconAndValueClone = GameObject.Instantiate(objIconAndValue) as GameObject;
					objIconAndValueClone.transform.parent = rankItem.transform;
					// Gift icons in a row are placed at x = -131, 23, 177 and so on, 154 units
					// apart.
					objIconAndValueClone.transform.localPosition = new Vector3(-131+j*154,-15,0);
					objIconAndValueClone.transform.localScale = new Vector3(0.9f,0.9f,1);
					UISprite spriteIcon = SanguoPlayer.getObjByName(objIconAndValueClone,"icon").GetComponent<UISprite>();
					UILabel labelIconValue = SanguoPlayer.getObjByName(objIconAndValueClone,"value").GetComponent<UILabel>();
					
					
					int giftId = giftTemp.giftsInts[j][0];
					int giftNum = giftTemp.giftsInts[j][1] - giftTemp.giftsInts[j][2] * (showRank - giftTemp.minRank);
					BaseEquipTemplate template = SanguoPlayer.getSidOnBaseEquipTemplate(giftId);
					
					// The built-in icon sprite is always hidden. An item box is added instead only
					// when getSidOnSanguoItem returns an item.
					spriteIcon.gameObject.SetActive(false);
					labelIconValue.text = "[BFA089]" + giftNum.ToString() + "[-]";
					
					objIconAndValueClone.SetActive(true);
					SanguoItem item = SanguoPlayer.getSidOnSanguoItem(giftId);
					if(item!=null){
						GameObject iteBox = GameObject.Instantiate(tempItemBox) as GameObject;
						iteBox.transform.parent = objIconAndValueClone.transform;
						iteBox.transform.localPosition = Vector3.zero;
						iteBox.transform.localScale = new Vector3(0.4f,0.4f,0.4f);
						iteBox.GetComponent<ItemBox>().setItem(item);
					}
				}
				
				rankItem.SetActive(true);
			}
			
			
			
			
		}
		
		RewardScrollRoot.GetComponent<UIGrid>().repositionNow=true;
		
		//我自己的奖励显示
		if (myHurt == 0) {
			labelCurrentReward.SetActive(true);
			objGetReward.SetActive(false);
		} else {
			
			//清除旧的
			for (int i = 0;i <  m_myRankRewardObj.Count;i++) {
				if( m_myRankRewardObj [i] != null) {
					GameObject.Destroy( m_myRankRewardObj [i]);
				}
			}
			m_myRankRewardObj.Clear();
			
			labelCurrentReward.SetActive(false);
			objGetReward.SetActive(true);
			BossBattleGiftTemplate myGift = BossBattleGiftTemplate.getBossBattleGiftTemplateByRank(myRank);
			
			for (int i = 0;i<myGift.giftsInts.Length;i++) {
				GameObject objIconAndValueClone = GameObject.Instantiate(objIconAndValue) as GameObject;
				objIconAndValueClone.transform.parent = objGetReward.transform;
				// Own-reward icons are placed at x = -25, 75, 175 and so on.
				objIconAndValueClone.transform.localPosition = new Vector3(-25+i*100,0,0);
				objIconAndValueClone.transform.localScale = new Vector3(0.6f,0.6f,1);
				UISprite spriteIcon = SanguoPlayer.getObjByName(objIconAndValueClone,"icon").GetComponent<UISprite>();
				UILabel labelIconValue = SanguoPlayer.getObjByName(objIconAndValueClone,"value").GetComponent<UILabel>();
				
				
				int giftId = myGift.giftsInts[i][0];
				int giftNum = myGift.giftsInts[i][1] - myGift.giftsInts[i][2] * (myRank - myGift.minRank);
				BaseEquipTemplate template = SanguoPlayer.getSidOnBaseEquipTemplate(giftId);
				
				spriteIcon.gameObject.SetActive(false);
				labelIconValue.text ="[C88A8A]" + giftNum.ToString() + "[-]";
				
				// Tracking each clone lets the next call remove it before adding new ones.
				m_myRankRewardObj.Add(objIconAndValueClone);
				
				SanguoItem item = SanguoPlayer.getSidOnSanguoItem(giftId);
				if(item!=null){
					GameObject iteBox = GameObject.Instantiate(tempItemBox) as GameObject;
					iteBox.transform.parent = objIconAndValueClone.transform;
					iteBox.transform.localPosition = Vector3.zero;
					iteBox.transform.localScale = new Vector3(0.5f,0.5f,0.5f);
					iteBox.GetComponent<ItemBox>().setItem(item);
				}
				objIconAndValueClone.SetActive(true);
			}
		}
		
		
		
		
		// The reward panel is shown even when no rows were built.
		objReward.SetActive(true);
	}
	
	private GameObject btn_close2 = null;
	private GameObject btn_close = null;
	private GameObject spriteKilled = null;
	private GameObject btnRanking = null;
	private GameObject btnReward = null;
	private GameObject BossModelRoot = null;
	private GameObject benFight=null;
	private GameObject benAutoFight=null;
	private GameObject btnBossBattleClearCdTime=null;
	private GameObject obj_bottomLeft = null;
	public GameObject obj_bo_le_bottom = null;
	private bool isGetRewardByBtn = false;
	public GameObject objItem1 = null;
	public GameObject objItem2 = null;
	public GameObject objItem3 = null;
	private GameObject objRanking = null;
	private GameObject objReward = null;
	private GameObject itemboxSpe1 = null;
	private GameObject itemboxSpe2 = null;
	UILabel labelhurtJiac = null;
	
	UILabel labelMyRank=null;
	UILabel labelMyHurt=null;
	UILabel labelBossName=null;
	UILabel labelBossLeelv=null;
	UILabel labelSkillName=null;
	UILabel labelSkillDesc=null;
	UILabel labelTiemRest=null;
	UILabel labelAutoFDes=null;
	UILabel LabelSkillTitle=null;
	UILabel Label_restCDtime=null;
	UILabel labelCanGetR=null;
	
	UILabel labelBloodLeft=null;
	UILabel labelBloodRight=null;
	
	UISprite spriteBossBlood=null;
	
	HomeCharacter homeCharacter=null;
	
	private Vector3 heroPosition=new Vector3(-70,72,0);
	
	//战斗
	FormationPrefab formationPrefab;
	
	private float fixTime=1f;

	void Update () {

	}
}
