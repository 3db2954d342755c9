/*
 * Drives the battle HUD. It slides panels out and back for big skills, cut scenes and results, and
 * shows the win or lose panel. It leaves the battle for home or the maze and retries a stage
 * through a network request followed by a level reload. It also plays the close and open screen
 * transitions between waves and shows newly gained heroes one by one. closeScreen stores the next
 * wave's settings in fields that closeScreenFinished reads later. allowExit gates both exit
 * methods until the win panel calls back, or at once on a loss.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class BattleUIRoot : MonoBehaviour {

	public BattlePlayerUI[] playerUIs;
	public BattleTouxiang uiTouxiang;
	public GameObject uiFadeout;
	public SanguoPanel upPanel;
	public GameObject downPanel;
	public SanguoPanel enemyPanel;
	public GameObject autoLabel;
	public BattleWinPanel winPanel;
	public BattleLosePanel losePanel;
	public SanguoPanel cutscenePanel;
	public UISprite chestIcon;
	public UILabel chestLabel;
	public UISprite goldIcon;
	public UILabel goldLabel;
	public GameObject shuxingxiangkeIcon;
	public BattleRecruitShowPanel rsp;

	public List<UISprite> hpSpriteList;

	public List<UISprite> deadIndicatorList;

	public UISprite bossAvatar;

	public UILabel waveLabel;

	public UISprite mengcengShang;
	public UISprite mengcengXia;

	public GameObject screen;
	public GameObject hpBarOnCharacterRoot;
	public GameObject hpBarOnCharacterPrefab;
	public GameObject ffButton;
	public UILabel ffLabel;
	public UILabel waveLabelOnScreen1;
	public UILabel waveLabelOnScreen2;
	public GameObject bossFX1;
	public GameObject bossFX2;
	public TalkPanel talkPanel;
	public UISprite smallSkillHeroAvatar;

	public GameObject allWhite;

	public BattleBossHPPanel bossHPPanel;

	private bool isInCutScene = false;
	private bool isInBigSkill = false;
	private bool allowExit = false;

	public int currentGatheredChestCount = 0;

	private Callback closeFinishedCallback = null;
	private bool nextIsCutScene = false;
	private MonsterTemplate nextBossTemplate = null;
	private int nextWave = -1;

	private Callback showGetHeroReturnCallback;
	private List<int> showSidList;
	private int currentShowIndex = -1;

	public UISprite warningSwitch;

	// Use this for initialization
	void Start () {
		allowExit = false;
		updateSkillWarningUI();

		// The down panel starts off screen at y -450, the same position every hide path slides it
		// to.
		downPanel.transform.localPosition = new Vector3(0,-450,0);
	}
	
	// Update is called once per frame
	void Update () {
	}
	
	private void updateUI(){
		// The cut-scene panel stays shown while either flag is set. For example, a big skill
		// ending during a cut scene keeps the panel.
		if(isInCutScene || isInBigSkill){
			cutscenePanel.onEnter(true);
		}else{
			cutscenePanel.onExit();
		}
		
	}
	

	public void playBigSkill(int sid){
		isInBigSkill = true;
		updateUI();
		// The flag and cut-scene panel are updated even during field cut scenes, but the HUD
		// panels are left as the cut scene placed them.
		if(Field.instance.isFieldInCutScenes()){
			return;			
		}
		upPanel.onExit();
		LeanTween.moveLocal(downPanel.gameObject,new Vector3(0,-450,0),0.5f);
		enemyPanel.onExit();
		autoLabel.SetActive(false);
	}
	public void stopBigSkill(){
		isInBigSkill = false;
		updateUI();
		if(Field.instance.isFieldInCutScenes()){
			return;			
		}
		upPanel.onEnter();
		// Both branches slide the down panel back to 0 in 0.5s; only the auto label differs.
		if(Field.instance.isAutoFightOn){
			autoLabel.SetActive(true);
			LeanTween.moveLocal(downPanel.gameObject,new Vector3(0,0,0),0.5f);
		}else{
			LeanTween.moveLocal(downPanel.gameObject,new Vector3(0,0,0),0.5f);
		}
		enemyPanel.onEnter();
	}
	
	public void enterCutScene(){
		isInCutScene = true;
		updateUI();
	}
	
	public void exitCutScene(){
		isInCutScene = false;
		updateUI();
	}
	
	public void playWin(int beforeStar,List<int> afterStar,SanguoReward reward,int _damage,int _mc,int lootCount=0){
		mengcengShang.gameObject.SetActive(false);
		mengcengXia.gameObject.SetActive(false);
		Field.instance.showHPBars(false);
		upPanel.onExit();
		LeanTween.moveLocal(downPanel.gameObject,new Vector3(0,-450,0),0.5f);
		enemyPanel.onExit();
		autoLabel.SetActive(false);
		winPanel.onEnter(false);

		// A positive loot count is passed with a fixed 6; otherwise -1 and 0 are passed.
		if(lootCount > 0){
			// setAllowExit is handed to the win panel, so the exit buttons do nothing until the
			// panel calls it.
			winPanel.initData(setAllowExit,beforeStar,afterStar,reward,_damage,_mc,6,lootCount);
		}else{
			winPanel.initData(setAllowExit,beforeStar,afterStar,reward,_damage,_mc,-1,0);
		}
	}

	private void setAllowExit(){
		allowExit = true;
	}
	public void playLose(){
		mengcengShang.gameObject.SetActive(false);
		mengcengXia.gameObject.SetActive(false);
		Field.instance.showHPBars(false);
		upPanel.onExit();
		LeanTween.moveLocal(downPanel.gameObject,new Vector3(0,-450,0),0.5f);
		autoLabel.SetActive(false);
		enemyPanel.onExit();
		losePanel.show();
		// A loss allows exit at once.
		setAllowExit();
	}
	
	public void gotoHome(){
	}
	public void gotoShop(){
	}
	public void gotoBlacksmith(){
	}
	public void gotoNext(){
	}
	
	public void playAgain(){
	}
	
	public void showPopupMustFinishMission(){
		string[] textList = new string[]{LocalizationLoader.manager[50013]};
		UIDialogManager.getInstance().ShowXialaUI(textList,Field.instance.camera2D.transform);
	}
	
	public void showPopupIsLastStage(){
		
	}

	public void backToHomeWin(){
		if(allowExit){
			Field.instance.clearField();
			winPanel.onExit();
			// For the battle type that uses BattleMaze, a boss tile marks the maze finished. The
			// fought tile is then reset to a normal tile at the same coordinates and the maze is
			// shown again. Other types load "LoadScene" with "sanguohome" as the target scene.
			if(Field.battleInfo.battleType == BattleInfo.BattleType.BT_迷宫战斗)
			{
				if(BattleMaze.instance.fightingTile.type == BattleMazeTileType.BMTT_Boss)
				{
					BattleMaze.instance.isMazeFinish = true;
				}
				BattleMaze.instance.fightingTile.initNormalTile(BattleMaze.instance.fightingTile.x,BattleMaze.instance.fightingTile.y);
				exitMazeBattle();
			}else{
				LoadSceneData.loadSceneName = "sanguohome";
				LoadScene.setNoteTypeAndStageID(NoteType.Type_all,-1);
				Application.LoadLevel("LoadScene");	
			}
		}
	}
	public void backToHomeError(){
		LoadSceneData.loadSceneName = "sanguohome";
		LoadScene.setNoteTypeAndStageID(NoteType.Type_all,-1);
		Application.LoadLevel("LoadScene");
	}
	public void backToHomeLose(){
		if(allowExit){
			Field.instance.clearField();
			// Only the lose path also clears the card manager.
			BattleCardManager.instance.clear();
			losePanel.onExit();
			if(Field.battleInfo.battleType == BattleInfo.BattleType.BT_迷宫战斗)
			{
				exitMazeBattle();
			}else{
				LoadSceneData.loadSceneName = "sanguohome";
				LoadScene.setNoteTypeAndStageID(NoteType.Type_all,-1);
				Application.LoadLevel("LoadScene");
			}
		}
	}
	
	/// <summary>
	/// Replaces the stage ID with the next one, so retry requests that stage instead.
	/// </summary>
	public void next(){
		if(SanguoPlayer.instance!=null){
			int sid = SanguoPlayer.instance.getNextStageSID(Field.battleInfo.stageSID);
			Field.battleInfo.stageSID = sid;
			retry();			
		}
	}
	
	public void retry(){
		if(SanguoPlayer.instance!=null){
			//金币关的retry
			if(Field.battleInfo.pveStageType == 3)
			{
				SanguoNetGameActivity sng = new SanguoNetGameActivity();
				sng.getGoldBat(Field.battleInfo.activityStageIndex,SanguoPlayer.instance.morenIndex,retryGoldReturn);
			}else if(Field.battleInfo.pveStageType == 4)
			{
				SanguoNetGameActivity sng = new SanguoNetGameActivity();
				sng.getExpBat(Field.battleInfo.activityStageIndex,SanguoPlayer.instance.morenIndex,retryEXPReturn);
			}else{
				SanguoNetStage ssn = new SanguoNetStage();
				if(Field.battleInfo.helper == null){
					ssn.getZhandou(true,Field.battleInfo.stageSID,-1,SanguoPlayer.instance.morenIndex,retryReturn);
				}else{
					ssn.getZhandou(true,Field.battleInfo.stageSID,Field.battleInfo.helperPlayerID,SanguoPlayer.instance.morenIndex,retryReturn);	
				}
			}
		}else{
			// With no player, the current level is reloaded directly, without a request.
			Application.LoadLevel(Application.loadedLevel);
		}
	}
	public void retryGoldReturn(NetMessageModel message){
		// Reads one byte and ignores its value before reloading.
		message.ReadByte();
		Application.LoadLevel(Application.loadedLevel);
	}
	public void retryEXPReturn(NetMessageModel message){
		message.ReadByte();
		Application.LoadLevel(Application.loadedLevel);
	}
	public void retryReturn(NetMessageModel message){
		// The leading byte must be read first because the fields are read in order;
		// readBattleMessage then starts at the reward flag.
		message.ReadByte();
		readBattleMessage(message);
	}
	public void readBattleMessage(NetMessageModel message){
		// The reward is read only when the flag is true, so Field.reward keeps its earlier value
		// when there is none.
		bool hasReward = message.ReadBool();
		if(hasReward){
			SanguoReward reward = message.ReadReward();
			Debug.Log("PVE奖励预览:");
			Debug.Log(reward.ToString());
			Field.reward = reward;
		}else{
			Debug.Log("无奖励");
		}
		Application.LoadLevel(Application.loadedLevel);
	}
	
	public void changeChestTo(int num){
		currentGatheredChestCount = num;
		chestLabel.text = currentGatheredChestCount.ToString();
		
		// Resetting the scale first lets repeated calls start from 1. The icon grows to 1.2 over
		// 0.2s, then the delayed second tween returns it, a 0.4s pulse in all.
		chestIcon.gameObject.transform.localScale = new Vector3(1f,1f,1f);
		LeanTween.scale(chestIcon.gameObject,new Vector3(1.2f,1.2f,1.2f),0.2f);
		LeanTween.scale(chestIcon.gameObject,new Vector3(1f,1f,1f),0.2f).setDelay(0.2f);
	}
	
	public void changeGoldTo(int num){
	}

	//快进cutscene
	public void fastforwardCutScene(){
		Debug.Log("fastforwardCutScene");
		CutSceneManager.ffCutScene();
	}

	public void updateUPSrite(Character c){
	}

	public void closeScreen(bool _nextIsCutScene, MonsterTemplate _nextBossTemplate,Callback _closeFinishedCallback, int _nextWave = -1){
		closeFinishedCallback = _closeFinishedCallback;
		nextIsCutScene = _nextIsCutScene;
		nextBossTemplate = _nextBossTemplate;
		nextWave = _nextWave;
		// Picks the close animation in priority order: cut scene first, then boss, then normal.
		if(nextIsCutScene){
			screen.animation.Play("closeCutScene");
		}else{
			if(nextBossTemplate!=null){
				screen.animation.Play("bossCloseStage");
				// Turning the effect off and on again restarts it even if it was already active.
				bossFX2.SetActive(false);
				bossFX2.SetActive(true);
			}else{
				screen.animation.Play("closeStage");
			}
		}
	}

	public void closeScreenFinished(){
		// The stored callback runs before the open animation starts.
		if(closeFinishedCallback!=null){
			closeFinishedCallback();
		}
		if(nextIsCutScene){
			screen.animation.Play("openCutScene");
			// The cut-scene open shows both mengceng sprites and the fast-forward button and hides
			// the HUD.
			mengcengShang.gameObject.SetActive(true);
			mengcengXia.gameObject.SetActive(true);
			ffButton.SetActive(true);
			upPanel.onExit();
			LeanTween.moveLocal(downPanel.gameObject,new Vector3(0,-450,0),0.5f);
			autoLabel.SetActive(false);
			enemyPanel.onExit();
			bossFX2.SetActive(false);
		}else{
			shuxingxiangkeIcon.transform.localPosition = new Vector3(1220,-437,0);

			if(nextBossTemplate!=null){
				screen.animation.Play("bossOpenStage");
				// The second boss effect is switched off 0.867s after the boss open starts.
				LeanTween.delayedCall(this.gameObject,0.867f,setBossFXDisactive);
				bossHPPanel.gameObject.SetActive(true);
				// The boss HP panel is activated for all boss waves, but it is initialised only
				// outside the three listed battle types.
				if(Field.battleInfo.battleType == BattleInfo.BattleType.BT_试炼 || Field.battleInfo.battleType == BattleInfo.BattleType.BT_神秘入侵 || Field.battleInfo.battleType == BattleInfo.BattleType.BT_世界BOSS){
					//试炼boss不显示
				}else{
					bossHPPanel.init(nextBossTemplate);
				}

				enemyPanel.onEnter();
			}else{
				bossHPPanel.gameObject.SetActive(false);
				screen.animation.Play("openStage");
				bossFX2.SetActive(false);
				enemyPanel.onExit();
				//大地震指引
				if(nextWave == 1){
					bool triggered = BattleTutorial.instance.checkAndExecuteTutorial(BattleTutorialCheckPoint.BTCP_SCREEN_OPEN_2);
				}
			}
			mengcengShang.gameObject.SetActive(false);
			mengcengXia.gameObject.SetActive(false);
			upPanel.onEnter();
			if(Field.instance.isAutoFightOn){
				autoLabel.SetActive(true);
				// 0.01s moves the down panel in almost at once, unlike the 0.5s slides elsewhere.
				LeanTween.moveLocal(downPanel.gameObject,new Vector3(0,0,0),0.01f);
			}else{
				LeanTween.moveLocal(downPanel.gameObject,new Vector3(0,0,0),0.01f);
			}			
		}
	}
	
	private void setBossFXDisactive(){
		bossFX2.SetActive(false);
	}

	/// <summary>
	/// Sets the same fields as closeScreen except nextWave, which keeps its earlier value. It then
	/// calls closeScreenFinished directly, so the callback runs at once and the open animation
	/// plays with no close before it.
	/// </summary>
	public void firstEnterBattle(bool _nextIsCutScene, MonsterTemplate _nextBossTemplate, Callback _closeFinishedCallback){
		nextIsCutScene = _nextIsCutScene;
		nextBossTemplate = _nextBossTemplate;
		closeFinishedCallback = _closeFinishedCallback;
		shuxingxiangkeIcon.transform.localPosition = new Vector3(1220,-437,0);
		if(nextBossTemplate!=null){
			bossFX2.SetActive(false);
			bossFX2.SetActive(true);
		}
		closeScreenFinished();
	}

	public void showGetHero(List<int> sidList, Callback _callback){
		showGetHeroReturnCallback = _callback;
		showSidList = sidList;
		// Starting at -1 lets showNextHero increment to index 0. With two IDs, it shows 0 and then
		// 1, and the third call reaches index 2 and runs the callback. An empty list runs the
		// callback at once.
		currentShowIndex = -1;
		showNextHero();
	}

	private void showNextHero(){
		currentShowIndex++;
		if(currentShowIndex < showSidList.Count){
			realShowHero(showSidList[currentShowIndex]);
		}else{
			showGetHeroReturnCallback();
		}
	}

	private void realShowHero(int _sid){
		// showNextHero is passed as the dialog callback, and that is what steps through the list.
		UIDialogManager.getInstance().ShowGetNewHeroUI(this.gameObject,_sid,showNextHero,false);
	}

	public void showSmallSkillAvatar(HeroTemplate ht){
		smallSkillHeroAvatar.spriteName = ht.asset1;
		// Cancelling earlier tweens lets a new call restart from 0. The avatar slides to x 250 in
		// 0.15s and returns over 0.2s after a 0.7s delay.
		LeanTween.cancel(smallSkillHeroAvatar.gameObject);
		smallSkillHeroAvatar.transform.localPosition = new Vector3(0,0,0);
		LeanTween.moveLocal(smallSkillHeroAvatar.gameObject,new Vector3(250,0,0),0.15f);
		LeanTween.moveLocal(smallSkillHeroAvatar.gameObject,new Vector3(0,0,0),0.2f).setDelay(0.7f);
	}
	
	public void enterMazeBattle()
	{
		BattleMaze.instance.gameObject.SetActive(false);
	}
	
	public void exitMazeBattle()
	{
		BattleMaze.instance.gameObject.SetActive(true);
		BattleMaze.instance.updateUIIsFinish();
	}

	public void switchSkillWarning(){
		// Without a player, both the toggle and the UI update do nothing.
		if(SanguoPlayer.instance == null){
			return;
		}
		SystemSetData.PlayerIsBishatishi = !SystemSetData.PlayerIsBishatishi;
		updateSkillWarningUI();
	}

	private void updateSkillWarningUI(){
		if(SanguoPlayer.instance == null){
			return;
		}
		// The knob sits at x 70 when the setting is on and at 117 when it is off.
		if(SystemSetData.PlayerIsBishatishi){
			warningSwitch.transform.localPosition = new Vector3(70,-46,0);
			warningSwitch.spriteName = "kaiguan3";
		}else{
			warningSwitch.transform.localPosition = new Vector3(117,-46,0);
			warningSwitch.spriteName = "kaiguan1";
		}
	}
	
	public void addGold(int amount)
	{
		// The label text is parsed as the current total, so it must hold a plain integer. The
		// label then pulses to 1.5 scale and back over 0.5s.
		goldLabel.text = (int.Parse(goldLabel.text) + amount).ToString();
		
		LeanTween.scale(goldLabel.gameObject,new Vector3(1.5f,1.5f,1.5f),0.25f);
		LeanTween.scale(goldLabel.gameObject,new Vector3(1f,1f,1f),0.25f).setDelay(0.25f);
	}
}
