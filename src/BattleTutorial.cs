/*
 * Scripts the forced steps of the stage 102 and 103 battle tutorials. Battle code reports
 * checkpoints to checkAndExecuteTutorial on the shared static instance. That method uses the
 * current stage ID and lastStep to pick the next chain of steps. A chain pauses characters, locks
 * card control and forces a card use or a talk; its last callback resumes play and records a new
 * lastStep, so a checkpoint that arrives at the wrong step starts nothing. A stage counts as
 * passed once it has a star or its per-player PlayerPrefs flag is set, and after that no step
 * runs.
 */
using UnityEngine;

/* 战斗教程
 */

public class BattleTutorial {
	public static BattleTutorial instance = new BattleTutorial();

	
	/// <summary>
	/// Last finished step. It is 0 at first, then 3, 6, 9, 12, 14, 203 and 205 for stage 102, and 1
	/// and 8 for stage 103. Checkpoints compare against it to choose the next chain.
	/// </summary>
	public int lastStep;
	
	//追踪教程的上次实施情况
	//12，14表示战斗101的第一次和第二次
	//203为战斗102的

	//102是否已经通过
	private bool tutorial102Passed{
		// Reads the key built from the player id plus "102Passed". Any nonzero value counts as
		// passed, and with no player it reports false.
		get{
			if(SanguoPlayer.instance != null){
				int bol = PlayerPrefs.GetInt(SanguoPlayer.instance.id + "102Passed",0);
				if(bol == 0){
					return false;
				}else{
					return true;
				}
			}else{
				return false;
			}
		}
		// Writes 1 or 0 under the same key; with no player nothing is stored.
		set{
			if(SanguoPlayer.instance != null){
				if(value){
					PlayerPrefs.SetInt(SanguoPlayer.instance.id + "102Passed",1);
				}else{
					PlayerPrefs.SetInt(SanguoPlayer.instance.id + "102Passed",0);
				}	
			}else{
				return;
			}
		}
	}
	//103是否已经通过
	private bool tutorial103Passed{
		// Same scheme as the 102 flag, under the "103Passed" key.
		get{
			if(SanguoPlayer.instance != null){
				int bol = PlayerPrefs.GetInt(SanguoPlayer.instance.id + "103Passed",0);
				if(bol == 0){
					return false;
				}else{
					return true;
				}
			}else{
				return false;
			}
		}
		set{
			if(SanguoPlayer.instance != null){
				if(value){
					PlayerPrefs.SetInt(SanguoPlayer.instance.id + "103Passed",1);
				}else{
					PlayerPrefs.SetInt(SanguoPlayer.instance.id + "103Passed",0);
				}	
			}else{
				return;
			}
		}
	}
	
	/// <summary>
	/// True only while the current stage is 102 or 103 and that stage is not yet passed; every
	/// other stage gives false.
	/// </summary>
	public bool isInBattleTutorial(){
		int battleSid = Field.battleInfo.stageSID;
		if(battleSid == 102){
			if(getTutorial102Passed()){
				return false;
			}else{
				return true;
			}
		}
		if(battleSid == 103)	{
			if(getTutorial103Passed()){
				return false;
			}else{
				return true;
			}
		}

		return false;
	}
	
	private void setTutorial102Passed(){
		tutorial102Passed = true;
	}
	private bool getTutorial102Passed(){
		// A stage with more than zero stars counts as passed even when the stored flag is still 0.
		if(SanguoPlayer.instance!=null && SanguoPlayer.instance.stageList[102].getStageStar() > 0){
			return true;
		}		
		return tutorial102Passed;
	}
	
	private void setTutorial103Passed(){
		tutorial103Passed = true;
	}
	private bool getTutorial103Passed(){
		if(SanguoPlayer.instance!=null && SanguoPlayer.instance.stageList[103].getStageStar() > 0){
			return true;
		}		
		return tutorial103Passed;
	}
	
	/// <summary>
	/// Returns true whenever the stage is 102 or 103 and not yet passed, even if this checkpoint
	/// started no step. Returns false for passed stages and for any other stage.
	/// </summary>
	public bool checkAndExecuteTutorial(BattleTutorialCheckPoint cp){
		int battleSid = Field.battleInfo.stageSID;
		if(battleSid == 102){
			if(getTutorial102Passed()){
				return false;
			}
			if(cp == BattleTutorialCheckPoint.BTCP_BATTLE_START)
			{
				// Only a battle-start report seen at step 0 starts the first chain.
				if(lastStep == 0){
					tutorial101_1();
				}				
			}else if(cp == BattleTutorialCheckPoint.BTCP_SMALL_SKILL_MOVE_BACK){
				// Each small-skill return continues the chain keyed on the step the previous chain
				// ended at: 3 leads to 6, 6 to 9, 9 to 12, and 203 to the talk that ends at 205.
				if(lastStep == 3){
					tutorial101_4();
				}else if(lastStep == 6){
					tutorial101_7();
				}else if(lastStep == 9){
					tutorial101_10();
				}else if(lastStep == 203){
					tutorial102_4();
				}
			}else if(cp == BattleTutorialCheckPoint.BTCP_ROUND_1_FINISHED){
				// Runs on every round-one-finished report, with no lastStep check.
				tutorial101_13();
			}else if(cp == BattleTutorialCheckPoint.BTCP_BIG_SKILL_CARD_ARRIVED){
				if(lastStep == 205){
					tutorial102_6();
				}
			}else if(cp == BattleTutorialCheckPoint.BTCP_SCREEN_OPEN_2){
				// BattleUIRoot sends this checkpoint when the screen opens for wave 1 without a
				// boss.
				tutorial102_1();
			}
		}else if(battleSid == 103){
			if(getTutorial103Passed()){
				return false;
			}
			if(cp == BattleTutorialCheckPoint.BTCP_BATTLE_START){
				// Stage 103 starts its chain on every battle-start report, without checking
				// lastStep.
				tutorial103_1();
			}else if(cp == BattleTutorialCheckPoint.BTCP_MONSTER_BIG_SKILL_FINISHED){
				if(lastStep == 8){
					tutorial103_9();
				}
			}else if(cp == BattleTutorialCheckPoint.BTCP_MONSTER_BIG_SKILL_PREPARE_HALF){
				if(lastStep == 1){
					tutorial103_6();
				}
			}

		}else{
			return false;
		}
		return true;
	}
	
	private Callback talkCallback;
	/// <summary>
	/// Hides the card object for the length of the talk. Only one pending callback is kept, so a
	/// second talk started before the first ends replaces it.
	/// </summary>
	private void tutorialTalk(TalkTemplate tt,Callback callback){
		BattleCardManager.instance.fakaqi.SetActive(false);
		talkCallback = callback;
		Field.instance.uiRoot.talkPanel.initWidget(tt,battleTutorialTalkCallback,TalkPanel.TalkEnterType.TET_Node);
	}
	/// <summary>
	/// Shows the hidden object again before the stored step runs.
	/// </summary>
	private void battleTutorialTalkCallback(){
		BattleCardManager.instance.fakaqi.SetActive(true);
		talkCallback();
	}
	
	#region Battle101 Tutorial
	
	private void tutorial101_1(){
		// Freezes the field and locks card input so the battle does not move on while the player
		// is being prompted.
		Field.instance.pauseAllCharactersExcept(null);
		BattleCardManager.instance.lockControl(true);
		tutorial101_2();
	}
	private void tutorial101_2(){
		BattleCardManager.instance.warningSet.sprite.spriteName = "chaozuotishi1";
		BattleCardManager.instance.warningSet.forceWarn();
		// Passes tutorial101_3 as the completion callback, so the chain waits here until the
		// forced use on slot 0 finishes.
		BattleCardManager.instance.forceUseCardOnSlotAndShowIndicator(0,tutorial101_3,true);
	}
	private void tutorial101_3(){
		BattleCardManager.instance.lockControl(true);
		Field.instance.resumeAllCharacters();
		// Control stays locked after resuming. Step 3 is what the next small-skill return needs.
		lastStep = 3;
	}
	private void tutorial101_4(){
		Field.instance.pauseAllCharactersExcept(null);
		BattleCardManager.instance.lockControl(true);
		tutorial101_5();
	}
	private void tutorial101_5(){
		BattleCardManager.instance.warningSet.sprite.spriteName = "chaozuotishi2";
		BattleCardManager.instance.warningSet.forceWarn();
		BattleCardManager.instance.forceUseCardOnSlotAndShowIndicator(1,tutorial101_6,false);
	}
	private void tutorial101_6(){
		BattleCardManager.instance.lockControl(true);
		Field.instance.resumeAllCharacters();
		lastStep = 6;
	}
	private void tutorial101_7(){
		Field.instance.pauseAllCharactersExcept(null);
		BattleCardManager.instance.lockControl(true);
		tutorial101_8();
	}
	private void tutorial101_8(){
		BattleCardManager.instance.warningSet.sprite.spriteName = "chaozuotishi2";
		BattleCardManager.instance.warningSet.forceWarn();
		BattleCardManager.instance.forceUseCardOnSlotAndShowIndicator(0,tutorial101_9,true);
	}
	private void tutorial101_9(){
		BattleCardManager.instance.lockControl(true);
		Field.instance.resumeAllCharacters();
		lastStep = 9;
	}
	private void tutorial101_10(){
		Field.instance.pauseAllCharactersExcept(null);
		BattleCardManager.instance.lockControl(true);
		tutorial101_11();
	}
	private void tutorial101_11(){
		BattleCardManager.instance.warningSet.sprite.spriteName = "chaozuotishi2";
		BattleCardManager.instance.warningSet.forceWarn();
		BattleCardManager.instance.forceUseCardOnSlotAndShowIndicator(1,tutorial101_12,true);
	}
	private void tutorial101_12(){
		Field.instance.resumeAllCharacters();
		// This is the first step in the stage 102 chains that unlocks card control.
		BattleCardManager.instance.lockControl(false);

		// Queues two cached skill-1 cards for each of the first two heroes. The lines below add
		// one cast count per queued card, four in all.
		BattleCardGenerator.instance.createCacheCard(Field.instance.mes[0],Field.instance.mes[0].skills[1]);
		BattleCardGenerator.instance.createCacheCard(Field.instance.mes[1],Field.instance.mes[1].skills[1]);
		BattleCardGenerator.instance.createCacheCard(Field.instance.mes[0],Field.instance.mes[0].skills[1]);
		BattleCardGenerator.instance.createCacheCard(Field.instance.mes[1],Field.instance.mes[1].skills[1]);

		Field.instance.mes[0].skills[1].increaseCanCastCount();
		Field.instance.mes[0].skills[1].increaseCanCastCount();
		Field.instance.mes[1].skills[1].increaseCanCastCount();
		Field.instance.mes[1].skills[1].increaseCanCastCount();

		lastStep = 12;
	}
	private void tutorial101_13(){
		tutorial101_14();
	}
	/// <summary>
	/// Resumes play and plays the win animation with false, then grants the same four cards and
	/// casts as step 12. lastStep becomes 14 whatever its value was before.
	/// </summary>
	private void tutorial101_14(){
		Field.instance.resumeAllCharacters();
		Field.instance.playWinAnim(false);
		BattleCardGenerator.instance.createCacheCard(Field.instance.mes[0],Field.instance.mes[0].skills[1]);
		BattleCardGenerator.instance.createCacheCard(Field.instance.mes[1],Field.instance.mes[1].skills[1]);
		BattleCardGenerator.instance.createCacheCard(Field.instance.mes[0],Field.instance.mes[0].skills[1]);
		BattleCardGenerator.instance.createCacheCard(Field.instance.mes[1],Field.instance.mes[1].skills[1]);
		
		Field.instance.mes[0].skills[1].increaseCanCastCount();
		Field.instance.mes[0].skills[1].increaseCanCastCount();
		Field.instance.mes[1].skills[1].increaseCanCastCount();
		Field.instance.mes[1].skills[1].increaseCanCastCount();
		
		lastStep = 14;
	}
	
	private void tutorial102_1(){
		Field.instance.pauseAllCharactersExcept(null);
		BattleCardManager.instance.lockControl(true);
		tutorial102_2();
	}
	private void tutorial102_2(){
		// Forces slot 0 without setting the warning sprite that the earlier chains use.
		BattleCardManager.instance.forceUseCardOnSlotAndShowIndicator(0,tutorial102_3,true);
	}
	private void tutorial102_3(){
		Field.instance.resumeAllCharacters();
		BattleCardManager.instance.lockControl(true);
		// Step 203 is the value the next small-skill return checks before it starts the talk.
		lastStep = 203;
	}
	private void tutorial102_4(){
		Field.instance.pauseAllCharactersExcept(null);
		// Shows talk template 21; tutorial102_5 runs only after the talk panel calls back.
		TalkTemplate tt = (TalkTemplate)TalkTemplate.manager[21];
		tutorialTalk(tt,tutorial102_5);
	}
	private void tutorial102_5(){
		// Gives the first enemy energy with arguments 5 and 5, then waits at step 205 for the
		// big-skill-card checkpoint.
		Field.instance.makeEnergy(Field.instance.enemies[0],5,5);
		lastStep = 205;
	}
	private void tutorial102_6(){
		tutorial102_7();
	}
	private void tutorial102_7(){
		BattleCardManager.instance.forceUseCardOnSlotAndShowIndicator(2,tutorial102_8,true);
	}
	private void tutorial102_8(){
		Field.instance.resumeAllCharacters();
		BattleCardManager.instance.lockControl(false);
		// Once stage 102 is marked passed, every later checkpoint in this battle returns false and
		// starts nothing.
		setTutorial102Passed();
	}
	
	private void tutorial103_1(){
		BattleCardManager.instance.lockControl(true);
		// The first enemy casts skill 1 at battle start. The half-prepared checkpoint for that
		// skill then continues from step 1.
		Field.instance.enemies[0].castSkill(1,false,1);
		lastStep = 1;
	}
	private void tutorial103_6(){
		Field.instance.pauseAllCharactersExcept(null);
		tutorial103_7();
	}
	private void tutorial103_7(){
		// Forces slot 2. Characters were paused in tutorial103_6 and are resumed in the callback.
		BattleCardManager.instance.forceUseCardOnSlotAndShowIndicator(2,tutorial103_8,true);
	}
	private void tutorial103_8(){
		Field.instance.resumeAllCharacters();
		lastStep = 8;
	}
	private void tutorial103_9(){
		tutorial103_10();
	}
	private void tutorial103_10(){
		// Clears the tutorial lock as well as the control lock. It then marks stage 103 passed and
		// grants two cached skill-1 cards and two extra casts to the third hero.
		BattleCardManager.instance.setLockByTutorial(false);
		BattleCardManager.instance.lockControl(false);
		setTutorial103Passed();

		BattleCardGenerator.instance.createCacheCard(Field.instance.mes[2],Field.instance.mes[2].skills[1]);
		BattleCardGenerator.instance.createCacheCard(Field.instance.mes[2],Field.instance.mes[2].skills[1]);

		Field.instance.mes[2].skills[1].increaseCanCastCount();
		Field.instance.mes[2].skills[1].increaseCanCastCount();
	}
	#endregion
}
