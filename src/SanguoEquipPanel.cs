/*
 * Shows one selected hero's level, name, icons, stars and combat stats, lets the player spin its
 * 3D model by dragging, and can take the hero out of the current team. initWidget must run first:
 * it registers updateUI with the player's formation, equipment and hero callback lists (OnDestroy
 * removes them), stores the model shared with the bag panel, and refreshes. The left and right
 * buttons ask the hero panel for a neighbouring model and swap it in through setLRUI. Unloading
 * sends a formation request; returnFormation runs on the reply, clears the slot locally and shows
 * the force change against the value captured before the request.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class SanguoEquipPanel : SanguoPanel
{
	private HomeCharacter homeCharacter;
	/// <summary>
	/// Set in Awake, so the most recently awoken panel is the one other code reaches.
	/// </summary>
	public static SanguoEquipPanel instance;
	SanguoHeroPanelModel frontModel;
	
	/// <summary>
	/// Drag state: onPress and onRelease toggle isPressed, and pressedPos holds the mouse position
	/// last sampled.
	/// </summary>
	bool isPressed = false;
	Vector3 pressedPos;
	
	public UILabel lvlLabel;
	public UILabel nameLabel;
	public UISprite occIcon;
	public UISprite stateIcon;
	public UISprite attrIcon;
	public StarShowPrefab starShowWidget;
	public UILabel hpLabel;
	public UILabel attLabel;
	public UILabel phyDefLabel;
	public UILabel magDefLabel;
	public UISprite detailButton;
	public UISprite unloadButton;
	public UISprite noUnloadSprite;
	public GameObject leftSprite;
	public GameObject rightSprite;
	
	public GameObject talkObject;
	public UILabel talkLabel;
	
	private CharacterDataModel dataModel;
	public HomeCharacter getHomeCharacter()
	{
		return homeCharacter;
	}
	
	public UILabel xiangqingLabel;
	public UILabel xiazhengLabel;
	public UILabel shengmingLabel;
	public UILabel gongjiLabel;
	public UILabel wufangLabel;
	public UILabel fafangLabel;
	void initLabel(){
		xiangqingLabel.text = LocalizationLoader.getNS(40032);
		xiazhengLabel.text = LocalizationLoader.getNS(40033);
		shengmingLabel.text = LocalizationLoader.getNS(40045);
		gongjiLabel.text = LocalizationLoader.getNS(40046);
		wufangLabel.text = LocalizationLoader.getNS(40047);
		fafangLabel.text = LocalizationLoader.getNS(40048);
	}
	
	void Start () {
		initLabel();
	}
	
	void Awake()
	{
		instance = this;
		setSanguoPanelInitData();
		// Starts the panel hidden; frontModel is still null here, so no model jumps out.
		onExit (false);
	}
	
	void OnDestroy()
	{
		if(SanguoPlayer.instance != null)
		{
			// A fresh Callback(updateUI) equals the one added earlier because delegate equality
			// compares target and method, so Contains and Remove find the registration.
			if(SanguoPlayer.instance.formationCallbackList.Contains(new Callback(updateUI)))
			{
				SanguoPlayer.instance.formationCallbackList.Remove(new Callback(updateUI));
			}
			if(SanguoPlayer.instance.equipCallbackList.Contains(new Callback(updateUI)))
			{
				SanguoPlayer.instance.equipCallbackList.Remove(new Callback(updateUI));
			}
			if(SanguoPlayer.instance.heroCallbackList.Contains(new Callback(updateUI)))
			{
				SanguoPlayer.instance.heroCallbackList.Remove(new Callback(updateUI));
			}
		}
	}
	void Update ()
	{
		if(homeCharacter == null)
		{
			return;
		}
		if(isPressed)
		{
			Vector2 nowPos = Input.mousePosition;
			// Uses only the movement since the previous frame, because pressedPos is reset below;
			// e.g. from x=300 to x=280 gives rotateBy(20).
			float disx = pressedPos.x - nowPos.x;
			homeCharacter.rotateBy(disx / 1);
			pressedPos = Input.mousePosition;
		}
	}
	
	public void initWidget(SanguoHeroPanelModel hero)
	{
		WQPUIManage.Instance.PushUIID(WQPUIID.UIIDShangzheng);
		
		if(SanguoPlayer.instance != null)
		{
			// The Contains guards stop repeated initWidget calls from registering updateUI more
			// than once per list.
			if(!SanguoPlayer.instance.formationCallbackList.Contains(new Callback(updateUI)))
			{
				SanguoPlayer.instance.formationCallbackList.Add(new Callback(updateUI));
			}
			if(!SanguoPlayer.instance.equipCallbackList.Contains(new Callback(updateUI)))
			{
				SanguoPlayer.instance.equipCallbackList.Add(new Callback(updateUI));
			}
			if(!SanguoPlayer.instance.heroCallbackList.Contains(new Callback(updateUI)))
			{
				SanguoPlayer.instance.heroCallbackList.Add(new Callback(updateUI));
			}
		}
		
		UILabel detailLabel = SanguoPlayer.getObjByName(detailButton.gameObject,"Label").GetComponent<UILabel>();
		detailLabel.text = LocalizationLoader.getNS(40032);
		UILabel xiaZhengLabel = SanguoPlayer.getObjByName(unloadButton.gameObject,"Label").GetComponent<UILabel>();
		xiaZhengLabel.text = LocalizationLoader.getNS(40033);
		
		talkObject.SetActive(false);
		
		frontModel = hero;
		
		// The bag panel gets the same character, so both panels act on one model.
		RENRELIOBagPanel.instance.homeCharacter = frontModel.model;
		
		homeCharacter = null;
		if(frontModel != null)
		{
			homeCharacter = frontModel.model;
		}
		TopComPrefab tcp = SanguoPlayer.getObjByName(gameObject, "TopComPrefab").GetComponent<TopComPrefab>();
		tcp.initWidget(TopComType.TCT_Squad, OnBackClicked, LocalizationLoader.getNS(40646));
		updateUI();
	}
	
	public void onPress()
	{
		isPressed = true;
		pressedPos = Input.mousePosition;
	}
	
	public void onRelease()
	{
		isPressed = false;
	}
	
	public void updateUI()
	{
		setStar();
		setAlterShowUI();
		
		bool leftB = false;
		bool rightB = false;
		// The hero panel decides which arrows show; both stay hidden unless it sets them true.
		SanguoHeroPanel.instance.setFunctionLRsprite(ref leftB, ref rightB);
		leftSprite.SetActive(leftB);
		rightSprite.SetActive(rightB);
		if(homeCharacter != null && homeCharacter.hero != null)
		{
			dataModel = new CharacterDataModel();
			dataModel.init(null,homeCharacter.hero);
			// Hit points and both defences are truncated to int by the cast.
			hpLabel.text = "" + ((int) dataModel.getValue(CharacterDataModel.PropertyType.PT_hp)).ToString();
			attLabel.text = "" + dataModel.getShowOccAtk().ToString();
			phyDefLabel.text = "" + ((int) dataModel.getValue(CharacterDataModel.PropertyType.PT_pdef)).ToString();
			magDefLabel.text = "" + ((int) dataModel.getValue(CharacterDataModel.PropertyType.PT_mdef)).ToString();
			
			detailButton.gameObject.SetActive(true);
			unloadButton.gameObject.SetActive(true);
			
			homeCharacter.playVictory();
			
			// Cancelling first stops rapid refreshes from stacking calls, so the bubble appears
			// once, 1 second after the latest refresh.
			LeanTween.cancel(talkObject);
			LeanTween.delayedCall(talkObject,1.0f,setShowDesc);
			UIDialogManager.getInstance().setRefreshPowerID(this.gameObject,homeCharacter.hero.id);
		}
		else
		{
			hpLabel.text = string.Empty;
			attLabel.text = string.Empty;
			phyDefLabel.text = string.Empty;
			magDefLabel.text = string.Empty;
			
			detailButton.gameObject.SetActive(false);
			unloadButton.gameObject.SetActive(false);
			// -1 is passed as the power refresh ID when no hero is shown.
			UIDialogManager.getInstance().setRefreshPowerID(this.gameObject,-1);
		}
		
		// The unload button is re-enabled and its blocking sprite hidden on every refresh, with or
		// without a hero.
		UIButton up =unloadButton.GetComponent<UIButton>();
		up.enabled = true;
		noUnloadSprite.gameObject.SetActive(false);
	}
	
	public override void onEnter (bool animated,bool m = false)
	{
		if(frontModel != null)
			frontModel.jumpIn();
		base.onEnter(animated,m);
	}
	
	public override void onExit (bool animated)
	{
		if(frontModel != null)
		{
			frontModel.jumpOut();
		}
		
		base.onExit (animated);
	}
	void setShowDesc()
	{
		if( homeCharacter != null && homeCharacter.hero != null)
		{
			talkObject.SetActive(true);
			HeroTemplate hero = HeroTemplate.getTemplate(homeCharacter.hero.sid);
			// hero.desc holds a numeric localization key as text; int.Parse throws FormatException
			// if it is not a number.
			string desc = LocalizationLoader.getNS(int.Parse(hero.desc));
			talkLabel.text = desc;
			showTalkRand();
		}
	}
	void showTalkRand()
	{
		// Pops the bubble from scale 0 to 1.2 in 0.2s; talkAnim1 settles it to 1 in 0.1s and hides
		// it 4 seconds later.
		talkObject.transform.localScale = new Vector3(0,0,0);
		LeanTween.scale(talkObject,new Vector3(1.2f,1.2f,1.2f),0.2f).setOnComplete(talkAnim1);
	}
	
	void talkAnim1()
	{
		LeanTween.scale(talkObject,new Vector3(1,1,1),0.1f);
		LeanTween.delayedCall(talkObject,4.0f,talkAnim2);
	}
	
	void talkAnim2()
	{
		talkObject.SetActive(false);
	}

	public void onDebugAnimClicked(GameObject go)
	{
		// The clip is chosen by the clicked object's name and played only if the model has that
		// clip.
		if(homeCharacter.getCharGO().animation[go.name] != null)
		{
			homeCharacter.getCharGO().animation.Play(go.name);
		}
	}
	
	public void setAlterShowUI()
	{
		if(homeCharacter != null && homeCharacter.hero != null)
		{
			lvlLabel.text = "Lv." + homeCharacter.hero.level.ToString();
			HeroTemplate st = (HeroTemplate)HeroTemplate.manager[homeCharacter.hero.sid];
			// The quality colour level is awakenCount / 10 + 1 in integer division, e.g. 23
			// awakenings give 3.
			nameLabel.text = SanguoPlayer.getNameQuaColor(LocalizationLoader.getNS(int.Parse(st.name)),(homeCharacter.hero.awakenCount / 10) + 1);
			occIcon.spriteName =  SanguoPlayer.getOccIconName(st.profession);
			stateIcon.spriteName =  SanguoPlayer.getStateIconName(st.camp);
			attrIcon.spriteName = SanguoPlayer.getAttrIconName(st.kindtype);
		}
		else
		{
			lvlLabel.text = "Lv.0";
			nameLabel.text = string.Empty;
			occIcon.spriteName = string.Empty;
			stateIcon.spriteName = string.Empty;
			attrIcon.spriteName = string.Empty;
		}
	}
	
	public void setStar()
	{
		int starNum = 0;
		if(homeCharacter != null && homeCharacter.hero != null)
		{
			starNum = homeCharacter.hero.star;
		}
		// Ten is passed as the star maximum; with no hero the row shows 0 stars.
		starShowWidget.initWidget(starNum, 10, StarShowPrefab.StarShowAlignType.SSAT_Center);
	}
	
	public void OnBackClicked()
	{
		SanguoHome.instance.onExitBagHero();
		// Cleared so a later onExit does not make the old model jump out again.
		frontModel = null;
		WQPUIManage.Instance.PopUIID();
	}
	
	public void OnUnloadButtonClick()
	{
		setFormation();
	}
	/// <summary>
	/// Team force before unloading, captured in setFormation and subtracted in returnFormation.
	/// </summary>
	int beforeForce;
	void setFormation()
	{
		// Builds a copy of the current team's member list with -1 written into the highlighted
		// slot; the stored formation is left untouched until the reply arrives.
		SanguoFormation newForm = new SanguoFormation();
		
		int i = TeamTagWidget.instance.getTramIndex();
		beforeForce = ForceRegister.getForceForTeam(i,false);
		SanguoFormation onF = (SanguoFormation)SanguoPlayer.instance.formatioList[i];
		for(int j = 0;j<onF.memList.Count;j++)
		{
			newForm.memList.Add( onF.memList[j] );
		}
		newForm.memList[SanguoHeroPanel.instance.highlightedHeroIndex] = -1;
		
		SanguoNetFormations net = new SanguoNetFormations();
		// When the tab index equals formMaxCount the request carries -1 instead of the index; e.g.
		// with formMaxCount 3, tab 3 sends -1.
		if(SanguoPlayer.instance.formMaxCount == i)
		{
			net.setFormationsInit(1,-1,newForm,returnFormation);
		}
		else
		{
			net.setFormationsInit(1,i,newForm,returnFormation);
		}
	}
	
	void returnFormation()
	{
		// Clears the model and writes -1 into the local formation before updateUI, so the refresh
		// finds no hero and hides the stats and buttons.
		homeCharacter.setCharacter(null);
		
		int i = TeamTagWidget.instance.getTramIndex();
		SanguoPlayer.instance.setHeroInFormation(i,SanguoHeroPanel.instance.highlightedHeroIndex,-1);
		updateUI();
		RENRELIOBagPanel.instance.updateUI();
		
		int force = ForceRegister.getForceForTeam(i,true);
		List<KeyValuePair<CharacterDataModel.PropertyType,int>> command = new List<KeyValuePair<CharacterDataModel.PropertyType, int>>();
		// Sends the force change as one entry; e.g. 5000 before and 4200 after shows -800.
		command.Add(new KeyValuePair<CharacterDataModel.PropertyType, int>(CharacterDataModel.PropertyType.PT_force,force - beforeForce));
		UIDialogManager.getInstance().showEffectOfPowerChange(command);
		SanguoHome.instance.forceRefreshAllPowerLalbes();
	}
	
	public void OnDetailButtonClick()
	{
		SanguoHome.instance.onEnterHeroDetail();
		// The detail widget gets the hero's id and onExitHeroDetail to call when it closes.
		HeroFunctionWidget.instance.initWidget(homeCharacter.hero.id,SanguoHome.instance.onExitHeroDetail,HeroFunctionWidget.HeroFunctionEnterType.HFET_Bag);
	}
	
	public void OnLeftClicked()
	{
		SanguoHeroPanelModel share = SanguoHeroPanel.instance.setLeftHero();
		setLRUI(share);
	}
	
	public void OnRightClicked()
	{
		SanguoHeroPanelModel share = SanguoHeroPanel.instance.setRightHero();
		setLRUI(share);
	}
	
	void setLRUI(SanguoHeroPanelModel mm)
	{
		// The previous model jumps out before the new one jumps in.
		if(frontModel != null)
		{
			frontModel.jumpOut();
		}
		frontModel = mm;
		homeCharacter = frontModel.model;
		if(frontModel != null)
		{
			frontModel.jumpIn();
		}
		RENRELIOBagPanel.instance.homeCharacter = homeCharacter;
		updateUI();
	}
	
	public void updateModel()
	{
		// Forwards the refresh to the model itself only when both the panel model and its
		// character exist.
		if(frontModel != null && frontModel.model != null)
		{
			frontModel.model.updateUI();
		}
	}
}
