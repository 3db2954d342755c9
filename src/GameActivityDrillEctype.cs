/*
 * Shows a server-defined chain of robot bosses that the player fights in order, lets the player
 * browse them, and sends battle, buy, reset and upgrade requests. initWidget wires the buttons and
 * asks the server for the state. returnDrillInit stores that state in shared fields (drillSid,
 * bossIndex, isWin, the counts, monsterS), and updateUI rebuilds the boss strip, the boss details
 * and the count label from them. Browsing only moves showBossIndex and calls updateModel, with a
 * short background flash from anim1. The battle reply stores a BattleInfo and switches to the
 * loading scene.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GameActivityDrillEctype : SanguoPanel 
{
	public static GameActivityDrillEctype instance = null;

	public GameObject m_bgNode;
	public UITexture m_bg;

	public GameObject fxTop;
	public GameObject fxDown;
	
	public UILabel stageLabel;
	public UILabel stageLabelTitle;
	public UILabel nameLabel;
	public UILabel lvlLabel;
	public UILabel bloodLabel;
	public UILabel descLabel;
	public UILabel skillNameLabel;
	public GameObject skillItembox;
	public GameObject heroNode;
	public UILabel batLabel;
	public GameObject formationObject;
	public GameObject rootNode;
	private GameObject formationArray;
	private FormationPrefab formationPre;
	
	public GameObject batNoSprite;

	public GameObject batButton;
	
	public GameObject topButton;
	public GameObject downButton;
	
	private GameObject ObjItemRoot;
	
	/// <summary>
	/// Boxes built by InitQuickSelectList, one per entry of drillSid in stage order, so index i of
	/// this list is stage i.
	/// </summary>
	private List<ItemBox> itemBoxList = new List<ItemBox>();
	private string ITEMBOX_PATH = "UI/prefab/itembox";

	public UISprite struckSprite;

	/// <summary>
	/// Index of the first boss not yet beaten, set from each server reply; stages below it count as
	/// beaten.
	/// </summary>
	private int bossIndex = 0;
	/// <summary>
	/// Robot template sids of the stages, in fighting order, as read from the server.
	/// </summary>
	private int[] drillSid;
	/// <summary>
	/// Battles used and extra battles bought; remaining battles are getInitCountActivityDrill() +
	/// buyCount - batCount.
	/// </summary>
	private int batCount = 0;
	private int buyCount = 0;
	/// <summary>
	/// Set by the server once every stage is beaten; then the last box is marked too, battle is
	/// disabled and Update keeps the model in its death pose.
	/// </summary>
	private bool isWin = false;
	/// <summary>
	/// Pairs for the current boss from the init reply; updateModel sums only the second value of
	/// each pair as the boss's remaining blood.
	/// </summary>
	private int[][] monsterS;
	/// <summary>
	/// Stage being viewed; reset to bossIndex by each init reply and moved by the arrows and box
	/// clicks.
	/// </summary>
	private int showBossIndex = 0;
	
	/// <summary>
	/// Length in seconds of the background flash tween in anim1.
	/// </summary>
	private float animTime1 = 0.2f;
	private bool isScreenPressed = false;
	private Vector2 pressedPos;
	/// <summary>
	/// Picks the effect anim1 shows: true (moving to a lower index) uses fxTop, false (moving to a
	/// higher index) uses fxDown.
	/// </summary>
	private bool isTop = true;

	public UILabel xueliangLabel;
	public UILabel tishi1Label;
	public UILabel tishi2Label;
	public UILabel paiqianduwuLabel;
	public UILabel tiaozhanxiaohaoLabel;
	public UILabel tiaozhanLabel;
	public UILabel tiaozhancishuLabel;
	public UILabel chongzhiLabel;
	/// <summary>
	/// Fills the static captions with localized text; run once from Start.
	/// </summary>
	void initLabel()
	{
		LabelThis02 = SanguoPlayer.getObjByName (this.gameObject, "LabelThis02").GetComponent<UILabel> ();
		LabelThis02.text= LocalizationLoader.getNS (30290);

		xueliangLabel.text = LocalizationLoader.getNS (40230);		
		tishi1Label.text = LocalizationLoader.getNS (40231);
		tishi2Label.text = LocalizationLoader.getNS (40232);
		paiqianduwuLabel.text = LocalizationLoader.getNS (30021);	
		tiaozhanxiaohaoLabel.text= LocalizationLoader.getNS (40229);
		tiaozhanLabel.text= LocalizationLoader.getNS (40191);
		tiaozhancishuLabel.text= LocalizationLoader.getNS (40187);
		chongzhiLabel.text= LocalizationLoader.getNS (40680);
	}
	// Use this for initialization
	void Start () {
		initLabel();
	}

	/// <summary>
	/// Rebuilds the boss strip, destroying old boxes first so repeated replies do not stack them.
	/// Needs objKilled, which initWidget finds before any request is sent.
	/// </summary>
	public void InitQuickSelectList()
	{
		ObjItemRoot = SanguoPlayer.getObjByName(this.gameObject, "ObjItemRoot");

		for (int i = 0; i < itemBoxList.Count; i++) 
		{
			Destroy (itemBoxList[i].gameObject);
		}
		itemBoxList.Clear ();
		
		GameObject prefab = (GameObject)(Resources.Load (ITEMBOX_PATH));
		
		for (int i = 0; i < drillSid.Length; i++) 
		{
			GameObject itembox = (GameObject)(Instantiate (prefab));
			itembox.transform.parent = ObjItemRoot.transform;
			// Boxes sit 125 apart from x = -310, so stage 2 is at -60.
			itembox.transform.localPosition = new Vector3(-310+i*125,0, 0);
			itembox.transform.localScale = new Vector3(0.7f, 0.7f, 1);
			// The index is stored as the name and parsed back in OnHeroItemClick.
			itembox.name=i+"";
			// Beaten stages get a copy of the objKilled marker; the last stage also gets one when
			// isWin is set.
			if (i < bossIndex) {
				GameObject tempOBJ = (GameObject)Instantiate(objKilled);
				tempOBJ.transform.parent = itembox.transform;
				tempOBJ.transform.localPosition = Vector3.zero;
				tempOBJ.transform.localScale = Vector3.one * 1.3f;
				tempOBJ.SetActive(true);
			}
			
			if (i == drillSid.Length - 1 && isWin) {
				GameObject tempOBJ = (GameObject)Instantiate(objKilled);
				tempOBJ.transform.parent = itembox.transform;
				tempOBJ.transform.localPosition = Vector3.zero;
				tempOBJ.transform.localScale = Vector3.one * 1.3f;
				tempOBJ.SetActive(true);
			}
			
			// Each box shows the robot's head monster as a fake item at that monster's level, with
			// tips off and clicks going to OnHeroItemClick.
			MonsterRobotTemplate robotTemplate = MonsterRobotTemplate.getTemplate (drillSid[i]);
			MonsterTemplate heroTempl = MonsterTemplate.getTemplate(robotTemplate.head);
			
			SanguoItem item = SanguoPlayer.getFlaseSanguoItem (199, heroTempl.sid, 1);
			item.level = heroTempl.level;
			
			ItemBox box = itembox.GetComponent<ItemBox>();
			box.setItem(item);
			box.setLvlLabel (true);
			box.levelLabel.text = "Lv." + heroTempl.level;
			box.bossSprite.gameObject.SetActive(false);
			box.setNumberLabel (false);
			box.callback1 = OnHeroItemClick;
			box.setTipsOpen(false);
			itemBoxList.Add (box);
			
		}
		
		// Puts the upgrade button 65 units under the viewed box, then highlights that box.
		GameObject obj2 = SanguoPlayer.getObjByName(this.gameObject, "UpdateHeroButtonSprite");
		Vector3 v3 = itemBoxList [showBossIndex].transform.localPosition;
		obj2.transform.localPosition = new Vector3(v3.x, v3.y - 65f, 0);
		SetHightLight (showBossIndex);
	}

	/// <summary>
	/// Jumps to the clicked stage: a higher index plays the downward effect, a lower one the upward
	/// effect, and clicking the viewed stage does nothing.
	/// </summary>
	public void OnHeroItemClick(ItemBox obj)
	{
		int index = int.Parse(obj.gameObject.name);
		
		if (index > showBossIndex) {
			//向前换
			isTop = false;
			anim1 ();
			showBossIndex = index;
			updateModel();
			SetHightLight(index);
		}else if(index < showBossIndex){
			//向后换
			isTop = true;
			anim1 ();
			showBossIndex = index;
			updateModel();
			SetHightLight(index);

		}
	}

	/// <summary>
	/// Clears the selection mark on every box, then sets it on _index only.
	/// </summary>
	public void SetHightLight(int _index)
	{
		for(int i = 0; i < itemBoxList.Count; i++)
		{
			itemBoxList [i].showSelect (false);
		}
		itemBoxList [_index].showSelect (true);
	}
	
	// Update is called once per frame
	void Update () 
	{
		// Each frame while isWin is set, or while a beaten stage is viewed and no animation is
		// cached yet, finds the model under heroNode's first child and jumps its die01 clip to its
		// last frame so it rests in the dead pose.
		if (isWin || (showBossIndex < bossIndex && heroAnim == null)) {
			Transform charNode = heroNode.transform.GetChild(0);
			if (charNode != null && charNode.GetChildCount() > 0) {
				charNode = charNode.GetChild(0);
				if (charNode != null) {
					heroAnim = charNode.animation;
					if (heroAnim != null) {
						heroAnim.Play("die01");
						heroAnim["die01"].time = heroAnim["die01"].length;
					}
				}
			}
		}
	}
	
	public void onPress()
	{
	}
	
	public void onRelease()
	{
	}

	/// <summary>
	/// Registers the singleton and starts hidden with both transition effects off; initWidget opens
	/// the panel.
	/// </summary>
	void Awake () 
	{
		setSanguoPanelInitData();
		instance = this;
		onExit (false);
		fxTop.SetActive(false);
		fxDown.SetActive(false);
	}
	
	private GameObject UpdateHeroButtonSprite;
	private UILabel UpdateHeroButtonLabel;
	/// <summary>
	/// Finds the upgrade button and its caption by name and routes the click through ButClicked.
	/// </summary>
	private void initUI()
	{
		UpdateHeroButtonSprite = SanguoPlayer.getObjByName (this.gameObject, "UpdateHeroButtonSprite");
		UpdateHeroButtonLabel = SanguoPlayer.getObjByName (this.gameObject, "UpdateHeroButtonLabel").GetComponent<UILabel> ();
		UpdateHeroButtonLabel.text= LocalizationLoader.getNS( 30048);
		UIEventListener.Get (UpdateHeroButtonSprite).onClick = ButClicked;//升级英雄
	}
	/// <summary>
	/// Plays click sound 12 and dispatches on the clicked object's name; only the upgrade button is
	/// handled.
	/// </summary>
	private void ButClicked(GameObject obj)
	{		
		AudioSourcePrefab.instance.audio[12].Play ();
		switch (obj.name) 
		{
		case "UpdateHeroButtonSprite":
			OnUpdateHeroClicked();
			break;
		default:
			break;
		}
	}

	/// <summary>
	/// Opens the panel and sends the init request; the UI is filled later in returnDrillInit.
	/// objKilled and BtnRest must be found here, before that reply, because InitQuickSelectList and
	/// updateBatLabel use them.
	/// </summary>
	public void initWidget()
	{
		onEnter (false, false);
		initUI ();
		setDuiwuList();
		
		// Local counts stay cleared until the server's reply replaces them.
		batCount = 0;
		buyCount = 0;
		//label中的恭喜战胜玩家
		objKilled = SanguoPlayer.getObjByName(this.gameObject,"objKilled");
		SanguoPlayer.getObjByName (objKilled, "LabelKilled").GetComponent<UILabel>().text =LocalizationLoader.getNS( 30285);
		
		BtnRest = SanguoPlayer.getObjByName (this.gameObject, "BtnRest");
		UIEventListener.Get(BtnRest).onClick = OnResetClick;
		
		SanguoNetGameActivity net = new SanguoNetGameActivity ();
		net.getDrillInit (returnDrillInit);		

		TopComPrefab comp = SanguoPlayer.getObjByName (this.gameObject, "TopComPrefab").GetComponent<TopComPrefab> ();
		comp.initWidget (TopComType.TCT_ShiLian, OnBackClicked, LocalizationLoader.getNS (50005));
	}
	
	private GameObject BtnRest;
	private int resetCount = 0;
	/// <summary>
	/// Asks for confirmation, showing the diamond cost of the next reset and the resets left under
	/// the VIP limit.
	/// </summary>
	public void OnResetClick(GameObject obj)
	{
		//弹框 确定返回
		PopupLayer.instance.initWidget (string.Format(LocalizationLoader.getNS( 30284),SanguoPlayer.getSlRestDiamondCast(resetCount),(GetBuyMaxNum() - resetCount)), SureToReset, null);
	}

	/// <summary>
	/// Sends the reset only when resets remain and the player has the diamonds; the reply is
	/// handled like an init reply. With no resets left it offers the recharge panel instead.
	/// </summary>
	public void SureToReset()
	{
		if(GetBuyMaxNum() - resetCount > 0)
		{
			if(SanguoPlayer.instance.IsDiamonEnoughFor(SanguoPlayer.getSlRestDiamondCast(resetCount)))
			{
				SanguoNetGameActivity net = new SanguoNetGameActivity ();
				net.requestResetMonster (returnDrillInit);
			}
		}
		else
		{
			PopupLayer.instance.initWidget (LocalizationLoader.getNS( 30307), jumToCZ, null);
		}
	}
	
	public void jumToCZ()
	{
		UIDialogManager.getInstance ().ShowChongZhiPanel (false, false);
	}

	
	/// <summary>
	/// Redraws the strip, the viewed boss and the battle count from the fields of the last reply.
	/// </summary>
	private void updateUI()
	{
		InitQuickSelectList ();
		
		updateModel();
		
		updateBatLabel ();
	}
	
	/// <summary>
	/// Shows the next reset cost and the remaining battles, red in NGUI colour tags when none are
	/// left: for example 3 free + 1 bought - 4 used = 0 shows in red.
	/// </summary>
	private void updateBatLabel()
	{
		UILabel tempLabel = SanguoPlayer.getObjByName (BtnRest, "LabelRestCast").GetComponent<UILabel> ();
		tempLabel.text = SanguoPlayer.getSlRestDiamondCast(resetCount).ToString();
		
		if ((SanguoPlayer.getInitCountActivityDrill() + buyCount - batCount) <= 0) {
			batLabel.text = "[FF0505]" + (SanguoPlayer.getInitCountActivityDrill() + buyCount - batCount).ToString() + "[-]";
		} else {
			batLabel.text = "[FFFFFF]" + (SanguoPlayer.getInitCountActivityDrill() + buyCount - batCount).ToString() + "[-]";
		}
	}
	
	/// <summary>
	/// Shows the viewed stage: counter, robot name and level, one skill, blood, the battle button
	/// state and the 3D model.
	/// </summary>
	private void updateModel()
	{
		stageLabelTitle.text = LocalizationLoader.getNS(50005);

		// If the index ever reaches the length, the counter is held at
		// drillSid.Length/drillSid.Length.
		if (showBossIndex < drillSid.Length) {
			stageLabel.text = (showBossIndex + 1) + "/" + drillSid.Length;
		} else {
			stageLabel.text = drillSid.Length + "/" + drillSid.Length;
		}
		
		MonsterRobotTemplate monsterRobot = MonsterRobotTemplate.getTemplate (drillSid[showBossIndex]);
		MonsterTemplate heroTempl = MonsterTemplate.getTemplate(monsterRobot.head);
		SkillTemplate skillTpl;
		// Uses the third skill when the monster has more than two, otherwise the second.
		if (heroTempl.skillsids.Length > 2) {
			skillTpl = SkillTemplate.getTemplate(heroTempl.skillsids[2]);
		} else {
			skillTpl = SkillTemplate.getTemplate(heroTempl.skillsids[1]);
		}
		string skillNameI = LocalizationLoader.getNS (int.Parse (skillTpl.desc));
		descLabel.text = SanguoPlayer.instance.getSkillDesc (skillTpl, monsterRobot.level);
		skillNameLabel.text = LocalizationLoader.getNS (int.Parse (skillTpl.name));
		
		// The skill is wrapped in an item of type 32 at the robot's level so the item box can show
		// it.
		SanguoItem item = new SanguoItem ();
		item.type = 32;
		item.sid = skillTpl.sid;
		item.level = monsterRobot.level;
		
		// The skill box is created on first use under LeftWidget and reused after that.
		if (skillItembox == null) {
			skillItembox = (GameObject)(Instantiate (Resources.Load (ITEMBOX_PATH)));
			skillItembox.transform.parent = SanguoPlayer.getObjByName (this.gameObject, "LeftWidget").transform;
			skillItembox.transform.localPosition = new Vector3(-94,-25, 93);
			skillItembox.transform.localScale = Vector3.one;
			skillItembox.SetActive (true);
		}
		skillItembox.GetComponent<ItemBox> ().setItem (item);
		
		string nameS = LocalizationLoader.getNS (int.Parse (monsterRobot.name));
		string lvl = "Lv." + monsterRobot.level;
		nameLabel.text = nameS;
		lvlLabel.text = lvl;
		
		int hero = 0;
		int power = 0;
		// petsInts holds pairs, and the second value of each is summed as full blood:
		// {a,500,b,700} gives 1200.
		for (int i = 0; i < monsterRobot.petsInts.Length; i += 2) {
			power += monsterRobot.petsInts[i + 1];
		}
		// Blood shows remaining/full. It is 0 when won or already beaten, with the struck mark,
		// and beaten stages also tilt the model -20 degrees. The current boss shows the monsterS
		// sum, and this is the only case that enables battle. Bosses not yet reached show full
		// blood.
		if (isWin) {
			hero = 0;
			batButton.GetComponent<UIButton>().enabled = false;
			struckSprite.gameObject.SetActive(true);
		} else if (showBossIndex == bossIndex) {
			for (int i = 0; i < monsterS.Length; i ++) {
				hero += monsterS[i][1];
			}
			batNoSprite.SetActive(false);
			batButton.GetComponent<UIButton>().enabled = true;
			struckSprite.gameObject.SetActive(false);
			heroNode.transform.localRotation = Quaternion.Euler(new Vector3(0f, 0f, 0f));
		} else if (showBossIndex > bossIndex) {
			batNoSprite.SetActive(true);
			batButton.GetComponent<UIButton>().enabled = false;
			hero = power;
			struckSprite.gameObject.SetActive(false);
			heroNode.transform.localRotation = Quaternion.Euler(new Vector3(0f, 0f, 0f));
		} else {
			batNoSprite.SetActive(true);
			batButton.GetComponent<UIButton>().enabled = false;
			hero = 0;
			struckSprite.gameObject.SetActive(true);
			heroNode.transform.localRotation = Quaternion.Euler(new Vector3(-20f, 0f, 0f));
		}
		
		if (hero == 0) {
			bloodLabel.text = hero + "/" + power;
		} else {
			bloodLabel.text = hero+ "/" + power;
		}
		
		// The forward arrow hides on the last stage and the back arrow on the first.
		if (showBossIndex == drillSid.Length - 1) {
			topButton.SetActive(false);
		} else {
			topButton.SetActive(true);
		}
		
		if (showBossIndex == 0) {
			downButton.SetActive(false);
		} else {
			downButton.SetActive(true);
		}
		
		// The model is built from the robot's head monster sid, then placed, scaled and turned 180
		// degrees about y.
		SanguoHero hidd = new SanguoHero ();
		hidd.sid = monsterRobot.head;
		
		HomeCharacter cha = heroNode.GetComponent<HomeCharacter> ();
		cha.setCharacter (hidd, true, true);
		cha.getCharGO ().transform.localPosition = new Vector3 (0, -80, -13);
		cha.getCharGO ().transform.localScale = new Vector3 (116.7f, 116.7f, 116.7f);
		cha.getCharGO ().transform.localRotation = Quaternion.Euler (0, 180, 0);
	}
	
	/// <summary>
	/// Replaces any previous formation picker with a fresh copy, passing updateDuiwu as its
	/// callback.
	/// </summary>
	private void setDuiwuList()
	{
		if (formationArray != null) {
			Destroy (formationArray);
		}
		formationArray = (GameObject)(Instantiate (formationObject));
		formationArray.transform.parent = rootNode.transform;
		formationArray.transform.localScale = new Vector3(1f, 1f, 1f);
		formationArray.transform.localPosition = new Vector3 (0, -23.25f, 0);
		formationPre = formationArray.GetComponent<FormationPrefab> ();
		formationPre.initWidget (updateDuiwu);
	}
	
	/// <summary>
	/// Asks the dialog manager to refresh the power display for the chosen formation index.
	/// </summary>
	private void updateDuiwu()
	{
		UIDialogManager.getInstance ().setRefreshPowerID (this.gameObject, formationPre.getFormationIndex ());
	}

	/// <summary>
	/// Parses the drill state for init, reset and upgrade replies. Fields must be read in exactly
	/// this order: type byte, status byte (1 means success), win flag, bossIndex, stage count and
	/// short sids, reset, battle and buy counts, then a count of int pairs. The view jumps back to
	/// the current boss. On failure, a single-button popup closes the panel.
	/// </summary>
	public void returnDrillInit(NetMessageModel message)
	{
		byte ntype = message.ReadByte ();
		int messageId = message.ReadByte ();
		if (messageId == 1) {
			isWin = message.ReadBool ();
			bossIndex = message.ReadByte();
			showBossIndex = bossIndex;
			int len = (int)(message.ReadByte());
			drillSid = new int[len];
			for (int i = 0; i < len; i ++) {
				drillSid[i] = message.ReadShort();
			}
			resetCount = message.ReadInt(); 
			batCount = message.ReadInt ();
			buyCount = message.ReadInt ();
			len = (int)(message.ReadByte());
			monsterS = new int[len][];
			for (int i = 0; i < len; i ++) {
				monsterS[i] = new int[2];
				monsterS[i][0] = message.ReadInt();
				monsterS[i][1] = message.ReadInt();
			}
			
			updateUI();
		} else {
			PopupLayer.instance.initWidget (LocalizationLoader.getNS(40451), OnBackClicked, null);
			PopupLayer.instance.setShow2Button(false);
		}
	}

	/// <summary>
	/// No counts come back here, so buyCount is raised locally, and the cost stored by
	/// callAddClicked is reported to ReYun.
	/// </summary>
	public void returnDrillBuy(NetMessageModel message)
	{
		byte ntype = message.ReadByte ();
		buyCount ++;
		updateBatLabel ();
		ReYun.Game_SetEconomy ("清除训练场次数",1,curBuyTrainNumCast,SanguoPlayer.instance.level);
	}

	/// <summary>
	/// After an upgrade the whole state is requested again.
	/// </summary>
	private void returnUpdateHero(NetMessageModel message)
	{
		//请求成功
		byte ntype = message.ReadByte ();
		SanguoNetGameActivity net = new SanguoNetGameActivity ();
		net.getDrillInit (returnDrillInit);       		
	}

	/// <summary>
	/// When the status byte is 1, reads the same layout as returnDrillInit, except that the pairs
	/// become SanguoHero entries (sid, blood) for the battle. The BattleInfo is built from them and
	/// the chosen formation, then the loading scene opens, which leaves this panel.
	/// </summary>
	public void returnDrillBat(NetMessageModel message)
	{
		byte ntype = message.ReadByte ();
		ArrayList heroBat = new ArrayList ();
		int len = (int)(message.ReadByte());
		if (len == 1) {
			isWin = message.ReadBool ();
			bossIndex = message.ReadByte();
			len = (int)(message.ReadByte());
			drillSid = new int[len];
			for (int i = 0; i < len; i ++) {
				drillSid[i] = message.ReadShort();
			}
			resetCount = message.ReadInt();
			batCount = message.ReadInt ();
			buyCount = message.ReadInt ();
			len = (int)(message.ReadByte());
			monsterS = new int[len][];
			for (int i = 0; i < len; i ++) {
				SanguoHero hidd = new SanguoHero();
				hidd.sid = message.ReadInt();
				hidd.blood = message.ReadInt();
				heroBat.Add(hidd);
			}
		}  
		BattleInfo battle = BattleInfo.createSHILIAN (heroBat, formationPre.getFormationIndex ());
		
		Field.battleInfo = battle;
		LoadSceneData.loadSceneName = "sanguofx";
		LoadScene.setNoteTypeAndStageID (NoteType.Type_shilian,-1);
		Application.LoadLevel ("LoadScene");
	}

	private UILabel LabelThis02;
	
	private int GetBuyNum()
	{
		return buyCount;
	}
	
	/// <summary>
	/// VIP limit used both for buying battles and for resets.
	/// </summary>
	private int GetBuyMaxNum()
	{
		return VipConfigTemplate.getPriviValueByType (VipPriviType.VPT_xlzCount);
	}
		
	public void OnBackClicked()
	{
		onExit (false);
		SanguoHome.instance.onExitGameActivityCom ();
	}
	
	/// <summary>
	/// Needs a valid formation and at least one remaining battle; the formation index is kept as
	/// the player's default before the request.
	/// </summary>
	public void OnBatClicked()
	{
		if(!SanguoPlayer.isBattle(formationPre.getFormationIndex()))return;
		
		if((SanguoPlayer.getInitCountActivityDrill() + buyCount - batCount) <= 0)
		{
			PopupLayer.instance.initWidget(LocalizationLoader.getNS(40215), null, null);
			return ;
		}
	
		SanguoPlayer.instance.morenIndex = formationPre.getFormationIndex();
		SanguoNetGameActivity net = new SanguoNetGameActivity ();
		net.getDrillBat (SanguoPlayer.instance.morenIndex, returnDrillBat);
	}
	
	/// <summary>
	/// Refuses when all VIP buys are used (offering recharge) or when 99 or more battles are left;
	/// otherwise confirms with the next buy's cost and the buys left.
	/// </summary>
	public void OnAddClicked()
	{
		int SYnum = SanguoPlayer.getInitCountActivityDrill() + buyCount - batCount;
		int MAX = 99;
			
		if(GetBuyMaxNum () - GetBuyNum () <= 0)
		{
			PopupLayer.instance.initWidget (LocalizationLoader.getNS(30307), UIDialogManager.getInstance ().ShowChongZhiPanelRENRELIO, null);
			return ;
		}
		
		if((SYnum) >= MAX)
		{
			string _comMsg=string.Format(LocalizationLoader.getNS(40217),MAX);
			PopupLayer.instance.initWidget(_comMsg, null, null);
			return ;
		}
		
		int expandNum = SanguoPlayer.getBuyCountExpendActivityDrill(buyCount);
		
		string proMsg = string.Format(LocalizationLoader.getNS(40162), expandNum, GetBuyMaxNum () - GetBuyNum ());
		PopupLayer.instance.initWidget(proMsg,callAddClicked, null);
	}
	
	int curBuyTrainNumCast=0;
	/// <summary>
	/// Recomputes the cost, keeps it for the ReYun report in returnDrillBuy, and sends the buy only
	/// if the player has enough diamonds.
	/// </summary>
	void callAddClicked()
	{
		int expandNum = SanguoPlayer.getBuyCountExpendActivityDrill(buyCount);
		curBuyTrainNumCast=expandNum;
		if(SanguoPlayer.instance.IsDiamonEnoughFor(expandNum))
		{
			SanguoNetGameActivity net = new SanguoNetGameActivity ();
			net.getDrillBuy (returnDrillBuy);
		}
	}
	
	
	/// <summary>
	/// Steps one stage forward with the downward effect; does nothing on the last stage.
	/// </summary>
	public void OnTopClicked()
	{
		if (showBossIndex < drillSid.Length - 1) {
			isTop = false;
			anim1 ();
			showBossIndex ++;
			updateModel ();
		}
	}
	
	/// <summary>
	/// Steps one stage back with the upward effect; does nothing on the first stage.
	/// </summary>
	public void OnDownClicked()
	{
		if (showBossIndex > 0) {
			isTop = true;
			anim1 ();
			showBossIndex --;
			updateModel ();
		}
	}
	
	/// <summary>
	/// Cost comes from getDrillUpdateHero(0); the confirmation appears only when the player has
	/// enough diamonds.
	/// </summary>
	private void OnUpdateHeroClicked()
	{
		int num = SanguoPlayer.getDrillUpdateHero(0);
		if (SanguoPlayer.instance.IsDiamonEnoughFor(num))
		{
			PopupLayer.instance.initWidget(string.Format(LocalizationLoader.getNS(40737), num), callUpdateHeroClicked, null);
		}
	}
	
	private void callUpdateHeroClicked()
	{
		SanguoNetGameActivity net = new SanguoNetGameActivity ();
		net.getUpdateHero (returnUpdateHero);
	}
	
	

	
	/// <summary>
	/// Shows the effect chosen by isTop and tweens 0 to 1 over animTime1, darkening then restoring
	/// m_bg; animEnd runs when the tween completes.
	/// </summary>
	private void anim1()
	{
		if (isTop) {
			fxTop.SetActive(true);
			LeanTween.value(m_bg.gameObject, comLabelSetAlpha, 0.0f, 1f, animTime1).setOnComplete(animEnd);
		} else {
			fxDown.SetActive(true);
			LeanTween.value(m_bg.gameObject, comLabelSetAlpha, 0.0f, 1f, animTime1).setOnComplete(animEnd);
		}
	}
	
	/// <summary>
	/// Brightness dips linearly from 1 toward 100/255 and back: at val 0.5 it is (255 -
	/// 155*0.5)/255 ≈ 0.70, at 0 and at 1 it is 1. Alpha stays 1.
	/// </summary>
	private void comLabelSetAlpha(float val) {
		float A_STANDARD = 255.0f;
		float A_STANDARD2 = 100.0f;
		if(val < 0.5f)
		{
			float A = (A_STANDARD-(A_STANDARD-A_STANDARD2)*val)/A_STANDARD;
			m_bg.color = new Color(A,A,A,1.0f);
			
		}else
		{
			float A = (A_STANDARD-(A_STANDARD-A_STANDARD2)*(1.0f-val))/A_STANDARD;
			m_bg.color = new Color(A,A,A,1.0f);
		}
	}
	
	/// <summary>
	/// Hides both effects and cancels tweens on m_bgNode.
	/// </summary>
	void animEnd() {
		
		fxTop.SetActive(false);
		fxDown.SetActive(false);
		LeanTween.cancel(m_bgNode);
		
	}
	
	/// <summary>
	/// Marker template cloned onto beaten boxes; found by name in initWidget.
	/// </summary>
	GameObject objKilled ;
	/// <summary>
	/// Death animation cached by Update; once set, beaten stages no longer trigger Update, but
	/// isWin still does.
	/// </summary>
	Animation heroAnim =  null;
}
