/*
 * Drives the arena screen: it loads the arena state from the server, shows the player's team
 * beside a chosen opponent's team, and runs two per-second countdowns. initWidget registers
 * updateUI with the player's state callbacks and requests the arena data; returnArenaInit fills
 * the fields and rebuilds the whole UI through updateUI. Update ticks the challenge cooldown and
 * the one-win gift countdown every frame. Each button handler sends a request or opens a popup,
 * and its matching return* callback reads the reply and refreshes only the parts that changed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ArenaPanel : SanguoPanel
{
	public Animator onewinGiftAnim;

	public UILabel dareNumberLabel;

	public UILabel myRankLabel;

	public UILabel myZhandouli;

	public UILabel enemyZhandouli;

	public UILabel enemyPaiming;

	public UILabel myRankLabel1;

	public UILabel myZhandouli1;

	public UILabel enemyZhandouli1;

	public UILabel enemyPaiming1;

	public BoxCollider addButton;

	public GameObject noAddSprite;

	public UILabel dareCdTimeLabel;

	public GameObject clearCdButton;

	public GameObject[] my3dModel;

	public GameObject[] enemy3dModel;

	public GameObject[] my3dModelBg;

	public GameObject[] enemy3dModelBg;

	public GameObject enemyHero;

	public GameObject enemyHeroNode;

	public ArenaReportPanel arenaReportPanel;

	public ArenaGiftPanel arenaGiftPanel;

	private int goumaiCount;

	private int dareNumber;

	private int dareCDTime;

	private int myTeamIndex;

	private int enemyTeamIndex;

	private SanguoArenaEnemy self;

	private SanguoArenaReport[] arenaReport;

	private SanguoArenaEnemy[] arenaEnemy;

	private ArrayList enemyHeroArray = new ArrayList();

	/// <summary>
	/// Width and height of one enemy card; only x is used, as the horizontal spacing between
	/// instantiated cards.
	/// </summary>
	private Vector2 enemyHeroSize = new Vector2(146f, 179f);

	private bool isShowOneWinTime;

	private bool isGetOneWin;

	private int oneWinCD;

	public GameObject oneWinSprite1;

	public GameObject oneWinSprite2;

	public GameObject oneWinSprite3;

	public UILabel oneWinTime;

	/// <summary>
	/// Seconds between replays of the gift button animation while the gift is claimable.
	/// </summary>
	private float bufferTime11 = 3f;

	public GameObject arenaDare;

	public UILabel paihangbangLabel;

	public UILabel ketiaozhanLabel;

	public UILabel jinjichangshangdianLabel;

	public UILabel zhandoujiluLabel;

	public UILabel julishoushengLabel;

	public UILabel meirishoushengLabel;

	public UILabel shoushenglibaoLabel;

	public UILabel shuaxinLabel;

	public UILabel tiaozhanLabel;

	public UILabel duiwuNameLabel1;

	public UILabel duiwuNameLabel2;

	/// <summary>
	/// Cost of the last cooldown clear, kept so returnClearDareCD can log it after dareCDTime has
	/// been reset to zero.
	/// </summary>
	private int curClearCdCast;

	/// <summary>
	/// Set once the first init reply has run onEnter, so later refreshes through OnUpdateClicked
	/// don't call onEnter again.
	/// </summary>
	private bool isBufEnter;

	/// <summary>
	/// Fractional seconds collected toward the next one-win countdown tick.
	/// </summary>
	private float cdBuffer;

	/// <summary>
	/// Fractional seconds collected toward the next challenge cooldown tick.
	/// </summary>
	private float cdAcc;

	private float time11;

	private void initLabel()
	{
		paihangbangLabel.text = LocalizationLoader.getNS(40427);
		ketiaozhanLabel.text = LocalizationLoader.getNS(30041);
		jinjichangshangdianLabel.text = LocalizationLoader.getNS(40157);
		zhandoujiluLabel.text = LocalizationLoader.getNS(40158);
		duiwuNameLabel1.text = LocalizationLoader.getNS(40441);
		julishoushengLabel.text = LocalizationLoader.getNS(40469);
		shoushenglibaoLabel.text = LocalizationLoader.getNS(40473);
		shuaxinLabel.text = LocalizationLoader.getNS(30048);
		tiaozhanLabel.text = LocalizationLoader.getNS(40191);
	}

	private void Start()
	{
		initLabel();
	}

	private void OnDisable()
	{
		// The delegates compare equal when target and method match, so a fresh Callback finds the
		// one added in initWidget.
		if (SanguoPlayer.instance != null && SanguoPlayer.instance.stateCallbackList.Contains(new Callback(updateUI)))
		{
			SanguoPlayer.instance.stateCallbackList.Remove(new Callback(updateUI));
		}
	}

	public void initWidget()
	{
		// Cleared so the next init reply calls onEnter again for this opening.
		isBufEnter = false;
		WQPUIManage.Instance.PushUIID(WQPUIID.UIIDJingjichang);
		// The Contains guard stops repeated initWidget calls from registering updateUI twice.
		if (!SanguoPlayer.instance.stateCallbackList.Contains(new Callback(updateUI)))
		{
			SanguoPlayer.instance.stateCallbackList.Add(new Callback(updateUI));
		}
		isShowOneWinTime = false;
		myTeamIndex = SanguoPlayer.instance.formMaxCount;
		// The first enemy is selected by default; returnArenaInit may change this to -1 when the
		// list is empty.
		enemyTeamIndex = 0;
		SanguoPlayer.getObjByName(base.gameObject, "TopComPrefab").GetComponent<TopComPrefab>().initWidget(TopComType.TCT_Arena, OnBackClicked, LocalizationLoader.getNS(40486));
		SanguoNetArena sanguoNetArena = new SanguoNetArena();
		// The panel is filled only when returnArenaInit handles the reply.
		sanguoNetArena.getArenaInit(returnArenaInit);
	}

	public void updateUI()
	{
		// Old enemy cards are destroyed first, so repeated refreshes don't stack duplicates.
		for (int i = 0; i < enemyHeroArray.Count; i++)
		{
			Object.Destroy((GameObject)enemyHeroArray[i]);
		}
		enemyHeroArray.Clear();
		if (arenaEnemy.Length > 0)
		{
			// Centers the row on the node. With 3 enemies, startX = -0.5 * 2 * 146 = -146, so the
			// cards sit at -146, 0 and 146.
			float startX = -0.5f * (float)(arenaEnemy.Length - 1) * enemyHeroSize.x;
			for (int j = 0; j < arenaEnemy.Length; j++)
			{
				GameObject gameObject = Object.Instantiate(enemyHero) as GameObject;
				gameObject.transform.parent = enemyHeroNode.transform;
				gameObject.transform.localScale = new Vector3(1f, 1f, 1f);
				gameObject.transform.localPosition = new Vector3(startX + (float)j * enemyHeroSize.x, 0f, 0f);
				EnemyHero component = gameObject.GetComponent<EnemyHero>();
				component.initWidget(arenaEnemy[j], j, OnEnemyClicked);
				enemyHeroArray.Add(gameObject);
			}
		}
		// Hidden here; updateDareCdTime at the end shows it again if the cooldown is zero.
		arenaDare.SetActive(false);
		if (GetBuyMaxNum() <= 0)
		{
			addButton.gameObject.SetActive(false);
		}
		else
		{
			addButton.gameObject.SetActive(true);
		}
		updateOneWinUI();
		updateUITop();
		updateMyTeam();
		updateEnemyTeam();
		updateDareCdTime();
	}

	private void updateOneWinUI()
	{
		// Three mutually exclusive states: sprite3 when the gift can be claimed, sprite1 when the
		// countdown has run out, and otherwise sprite2 with a running countdown.
		if (isGetOneWin)
		{
			oneWinSprite1.SetActive(false);
			oneWinSprite2.SetActive(false);
			oneWinSprite3.SetActive(true);
		}
		else if (oneWinCD <= 0)
		{
			oneWinSprite1.SetActive(true);
			oneWinSprite2.SetActive(false);
			oneWinSprite3.SetActive(false);
		}
		else
		{
			// Turns on the per-frame countdown in updateOneWinTime.
			isShowOneWinTime = true;
			oneWinSprite1.SetActive(false);
			oneWinSprite2.SetActive(true);
			oneWinSprite3.SetActive(false);
		}
	}

	public void updateUITop()
	{
		dareNumberLabel.text = dareNumber.ToString();
		myRankLabel.text = self.rank.ToString();
		myZhandouli.text = self.zhanli.ToString();
		myRankLabel1.text = LocalizationLoader.getNS(40645);
		myZhandouli1.text = LocalizationLoader.getNS(40487);
		// At 10 or more challenges the add button's collider is disabled, so it takes no clicks,
		// and noAddSprite is shown instead.
		if (dareNumber >= 10)
		{
			addButton.enabled = false;
			noAddSprite.SetActive(true);
		}
		else
		{
			addButton.enabled = true;
			noAddSprite.SetActive(false);
		}
	}

	public void updateMyTeam()
	{
		SanguoArenaEnemy sanguoArenaEnemy = self;
		// All four backgrounds are hidden first. The loop below shows only the slots that have a
		// hero sid above zero.
		for (int i = 0; i < 4; i++)
		{
			my3dModelBg[i].SetActive(false);
		}
		for (int j = 0; j < sanguoArenaEnemy.heroSid.Length; j++)
		{
			long sid = sanguoArenaEnemy.heroSid[j];
			if (sid > 0)
			{
				SanguoHero sanguoHero = new SanguoHero();
				sanguoHero.id = -1L;
				sanguoHero.sid = sanguoArenaEnemy.heroSid[j];
				float bigScale = 0.65f;
				float smallScale = 0.5f;
				HomeCharacter component = my3dModel[j].GetComponent<HomeCharacter>();
				component.setCharacterBySID(sanguoArenaEnemy.heroSid[j], -1, sanguoArenaEnemy.capSid[j]);
				component.getCharGO().transform.localPosition = new Vector3(0f, 0f, 0f);
				component.getCharGO().transform.localScale = new Vector3(55f, 55f, 55f);
				component.getCharGO().transform.localRotation = Quaternion.Euler(0f, 145f, 0f);
				my3dModelBg[j].SetActive(true);
				// Integer division j / 3 is 0 for slots 0 to 2 and 1 for slot 3. The first three
				// backgrounds get scale 0.65 and the fourth gets 0.5.
				my3dModelBg[j].transform.localScale = new Vector3(bigScale - (bigScale - smallScale) * (j / 3), bigScale - (bigScale - smallScale) * (j / 3), 1f);
			}
		}
		UIDialogManager.getInstance().setRefreshPowerID(base.gameObject, SanguoPlayer.instance.formMaxCount);
	}

	public void updateEnemyTeam()
	{
		for (int i = 0; i < enemyHeroArray.Count; i++)
		{
			GameObject gameObject = (GameObject)enemyHeroArray[i];
			EnemyHero component = gameObject.GetComponent<EnemyHero>();
			// Highlights only the card whose index matches the current selection. At -1 no card is
			// highlighted.
			if (enemyTeamIndex == i)
			{
				component.setHiSprite(true);
			}
			else
			{
				component.setHiSprite(false);
			}
		}
		// With no enemy selected, the highlights are cleared but the enemy models and labels are
		// left as they were.
		if (enemyTeamIndex == -1)
		{
			return;
		}
		SanguoArenaEnemy sanguoArenaEnemy = arenaEnemy[enemyTeamIndex];
		for (int j = 0; j < 4; j++)
		{
			// Four slots are always filled. Slots past the enemy's hero count have their model set
			// to null and their background hidden.
			if (j < sanguoArenaEnemy.heroSid.Length)
			{
				SanguoHero sanguoHero = new SanguoHero();
				sanguoHero.id = -1L;
				sanguoHero.sid = sanguoArenaEnemy.heroSid[j];
				float bigScale = 0.65f;
				float smallScale = 0.5f;
				HomeCharacter component2 = enemy3dModel[j].GetComponent<HomeCharacter>();
				component2.setCharacterBySID(sanguoArenaEnemy.heroSid[j], -1, sanguoArenaEnemy.capSid[j]);
				component2.getCharGO().transform.localPosition = new Vector3(0f, 0f, 0f);
				component2.getCharGO().transform.localScale = new Vector3(55f, 55f, 55f);
				// Yaw is the mirror of the player's 145 degrees, so the two teams face each other.
				component2.getCharGO().transform.localRotation = Quaternion.Euler(0f, -145f, 0f);
				enemy3dModelBg[j].SetActive(true);
				enemy3dModelBg[j].transform.localScale = new Vector3(bigScale - (bigScale - smallScale) * (j / 3), bigScale - (bigScale - smallScale) * (j / 3), 1f);
			}
			else
			{
				HomeCharacter component3 = enemy3dModel[j].GetComponent<HomeCharacter>();
				component3.setCharacter(null, false, true);
				enemy3dModelBg[j].SetActive(false);
			}
		}
		duiwuNameLabel2.text = sanguoArenaEnemy.name;
		enemyZhandouli.text = sanguoArenaEnemy.zhanli.ToString();
		enemyPaiming.text = sanguoArenaEnemy.rank.ToString();
		enemyPaiming1.text = LocalizationLoader.getNS(40645);
		enemyZhandouli1.text = LocalizationLoader.getNS(40487);
	}

	private void updateOneWinTime()
	{
		if (!isShowOneWinTime)
		{
			return;
		}
		cdBuffer += Time.deltaTime;
		// The label changes only once more than a second has built up, not every frame.
		if (!(cdBuffer > 1f))
		{
			return;
		}
		// Subtracts whole seconds and keeps the remainder, so a long frame still counts every
		// elapsed second.
		while (oneWinCD > 0 && cdBuffer > 1f)
		{
			oneWinCD--;
			cdBuffer -= 1f;
		}
		// Formats as HH:MM:SS. For example, 3725 seconds gives 01, 02 and 05, shown as "01:02:05".
		oneWinTime.text = (oneWinCD / 3600).ToString("D2") + ":" + (oneWinCD / 60 % 60).ToString("D2") + ":" + (oneWinCD % 60).ToString("D2");
		// When the countdown ends, the timer stops and the panel switches to the sprite1 state
		// without asking the server.
		if (oneWinCD <= 0)
		{
			cdBuffer = 0f;
			oneWinCD = 0;
			isShowOneWinTime = false;
			oneWinSprite1.SetActive(true);
			oneWinSprite2.SetActive(false);
			oneWinSprite3.SetActive(false);
		}
	}

	public void updateDareCdTime()
	{
		// A zero cooldown shows the challenge button and hides the timer label and the clear
		// button.
		if (dareCDTime == 0)
		{
			cdAcc = 0f;
			dareCDTime = 0;
			dareCdTimeLabel.gameObject.SetActive(false);
			clearCdButton.SetActive(false);
			arenaDare.SetActive(true);
			return;
		}
		cdAcc += Time.deltaTime;
		// The label, the clear button and the dare button only switch over once a full second has
		// built up.
		if (cdAcc > 1f)
		{
			dareCdTimeLabel.gameObject.SetActive(true);
			// The clear-cooldown button appears only when the VIP privilege value for it equals 1.
			if (VipConfigTemplate.getPriviValueByType(VipPriviType.VPT_jjcd) == 1)
			{
				clearCdButton.SetActive(true);
			}
			else
			{
				clearCdButton.SetActive(false);
			}
			arenaDare.SetActive(false);
			// Decrements once for each whole second collected. The value is clamped to zero below
			// if it reaches or passes zero.
			while (cdAcc > 1f)
			{
				dareCDTime--;
				cdAcc -= 1f;
			}
			// Formats as MM:SS. For example, 125 seconds gives "02:05".
			dareCdTimeLabel.text = (dareCDTime / 60).ToString("D2") + ":" + (dareCDTime % 60).ToString("D2");
			if (dareCDTime <= 0)
			{
				cdAcc = 0f;
				dareCDTime = 0;
				dareCdTimeLabel.gameObject.SetActive(false);
				clearCdButton.SetActive(false);
				arenaDare.SetActive(true);
			}
		}
	}

	private int GetResidueBuyNum()
	{
		// Remaining purchases, floored at zero. With a maximum of 5 and 7 already bought, it
		// returns 0, not -2.
		if (GetBuyMaxNum() <= goumaiCount)
		{
			return 0;
		}
		return GetBuyMaxNum() - goumaiCount;
	}

	private int GetBuyMaxNum()
	{
		return VipConfigTemplate.getPriviValueByType(VipPriviType.VPT_jjCount);
	}

	private void Update()
	{
		// Both countdowns run off frame time, so they only advance while this component updates.
		updateDareCdTime();
		updateOneWinTime();
		if (isGetOneWin)
		{
			// While the gift can be claimed, the button animation restarts from its first frame
			// every bufferTime11 seconds.
			time11 += Time.deltaTime;
			if (time11 >= bufferTime11)
			{
				time11 = 0f;
				onewinGiftAnim.Play("OneWinButton", 0, 0f);
			}
		}
	}

	public void OnBackClicked()
	{
		WQPUIManage.Instance.PopUIID();
		onExit();
	}

	public void OnAddDareNumberClicked()
	{
		// The price depends on how many purchases have already been made today.
		int buyCountExpendArenaBat = SanguoPlayer.getBuyCountExpendArenaBat(goumaiCount);
		if (GetResidueBuyNum() <= 0)
		{
			// With no purchases left, the popup's confirm action opens the recharge panel instead
			// of buying.
			PopupLayer.instance.initWidget(LocalizationLoader.getNS(30307), UIDialogManager.getInstance().ShowChongZhiPanelRENRELIO);
			return;
		}
		string text = string.Format(LocalizationLoader.getNS(40162), buyCountExpendArenaBat, GetResidueBuyNum());
		PopupLayer.instance.initWidget(text, callAddDareNumber);
		PopupLayer.instance.setBut2Layer(LocalizationLoader.getNS(40113));
		PopupLayer.instance.setShowPivot(UIWidget.Pivot.Center);
	}

	private void callAddDareNumber()
	{
		// The price is computed again here because goumaiCount may have changed since the popup
		// opened. No request is sent when diamonds are short.
		int buyCountExpendArenaBat = SanguoPlayer.getBuyCountExpendArenaBat(goumaiCount);
		if (SanguoPlayer.instance.IsDiamonEnoughFor(buyCountExpendArenaBat))
		{
			SanguoNetArena sanguoNetArena = new SanguoNetArena();
			sanguoNetArena.getGoumai(returnGoumai);
			ReYun.Game_SetEconomy("竞技场次数", 1, buyCountExpendArenaBat, SanguoPlayer.instance.level);
		}
	}

	public void OnRankingsClicked()
	{
		arenaGiftPanel.initWidget(self.rank);
	}

	public void OnCombatLogClicked()
	{
		arenaReportPanel.initWidget(arenaReport);
	}

	public void OnClearDareCDTimeClicked()
	{
		// The price is derived from the seconds left on the cooldown.
		int buyCountExpendArenaCD = SanguoPlayer.getBuyCountExpendArenaCD(dareCDTime);
		PopupLayer.instance.initWidget(string.Format(LocalizationLoader.getNS(40164), buyCountExpendArenaCD), callClearDareCDTime);
	}

	public void callClearDareCDTime()
	{
		int buyCountExpendArenaCD = SanguoPlayer.getBuyCountExpendArenaCD(dareCDTime);
		// Saved before the request because returnClearDareCD sets dareCDTime to zero and could no
		// longer derive the price.
		curClearCdCast = buyCountExpendArenaCD;
		if (SanguoPlayer.instance.IsDiamonEnoughFor(buyCountExpendArenaCD))
		{
			SanguoNetArena sanguoNetArena = new SanguoNetArena();
			sanguoNetArena.getClearDareCD(returnClearDareCD);
		}
	}

	public void OnDareClicked()
	{
		// Clicks are ignored while the cooldown runs.
		if (dareCDTime > 0)
		{
			return;
		}
		// -1 is set by returnArenaInit when the server returned no enemies.
		if (enemyTeamIndex == -1)
		{
			PopupLayer.instance.initWidget(LocalizationLoader.getNS(40165));
		}
		else if (SanguoPlayer.isBattle(SanguoPlayer.instance.formatioList.Count - 1))
		{
			SanguoNetArena sanguoNetArena = new SanguoNetArena();
			sanguoNetArena.getCombat(arenaEnemy[enemyTeamIndex].id, returnCombat);
		}
	}

	public void OnEnemyClicked(int index)
	{
		// Clicking the card that is already selected does nothing.
		if (enemyTeamIndex != index)
		{
			enemyTeamIndex = index;
			updateEnemyTeam();
		}
	}

	public void OnArenaShopClicked()
	{
		ArenaShopPanel.instance.initWidget();
	}

	public void OnOneWinClicked()
	{
		SanguoNetArena sanguoNetArena = new SanguoNetArena();
		sanguoNetArena.getGetOneWinGift(returnGetOneWin);
	}

	public void OnUpdateClicked()
	{
		SanguoNetArena sanguoNetArena = new SanguoNetArena();
		sanguoNetArena.getArenaInit(returnArenaInit);
	}

	public void returnArenaInit(NetMessageModel message)
	{
		// The leading byte and int are read only to advance the stream. Their values are not used.
		message.ReadByte();
		message.ReadInt();
		goumaiCount = message.ReadInt();
		dareNumber = message.ReadInt();
		dareCDTime = message.ReadInt();
		self = message.readArenaEnemy();
		int reportCount = message.ReadByte();
		Debug.Log(reportCount);
		// With zero reports, arenaReport keeps whatever array it held before.
		if (reportCount > 0)
		{
			arenaReport = new SanguoArenaReport[reportCount];
			for (int i = 0; i < reportCount; i++)
			{
				arenaReport[i] = message.readArenaReport();
			}
		}
		int enemyCount = message.ReadByte();
		arenaEnemy = new SanguoArenaEnemy[enemyCount];
		for (int j = 0; j < enemyCount; j++)
		{
			arenaEnemy[j] = message.readArenaEnemy();
		}
		// Selection sort, ascending by rank, so the lowest rank number comes first and gets the
		// leftmost card in updateUI.
		for (int k = 0; k < enemyCount - 1; k++)
		{
			int next = k + 1;
			int lowest = k;
			for (; next < enemyCount; next++)
			{
				if (arenaEnemy[lowest].rank > arenaEnemy[next].rank)
				{
					lowest = next;
				}
			}
			if (lowest != k)
			{
				SanguoArenaEnemy sanguoArenaEnemy = arenaEnemy[k];
				arenaEnemy[k] = arenaEnemy[lowest];
				arenaEnemy[lowest] = sanguoArenaEnemy;
			}
		}
		// The previous selection is kept across refreshes. It is reset only when the list is empty
		// (to -1) or shorter than the index (to 0).
		if (enemyCount <= 0)
		{
			enemyTeamIndex = -1;
		}
		else if (enemyTeamIndex >= enemyCount)
		{
			enemyTeamIndex = 0;
		}
		// These two values come after the enemy list, so they must be read in this order.
		isGetOneWin = message.ReadBool();
		oneWinCD = message.ReadInt();
		updateUI();
		if (!isBufEnter)
		{
			onEnter();
		}
		isBufEnter = true;
	}

	public void returnCombat(NetMessageModel message)
	{
		// The reply is read in order: a leading byte, then the player's heroes with their buff
		// lists, then the enemy heroes.
		message.ReadByte();
		ArrayList myHeroes = new ArrayList();
		ArrayList myHeroBuffs = new ArrayList();
		int count = message.ReadByte();
		for (int i = 0; i < count; i++)
		{
			ArrayList herho_Skill_Label_BuffList;
			SanguoHero hero = message.ReadHero(false, out herho_Skill_Label_BuffList);
			myHeroes.Add(hero);
			myHeroBuffs.Add(herho_Skill_Label_BuffList);
		}
		List<SanguoHero> enemyHeroes = new List<SanguoHero>();
		count = message.ReadByte();
		for (int j = 0; j < count; j++)
		{
			ArrayList herho_Skill_Label_BuffList2;
			// The enemy heroes' buff lists are read to advance the stream and then dropped.
			SanguoHero enemyHero = message.ReadHero(false, out herho_Skill_Label_BuffList2);
			enemyHeroes.Add(enemyHero);
		}
		// Stores the battle setup in a static field, so it survives the scene change below. The
		// arena note type tells LoadScene which kind of battle follows.
		Field.battleInfo = BattleInfo.createJINGJICHANG(myHeroes, myHeroBuffs, enemyHeroes);
		LoadSceneData.loadSceneName = "sanguofx";
		LoadScene.setNoteTypeAndStageID(NoteType.Type_jinji);
		Application.LoadLevel("LoadScene");
	}

	public void returnGoumai(NetMessageModel message)
	{
		message.ReadByte();
		// The server reply is not checked for an amount. Both counters are raised by one locally.
		dareNumber++;
		goumaiCount++;
		updateUITop();
	}

	public void returnClearDareCD(NetMessageModel message)
	{
		message.ReadByte();
		dareCDTime = 0;
		// With dareCDTime at zero, this call immediately shows the dare button and hides the
		// timer.
		updateDareCdTime();
		ReYun.Game_SetEconomy("清除竞技场CD", 1, curClearCdCast, SanguoPlayer.instance.level);
	}

	public void returnGetOneWin(NetMessageModel message)
	{
		message.ReadByte();
		// After claiming, the gift is no longer claimable and the server sends the next countdown.
		// updateOneWinUI then picks the sprite for it.
		isGetOneWin = false;
		oneWinCD = message.ReadInt();
		SanguoReward sanguoReward = message.ReadReward();
		ArrayList arrayList = new ArrayList();
		arrayList.Add(sanguoReward);
		AwardPopupPanel.instance.initWidget(arrayList, null, AwardPopupPanel.AwakePopupType.APT_Node);
		updateOneWinUI();
	}
}
