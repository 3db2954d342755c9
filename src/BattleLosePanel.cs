/*
 * Fills in the battle-lost panel: show() localizes its labels, runs six checks on the heroes of
 * the formation that just fought, turns on exactly four of the six shortcut buttons in a
 * two-by-two grid, and shows or hides the retry button by battle type. Each check picks the
 * formation the same way and returns true at the first hero that qualifies. Each click handler
 * writes static fields, which keep their values across a level change, then loads LoadScene with
 * the home scene as its target.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class BattleLosePanel:SanguoPanel{
	//战斗失败面板

	//再试一次按钮
	public GameObject retry;
	
	//标题字
	public UILabel titleLabel;

	//后退按钮描述
	public UILabel backlabel1;
	public UILabel backlabel2;
	public UILabel backlabel3;
	public UILabel backlabel4;
	public UILabel backlabel5;
	public UILabel backlabel6;
	
	//重试按钮描述字
	public UILabel retryLabel;
	
	//后退按钮描述字
	public UILabel backLabel;

	/// <summary>
	/// Entry i is shown or hidden by check i in show() (isJiuguanNeedShow first, isJinengNeedShow
	/// last), so the list needs at least six entries in the same order as those checks.
	/// </summary>
	public List<GameObject> backFuncButtonList=new List<GameObject>();
	//酒馆按钮
	public void JiuguanClicked(){
		// Each handler marks the battle as BT_战斗失败 and records its own BattleLoseReturnType in a
		// static field before LoadLevel, so both values are still there once the new level runs;
		// the handlers differ only in that return type.
		Field.battleInfo.battleType=BattleInfo.BattleType.BT_战斗失败;
		SanguoHome.battleLoseReturnType=BattleLoseReturnType.BLRT_英雄招募;
		LoadSceneData.loadSceneName = "sanguohome";
		LoadScene.setNoteTypeAndStageID(NoteType.Type_all, -1);
		Application.LoadLevel("LoadScene");
	}
	//强化按钮
	public void QianghuaClicked(){
		Field.battleInfo.battleType=BattleInfo.BattleType.BT_战斗失败;
		SanguoHome.battleLoseReturnType=BattleLoseReturnType.BLRT_英雄强化;
		LoadSceneData.loadSceneName = "sanguohome";
		LoadScene.setNoteTypeAndStageID(NoteType.Type_all, -1);
		Application.LoadLevel("LoadScene");
	}
	//升星按钮
	public void ShengxingClicked(){
		Field.battleInfo.battleType=BattleInfo.BattleType.BT_战斗失败;
		SanguoHome.battleLoseReturnType=BattleLoseReturnType.BLRT_英雄升星;
		LoadSceneData.loadSceneName = "sanguohome";
		LoadScene.setNoteTypeAndStageID(NoteType.Type_all, -1);
		Application.LoadLevel("LoadScene");
	}
	//觉醒按钮
	public void JuexingClicked(){
		Field.battleInfo.battleType=BattleInfo.BattleType.BT_战斗失败;
		SanguoHome.battleLoseReturnType=BattleLoseReturnType.BLRT_英雄觉醒;
		LoadSceneData.loadSceneName = "sanguohome";
		LoadScene.setNoteTypeAndStageID(NoteType.Type_all, -1);
		Application.LoadLevel("LoadScene");
	}
	//精英按钮
	public void JingyingClicked(){
		Field.battleInfo.battleType=BattleInfo.BattleType.BT_战斗失败;
		SanguoHome.battleLoseReturnType=BattleLoseReturnType.BLRT_精英关卡;
		LoadSceneData.loadSceneName = "sanguohome";
		LoadScene.setNoteTypeAndStageID(NoteType.Type_all, -1);
		Application.LoadLevel("LoadScene");
	}
	//技能按钮
	public void JinengClicked(){
		Field.battleInfo.battleType=BattleInfo.BattleType.BT_战斗失败;
		SanguoHome.battleLoseReturnType=BattleLoseReturnType.BLRT_英雄技能;
		LoadSceneData.loadSceneName = "sanguohome";
		LoadScene.setNoteTypeAndStageID(NoteType.Type_all, -1);
		Application.LoadLevel("LoadScene");
	}

	private bool isJiuguanNeedShow(){
		SanguoFormation sanguoFormation=null;
		// Arena battles (BT_竞技场) read the formation at slot 4 and every other type reads the one
		// at activeFormationIndex. The other checks repeat this choice, so a change here has to be
		// made in each of them.
		if(Field.battleInfo.battleType==BattleInfo.BattleType.BT_竞技场){
			sanguoFormation=(SanguoFormation)SanguoPlayer.instance.formatioList[4];

		}else{
			sanguoFormation=(SanguoFormation)SanguoPlayer.instance.formatioList[Field.battleInfo.activeFormationIndex];

		}
		List<int> curStar=new List<int>();
		for (int i = 0; i < sanguoFormation.memList.Count; i++) {
			long heroId = sanguoFormation.memList[i];
			// A member id of -1 marks an empty slot and is skipped.
			if (heroId == -1)
				continue;
			var hero=SanguoPlayer.instance.getHero(heroId);
			HeroTemplate template = (HeroTemplate)HeroTemplate.manager[hero.sid];
			// True as soon as any member's template quality is below 5; e.g. qualities 5, 5 and 4
			// return true at the third hero.
			if(template.quality<5){
				return true;
			}
		}
		return false;
	}

	private bool isQianghuaNeedShow(){
		SanguoFormation sanguoFormation=null;
		if(Field.battleInfo.battleType==BattleInfo.BattleType.BT_竞技场){
			sanguoFormation=(SanguoFormation)SanguoPlayer.instance.formatioList[4];

		}else{
			sanguoFormation=(SanguoFormation)SanguoPlayer.instance.formatioList[Field.battleInfo.activeFormationIndex];

		}
		List<int> curStar=new List<int>();
		for (int i = 0; i < sanguoFormation.memList.Count; i++) {
			long heroId = sanguoFormation.memList[i];
			if (heroId == -1)
				continue;
			var hero=SanguoPlayer.instance.getHero(heroId);
			for(int j=0;j<hero.equipList.Count;j++){
				long equipId=(long)hero.equipList[j];
				SanguoEquip mequip = SanguoPlayer.instance.getEquip(equipId);
				// Ids that yield no equipment object come back null and are passed over.
				if(mequip!=null){
					EquipTemplate equipTemplate = EquipTemplate.getTemplate(mequip.sid);
					// Equipment whose template position is 4 is left out of this check.
					if(equipTemplate.position==4){
						continue;
					}
					// An item counts as behind when its level is more than three below the hero's:
					// a level 20 hero flags a level 16 item (16 < 17) but not a level 17 one.
					if(mequip.level<hero.level-3){
						return true;
					}
				}
				
			}
		}
		return false;
	}
	
	private bool isShengxingNeedShow(){
		// Always false, so the ShengxingClicked button is never picked as needed, though show()
		// can still use it as a filler.
		return false;
	}

	private bool isJuexingNeedShow(){
		SanguoFormation sanguoFormation=null;
		if(Field.battleInfo.battleType==BattleInfo.BattleType.BT_竞技场){
			sanguoFormation=(SanguoFormation)SanguoPlayer.instance.formatioList[4];
			
		}else{
			sanguoFormation=(SanguoFormation)SanguoPlayer.instance.formatioList[Field.battleInfo.activeFormationIndex];
			
		}
		List<int> curStar=new List<int>();
		for (int i = 0; i < sanguoFormation.memList.Count; i++) {
			long heroId = sanguoFormation.memList[i];
			if (heroId == -1)
				continue;
			var hero=SanguoPlayer.instance.getHero(heroId);
			// The level needed for the next awakening is looked up at awakenCount + 10; e.g. a
			// hero with 2 awakenings is checked against getPalyerWakeLvl(12) and qualifies when
			// his level is at least that value.
			int nextWakeSlot=hero.awakenCount+10;
			int neededLv=SanguoPlayer.getPalyerWakeLvl(nextWakeSlot);
			if(hero.level>=neededLv){
				return true;
			}
		}
		return false;
	}

	private bool isJingyingNeedShow(){
		SanguoFormation sanguoFormation=null;
		if(Field.battleInfo.battleType==BattleInfo.BattleType.BT_竞技场){
			sanguoFormation=(SanguoFormation)SanguoPlayer.instance.formatioList[4];
			
		}else{
			sanguoFormation=(SanguoFormation)SanguoPlayer.instance.formatioList[Field.battleInfo.activeFormationIndex];
			
		}
		List<int> curStar=new List<int>();
		for (int i = 0; i < sanguoFormation.memList.Count; i++) {
			long heroId = sanguoFormation.memList[i];
			if (heroId == -1)
				continue;
			var hero=SanguoPlayer.instance.getHero(heroId);
			for(int j=0;j<hero.equipList.Count;j++){
				long equipId=(long)hero.equipList[j];
				SanguoEquip mequip = SanguoPlayer.instance.getEquip(equipId);
				if(mequip!=null){
					EquipTemplate equipTemplate = EquipTemplate.getTemplate(mequip.sid);
					if(equipTemplate.position==4){
						continue;
					}
					// Same equipment walk as isQianghuaNeedShow, but an item qualifies when its
					// template quality is below 4, whatever its level.
					if(equipTemplate.quality<4){
						return true;
					}
				}

			}

		}
		return false;
	}

	private bool isJinengNeedShow(){
		SanguoFormation sanguoFormation=null;
		if(Field.battleInfo.battleType==BattleInfo.BattleType.BT_竞技场){
			sanguoFormation=(SanguoFormation)SanguoPlayer.instance.formatioList[4];
			
		}else{
			sanguoFormation=(SanguoFormation)SanguoPlayer.instance.formatioList[Field.battleInfo.activeFormationIndex];
			
		}
		List<int> curStar=new List<int>();
		for (int i = 0; i < sanguoFormation.memList.Count; i++) {
			long heroId = sanguoFormation.memList[i];
			if (heroId == -1)
				continue;
			var hero=SanguoPlayer.instance.getHero(heroId);
			// skillLevels is walked as key/value pairs, and any skill whose level is below the
			// hero's level makes the button needed.
			foreach(var skillLevel in hero.skillLevels){
				if(skillLevel.Value<hero.level){
					return true;
				}
			}
			
		}
		return false;
	}
		
	public void show(){
	
	
		// backlabel1 to backlabel6 are optional and set only when assigned, while retryLabel and
		// backLabel are written without a null check and so must be assigned.
		if (titleLabel!=null){
			titleLabel.text = LocalizationLoader.getNS (50015);
		}
		
		if (backlabel1!=null){
			backlabel1.text = LocalizationLoader.getNS(50016);
		}
		if (backlabel2!=null){
			backlabel2.text = LocalizationLoader.getNS (50017);
		}
		if (backlabel3!=null){

			backlabel3.text = LocalizationLoader.getNS (50018);
		}
		if (backlabel4!=null){
			backlabel4.text = LocalizationLoader.getNS (50019);
		}
		if (backlabel5!=null){
			backlabel5.text = LocalizationLoader.getNS (50040);
		}
		if (backlabel6!=null){

			backlabel6.text = LocalizationLoader.getNS (50041);
		}
		retryLabel.text = LocalizationLoader.getNS (50020);
		backLabel.text = LocalizationLoader.getNS (50021);
		// All six buttons start hidden so that only the ones chosen below end up active.
		for(int i=0;i<6;i++){
			backFuncButtonList[i].SetActive(false);
		}
		List<GameObject> showButtonList=new List<GameObject>();
		bool[] isNeedShowArr=new bool[6];
		isNeedShowArr[0]=isJiuguanNeedShow();
		isNeedShowArr[1]=isQianghuaNeedShow();
		isNeedShowArr[2]=isShengxingNeedShow();
		isNeedShowArr[3]=isJuexingNeedShow();
		isNeedShowArr[4]=isJingyingNeedShow();
		isNeedShowArr[5]=isJinengNeedShow();
		
		int count=0;
		for(int i=0;i<6;i++){
			if(isNeedShowArr[i]){
				count++;
			}
		}
		Debug.Log(count);
		// With four or more needs, only the first four in index order are shown. With fewer, every
		// needed button is shown and unneeded ones fill in index order until there are four. Six
		// checks always leave enough to reach four; e.g. needs at 0 and 3 give the list order 0,
		// 3, 1, 2.
		if(count>=4){
			int num1=0;
			for(int i=0;i<6;i++){
				if(num1<4&&isNeedShowArr[i]){
					backFuncButtonList[i].SetActive(true);
					showButtonList.Add(backFuncButtonList[i]);
					num1++;
				}
			}
		}else{
			int num2=0;
			
			for(int i=0;i<6;i++){
				if(isNeedShowArr[i]){
					backFuncButtonList[i].SetActive(true);
					showButtonList.Add(backFuncButtonList[i]);
					num2++;
				}
			}
			for(int i=0;i<6;i++){
				if(num2<4&&!isNeedShowArr[i]){
					backFuncButtonList[i].SetActive(true);
					showButtonList.Add(backFuncButtonList[i]);
					num2++;
				}
			}

		}
		Debug.Log(showButtonList.Count);
		// Places the four buttons in a two-by-two grid in list order, so needed buttons take the
		// upper row first.
		if(showButtonList.Count==4){

			showButtonList[0].transform.localPosition=new Vector3(-216,-238,0);
			showButtonList[1].transform.localPosition=new Vector3(83,-238,0);
			showButtonList[2].transform.localPosition=new Vector3(-216,-360,0);
			showButtonList[3].transform.localPosition=new Vector3(83,-360,0);
		}
		
		// BT_推图 shows retry, and BT_试炼 and the types listed below hide it; a type not named here
		// leaves retry in whatever state it already had.
		if(Field.battleInfo.battleType==BattleInfo.BattleType.BT_推图){
			retry.SetActive(true);
		}else if(Field.battleInfo.battleType==BattleInfo.BattleType.BT_试炼){
			retry.SetActive (false);
		}else if(Field.battleInfo.battleType==BattleInfo.BattleType.BT_神秘入侵
		         ||Field.battleInfo.battleType==BattleInfo.BattleType.BT_世界BOSS
		         ||Field.battleInfo.battleType==BattleInfo.BattleType.BT_英雄预览
		         ||Field.battleInfo.battleType==BattleInfo.BattleType.BT_DEBUG_副本测试
		         ||Field.battleInfo.battleType==BattleInfo.BattleType.BT_DEBUG_英雄测试
		         ||Field.battleInfo.battleType==BattleInfo.BattleType.BT_竞技场
		         ||Field.battleInfo.battleType==BattleInfo.BattleType.BT_夺宝
		         ||Field.battleInfo.battleType==BattleInfo.BattleType.BT_公会战
		         ||Field.battleInfo.battleType==BattleInfo.BattleType.BT_大乱斗
		         ||Field.battleInfo.battleType==BattleInfo.BattleType.BT_迷宫战斗){
			retry.SetActive(false);
		}
		onEnter(true, false);

	}
}
