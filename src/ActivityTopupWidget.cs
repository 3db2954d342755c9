/*
 * Displays the first-charge panel, a reward grid for a fixed prize template, and an optional skill
 * list for one hero. initWidget must run before any click, because it looks up the child objects
 * and binds FunOnClick. It picks one of three states from SanguoPlayer's charge count and claimed
 * flag: a charge button, a claim button or a claimed label. Claiming sends a server request.
 * HandleFCawardMsg sets the claimed flag, reruns initWidget, shows the reward popup and refreshes
 * the activity panel and home buttons.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;



public class ActivityTopupWidget : MonoBehaviour
{
	public static int TopupWidgetStatue = 0;
	public static ActivityTopupWidget instance;
	private GameObject scrollRoot;
	private GameObject btnFirstCharge;
	private GameObject btnGetAward;
	private GameObject label_geted;
	private GameObject btnShowSkill;
	private GameObject objSkillUI;
	private GameObject btnSkillUiClose;
	private GameObject skillScrollRoot;
	private GameObject skillItem;

	public UILabel LabelHeroInfoDes;
	private UILabel LabelTopup01;
	private UILabel LabelTopup02;
	
	private GameObject labelClone;
	private UILabel LabelTopup04;
	
	/// <summary>
	/// Prize template whose contents InitChargeAwardGrid displays.
	/// </summary>
	private int m_prizeSid = 220;

	void Awake()
	{
		instance = this; 
		this.gameObject.transform.localPosition = new Vector3(5000f,5000f,0);
	}


	/// <summary>
	/// The reward grid loads m_itemPath, while the skill icons load ITEMBOX_PATH.
	/// </summary>
	public string m_itemPath = "UI/Prefab/itembox";
	private string ITEMBOX_PATH = "UI/prefab/itembox";

	public void initWidget(bool isShow = true)
	{
		// Nothing guards these lookups, so every initWidget call fetches the objects again and
		// rewrites the label texts.
		LabelHeroInfoDes = SanguoPlayer.getObjByName(this.gameObject, "LabelHeroInfoDes").GetComponent<UILabel>();
		LabelHeroInfoDes.text = LocalizationLoader.getNS(30222);

		// Passing false rebuilds the panel but keeps it parked off screen.
		if(isShow == true)
		{
			this.gameObject.transform.localPosition = new Vector3(-125,0,0);
		}
		else
		{
			this.gameObject.transform.localPosition = new Vector3(5000f,5000f,0);
		}

		this.updateUI();

		LabelTopup01 = SanguoPlayer.getObjByName(this.gameObject,"LabelTopup01").GetComponent<UILabel>();
		LabelTopup02 = SanguoPlayer.getObjByName(this.gameObject,"LabelTopup02").GetComponent<UILabel>();
		LabelTopup04 = SanguoPlayer.getObjByName(this.gameObject,"LabelTopup04").GetComponent<UILabel>();
		
		LabelTopup01.text = LocalizationLoader.getNS(30049);
		LabelTopup02.text = LocalizationLoader.getNS(30050);
		LabelTopup04.text = LocalizationLoader.getNS(30052);

		this.labelClone = SanguoPlayer.getObjByName(this.gameObject,"labelClone");

		this.skillScrollRoot = SanguoPlayer.getObjByName(this.gameObject,"skillScrollRoot");
		this.objSkillUI = SanguoPlayer.getObjByName(this.gameObject, "objSkillUI");

		this.btnShowSkill = SanguoPlayer.getObjByName(this.gameObject, "btnShowSkill");

		this.scrollRoot = SanguoPlayer.getObjByName(this.gameObject, "scrollRoot");
		this.btnFirstCharge = SanguoPlayer.getObjByName(this.gameObject, "btnFirstCharge");
		this.btnGetAward = SanguoPlayer.getObjByName(this.gameObject, "btnGetAward");
		
		this.label_geted = SanguoPlayer.getObjByName(this.gameObject, "label_geted");

		this.label_geted.GetComponent<UILabel>().text = LocalizationLoader.getNS(30051);

		// All three state objects are hidden first, then one is shown. A charge count of 0 shows
		// the charge button. Above 0, it shows the claim button until the award is claimed and the
		// claimed label after that. A negative count leaves all three hidden.
		btnFirstCharge.SetActive(false);
		btnGetAward.SetActive(false);
		this.label_geted.SetActive(false);
		if(SanguoPlayer.instance.chargeCount == 0)
		{
			this.btnFirstCharge.SetActive(true);
		}
		if(SanguoPlayer.instance.chargeCount > 0)
		{
			if(!SanguoPlayer.instance.isGetFirstChargeAward)
			{
				this.btnGetAward.SetActive(true);
			}
			else{
				this.label_geted.SetActive(true);
			}
		}


		// onClick is assigned rather than added, so repeated initWidget calls do not bind
		// duplicate handlers.
		UIEventListener.Get(this.btnFirstCharge).onClick = FunOnClick;
		UIEventListener.Get(this.btnGetAward).onClick = FunOnClick;
		UIEventListener.Get(this.btnShowSkill).onClick = this.FunOnClick;
		InitChargeAwardGrid (m_prizeSid);
	}

	public void updateUI()
	{
	}

	public void OnBackClicked()
	{
		this.gameObject.transform.localPosition = new Vector3(5000f,5000f,0);
		
	}
	
	public void FunOnClick(GameObject obj)
	{
		// Plays the click sound before the dispatch by object name.
		AudioSourcePrefab.instance.audio[12].Play();
		switch(obj.name)
		{
		case "btnFirstCharge":
			UIDialogManager.getInstance().ShowChongZhiPanel(true, false);
			break;
		case "btnGetAward":
			SanguoNetGameActivity sanguoNetGameActivity = new SanguoNetGameActivity();
			sanguoNetGameActivity.getFCaward(HandleFCawardMsg);
			break;
		case "btnShowSkill":
			showSkillUI();
			break;
		// This case fires only after showSkillUI has bound the close button.
		case "btnSkillUiClose":
			objSkillUI.SetActive(false);
			break;
		}
	}

	/// <summary>
	/// 显示技能介绍UI
	/// </summary>
	public void showSkillUI(){

		btnSkillUiClose = SanguoPlayer.getObjByName(this.gameObject, "btnSkillUiClose");
		UIEventListener.Get(btnSkillUiClose).onClick = FunOnClick;
		objSkillUI.SetActive(true);
		UILabel labelSkillTitle = SanguoPlayer.getObjByName(this.gameObject,"LabelTopup05").GetComponent<UILabel>();
		labelSkillTitle.text = LocalizationLoader.getNS(30053);
		// GetComponentsInChildren includes skillScrollRoot's own Transform, so a length of 1 means
		// no skill rows exist yet. Rows are built on the first opening only; later openings just
		// show the existing panel.
		Transform[] skillItemArray= skillScrollRoot.GetComponentsInChildren<Transform>(true);
		if(skillItemArray.Length == 1){
			//生成武将和技能数据
			HeroTemplate ht = HeroTemplate.getTemplate(10405);
			// The list holds the fixed hero's second and third skills, in that order.
			SkillTemplate skillTemplate2 = SkillTemplate.getTemplate(ht.skillsid2);
			SkillTemplate skillTemplate3 = SkillTemplate.getTemplate(ht.skillsid3);
			List<SkillTemplate> skillList = new List<SkillTemplate>();
			skillList.Add(skillTemplate2);
			skillList.Add(skillTemplate3);

			//生成列表
			skillItem = SanguoPlayer.getObjByName(this.gameObject,"skillItem");
			// If the skillItem row template is not found, no rows are added, but the grid is still
			// told to reposition.
			if(skillItem != null){
				for(int i=0;i<skillList.Count;i++){
					GameObject skillSrv = GameObject.Instantiate(skillItem) as GameObject;
					skillSrv.transform.parent = skillScrollRoot.transform;
					skillSrv.transform.localScale = Vector3.one;
					skillSrv.transform.localPosition = Vector3.zero;
					UILabel labelSkillName = SanguoPlayer.getObjByName(skillSrv,"labelSkillName").GetComponent<UILabel>();
					UILabel labelSkillDes = SanguoPlayer.getObjByName(skillSrv,"labelSkillDes").GetComponent<UILabel>();
					UILabel labelLeft =  SanguoPlayer.getObjByName(skillSrv,"labelLeft").GetComponent<UILabel>();
					// The first row's side label is red and the second row's is yellow.
					if(i==0){
						labelLeft.text = LocalizationLoader.getNS(30056);
						labelLeft.color = Color.red;
					}else{
						labelLeft.text = LocalizationLoader.getNS(30057);
						labelLeft.color = Color.yellow;
					}
					// Skill names and descriptions store numeric localization keys, so int.Parse
					// throws a FormatException if either is not a number.
					labelSkillName.text = LocalizationLoader.getNS(int.Parse(skillList[i].name));
					labelSkillDes.text = LocalizationLoader.getNS(int.Parse(skillList[i].desc));
					
					//技能icon
					GameObject go_boxItem = (GameObject)UnityEngine.Object.Instantiate(Resources.Load(ITEMBOX_PATH)) as GameObject;    
					go_boxItem.transform.parent = skillSrv.transform; 
					go_boxItem.transform.localPosition = new Vector3(-140,0, 0);
					go_boxItem.transform.localScale = new Vector3(0.7f,0.7f, 1f);
					SanguoItem baseInfo = new SanguoItem();
					baseInfo.type = 32;
					baseInfo.sid = skillList[i].sid;
					go_boxItem.GetComponent<ItemBox>().setItem(baseInfo, -1);
					skillSrv.SetActive(true);
				}
			}
			// Every row is placed at zero, so UIGrid's reposition is what lays them out.
			skillScrollRoot.GetComponent<UIGrid>().repositionNow = true;
		}
	}
	
	public void HandleFCawardMsg(NetMessageModel message)
	{
        RenwuChengjiuPanel.m_dalymissionList.Clear();//刷成就任务数量
		// The claimed flag is set before initWidget reruns, so the panel switches to the claimed
		// label before the popup appears.
		message.ReadByte();
		SanguoPlayer.instance.isGetFirstChargeAward = true;
		this.initWidget(true);
		
		SanguoReward reward = message.ReadReward();
		
		ArrayList rewardArray = new ArrayList();
		rewardArray.Add(reward);
		
		AwardPopupPanel.instance.initWidget(rewardArray,null,AwardPopupPanel.AwakePopupType.APT_Node);
		RunActivityPanel.instance.RefreshActivityDia ();//刷领取按钮
		SanguoHome.instance.RefreshTopSpBtn();
	}

	/**
	 * 展示首充奖励
	 * 
	 * 
	 */
	public void InitChargeAwardGrid(int _prizesid)
	{
		//物品展示box 预配制
		GameObject itemBox = (GameObject)Resources.Load(this.m_itemPath) as GameObject;    
		if(itemBox == null)
		{
			return ;
		}
		
		//显示面板
		ItemBox[] itemBoxList = scrollRoot.GetComponentsInChildren<ItemBox>(true);
		
		if(itemBoxList.Length==0)
		{
			// The template is looked up from the m_prizeSid field.
			PrizeTemplate prizeTemplate = PrizeTemplate.getPrizeTemplate(m_prizeSid);

			if (prizeTemplate.m_petSids.Count > 0) {
				for(int i=0;i<prizeTemplate.m_petSids.Count;i++)
				{
					HeroTemplate ht = HeroTemplate.getTemplate(prizeTemplate.m_petSids[i]);
					// Hero sids with no matching template are skipped.
					if(ht != null)
					{
						SanguoItem item = SanguoPlayer.getFlaseSanguoItem(99,ht.sid,1);
						addItem(item, itemBox, LocalizationLoader.getNS(int.Parse(ht.name)));
					}
				}

			}
			
			if(prizeTemplate.money > 0){
				SanguoItem item = SanguoPlayer.getFlaseSanguoItem(1,1,prizeTemplate.money);
				addItem(item,itemBox,LocalizationLoader.getNS(2800));
			}
			if(prizeTemplate.gold > 0){
				SanguoItem item = SanguoPlayer.getFlaseSanguoItem(1,3,prizeTemplate.gold);
				addItem(item, itemBox,LocalizationLoader.getNS(2802));
			}
			if(prizeTemplate.force > 0){
				SanguoItem item = SanguoPlayer.getFlaseSanguoItem(1,4,prizeTemplate.force);
				addItem(item,itemBox,LocalizationLoader.getNS(2803));
			}
			if(prizeTemplate.exp > 0){
				SanguoItem item = SanguoPlayer.getFlaseSanguoItem(1,2,prizeTemplate.exp);
				addItem(item,itemBox,LocalizationLoader.getNS(30055));
			}
			if(prizeTemplate.m_propSidList.Count > 0){
				for(int i=0;i<prizeTemplate.m_propSidList.Count;i++){
					// Each prop entry pairs an equipment sid (Key) with a count (Value). Sids that
					// have no equipment template are skipped.
					BaseEquipTemplate bet = SanguoPlayer.getSidOnBaseEquipTemplate(prizeTemplate.m_propSidList[i].Key);
					if(bet != null){
						SanguoItem item = SanguoPlayer.getSidOnSanguoItem(bet.sid);
						item.num = prizeTemplate.m_propSidList[i].Value;
						addItem(item,itemBox,LocalizationLoader.manager[int.Parse(bet.name)]);
					}
				}
			}

			if(prizeTemplate.honor > 0){
				SanguoItem item = SanguoPlayer.getFlaseSanguoItem(1,5,prizeTemplate.honor);
				addItem(item,itemBox,LocalizationLoader.getNS(2804));;
			}
			
			if(prizeTemplate.jewelryPieces > 0){
				SanguoItem item = SanguoPlayer.getFlaseSanguoItem(1,6,prizeTemplate.jewelryPieces);
				addItem(item,itemBox,LocalizationLoader.getNS(30283));;
			}

			if(prizeTemplate.friendPoints > 0){
				SanguoItem item = SanguoPlayer.getFlaseSanguoItem(1,7,prizeTemplate.friendPoints);
				addItem(item,itemBox,LocalizationLoader.getNS(30292));;
			}

			if(prizeTemplate.contribute > 0){
				SanguoItem item = SanguoPlayer.getFlaseSanguoItem(1,8,prizeTemplate.contribute);
				addItem(item,itemBox,LocalizationLoader.getNS(30293));;
			}

			if(prizeTemplate.vipExp > 0){
				SanguoItem item = SanguoPlayer.getFlaseSanguoItem(1,9,prizeTemplate.vipExp);
				addItem(item,itemBox,LocalizationLoader.getNS(2808));
			}

		}
		else
		{
			// When the grid already exists, scrollRoot is deactivated and reactivated instead of
			// being rebuilt.
			scrollRoot.SetActive(false);
			scrollRoot.SetActive(true);
		}

		// addItem places every box at zero, so this reposition is what arranges the grid.
		scrollRoot.GetComponent<UIGrid>().repositionNow = true;
	}

	/**
	 * 物品展示
	 * 
	 * @parem SanguoItem _info 物品描述
	 * @parem Object obj 物品模板
	 * @parem String _name 物品名
	 * 
	 * 
	 */
	public void addItem(SanguoItem _info ,GameObject moban, string _name = "")
	{

		// Clones the template under scrollRoot at 0.75 scale and activates it, since the template
		// may be inactive.
		GameObject boxItem = (GameObject)Instantiate(moban) as GameObject;    
		boxItem.transform.parent = scrollRoot.transform;
		boxItem.transform.localScale = new Vector3(0.75f,0.75f,1f);
		boxItem.transform.localPosition = Vector3.zero;
		boxItem.GetComponent<ItemBox>().setItem(_info, -1);
		
		boxItem.SetActive(true);
	}
}
