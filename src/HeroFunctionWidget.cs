/*
 * Drives the hero detail panel, which shows one hero's name, 3D model, level, experience, stars,
 * wake count, stats, worn equipment and skills, and lets the player open the level, star, wake,
 * skill, attribute and bag subpanels. Callers must go through initWidget first: it registers
 * updateUI with the player's equip and hero change lists, loads the hero and its template, builds
 * the item boxes once and then redraws everything. updateUI fans out to the left, right and hint
 * refreshers, which read the shared m_sanguoHero and m_heroTemp fields, so those two must always
 * be reloaded together before any redraw. Auto-equip and unequip send a network request and apply
 * the result in their return callbacks. backCall holds the single close action for whichever side
 * panel is open, so opening the bag can first close the skill panel.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class HeroFunctionWidget : SanguoPanel
{
	/// <summary>
	/// Set in Awake to the most recently awakened instance; other code reaches the panel through
	/// it.
	/// </summary>
	public static HeroFunctionWidget instance;

	public UpStarWidget upSatrWidget;
	public UpLvlWidget upLvlWidget;
	public UpWakePanel upWakeWidget;
	
	/// <summary>
	/// -1 means no hero is shown; updateUI returns early in that state and OnBackClicked restores
	/// it.
	/// </summary>
	public long m_heroId = -1;
	public UILabel heroName;
	public UISprite occIcon;
	public UISprite attrIcon;
	
	public GameObject hero3DModel;

	public UISprite captainButton;
	public UISprite captainLock;

	public UISprite yijianCDButton;
	public UISprite yijianXXButton;
	
	//上升经验控件
	public UIButton uplvlButton;
	public UISprite noUplvlSprite;
	//升星控件
	public UIButton upstarButton;
	public UISprite noUpstarSprite;
	//战魂升级控件
	public UIButton wakeButton;
	public UISprite noWakeSprite;
	
	public UISprite expSprite;
	public UILabel expLabel;
	
	public StarShowPrefab starShowWidget;
	
	public UILabel hpValue;
	public UILabel atkValue;
	public UILabel pdefValue;
	public UILabel mdefValue;
	public UILabel wakeDepth;
	/// <summary>
	/// Looked up again by name on every updateUIwidget2 call and not kept from the Inspector.
	/// </summary>
	GameObject WakeNumber1Sprite;
	GameObject WakeNumber1Label;
	GameObject WakeNumber2Label;
	
	public UILabel lvlNumber;
	
	public GameObject skill1Node;
	public GameObject skill2Node;
	public GameObject skill3Node;
	
	public UIButton weaponButton;
	public UIButton jackeButton;
	public UIButton cloakButton;
	public UIButton beltButton;
	public UIButton gem1Button;
	//战魂
	public UIButton capButton;
	
	private GameObject weaponObject;
	private GameObject jackeObject;
	private GameObject cloakObject;
	private GameObject beltObject;
	private GameObject gem1Object;
	
	private GameObject capObject;
	private GameObject skill1Object;
	private GameObject skill2Object;
	private GameObject skill3Object;
	
	public UILabel skill1Label;
	public UILabel skill2Label;
	public UILabel wakeSkillLabel;
	
	public GameObject leftSprite;
	public GameObject rightSprite;
	
	public GameObject wakeTishiObject;
	public GameObject starTishiObject;
	public GameObject skillTishiObject;
	public GameObject levelTishiObject;
	public GameObject[] equipPosPbject;
	/// <summary>
	/// Six upgrade-hint sprites found by name (UpHintSprite0 to UpHintSprite5) in initUI, one per
	/// equipment position, handed to the hint system in updateHintUI.
	/// </summary>
	private GameObject[] equipPosUp;
	
	public GameObject fxNodeSprite;
	/// <summary>
	/// The quality effect spawned under fxNodeSprite; updateUILeft destroys and respawns it each
	/// redraw so only one exists at a time.
	/// </summary>
	GameObject fxQuaSprite;
	
	public UILabel PJLabel;
	public UILabel PJgongjiLabel;
	public UILabel PJfangyuLabel;
	public UILabel PJfuzhuLabel;
	public UISprite PJgongjiSprite;
	public UISprite PJfangyuSprite;
	public UISprite PJfuzhuSprite;
	public UILabel duizhangLabel;
	public UILabel duizhangLockLabel;
	public UILabel _shengjiLabel;
	public UILabel _juexin1Label;
	public UILabel _juexin2Label;
	public UILabel _xinjiLabel;
	public UILabel _shengxinLabel;
	public UILabel _jineng2Label;
	public UILabel _shuxin2Label;
	public UILabel _shengmingLabel;
	public UILabel _gongjiLabel;
	public UILabel _wufangLabel;
	public UILabel _fafangLabel;
	
	/// <summary>
	/// Close action of the side panel now open (skill panel or bag); commonCloseCall runs and
	/// clears it before another panel replaces it.
	/// </summary>
	Callback backCall;

    private HeroTemplate m_heroTemp;
    private SanguoHero m_sanguoHero;
	
	/// <summary>
	/// Invoked by OnBackClicked after the panel exits.
	/// </summary>
	Callback m_CallBack;
	
	/// <summary>
	/// Invoked last in OnBackClicked, after m_heroId has been reset to -1.
	/// </summary>
	Callback m_callchange;
	
	/// <summary>
	/// Shown while the equipment bag is open on top of this panel and hidden again by updateUI and
	/// backCallExitBag.
	/// </summary>
	public GameObject topTouch;
	
	HeroFunctionEnterType enterType;
	public PopupWidgetType popupWidgetType;
	/// <summary>
	/// Guards initUI so the item boxes and hint sprite lookups are created only on the first
	/// initWidget call.
	/// </summary>
	private bool isRead = false;

    public enum HeroFuncType
    {
        HFT_Node,
        HFT_UpWake,
        HFT_UpLevel,
        HFT_UpSkill,
        HFT_Upstart,
    }
    /// <summary>
    /// One-shot request set from outside: the next updateUI opens the matching subpanel and resets
    /// this to HFT_Node so the request is not repeated.
    /// </summary>
    public static HeroFunctionWidget.HeroFuncType autoClickFunType = HeroFunctionWidget.HeroFuncType.HFT_Node;
	
	/// <summary>
	/// Captain id before a captain change, kept so the hero bag can refresh both the old and new
	/// captain entries.
	/// </summary>
	private long oldCaptainID;
	/// <summary>
	/// Hero power before auto-equip, compared after the server reply to post a message when power
	/// dropped.
	/// </summary>
	private int forceNumber;
	
	/// <summary>
	/// Snapshot of the hero's equipment ids taken before auto-equip, compared slot by slot
	/// afterwards to choose which slot animations play.
	/// </summary>
	private System.Collections.ArrayList oldEquipid = new System.Collections.ArrayList();
	/// <summary>
	/// Ids of the equipment auto-equip will put on, sent in the request and placed into the hero's
	/// slots by equipSetShortcutReturn.
	/// </summary>
	private System.Collections.ArrayList tmpEquips = new System.Collections.ArrayList();
	/// <summary>
	/// Clones of the equipment in tmpEquips, written back to the player's item store when the
	/// server answers.
	/// </summary>
	private System.Collections.ArrayList backupEquips = new System.Collections.ArrayList();
	
	/// <summary>
	/// Per-slot animations, indexed like the hero's equipList; hidden on each updateUI and turned
	/// on only for slots that auto-equip changed.
	/// </summary>
	public GameObject[] autoEuqipAnim;
	
	/// <summary>
	/// Fills the fixed captions from the localization table; called once from Start.
	/// </summary>
	void initLabel()
	{
		UILabel label = SanguoPlayer.getObjByName(yijianCDButton.gameObject, "Label").GetComponent<UILabel>();
		label.text = LocalizationLoader.getNS(40034);
		UILabel label1 = SanguoPlayer.getObjByName(yijianXXButton.gameObject, "Label").GetComponent<UILabel>();
		label1.text = LocalizationLoader.getNS(40035);
        duizhangLabel.text = LocalizationLoader.getNS(40036);
        duizhangLockLabel.text = LocalizationLoader.getNS(40036);
		_shengjiLabel.text = LocalizationLoader.getNS(40039);
		_juexin1Label.text = LocalizationLoader.getNS(40041);
		_juexin2Label.text = LocalizationLoader.getNS(40041);
		_xinjiLabel.text = LocalizationLoader.getNS(40042);
		_shengxinLabel.text = LocalizationLoader.getNS(40043);
		_jineng2Label.text = LocalizationLoader.getNS(30053);
		_shuxin2Label.text = LocalizationLoader.getNS(40049);
		_shengmingLabel.text = LocalizationLoader.getNS(40045);
		_gongjiLabel.text = LocalizationLoader.getNS(40046);
		_wufangLabel.text = LocalizationLoader.getNS(40047);
		_fafangLabel.text = LocalizationLoader.getNS(40048);
		
		PJLabel.text = LocalizationLoader.getNS(40644);
		PJgongjiLabel.text = LocalizationLoader.getNS(40636);
        PJfangyuLabel.text = LocalizationLoader.getNS(40637);
        PJfuzhuLabel.text = LocalizationLoader.getNS(40638);
	}
	
	void Awake()
	{
        // Base panel setup runs before instance is published and before the panel is sent through
        // its exit routine, so the panel starts out closed until initWidget.
        setSanguoPanelInitData();
		instance = this;
		onExit(false);
	}
	
	void Start()
	{
		initLabel();
	}
	
	void OnDestroy()
	{
		if( SanguoPlayer.instance != null )
		{
			// Delegates compare equal when target and method match, so a fresh Callback(updateUI)
			// finds and removes the one added in initWidget.
			if( SanguoPlayer.instance.equipCallbackList.Contains(new Callback(updateUI)) )
			{
				SanguoPlayer.instance.equipCallbackList.Remove(new Callback(updateUI));
			}
			if( SanguoPlayer.instance.heroCallbackList.Contains(new Callback(updateUI)) )
			{
				SanguoPlayer.instance.heroCallbackList.Remove(new Callback(updateUI));
			}
		}
	}

    public long getHeroID()
    {
        return m_heroId;
    }

	/// <summary>
	/// Entry point: type chooses which bag panel supplies left/right navigation, call runs when the
	/// player backs out and change runs after the panel has reset.
	/// </summary>
	public void initWidget(long id, Callback call, HeroFunctionEnterType type, Callback change = null)
	{
		// Global show/hide hooks let other code hide the 3D model and effect layer while something
		// covers this panel.
		SanguoPlayer.instance.sanguoShowUIFX = new Callback(showWidgetUI);
		SanguoPlayer.instance.sanguoHideUIFX = new Callback(hideWidgetUI);
		if( SanguoPlayer.instance != null )
		{
			// The Contains check keeps repeated initWidget calls from registering updateUI twice.
			if( !SanguoPlayer.instance.equipCallbackList.Contains(new Callback(updateUI)) )
			{
				SanguoPlayer.instance.equipCallbackList.Add(new Callback(updateUI));
			}
			if( !SanguoPlayer.instance.heroCallbackList.Contains(new Callback(updateUI)) )
			{
				SanguoPlayer.instance.heroCallbackList.Add(new Callback(updateUI));
			}
		}
		
		// A new entry starts with no side panel tracked and no popup to follow left/right
		// navigation.
		backCall = null;
		popupWidgetType = PopupWidgetType.PWT_Node;
		
		showWidgetUI();
		
		enterType = type;
		
		m_CallBack = call;
		
		m_callchange = change;
		
		m_heroId = id;
		
		// The hero and its template must both be loaded before initUI and updateUI, which read
		// them.
		m_sanguoHero = SanguoPlayer.instance.getHero(m_heroId);
        m_heroTemp = HeroTemplate.manager[m_sanguoHero.sid] as HeroTemplate;
		
		initUI();
		
		updateUI();
	}
	/// <summary>
	/// Creates the nine item boxes from the shared itembox prefab, one under each equipment button
	/// and skill node, scaled to 0.75 and centered on the parent.
	/// </summary>
	private void initUI()
	{
		if( isRead )
		{
			return;
		}
		
		if (weaponObject == null)
		{
			weaponObject = SanguoPlayer.getPrefabGameObject("UI/Prefab/itembox") as GameObject;
			weaponObject = Instantiate(weaponObject) as GameObject;
			weaponObject.transform.parent = weaponButton.transform;
			weaponObject.transform.localScale=new Vector3(0.75f, 0.75f, 0.75f);
			weaponObject.transform.localPosition = new Vector3(0, 0, 0);
		}
		if (jackeObject == null)
		{
			jackeObject = SanguoPlayer.getPrefabGameObject("UI/Prefab/itembox") as GameObject;
			jackeObject = Instantiate(jackeObject) as GameObject;
			jackeObject.transform.parent = jackeButton.transform;
			jackeObject.transform.localScale=new Vector3(0.75f, 0.75f, 0.75f);
			jackeObject.transform.localPosition = new Vector3(0, 0, 0);
		}
		if (cloakObject == null)
		{
			cloakObject = SanguoPlayer.getPrefabGameObject("UI/Prefab/itembox") as GameObject;
			cloakObject = Instantiate(cloakObject) as GameObject;
			cloakObject.transform.parent = cloakButton.transform;
			cloakObject.transform.localScale=new Vector3(0.75f, 0.75f, 0.75f);
			cloakObject.transform.localPosition = new Vector3(0, 0, 0);
		}
		if (beltObject == null)
		{
			beltObject = SanguoPlayer.getPrefabGameObject("UI/Prefab/itembox") as GameObject;
			beltObject = Instantiate(beltObject) as GameObject;
			beltObject.transform.parent = beltButton.transform;
			beltObject.transform.localScale=new Vector3(0.75f, 0.75f, 0.75f);
			beltObject.transform.localPosition = new Vector3(0, 0, 0);
		}
		if (gem1Object == null)
		{
			gem1Object = SanguoPlayer.getPrefabGameObject("UI/Prefab/itembox") as GameObject;
			gem1Object = Instantiate(gem1Object) as GameObject;
			gem1Object.transform.parent = gem1Button.transform;
			gem1Object.transform.localScale=new Vector3(0.75f, 0.75f, 0.75f);
			gem1Object.transform.localPosition = new Vector3(0, 0, 0);
		}
		if (capObject == null)
		{
			capObject = SanguoPlayer.getPrefabGameObject("UI/Prefab/itembox") as GameObject;
			capObject = Instantiate(capObject) as GameObject;
			capObject.transform.parent = capButton.transform;
			capObject.transform.localScale=new Vector3(0.75f, 0.75f, 0.75f);
			capObject.transform.localPosition = new Vector3(0, 0, 0);
		}
		if (skill1Object == null)
		{
			skill1Object = SanguoPlayer.getPrefabGameObject("UI/Prefab/itembox") as GameObject;
			skill1Object = Instantiate(skill1Object) as GameObject;
			skill1Object.transform.parent = skill1Node.transform;
			skill1Object.transform.localScale=new Vector3(0.75f, 0.75f, 0.75f);
			skill1Object.transform.localPosition = new Vector3(0, 0, 0);
		}
		if (skill2Object == null)
		{
			skill2Object = SanguoPlayer.getPrefabGameObject("UI/Prefab/itembox") as GameObject;
			skill2Object = Instantiate(skill2Object) as GameObject;
			skill2Object.transform.parent = skill2Node.transform;
			skill2Object.transform.localScale=new Vector3(0.75f, 0.75f, 0.75f);
			skill2Object.transform.localPosition = new Vector3(0, 0, 0);
		}
		if (skill3Object == null)
		{
			skill3Object = SanguoPlayer.getPrefabGameObject("UI/Prefab/itembox") as GameObject;
			skill3Object = Instantiate(skill3Object) as GameObject;
			skill3Object.transform.parent = skill3Node.transform;
			skill3Object.transform.localScale=new Vector3(0.75f, 0.75f, 0.75f);
			skill3Object.transform.localPosition = new Vector3(0, 0, 0);
		}
		
		// The hint array always has six entries; updateHintUI reads indexes 0 to 5.
		equipPosUp = new GameObject[6];
		for (int i = 0; i < 6; i++)
		{
			equipPosUp[i] = SanguoPlayer.getObjByName(gameObject, "UpHintSprite"+i);
		}
		isRead = true;
		
	}
	
	/// <summary>
	/// Shows the model's parent and the effect node; does nothing if no model is assigned.
	/// </summary>
	private void showWidgetUI()
	{
		if(hero3DModel == null)
		{
			return;
		}
		
		hero3DModel.transform.parent.gameObject.SetActive(true);
		fxNodeSprite.SetActive(true);
	}
	
	private void hideWidgetUI()
	{
		if(hero3DModel == null)
		{
			return;
		}
		
		hero3DModel.transform.parent.gameObject.SetActive(false);
		fxNodeSprite.SetActive(false);
	}
	
	/// <summary>
	/// Full redraw of the current hero, registered as the equip and hero change callback, so it
	/// runs after every equipment or hero data change as well as on navigation.
	/// </summary>
	public void updateUI()
	{
		if (m_heroId == -1)
		{
			return;
		}
		
		// Rebinds the shared top bar each redraw so its back button leads to OnBackClicked.
		SanguoPlayer.getObjByName(gameObject, "TopComPrefab").GetComponent<TopComPrefab>()
			.initWidget(TopComType.TCT_HeroFun, new Callback(OnBackClicked), LocalizationLoader.getNS(40635));
		
		updateUILeft();
		
		updateUIRight();
		// Clears all auto-equip slot animations; equipSetShortcutReturn turns the changed ones
		// back on after this redraw.
		setAutoEquipAnim();
		
		topTouch.SetActive(false);
		
		// Both arrows default to visible; the bag panel clears either flag through ref when the
		// current hero has no neighbour on that side.
		bool isLeft = true;
		bool isRight = true;
		if (enterType == HeroFunctionEnterType.HFET_Bag)
		{
			RENRELIOBagPanel.instance.setFunctionLRsprite(m_heroId, ref isLeft, ref isRight);
		}
		else
		{
			RENRELIOHeroBagPanel.instance.setFunctionLRsprite(m_heroId, ref isLeft, ref isRight);
		}
		leftSprite.SetActive(isLeft);
		rightSprite.SetActive(isRight);
		
		UIDialogManager.getInstance().setRefreshPowerID(gameObject, m_heroId);
		
		updateHintUI();
		
		// The request is cleared before each handler runs, so an updateUI triggered from within
		// the handler does not open the subpanel a second time.
		if (autoClickFunType != HeroFunctionWidget.HeroFuncType.HFT_Node)
        {
            if (autoClickFunType == HeroFunctionWidget.HeroFuncType.HFT_UpLevel)
            {
                autoClickFunType = HeroFunctionWidget.HeroFuncType.HFT_Node;
                OnUpexpClicked();
            }
            else if (autoClickFunType == HeroFunctionWidget.HeroFuncType.HFT_UpSkill)
            {
                autoClickFunType = HeroFunctionWidget.HeroFuncType.HFT_Node;
                OnSkillClicked();
            }
            else if (autoClickFunType == HeroFunctionWidget.HeroFuncType.HFT_UpWake)
            {
                autoClickFunType = HeroFunctionWidget.HeroFuncType.HFT_Node;
                OnWakeClicked();
            }
            else if (autoClickFunType == HeroFunctionWidget.HeroFuncType.HFT_Upstart)
            {
                autoClickFunType = HeroFunctionWidget.HeroFuncType.HFT_Node;
                OnUpstarClicked();
            }
            autoClickFunType = HeroFunctionWidget.HeroFuncType.HFT_Node;
        }
	}
	
	void setAutoEquipAnim()
	{
		for(int i = 0; i < autoEuqipAnim.Length; i++)
		{
			autoEuqipAnim[i].SetActive(false);
		}
	}
	
	/// <summary>
	/// Keeps an open side panel in step with left/right navigation; only the skill panel is
	/// refreshed, and any other type leaves things as they are.
	/// </summary>
	private void popupWidget(long id)
	{
        if (popupWidgetType == PopupWidgetType.PWT_Node)
        {
            return;
        }
        else if (popupWidgetType == PopupWidgetType.PWT_Skill)
        {
            HeroSkillPanel.instance.updateUI(id);
        }
	}
	
	/// <summary>
	/// Asks the hint system to show or hide each badge for this hero: the four function badges, six
	/// equipment-position badges and six equipment-upgrade badges.
	/// </summary>
	public void updateHintUI()
	{
		bool isCanGuide = true;
		if (isCanGuide)
		{
			FunctionHintComn.getInstance.setFunctionHint(RENRELIOBagPanel.RENRELIOBagOpenType.WQPBOT_Main,
                FunctionHintComn.FunctionHintType.FHT_HeroWake, m_heroId, wakeTishiObject);
			FunctionHintComn.getInstance.setFunctionHint(RENRELIOBagPanel.RENRELIOBagOpenType.WQPBOT_Main,
                FunctionHintComn.FunctionHintType.FHT_HeroStar, m_heroId, starTishiObject);
			FunctionHintComn.getInstance.setFunctionHint(RENRELIOBagPanel.RENRELIOBagOpenType.WQPBOT_Main,
                FunctionHintComn.FunctionHintType.FHT_HeroSkill, m_heroId, skillTishiObject);
			FunctionHintComn.getInstance.setFunctionHint(RENRELIOBagPanel.RENRELIOBagOpenType.WQPBOT_Main,
                FunctionHintComn.FunctionHintType.FHT_HeroLevel, m_heroId, levelTishiObject);
			FunctionHintComn.getInstance.setFunctionHint(RENRELIOBagPanel.RENRELIOBagOpenType.WQPBOT_Main,
			    FunctionHintComn.FunctionHintType.FHT_Equip_Pos1, m_heroId, equipPosPbject[0]);
			FunctionHintComn.getInstance.setFunctionHint(RENRELIOBagPanel.RENRELIOBagOpenType.WQPBOT_Main,
                FunctionHintComn.FunctionHintType.FHT_Equip_Pos2, m_heroId, equipPosPbject[1]);
			FunctionHintComn.getInstance.setFunctionHint(RENRELIOBagPanel.RENRELIOBagOpenType.WQPBOT_Main,
                FunctionHintComn.FunctionHintType.FHT_Equip_Pos3, m_heroId, equipPosPbject[2]);
			FunctionHintComn.getInstance.setFunctionHint(RENRELIOBagPanel.RENRELIOBagOpenType.WQPBOT_Main,
                FunctionHintComn.FunctionHintType.FHT_Equip_Pos4, m_heroId, equipPosPbject[3]);
			FunctionHintComn.getInstance.setFunctionHint(RENRELIOBagPanel.RENRELIOBagOpenType.WQPBOT_Main,
                FunctionHintComn.FunctionHintType.FHT_Equip_Pos5, m_heroId, equipPosPbject[4]);
			FunctionHintComn.getInstance.setFunctionHint(RENRELIOBagPanel.RENRELIOBagOpenType.WQPBOT_Main,
                FunctionHintComn.FunctionHintType.FHT_Equip_Pos6, m_heroId, equipPosPbject[5]);
			
			FunctionHintComn.getInstance.setFunctionHint(RENRELIOBagPanel.RENRELIOBagOpenType.WQPBOT_Main,
				 	FunctionHintComn.FunctionHintType.FHT_EquipUp_Pos1, m_heroId, equipPosUp[0]);
			FunctionHintComn.getInstance.setFunctionHint(RENRELIOBagPanel.RENRELIOBagOpenType.WQPBOT_Main,
				 	FunctionHintComn.FunctionHintType.FHT_EquipUp_Pos2, m_heroId, equipPosUp[1]);
			FunctionHintComn.getInstance.setFunctionHint(RENRELIOBagPanel.RENRELIOBagOpenType.WQPBOT_Main,
                 	FunctionHintComn.FunctionHintType.FHT_EquipUp_Pos3, m_heroId, equipPosUp[2]);
			FunctionHintComn.getInstance.setFunctionHint(RENRELIOBagPanel.RENRELIOBagOpenType.WQPBOT_Main,
                 	FunctionHintComn.FunctionHintType.FHT_EquipUp_Pos4, m_heroId, equipPosUp[3]);
			FunctionHintComn.getInstance.setFunctionHint(RENRELIOBagPanel.RENRELIOBagOpenType.WQPBOT_Main,
                 	FunctionHintComn.FunctionHintType.FHT_EquipUp_Pos5, m_heroId, equipPosUp[4]);
			FunctionHintComn.getInstance.setFunctionHint(RENRELIOBagPanel.RENRELIOBagOpenType.WQPBOT_Main,
                 	FunctionHintComn.FunctionHintType.FHT_EquipUp_Pos6, m_heroId, equipPosUp[5]);
		}
		else
		{
			wakeTishiObject.SetActive(false);
			starTishiObject.SetActive(false);
			skillTishiObject.SetActive(false);
			levelTishiObject.SetActive(false);
			for (int i = 0; i < equipPosPbject.Length; i++)
			{
				equipPosPbject[i].SetActive(false);
			}
		}
	}
	
	/// <summary>
	/// Redraws the header and model: captain state, quality-colored name, profession and attribute
	/// icons, the 3D character and the quality effect.
	/// </summary>
	public void updateUILeft()
	{
        
		updateUICaptain();
        // The template's name field holds a localization id in text form, so int.Parse throws if
        // it is not numeric.
        string NSname = LocalizationLoader.getNS(int.Parse(m_heroTemp.name));
        // Color tier is awakenCount / 10 + 1, so 23 wakes gives tier 3 and 0 to 9 wakes give tier
        // 1.
        heroName.text = SanguoPlayer.getNameQuaColor(NSname, (m_sanguoHero.awakenCount / 10) + 1);
		occIcon.spriteName = SanguoPlayer.getOccIconName(m_heroTemp.profession);
		attrIcon.spriteName = SanguoPlayer.getAttrIconName(m_heroTemp.kindtype);
		
		HomeCharacter hc = hero3DModel.GetComponent<HomeCharacter>();
		hc.setCharacter(m_sanguoHero, false, true);
		// The character is reset to the node's origin, scaled to 90 and turned 180 degrees on each
		// redraw.
		hc.getCharGO().transform.localPosition = new Vector3(0, 0, 0);
        hc.getCharGO().transform.localScale = new Vector3(90f, 90f, 90f);
        hc.getCharGO().transform.localRotation = Quaternion.Euler(0, 180, 0);
		
		if( fxQuaSprite != null )
		{
			Destroy (fxQuaSprite);
		}
		
		// The effect prefab path ends in the template quality, for example quality 3 loads
		// "FX/UI_gethero_3".
		string fxUrl = "FX/UI_gethero_" + m_heroTemp.quality;
		
		fxQuaSprite = Instantiate(Resources.Load(fxUrl)) as GameObject;
		fxQuaSprite.transform.parent = fxNodeSprite.transform;
		fxQuaSprite.transform.localScale = new Vector3(1, 1, 1);
		fxQuaSprite.transform.localPosition = new Vector3(0, 0, 0);
	}
	
	/// <summary>
	/// The current captain cannot be made captain again: its button is disabled and the lock sprite
	/// is shown.
	/// </summary>
	public void updateUICaptain()
	{
		bool isCaptain;
		if (m_heroId == SanguoPlayer.instance.duizhangId)
		{
			isCaptain = true;
		}
		else
		{
			isCaptain = false;
		}
		UIButton capBT = captainButton.GetComponent<UIButton>();
		capBT.enabled = !isCaptain;
		captainLock.gameObject.SetActive (isCaptain);
	}
	
	/// <summary>
	/// Redraws the progress widgets, stats, equipment and skills, then the three ability-rating
	/// sprites from the template.
	/// </summary>
	public void updateUIRight()
	{
		updateUIwidget1();
		updateUIwidget2();
		updateUIwidget3();
		updateUIwidget4();
		
        PJgongjiSprite.spriteName = SanguoPlayer.getQuaSpriteName (m_heroTemp.atkAbility);
		PJfangyuSprite.spriteName = SanguoPlayer.getQuaSpriteName (m_heroTemp.defAbility);
		PJfuzhuSprite.spriteName = SanguoPlayer.getQuaSpriteName (m_heroTemp.supAbility);
	}
	
	/// <summary>
	/// Redraws the experience bar, the star row and the level and star buttons.
	/// </summary>
	public void updateUIwidget1()
	{
		int exp = m_sanguoHero.exp;
        if (exp < 0)
        {
            exp = 0;
        }
		
		// At 10 stars the upgrade-star button is disabled and its blocked sprite shown.
		if (m_sanguoHero.star == 10)
		{
			setButtonState (upstarButton, noUpstarSprite, false);
		}
		else
		{
			setButtonState (upstarButton, noUpstarSprite, true);
		}
		// Leveling is allowed only while the hero's level is below both the cap for its wake count
		// and the player's own level.
		int maxLvl = SanguoPlayer.getPalyerLvlMax (m_sanguoHero.awakenCount) ;
        if (m_sanguoHero.level < maxLvl && m_sanguoHero.level < SanguoPlayer.instance.level)
		{
			setButtonState (uplvlButton, noUplvlSprite, true);
		}
		else
		{
			setButtonState (uplvlButton, noUplvlSprite, false);
		}
		setButtonState (uplvlButton, noUplvlSprite, true);
		
		PlayerTemplate pt = PlayerTemplate.manager[PlayerTemplate.sanguoHeroSid] as PlayerTemplate;
        // Required experience is indexed by level - 1, so a level 1 hero uses entry 0.
        int totalExp = pt.levelUpExpsInts[m_sanguoHero.level - 1];
		
		// Bar fill is current over required experience, for example 150 of 600 gives 0.25;
		// negative experience was clamped to 0 above.
		float fExp = exp / (float)totalExp;
		
		expSprite.fillAmount = fExp;
		
		expLabel.text = SanguoPlayer.getAttrValueToString(fExp * 10000f, 0) + "%";
		starShowWidget.initWidget (m_sanguoHero.star, 20, StarShowPrefab.StarShowAlignType.SSAT_Right);
	}
	
	/// <summary>
	/// Enabled buttons hide their blocked sprite and disabled buttons show it.
	/// </summary>
	public void setButtonState(UIButton button, UISprite noSprite, bool isTouch)
	{
		button.enabled = isTouch;
		noSprite.gameObject.SetActive (!isTouch);
	}
	
	/// <summary>
	/// Redraws wake count, level, the equipment in slot 4, the wake button and the four combat
	/// stats.
	/// </summary>
	public void updateUIwidget2()
	{
		WakeNumber1Sprite = SanguoPlayer.getObjByName(gameObject, "WakeNumber1Sprite");
		WakeNumber1Label = SanguoPlayer.getObjByName(gameObject, "WakeNumber1Label");
		WakeNumber2Label = SanguoPlayer.getObjByName(gameObject, "WakeNumber2Label");
		int wake = m_sanguoHero.awakenCount;
        if (wake < 0)
        {
            wake = 0;
        }
		wakeDepth.gameObject.SetActive (true);
		string printWake = string.Format(LocalizationLoader.getNS(40002), "      ", "      ");
		wakeDepth.text = printWake;
		// Counts of 10 or more show the tens as a sprite and the units as text, for example 23
		// gives sprite "juexingmeishuzi02" and label "3"; below 10 the tens show as a "0" label,
		// for example 7 gives "0" and "7".
		if (wake / 10 > 0)
		{
			WakeNumber1Sprite.SetActive (true);
			WakeNumber1Label.SetActive (false);
			WakeNumber2Label.SetActive (true);
			WakeNumber1Sprite.GetComponent<UISprite>().spriteName = "juexingmeishuzi0" + (wake /10);
			WakeNumber2Label.GetComponent<UILabel>().text = "" + (wake % 10);
		}
		else
		{
			WakeNumber1Sprite.SetActive (false);
			WakeNumber1Label.SetActive (true);
			WakeNumber2Label.SetActive (true);
			WakeNumber1Label.GetComponent<UILabel>().text = "0";
			WakeNumber2Label.GetComponent<UILabel>().text = "" + wake; 
		}
		int lvl = m_sanguoHero.level;
		lvlNumber.text = "Lv " + lvl +  "[-]";
		
		// Slot 4 is held by capButton; a positive id means something is worn there and the button
		// is disabled so only the item box takes clicks.
		long capAddr = (long)m_sanguoHero.equipList[4];
		if (capAddr > 0)
		{
			capObject.SetActive (true);
			capButton.enabled = false;
			SanguoEquip sanguoCap = SanguoPlayer.instance.getEquip(capAddr);
			ItemBox capItem = capObject.GetComponent<ItemBox>();
			capItem.setItem(sanguoCap);
			capItem.callback1 = CallEquip;
			capObject.name = "capObject";
		}
		else
		{
			capObject.SetActive (false);
			capButton.enabled = true;
		}
		
		// A first wake cost entry of zero or less marks a hero that cannot wake, which disables
		// the wake button.
		int number = m_heroTemp.wakeConsumeSidNumbersInt[0][0];
		if (number <= 0)
		{
			wakeButton.enabled = false;
			noWakeSprite.gameObject.SetActive (true);
		}
		else
		{
			wakeButton.enabled = true;
			noWakeSprite.gameObject.SetActive (false);
		}
		
		// Stats are computed from the hero alone; the other two inputs are passed as null.
		CharacterDataModel cdm = new CharacterDataModel();
		cdm.init (null, m_sanguoHero, null);
		
		hpValue.text = ((int)cdm.getValue(CharacterDataModel.PropertyType.PT_hp)).ToString();
        atkValue.text = cdm.getShowOccAtk().ToString();
		pdefValue.text = ((int)cdm.getValue(CharacterDataModel.PropertyType.PT_pdef)).ToString();
		mdefValue.text = ((int)cdm.getValue(CharacterDataModel.PropertyType.PT_mdef)).ToString();
		
		
	}
	
	/// <summary>
	/// Redraws slots 0 to 3 and 5 (weapon, jacket, cloak, belt, gem); an id of zero or less shows
	/// the empty button and hides the item box.
	/// </summary>
	public void updateUIwidget3()
	{
		long weaponAddr = (long)m_sanguoHero.equipList[0];
		
		if (weaponAddr > 0) 
		{
			weaponObject.SetActive (true);
			weaponButton.enabled = false;
			SanguoEquip sanguoWea = SanguoPlayer.instance.getEquip(weaponAddr);
			ItemBox weaponItem = weaponObject.GetComponent<ItemBox>();
			weaponItem.setItem(sanguoWea);
			weaponItem.callback1 = CallEquip;
			weaponObject.name = "weaponObject";
		}
		else
		{
			weaponObject.SetActive (false);
			weaponButton.enabled = true;
		}
		
		long jackeAddr = (long)m_sanguoHero.equipList[1];
		if (jackeAddr > 0)
		{
			jackeObject.SetActive (true);
			jackeButton.enabled = false;
			SanguoEquip sanguoJacke = SanguoPlayer.instance.getEquip(jackeAddr);
			ItemBox jackeItem = jackeObject.GetComponent<ItemBox>();
			jackeItem.setItem(sanguoJacke);
			jackeItem.callback1 = CallEquip;
            jackeObject.name = "jackeObject";
		}
		else
		{
			jackeObject.SetActive (false);
			jackeButton.enabled = true;
		}
		
		long cloakAddr = (long)m_sanguoHero.equipList[2];
		if(cloakAddr > 0)
		{
			cloakObject.SetActive (true);
			cloakButton.enabled = false;
			SanguoEquip sanguoCloak = SanguoPlayer.instance.getEquip(cloakAddr);
			ItemBox cloakItem = cloakObject.GetComponent<ItemBox>();
			cloakItem.setItem(sanguoCloak);
			cloakItem.callback1 = CallEquip;
			cloakObject.name = "cloakObject";
		}
		else
		{
			cloakObject.SetActive (false);
			cloakButton.enabled = true;
		}
		
		long beltAddr = (long)m_sanguoHero.equipList[3];
		if (beltAddr > 0)
		{
			beltObject.SetActive (true);
			beltButton.enabled = false;
			SanguoEquip sanguoBelt = SanguoPlayer.instance.getEquip(beltAddr);
			ItemBox beltItem = beltObject.GetComponent<ItemBox>();
			beltItem.setItem(sanguoBelt);
			beltItem.callback1 = CallEquip;
			beltObject.name = "beltObject";
		}
		else
		{
			beltObject.SetActive (false);
			beltButton.enabled = true;			
		}
		
		long gem1Addr = (long)m_sanguoHero.equipList[5];
		if (gem1Addr > 0)
		{
			gem1Object.SetActive (true);
			gem1Button.enabled = false;
			SanguoEquip sanguoGem1 = SanguoPlayer.instance.getEquip(gem1Addr);
			ItemBox gem1Item = gem1Object.GetComponent<ItemBox>();
			gem1Item.setItem(sanguoGem1);
			gem1Item.callback1 = CallEquip;
			gem1Object.name = "gem1Object";
		}
		else
		{
			gem1Object.SetActive (false);
			gem1Button.enabled = true;
		}
	}
	
	/// <summary>
	/// Redraws the two template skills and the wake skill; each uses type 32 items whose level
	/// comes from the hero's skill level table.
	/// </summary>
	public void updateUIwidget4()
	{
		// lvl is not reset between slots, so a slot whose skill is missing from skillLevels shows
		// the last level read, starting at 1.
		int lvl = 1;
		
		if (m_heroTemp.skillsid2 > 0)
		{
			if (m_sanguoHero.skillLevels.ContainsKey(m_heroTemp.skillsid2))
			{
			    lvl = m_sanguoHero.skillLevels[m_heroTemp.skillsid2];
			}
			skill1Label.text = LocalizationLoader.getNS(40050);
			SanguoItem ssill1 = new SanguoItem();
			ssill1.type = 32;
			ssill1.sid = m_heroTemp.skillsid2;
			ssill1.level = lvl;
			skill1Object.SetActive (true);
			ItemBox skillItem1 = skill1Object.GetComponent<ItemBox>();
			skillItem1.setItem(ssill1);
		}
		else
		{
			skill1Label.text = string.Empty;
			skill1Object.SetActive (false);
		}
		
		if (m_heroTemp.skillsid3 > 0)
		{
			if (m_sanguoHero.skillLevels.ContainsKey(m_heroTemp.skillsid3))
            {
                lvl = m_sanguoHero.skillLevels[m_heroTemp.skillsid3];
            }
			skill2Label.text = LocalizationLoader.getNS(40051);
			SanguoItem ssill2 = new SanguoItem();
			ssill2.type = 32;
			ssill2.sid = m_heroTemp.skillsid3;
			ssill2.level = lvl;
			skill2Object.SetActive (true);
			ItemBox skillItem2 = skill2Object.GetComponent<ItemBox>();
			skillItem2.setItem(ssill2);
		}
		else
		{
			skill2Label.text = string.Empty;
			skill2Object.SetActive (false);
		}
		
		//读取战魂技能
		if (m_heroTemp.wakeConsumeSidNumbersInt[0][0] <= 0)
		{
			wakeSkillLabel.text = string.Empty;
			skill3Object.SetActive (false);
		}
		else
		{
			// While awakenCount is below the number of wake cost entries, the wake skill is chosen
			// by awakenCount / 10, for example 15 wakes reads index 1, and -1 in that entry means
			// no skill.
			if (m_sanguoHero.awakenCount < m_heroTemp.wakeConsumeSidNumbersInt.Length)
			{
				int wakeLvl = m_sanguoHero.awakenCount / 10;
				if (m_heroTemp.wakeSkillsInts[wakeLvl] != -1)
				{
					wakeSkillLabel.text = LocalizationLoader.getNS(40052);
					int skillsid= m_heroTemp.wakeSkillsInts[wakeLvl];
					SanguoItem ssill3 = new SanguoItem();
					ssill3.type = 32;
					ssill3.sid = skillsid;
					if (m_sanguoHero.skillLevels.ContainsKey(skillsid))
                    {
                        lvl = m_sanguoHero.skillLevels[skillsid];
                    }
					ssill3.level = lvl;
					skill3Object.SetActive (true);
					ItemBox skillItem3 = skill3Object.GetComponent<ItemBox>();
					skillItem3.setItem(ssill3);	
				}
				else
				{
					wakeSkillLabel.text = string.Empty;
					skill3Object.SetActive (false);
				}
			}
			else
			{
				// Otherwise the last wake skill entry is shown, under a different caption.
				wakeSkillLabel.text = LocalizationLoader.getNS(40053);
				int wakeLvl = m_heroTemp.wakeSkillsInts[m_heroTemp.wakeSkillsInts.Length-1];
				SanguoItem ssill3 = new SanguoItem();
				ssill3.type = 32;
				ssill3.sid = wakeLvl;
				if (m_sanguoHero.skillLevels.ContainsKey(wakeLvl))
                {
                    lvl = m_sanguoHero.skillLevels[wakeLvl];
                }
				ssill3.level = lvl;
				skill3Object.SetActive (true);
				ItemBox skillItem3 = skill3Object.GetComponent<ItemBox>();
				skillItem3.setItem(ssill3);	
			}
		}
	}
	
	/// <summary>
	/// Closes this panel and any open skill panel, then marks no hero shown so late change
	/// callbacks skip the redraw.
	/// </summary>
	public void OnBackClicked()
	{
		backCall = null;
		if (m_CallBack != null)
		{
			onExit(false);
			m_CallBack();
		}
		else
		{
			onExit(false);
		}
		
		if (HeroSkillPanel.instance.state == PanelState.PS_Active)
		{
			HeroSkillPanel.instance.onExit(false);
		}
		m_heroId = -1;
		
		if (m_callchange != null)
		{
			m_callchange();
		}
	}
	
	public void OnPreviewClicked()
	{
		
	}
	
	public void OnCaptainSetClicked()
	{
		PopupLayer.instance.initWidget(LocalizationLoader.getNS(40697), new Callback(CallCaptainSet));
	}
	
	/// <summary>
	/// Runs after the confirm popup; the old captain id is saved before the request so the reply
	/// can refresh both heroes.
	/// </summary>
	void CallCaptainSet()
	{
		oldCaptainID = SanguoPlayer.instance.duizhangId;
		SanguoNetFormations netF = new SanguoNetFormations();
		netF.setCaptain(m_heroId, returnSetCaptain);
	}
	
	/// <summary>
	/// Handles the captain reply by reading one byte and then applying the change locally: the
	/// captain id, the captain button, the home character model, the hero bag entries and a
	/// scrolling message.
	/// </summary>
	public void returnSetCaptain(NetMessageModel message)
	{
		message.ReadByte();
		SanguoPlayer.instance.duizhangId = m_heroId;
		
		updateUICaptain();
		
		// Runs the player's state callbacks before the home model is rebuilt from the new captain.
		SanguoPlayer.instance.forceExecuteStateCallbackList();
		
		SanguoHero hero = SanguoPlayer.instance.getHero(SanguoPlayer.instance.duizhangId);
		SanguoHome.instance.mainCharacter.setCharacter(hero, false,true);
		RENRELIOHeroBagPanel.instance.setUpdateHeroId(oldCaptainID);
		RENRELIOHeroBagPanel.instance.setUpdateHeroId(m_heroId);
		
		SanguoHero sho = SanguoPlayer.instance.getHero(m_heroId);
		HeroTemplate tem = HeroTemplate.getTemplate(sho.sid);
		SanguoHome.xialaList.Add(LocalizationLoader.getNS(30320)+LocalizationLoader.getNS(int.Parse(tem.name)));
	}

	/// <summary>
	/// The attribute panel covers this one, so the model is hidden and shown again through the
	/// callback when it closes.
	/// </summary>
	public void OnAttrClicked()
	{	
		hideWidgetUI();
		HeroAttrWidget.instance.initWidget(m_heroId, new Callback(showWidgetUI));
	}
	
	/// <summary>
	/// Opens the level-up panel if feature 10019 is unlocked; the global show/hide hooks are
	/// cleared so nothing else can show this panel's model while it is covered.
	/// </summary>
	public void OnUpexpClicked()
	{
        if (BtnFunManager.getInstance().CheckBtnIsOpenBySid(10019, true))
        {
            SanguoPlayer.instance.sanguoShowUIFX = null;
            SanguoPlayer.instance.sanguoHideUIFX = null;
            hideWidgetUI();
            upLvlWidget.initWidget(m_heroId, new Callback(backUpexp));
        }
	}
	
	/// <summary>
	/// Puts back the hooks cleared in OnUpexpClicked and shows the model; backUpstar and backWake
	/// do the same for their panels.
	/// </summary>
	private void backUpexp()
	{
		SanguoPlayer.instance.sanguoShowUIFX = new Callback(showWidgetUI);
		SanguoPlayer.instance.sanguoHideUIFX = new Callback(hideWidgetUI);
		showWidgetUI();
	}
	
	public void OnUpstarClicked()
	{
        if (BtnFunManager.getInstance().CheckBtnIsOpenBySid(10020, true))
        {
            SanguoPlayer.instance.sanguoShowUIFX = null;
            SanguoPlayer.instance.sanguoHideUIFX = null;
            hideWidgetUI();
            upSatrWidget.initWidget(m_heroId, new Callback(backUpstar));
        }
	}
	
	private void backUpstar()
	{
		SanguoPlayer.instance.sanguoShowUIFX = new Callback(showWidgetUI);
		SanguoPlayer.instance.sanguoHideUIFX = new Callback(hideWidgetUI);
		showWidgetUI();
	}
	
	public void OnWakeClicked()
	{
        if (BtnFunManager.getInstance().CheckBtnIsOpenBySid(10021, true))
        {
            SanguoPlayer.instance.sanguoShowUIFX = null;
            SanguoPlayer.instance.sanguoHideUIFX = null;
            hideWidgetUI();
            upWakeWidget.initWidget(m_heroId, new Callback(backWake));
        }
	}
	
	private void backWake()
	{
		SanguoPlayer.instance.sanguoShowUIFX = new Callback(showWidgetUI);
		SanguoPlayer.instance.sanguoHideUIFX = new Callback(hideWidgetUI);
		showWidgetUI();
	}

	/// <summary>
	/// Auto-equip: for each position 0 to 6 except 4, picks the best usable item not worn by
	/// another hero, drops picks the hero already wears and sends the rest to the server.
	/// </summary>
	public void OnLoadClicked()
	{
		oldEquipid.Clear();
		for (int i = 0; i < m_sanguoHero.equipList.Count; i++)
		{
			oldEquipid.Add(m_sanguoHero.equipList[i]);
		}
		
		tmpEquips.Clear();
		for (int i = 0; i < 7; i++)
		{
			SanguoEquip bestEquip = null;
			SanguoEquip newEquip = null;
			
			// The item already worn at this position is the starting best, so a new item must beat
			// it; this search runs even for position 4, which is then skipped.
			for (int j = 0; j < m_sanguoHero.equipList.Count; j++)
            {
                long oldAdrr = (long)m_sanguoHero.equipList[j];
                if (oldAdrr > 0)
                {
                    SanguoEquip oldHeroEquip = SanguoPlayer.instance.getEquip(oldAdrr);
                    EquipTemplate oldEquipTemp = EquipTemplate.getTemplate(oldHeroEquip.sid);
                    if(oldEquipTemp.position == i )
                    {
                        bestEquip = oldHeroEquip;
                        break;
                    } 
                }
            }
			
			if (i == 4)
			{
				continue;
			}
			
			foreach(KeyValuePair<long, SanguoEquip> kvc in SanguoPlayer.instance.equipList)
			{
				EquipTemplate equipTemp = EquipTemplate.getTemplate(kvc.Value.sid); 
				if(equipTemp.position == i)
				{
					bool isWear = false;
					
					// Items worn by any other hero are skipped; items worn by this hero stay
					// candidates and are removed later if picked.
					foreach(KeyValuePair<long, SanguoHero> hero in SanguoPlayer.instance.heroList)
					{
						if(hero.Value == m_sanguoHero)
						{
							continue;
						}

						if (hero.Value.equipList.Contains(kvc.Key))
						{
							isWear = true;
							break;
						}
					}
					
					if(isWear)
					{
						continue;
					}
					
					SanguoHero nowHero = SanguoPlayer.instance.heroList[m_heroId];
                    HeroTemplate tempHero = HeroTemplate.manager[nowHero.sid] as HeroTemplate;

					bool isPro = false;
					
					// A first profession entry of 0 lets every profession use the item; otherwise
					// the hero's profession must appear in the list.
					if(equipTemp.professionIns.Length > 0 && equipTemp.professionIns[0] == 0 )
					{
						isPro = true;
					}
					if(!isPro)
                    {
                        for(int pro=0;pro<equipTemp.professionIns.Length;pro++)
                        {
                            if(equipTemp.professionIns[pro] == tempHero.profession )
                            {
                                isPro = true;
                                break;
                            }
                        }
                    }
					
					if(isPro)
					{
						bool isReSet = false;
						if(bestEquip == null)
						{
							isReSet = true;
						}
						else
						{
							SanguoEquip tmp = kvc.Value;
							isReSet = tmp.isThisEquipBetter(bestEquip);
						}
						
						// newEquip is set only when something beats the current best, so a
						// position where nothing is better adds no id.
						if(isReSet)
						{
							newEquip = kvc.Value;
							bestEquip = kvc.Value;
						}
					}
				}
			}
			
			if (newEquip != null)
			{
				tmpEquips.Add(newEquip.id);
			}
		}
		//遍历确定无改变的tmpequips内容
		for(int i = 0; i < tmpEquips.Count; i++)
		{
			long idMark = (long)tmpEquips[i];
			if(m_sanguoHero.equipList.Contains(idMark))
			{
				tmpEquips.RemoveAt(i);
				i--;
			}
		}
		
		if (tmpEquips.Count > 0)
		{
			// Power is recorded and the hero snapshot taken before the request, so the reply can
			// compare against this state.
			forceNumber = ForceRegister.getForceForHeroByID(m_sanguoHero.id, true);
			
			backupEquips.Clear();
			for (int i = 0; i < tmpEquips.Count; i++)
			{
				// Clones are taken before sending; equipSetShortcutReturn writes them back into
				// the player's item store.
				SanguoEquip tmpSe = new SanguoEquip();
				tmpSe.cloneBy(SanguoPlayer.instance.getEquip((long)tmpEquips[i]));
				backupEquips.Add(tmpSe);
			}
			
			ForceComparator.setBeforeHero(SanguoPlayer.instance.getHero(m_heroId));	
			SanguoNetGetHeroBag netGHB = new SanguoNetGetHeroBag();
			netGHB.setHeroEquipShortcut(m_heroId, tmpEquips, equipSetShortcutReturn);
		}
		else
		{
			SanguoHome.xialaList.Add(LocalizationLoader.getNS(40054));
		}
	}
	
	/// <summary>
	/// Takes the power snapshot, then asks the server to remove the hero's equipment;
	/// equipUnsetShortcutReturn applies the result.
	/// </summary>
	public void OnUnloadClicked()
	{
		ForceComparator.setBeforeHero(SanguoPlayer.instance.getHero(m_heroId));
		SanguoNetGetHeroBag netGHB = new SanguoNetGetHeroBag();
		netGHB.unsetHeroEquipShortcut(m_heroId, equipUnsetShortcutReturn);
	}
	
	/// <summary>
	/// Opens the skill panel if feature 10033 is unlocked and records it as the open side panel, so
	/// navigation refreshes it and opening the bag closes it.
	/// </summary>
	public void OnSkillClicked()
	{
        if (BtnFunManager.getInstance().CheckBtnIsOpenBySid(10033, true))
        {
            HeroSkillPanel.instance.initWidget(m_heroId, HeroSkillPanel.SkillEnterType.SET_Hero, null);
            popupWidgetType = PopupWidgetType.PWT_Skill;
            backCall = HeroSkillPanel.instance.OnBackClicked;
        }
	}
	
	/// <summary>
	/// The clicked button's tag string holds its equipment position and must be numeric for
	/// int.Parse.
	/// </summary>
	public void OnEquipClicked(GameObject go)
	{
		int tag = int.Parse(go.tag);
		
		OnTagEquip(tag);
	}
	
	/// <summary>
	/// The bag panel returns the previous hero's id; the hero and template are reloaded together
	/// before the redraw, and an open skill panel follows.
	/// </summary>
	public void OnLeftClicked()
	{
		long id;
		if (enterType == HeroFunctionEnterType.HFET_Bag)
		{
			id = RENRELIOBagPanel.instance.setBagLeftHero(m_heroId);
		}
		else
		{
			id = RENRELIOHeroBagPanel.instance.setBagLeftHero(m_heroId);
		}
		m_heroId = id;
        m_sanguoHero = SanguoPlayer.instance.getHero(m_heroId);

        m_heroTemp = HeroTemplate.manager[m_sanguoHero.sid] as HeroTemplate;

        updateUI();
        popupWidget(id);
	}
	
	public void OnRightClicked()
	{
		long id;
		if (enterType == HeroFunctionEnterType.HFET_Bag)
		{
			id = RENRELIOBagPanel.instance.setBagRightHero(m_heroId);
		}
		else
		{
			id = RENRELIOHeroBagPanel.instance.setBagRightHero(m_heroId);
		}
		m_heroId = id;
        m_sanguoHero = SanguoPlayer.instance.getHero(m_heroId);
        m_heroTemp = HeroTemplate.manager[m_sanguoHero.sid] as HeroTemplate;
        updateUI();
        popupWidget(id);
	}
	
	/// <summary>
	/// Clicking a worn item's box opens the bag at that item's position, taken from its template.
	/// </summary>
	public void CallEquip(ItemBox box)
	{
		EquipTemplate eqTemp = EquipTemplate.getTemplate(box.item.sid);
		int tag = eqTemp.position;
		
		OnTagEquip(tag);
	}
	
	/// <summary>
	/// Opens the bag in dress mode for one position when the player owns at least one item for it,
	/// otherwise shows a popup message.
	/// </summary>
	void OnTagEquip(int tag)
	{
		if (getIsHaveTagEquip(tag))
		{
			topTouch.SetActive(true);
			
			RENRELIOBagPanel.instance.initWidget(RENRELIOBagPanel.RENRELIOBagOpenType.WQPBOT_EquipDress, tag, backCallExitBag);
			
			hideWidgetUI();
			
			// Delegates compare by target and method, so this is false when the bag is already
			// open; in that case the current close action is not run and the bag is not entered
			// again.
			if (backCall != new Callback(backCallExitBag))
			{
				commonCloseCall ();
				backCall = backCallExitBag;
				RENRELIOBagPanel.instance.onEnter(true, false);
			}
		}
		else
		{
			PopupLayer.instance.initWidget(LocalizationLoader.getNS(40055));
		}
	}
	
	/// <summary>
	/// True if any owned item, worn or not, has the given position; the dictionary is copied to a
	/// list before the scan.
	/// </summary>
	bool getIsHaveTagEquip(int tag)
	{
		List<KeyValuePair<long, SanguoEquip>> list = new List<KeyValuePair<long, SanguoEquip>>(SanguoPlayer.instance.equipList);
		for (int i = 0; i < list.Count; i++)
		{
			EquipTemplate eqTemp = EquipTemplate.getTemplate(list[i].Value.sid);
			if (eqTemp.position == tag)
			{
				return true;
			}
		}
		
		return false;
	}
	
	/// <summary>
	/// Applies a successful auto-equip: restores the cloned items, places each new id into the hero
	/// slot matching its template position, refreshes hints and the panel, shows the power change
	/// and plays slot animations.
	/// </summary>
	public void equipSetShortcutReturn()
	{
		// update equip
		for (int i = 0; i < backupEquips.Count; i++)
		{
			SanguoEquip newEquip = (SanguoEquip)backupEquips[i];
			SanguoPlayer.instance.updateItem(newEquip, true);
		}
		
		for (int i = 0; i < tmpEquips.Count; i++)
		{
			SanguoEquip oldEquip = SanguoPlayer.instance.getEquip((long)tmpEquips[i]);
            EquipTemplate eqTemp = EquipTemplate.getTemplate(oldEquip.sid);
            m_sanguoHero.equipList[eqTemp.position] = oldEquip.id;
		}
		
		FunctionHintComn.getInstance.setIsUpdateData();
		FunctionHintComn.getInstance.initBagData();
		FunctionHintComn.getInstance.updateUI();
		
		updateUI();
		
		List<KeyValuePair<CharacterDataModel.PropertyType, int>> showMes;
		showMes = ForceComparator.compareWith(SanguoPlayer.instance.getHero(m_heroId));
		UIDialogManager.getInstance().showEffectOfPowerChange(showMes);
		SanguoHome.instance.forceRefreshAllPowerLalbes();
		int newForce = ForceRegister.getForceForHeroByID(m_sanguoHero.id, true);
		// Compares against the power recorded before the request; a drop posts a message.
		if(newForce < forceNumber)
		{
			SanguoHome.xialaList.Add(LocalizationLoader.getNS(40056));			
		}
		
		// The loop is bounded by the animations, the current slots and the snapshot, so unequal
		// sizes do not index past any of them.
		for (int i = 0; i < autoEuqipAnim.Length && i < m_sanguoHero.equipList.Count && i < oldEquipid.Count; i++)
		{
			if ((long)oldEquipid[i] != (long)m_sanguoHero.equipList[i])
			{
				autoEuqipAnim[i].SetActive(true);
			}
			else
			{
				autoEuqipAnim[i].SetActive(false);
			}
		}
	}
	
	/// <summary>
	/// Applies a successful unequip locally by setting every slot except 4 to -1, the same slot
	/// that auto-equip leaves alone.
	/// </summary>
	public void equipUnsetShortcutReturn()
	{
		for (int i = 0; i < m_sanguoHero.equipList.Count; i++)
		{
			if (i != 4)
			{
				m_sanguoHero.equipList[i] = (long)-1;
			}
		}
		
		FunctionHintComn.getInstance.setIsUpdateData();
		FunctionHintComn.getInstance.initBagData();
		FunctionHintComn.getInstance.updateUI();
		
		updateUI();
		List<KeyValuePair<CharacterDataModel.PropertyType, int>> showMes;
		showMes = ForceComparator.compareWith(SanguoPlayer.instance.getHero(m_heroId));
		UIDialogManager.getInstance().showEffectOfPowerChange(showMes);
		SanguoHome.instance.forceRefreshAllPowerLalbes();
	}
	
	/// <summary>
	/// Close callback for the bag opened from OnTagEquip; clearing backCall lets the next
	/// OnTagEquip open the bag again.
	/// </summary>
	public void backCallExitBag()
	{
		topTouch.SetActive(false);
		backCall = null;
		RENRELIOBagPanel.instance.onExit(true);
		
		showWidgetUI();
	}
	
	/// <summary>
	/// Runs the tracked close action at most once and clears it.
	/// </summary>
	void commonCloseCall()
	{
		if (backCall != null)
		{
			backCall();
			backCall = null;
		}
	}
	
	/// <summary>
	/// Chooses which bag panel provides left/right hero navigation and arrow visibility.
	/// </summary>
	public enum HeroFunctionEnterType
	{
		HFET_HeroBag,
		HFET_Bag,
	}
	
	/// <summary>
	/// Side panel that popupWidget keeps in step with navigation; only PWT_Skill triggers a
	/// refresh.
	/// </summary>
	public enum PopupWidgetType
	{
		PWT_Node,
		PWT_Skill,
		PWT_Bag,
	}
}
