/*
 * Drives the invasion battle screen in one of two modes picked by the static showType: 1 lists
 * every entry of the static m_InvasionList as a selectable row, while any other value plays a
 * language-specific intro effect and shows the single boss held in m_selfInvasion. Start wires the
 * widgets and buttons, and FunObjClick or initleft2 sets m_currentSelectItem. The challenge button
 * sends that entry's finder id with the chosen formation, and HandleMsgOfIntoInvasion turns the
 * reply into enemy heroes and loads the battle scene. The static InvasionCDTime blocks challenges
 * while above zero, counts down in FixedUpdate and can be cleared for diamonds.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class UiInvasion : MonoBehaviour {
	
	/// <summary>
	/// Points to the most recently started screen; assigned in Start.
	/// </summary>
	public static UiInvasion instance=null;
	
	private FormationPrefab formationPrefab;//上阵人物的类();
	
	/// <summary>
	/// Remaining cooldown in whole seconds. It is static, so the value survives closing and
	/// reopening the screen, but it only decreases while a screen instance runs FixedUpdate.
	/// </summary>
	public static int InvasionCDTime = 0;//cd时间
	
	public GameObject ObjUI;
	
	public GameObject BtnChallenge;
	
	public GameObject scrollRoot;
	
	public GameObject InvasionItem;
	
	public GameObject BtnBack;
	
	public GameObject btn_clearCdTime;
	
	public UILabel labelCdTime;
	public UILabel labelCanInFight;
	
	
	public UILabel Label01;
	public UILabel Label02;
	public UILabel Label03;
	public UILabel Label04;	
	
	public UILabel LabelR01;
	public UILabel LabelR02;
	
	public UILabel LabelCDTitle; //看到的CD时间
	
	
	/// <summary>
	/// This class only reads the list; an empty list leaves the grid untouched.
	/// </summary>
	public static List<InvasionInfo> m_InvasionList = new List<InvasionInfo>();//入侵战列表
	
	/// <summary>
	/// Target of the challenge button. It is set by FunObjClick in list mode and by initleft2 in
	/// boss mode, and it is read again when the battle reply arrives to get the monster and level.
	/// </summary>
	public InvasionInfo m_currentSelectItem; //当前选中的条目
	
	public InvasionItemStatue m_currentSelectStatue = null; //选中的UI状态
	
	/// <summary>
	/// Stored when the challenge is sent, so HandleMsgOfIntoInvasion builds the battle with the
	/// same formation even if the selector changes while waiting for the reply.
	/// </summary>
	public int m_curFormationIndex = -1;// 挑战的时候的阵型号
	
	public GameObject objLeft1;
	public GameObject objLeft2;
	
	//level2相关
	public static int showType = 1;//现实类型 1为普通 2为level2入侵战
	/// <summary>
	/// Boss shown in mode 2; OnDestroy resets it to null.
	/// </summary>
	public static InvasionInfo m_selfInvasion = null;
	
	
	
	private HomeCharacter homeCharacter;
	
    /// <summary>
    /// Seconds left until the next one-second tick of the cooldown; FixedUpdate subtracts the fixed
    /// step and reloads it to 1.
    /// </summary>
    public float CDfixTime =1f; //每秒时间
	/// <summary>
	/// Looks up every widget by name under this object before using it. IsCdTimeReset needs
	/// labelCdTime and labelCanInFight. formationPrefab must be assigned before its initWidget
	/// receives RefreshInfo as a callback, because RefreshInfo reads it.
	/// </summary>
	void Start () {
		LabelCDTitle = SanguoPlayer.getObjByName(this.gameObject, "LabelCDTitle").GetComponent<UILabel>();
		LabelCDTitle.text = LocalizationLoader.getNS(30240);
		
		TopComPrefab tc = SanguoPlayer.getObjByName(this.gameObject,"TopComPrefab").GetComponent<TopComPrefab>();
		tc.initWidget(TopComType.TCT_INVASION, UIDialogManager.getInstance().CloseInvasionUI,LocalizationLoader.getNS(50006));
		
		instance = this;
		
		ObjUI= SanguoPlayer.getObjByName(this.gameObject, "ObjUI");
		LabelR01 = SanguoPlayer.getObjByName(this.gameObject, "LabelR01").GetComponent<UILabel>();
		LabelR02= SanguoPlayer.getObjByName(this.gameObject, "LabelR02").GetComponent<UILabel>();
		LabelR01.text = LocalizationLoader.manager[30033];
		LabelR02.text = LocalizationLoader.manager[30034];
		
		Label01= SanguoPlayer.getObjByName(this.gameObject, "Label01").GetComponent<UILabel>();
		Label02= SanguoPlayer.getObjByName(this.gameObject, "Label02").GetComponent<UILabel>();
		Label03= SanguoPlayer.getObjByName(this.gameObject, "Label03").GetComponent<UILabel>();
		Label04= SanguoPlayer.getObjByName(this.gameObject, "Label04").GetComponent<UILabel>();	
		
		Label01.text = LocalizationLoader.manager[30033];
		Label02.text = LocalizationLoader.manager[30034];
		Label03.text = LocalizationLoader.manager[30021];
		Label04.text = LocalizationLoader.manager[30035];
		
		btn_clearCdTime = SanguoPlayer.getObjByName(this.gameObject, "btn_clearCdTime");
		labelCanInFight = SanguoPlayer.getObjByName(this.gameObject, "labelCanInFight").GetComponent<UILabel>();
		labelCanInFight.text = LocalizationLoader.manager[30041];
		
		objLeft1 = SanguoPlayer.getObjByName(this.gameObject, "objLeft1");
		objLeft2 = SanguoPlayer.getObjByName(this.gameObject, "objLeft2");
		
		BtnBack = SanguoPlayer.getObjByName(this.gameObject, "BtnBack");
		labelCdTime = SanguoPlayer.getObjByName(this.gameObject, "labelCdTime").GetComponent<UILabel>();
		scrollRoot = SanguoPlayer.getObjByName(this.gameObject, "scrollRoot");
		InvasionItem = SanguoPlayer.getObjByName(this.gameObject, "InvasionItem");
		
		this.formationPrefab = SanguoPlayer.getObjByName (this.gameObject, "FormationPrefab").GetComponent<FormationPrefab> ();
		this.formationPrefab.initWidget(RefreshInfo);
		this.formationPrefab.updatePosition();
		
		BtnChallenge = SanguoPlayer.getObjByName(this.gameObject, "BtnChallenge");
		
		
		UIEventListener.Get(BtnChallenge).onClick = FunBtnClick;
		UIEventListener.Get(BtnBack).onClick = FunBtnClick;
		UIEventListener.Get(btn_clearCdTime).onClick = FunBtnClick;
		
		// A non-positive cooldown shows the ready label. Otherwise the countdown label is shown
		// and filled at once, because FixedUpdate only rewrites it after the first full second;
		// for example, 3725 seconds shows 01:02:05.
		if(InvasionCDTime <= 0){
			IsCdTimeReset(true);
		}
		else{
			IsCdTimeReset(false);
			TimeSpan t = new TimeSpan(0,0,InvasionCDTime);
			labelCdTime.text = t.Hours.ToString("D2")+":"+ t.Minutes.ToString("D2")+":"+ t.Seconds.ToString("D2");
		}

		// In mode 1 the list and guide start at once. In the other mode ObjUI is activated only by
		// the ShowInvasionDialog coroutine after its effect has played.
		if(showType ==1){
			ObjUI.SetActive(true);
			objLeft1.SetActive(true);
			objLeft2.SetActive(false);
			
			this.InitInvasionGrid();
			SanguoPlayer.instance.isGuideDaozei = true;
			GuideManage.getInstance.isGuide();
		}
		else{
			StartCoroutine("ShowInvasionDialog");
			objLeft1.SetActive(false);
			objLeft2.SetActive(true);
			initleft2();
		}
		
		RefreshInfo();
		
		//界面
		WQPUIManage.Instance.PushUIID(WQPUIID.UIIDDaozei);
	}
	
	// Update is called once per frame
	void Update () {
		
		
	}
	
	
	/// <summary>
	/// Hands the current formation index to the dialog manager for the combat power display; the
	/// formation selector also calls this back.
	/// </summary>
	public void RefreshInfo(){
		//战力
		UIDialogManager.getInstance().setRefreshPowerID(this.gameObject,formationPrefab.getFormationIndex());
	}
	
	//初始化level2信息
	public void initleft2(){
		// Does nothing without a boss. Otherwise it loads the boss model from its monster
		// template, places it with fixed transform values, fills the title, level and health
		// labels, and makes the boss the challenge target.
		if(m_selfInvasion ==null) return;
		homeCharacter = SanguoPlayer.getObjByName(this.gameObject,"BossModelRoot").GetComponent<HomeCharacter>();
		homeCharacter.setIsMonster(true);
		
		MonsterRobotTemplate mt = MonsterRobotTemplate.getTemplate(m_selfInvasion.m_monsterSid);
		homeCharacter.setCharacterBySID(mt.head, 0);
		homeCharacter.getCharGO().transform.localPosition = new Vector3(95,-110,-470);
		homeCharacter.getCharGO().transform.localScale = new Vector3(100,100,100);
		homeCharacter.getCharGO().transform.localRotation = Quaternion.Euler(0,180,0);
		
		homeCharacter.getCharGO().SetActive(true);
		
		UILabel labelTitle = SanguoPlayer.getObjByName(this.gameObject,"l2_labelTitle").GetComponent<UILabel>();
		UILabel labelLevel = SanguoPlayer.getObjByName(this.gameObject,"l2_labelLevel").GetComponent<UILabel>();
		UILabel labelBlood = SanguoPlayer.getObjByName(this.gameObject,"l2_labelBlood").GetComponent<UILabel>();
		
		if(m_selfInvasion.m_type == 1){
			labelTitle.text = LocalizationLoader.manager[30039];//普通入侵
			labelTitle.color = new Color(1,0.78039217f,0.03529412f); //FFC709
		}
		else if(m_selfInvasion.m_type == 2){
			labelTitle.text = LocalizationLoader.manager[30040];
			labelTitle.color = new Color(1f,0,0);//ff0000
		}
		
		labelLevel.text = "Lv."+m_selfInvasion.m_level;
		
		int total = mt.getTotalBlood();
		// Shows remaining health against the template total, for example 300/1000, using NGUI
		// inline colour tags where [-] ends a colour.
		labelBlood.text = "[C69E6B]"+LocalizationLoader.manager[30022]+"  [-][D6C7A5]"+m_selfInvasion.m_totalBlood+"/"+ total+"[-]";
		m_currentSelectItem = m_selfInvasion;
	}
	
	// 初始化入侵战列表
	public void InitInvasionGrid(){
		// Rebuilds the rows from scratch; existing InvasionItemStatue children are destroyed
		// first, so repeated calls do not stack duplicate rows.
		if(m_InvasionList.Count >0){
			if(scrollRoot != null  && InvasionItem !=null){
				InvasionItemStatue[] m_list=scrollRoot.GetComponentsInChildren<InvasionItemStatue>();
				for(int j=0;j<m_list.Length;j++){
					GameObject.Destroy(m_list[j].gameObject);  //destroy所有listitem
				}
				
				for(int i=0; i< m_InvasionList.Count;i++){
					// Each row clones the InvasionItem template and gets its own
					// InvasionItemStatue holding its entry.
					GameObject tmpItem = GameObject.Instantiate(InvasionItem) as GameObject;//克隆出一个预设走
					tmpItem.transform.parent=scrollRoot.transform;
					tmpItem.transform.localScale =Vector3.one;
					tmpItem.transform.localPosition=Vector3.zero;
					
					tmpItem.SetActive(true);
					
					InvasionItemStatue statue = tmpItem.AddComponent<InvasionItemStatue>();
					statue.m_invasionInfo = m_InvasionList[i];
					statue.RefreshItemInfo();  //显示一次
					
					UIEventListener.Get(tmpItem).onClick = this.FunObjClick;
					
					// The first row is selected at once, so the challenge button has a target
					// without a click.
					if(i==0){
						FunObjClick(tmpItem);
					}
				}	
				// Asks the UIGrid to lay out the new rows again.
				scrollRoot.GetComponent<UIGrid>().repositionNow = true;//强制刷新UIgrid
			}
			else{
				Debug.LogError("神秘入侵初始化列表预设出错");
			}
		}
		else{
			//没有数据
		}
	}
	
	//点击入侵战子item
	public void FunObjClick(GameObject obj){
		// Plays the click sound and restores the previous row's normal background. It then gives
		// the clicked row the highlighted sprite and makes its entry the challenge target;
		// clicking the same row twice leaves it highlighted.
		AudioSourcePrefab.instance.audio[12].Play();
		if(m_currentSelectStatue != null){ //先定住原来的那个玩意
			UISprite oldStatueSprite= SanguoPlayer.getObjByName(m_currentSelectStatue.gameObject,"spriteBg").GetComponent<UISprite>();
			oldStatueSprite.spriteName = "huadongbanzi";
		}
		
		//让当前选中的sprite为不可点状态
		m_currentSelectStatue = obj.GetComponent<InvasionItemStatue>();
		m_currentSelectItem = m_currentSelectStatue.m_invasionInfo;
		
		UISprite itemSprite= SanguoPlayer.getObjByName(obj,"spriteBg").GetComponent<UISprite>();
		itemSprite.spriteName = "huadongbanzi1";
	}
	
	//点击处理
	public void FunBtnClick (GameObject obj)
	{
		// Dispatches by the clicked object's name, so the button objects must keep the names
		// BtnChallenge, BtnBack and btn_clearCdTime.
		switch (obj.name) {//谁触发了呢？
		case "BtnChallenge"://挑战
			int formatonIndex  =formationPrefab.getFormationIndex(); //获取当前阵型的下标编号
			
			// Checks run in this order: heroes in the formation, cooldown finished, an entry
			// selected, entry not fled, entry not killed. Each failure shows a one-button popup,
			// and a null selection does nothing.
			if(SanguoPlayer.isBattle( formatonIndex)){ //判断是否阵型内有武将
				if(InvasionCDTime <=0){
					m_curFormationIndex = formatonIndex;//记录战斗阵型
					
					if(m_currentSelectItem !=null){
						if(m_currentSelectItem.isRunAway){
							PopupLayer.instance.initWidget(LocalizationLoader.getNS(30233),null, null);
							PopupLayer.instance.setShow2Button(false);
							return;
						}
						else if(m_currentSelectItem.iskilled){
							PopupLayer.instance.initWidget(LocalizationLoader.getNS(30234), null,null);
							PopupLayer.instance.setShow2Button(false);
							return;
						}

						SanguoNetGameInvasion netinvasion = new SanguoNetGameInvasion();
						// The formation index is narrowed to a byte for the request; the reply
						// goes to HandleMsgOfIntoInvasion.
						netinvasion.getIntoInvasion(m_currentSelectItem.m_finderId, (byte)m_curFormationIndex, HandleMsgOfIntoInvasion);
					}
				}
				else{
					PopupLayer.instance.initWidget(LocalizationLoader.getNS(30235), null,null);
					PopupLayer.instance.setShow2Button(false);
				}
			}
			else{
				PopupLayer.instance.initWidget(LocalizationLoader.getNS(30236), null,null);
				PopupLayer.instance.setShow2Button(false);
			}
			break;
		case "BtnBack":
			
			// Pops the UI id pushed in Start and restores the home widgets before closing.
			WQPUIManage.Instance.PopUIID();
			SanguoHome.instance.touchPanel.onEnter(false, false);
			SanguoHome.ObjCenterRightWidget.SetActive(true);
			
			CenterRightWidget.instance.onEnter(false, false);
			UIDialogManager.getInstance().CloseInvasionUI();
			break;
			
		case "btn_clearCdTime":
			// The price shown here is computed the same way as in ClearInvasionCdTime; confirming
			// the popup calls that method.
			TimeSpan t = new TimeSpan(0,0,InvasionCDTime);
			
			int k = 0;
			int cdMin = 0 ;
			if(t.Seconds>0){
				cdMin = t.Minutes +1;
			}
			else{
				cdMin = t.Minutes ;
			}
			
			if(cdMin % 4 == 0){
				k = cdMin/4;
			}
			else{
				k = cdMin/4 + 1;
			}
			
			k += t.Hours*15;
			
			string content = string.Format(LocalizationLoader.getNS(30232), k);
			
			PopupLayer.instance.initWidget(content, ClearInvasionCdTime, null);
			break;
		}
	}
	
	
	/// <summary>
	/// true shows the ready label and hides the countdown; false does the reverse.
	/// </summary>
	public void IsCdTimeReset(bool isReset){
		if(isReset){
			labelCdTime.gameObject.SetActive(false);
			labelCanInFight.gameObject.SetActive(true);
		}
		else{
			labelCdTime.gameObject.SetActive(true);
			labelCanInFight.gameObject.SetActive(false);
		}
	}
	//清除了cd时间
	public void ClearInvasionCdTime(){
		// The price is one diamond per started four-minute block plus 15 per full hour. Example:
		// 3725 seconds is 1h 2m 5s, so cdMin = 3, giving one block, and k = 1 + 15 = 16.
		TimeSpan t = new TimeSpan(0,0,InvasionCDTime);
		
		int k = 0;
		int cdMin = 0 ;
		if(t.Seconds>0){
			cdMin = t.Minutes +1;
		}
		else{
			cdMin = t.Minutes ;
		}
		
		if(cdMin % 4 == 0){
			k = cdMin/4;
		}
		else{
			k = cdMin/4 + 1;
		}
		
		k += t.Hours*15;

		
		// The request is sent only when the diamond check passes; the analytics record uses the
		// same price k.
		if(SanguoPlayer.instance.IsDiamonEnoughFor(k)==true){
			ReYun.Game_SetEconomy("清除入侵战CD",1,k,SanguoPlayer.instance.level);
			SanguoNetGameInvasion netinvasion = new SanguoNetGameInvasion();
			netinvasion.getClearInvasionCdTime(HandleMsgOfClearInvasionCdTime);
		}
	}
	//元宝不足
	public void buyMoney(){
		UIDialogManager.getInstance().ShowZhaoCaiUI();
	}
	
	
	//清除cd时间 消息
	public void HandleMsgOfClearInvasionCdTime(NetMessageModel message){
		Debug.Log("清除入侵CD时间返回");
		// Skips the leading byte, then resets the cooldown locally to zero and shows the ready
		// label.
		message.ReadByte();		
		InvasionCDTime = 0;
		IsCdTimeReset(true);
	}
	
	//进入挑战入侵返回
	public void HandleMsgOfIntoInvasion(NetMessageModel message){
		Debug.Log("进入挑战入侵返回");
		// Reply layout is a byte, a short, a short enemy count n, then n pairs of ints read as
		// hero sid and health. For example, n = 2 reads four ints: sidA, hpA, sidB, hpB.
		message.ReadByte();
		short killBloodCount=message.ReadShort();//我方血量总和
		
		short enemyCount = message.ReadShort();//敌人武将数量
			
			
		int[] infos = new int[enemyCount * 2];	
		for (int i=0; i < enemyCount * 2; i++) {
			infos[i] = message.ReadInt();
		}
		
		
		MonsterRobotTemplate temp=MonsterRobotTemplate.getTemplate( this.m_currentSelectItem.m_monsterSid);
		
		ArrayList heros = new ArrayList();
		// Each pair becomes one hero at the selected entry's level; the battle uses the formation
		// recorded when the challenge was sent.
		for (int i=0; i < infos.Length; i+=2) {
			SanguoHero hero = new SanguoHero();
			hero.sid = infos[i];
			hero.blood = infos[i + 1];
			hero.level = this.m_currentSelectItem.m_level;
			heros.Add (hero);
		}
		Field.battleInfo =BattleInfo.createSHENMIRUQIN(heros, m_curFormationIndex);
		LoadSceneData.loadSceneName = "sanguofx";
		LoadScene.setNoteTypeAndStageID(NoteType.Type_daozei, -1);
		// Switches to the loading scene, which ends this screen.
		Application.LoadLevel("LoadScene");
	}
	
	
	//heartbeat function
	void FixedUpdate() {
		// Counts down once per accumulated second of fixed steps and redraws HH:MM:SS; nothing
		// changes once the cooldown reaches zero.
		if(InvasionCDTime>0){
			if(labelCdTime!= null){
				CDfixTime-= Time.fixedDeltaTime;
				if(CDfixTime<=0){
				
					CDfixTime=1;
					InvasionCDTime--;
					TimeSpan t = new TimeSpan(0,0,InvasionCDTime);
					labelCdTime.text = t.Hours.ToString("D2")+":"+ t.Minutes.ToString("D2")+":"+ t.Seconds.ToString("D2");
				}
			}
		}
	}
	
	
	/// <summary>
	/// Activates only the effect matching player language type 1, 4, 2 or 3; for any other type no
	/// effect object changes state. It shows the effect for 2 seconds, reveals ObjUI, hides the
	/// effect half a second later and then starts the guide.
	/// </summary>
	private IEnumerator ShowInvasionDialog(){
		AudioSourcePrefab.instance.audio[3].Play();
		GameObject objEffect=SanguoPlayer.getObjByName(this.gameObject,"objEffect");
		
		//中文特效
		GameObject smrq = SanguoPlayer.getObjByName(objEffect,"smrq_zhongwen");
		//其他语言特效
		GameObject smrq_hanwen =SanguoPlayer.getObjByName(objEffect,"smrq_hanwen");
		GameObject smrq_yinwen = SanguoPlayer.getObjByName(objEffect,"smrq_yingwen");
		GameObject smrq_taiwen = SanguoPlayer.getObjByName(objEffect,"smrq_taiwen");
		
		if(SanguoPlayer.getPlayerLanguageType == 1){
			smrq.SetActive(true);
			smrq_yinwen.SetActive(false);
			smrq_hanwen.SetActive(false);
			smrq_taiwen.SetActive(false);
		}
		else if(SanguoPlayer.getPlayerLanguageType == 4){
			smrq.SetActive(false);
			smrq_yinwen.SetActive(false);
			smrq_hanwen.SetActive(true);
			smrq_taiwen.SetActive(false);
		}
		else if(SanguoPlayer.getPlayerLanguageType == 2){
			smrq.SetActive(false);
			smrq_yinwen.SetActive(true);
			smrq_hanwen.SetActive(false);
			smrq_taiwen.SetActive(false);
		}
		else if(SanguoPlayer.getPlayerLanguageType == 3){
			smrq.SetActive(false);
			smrq_yinwen.SetActive(false);
			smrq_hanwen.SetActive(false);
			smrq_taiwen.SetActive(true);
		}
		
		objEffect.SetActive(true);
		yield return new WaitForSeconds(2f);
		
		ObjUI.SetActive(true);
		
		yield return new WaitForSeconds(0.5f);
		objEffect.SetActive(false);
		
		//开始引导
		SanguoPlayer.instance.isGuideDaozei = true;
		GuideManage.getInstance.isGuide();
	}
	
	/// <summary>
	/// Clears the boss, so a later mode-2 screen opened without a new boss shows none.
	/// </summary>
	void OnDestroy(){
		m_selfInvasion = null;
	}
}
