/*
 * Builds and runs the activity-selection screen: a horizontally scrolling grid of activity cards
 * built from GameActivityTemplate.manager, where picking a card routes by template sid to the
 * matching SanguoHome entry call. initWidget is the entry point; it resets the scroll panel,
 * destroys old cards and calls updateUI, which sets up the top bar and lays the cards out.
 * cellArray is shared by layout, reuse and the right-hand scroll hint, which Update refreshes
 * every frame. The world-boss card sends a network request instead, and its reply fills
 * UIBossBattlePanel's static fields before that panel opens.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

// 活动选择界面
public class GameActivityPanel : SanguoPanel {
	
	public static GameActivityPanel instance = null;
	
	public TopComPrefab topComPrefab;
	// Central  Work Area
	public GameObject cellObject;
	public GameObject rootNode;
	public GameObject scrollViewObj;
	private UIScrollView scrollView;
	private SpringPanel springPanel;
	private UIPanel scrollViewPanel;
	// 右边搓一搓
	public GameObject scrollHintObjR;
	
	/// <summary>
	/// Card GameObjects in template iteration order; updateScrollView's reuse branch relies on this
	/// matching index for index.
	/// </summary>
	private ArrayList cellArray = new ArrayList();
	private Vector2 cellSize = new Vector2(380f, 292f);
	
	private float scrollXX;

	// Use this for initialization
	void Awake () {
		
		setSanguoPanelInitData();
		instance = this;
		onExit( false );
	}

	void Update() {
		onFinished();
	}

	public void initWidget()
	{
		WQPUIManage.Instance.PushUIID(WQPUIID.UIIDShilian);
		onEnter( false, false );
		// Work Space
		scrollView = scrollViewObj.GetComponent<UIScrollView>();
		springPanel = scrollViewObj.GetComponent<SpringPanel>();
		scrollViewPanel = scrollViewObj.GetComponent<UIPanel>();
		scrollXX = 0;
		scrollViewPanel.transform.localPosition = new Vector3(0f, 0f, 0f);
		scrollViewPanel.clipOffset = new Vector2(0f, 0f);
		onFinished();
		for(int i = 0; i < cellArray.Count; i++)
		{
			Destroy( (GameObject)cellArray[i]);
		}
		cellArray.Clear();
		updateUI();	
	}

	public void updateUI()
	{
		// The back button in the top bar is wired to OnBackClicked.
		topComPrefab.initWidget(TopComType.TCT_GA, new Callback( OnBackClicked ), LocalizationLoader.getNS(40634));
		updateScrollView();
	}
	
	private void onFinished() {
		// With 8 or fewer cards the hint stays hidden. Otherwise it shows only while the panel x
		// is above -1, that is, still at or near its start position of 0.
		if (cellArray.Count <= 8) {
			scrollHintObjR.SetActive(false);	
			return;
		}
		scrollXX = scrollViewPanel.transform.localPosition.x;
		if (scrollXX > -1)
		{
			scrollHintObjR.SetActive(true);
		}
		else
		{
			scrollHintObjR.SetActive(false);
		}
	}

	private void updateScrollView(){
		// Reached with cards present only when updateUI is called without initWidget, because
		// initWidget empties cellArray first; existing cards then get new data without being
		// moved.
		if(cellArray.Count > 0)
		{
			int idx = 0;
			foreach( KeyValuePair<int, BaseTemplate> kvp in GameActivityTemplate.manager )
			{
				GameActivityTemplate temp = (GameActivityTemplate)kvp.Value;
				
				GameActivityPrefab cell = ((GameObject)cellArray[idx]).GetComponent<GameActivityPrefab>();
				cell.initWidget( temp, callGameActivity );
				idx++;
			}
			return ;
		}
		int col = 0;
		int size = 0;
		// All divisions below are integer: twoSize/2 = 287, oneSize/2 = 188, yAdd/2 = 91, so the
		// offsets are ±196 for size-1 cards and ±99 for size-2 cards.
		int twoSize = 574;
		int oneSize = 376;
		int yAdd = 182;
		
		dictSort();
		
		foreach( KeyValuePair<int, BaseTemplate> kvp in GameActivityTemplate.manager )
		{
			GameActivityTemplate temp = (GameActivityTemplate)kvp.Value;
			
			GameObject cell = Instantiate(cellObject) as GameObject;
			cell.transform.parent = rootNode.transform;
			cell.transform.localScale = new Vector3(1f, 1f, 1f);

			GameActivityPrefab cp = cell.GetComponent<GameActivityPrefab>();
			cp.initWidget( temp, callGameActivity );
			
			cellArray.Add(cell);
			// size is the running total of card sizes in the current column; the column ends and
			// col advances only when it reaches exactly 3.
			size = size + temp.size;
			
			float x = col * cellSize.x;
			float y = 0;
			
			// Example: a size-1 card then a size-2 card. The first has size == temp.size, so y =
			// +196; the second brings size to 3, so y = -99 and the next card starts a new column.
			// Three size-1 cards give +196, 0, -196.
			if (size == 3) {
				if (temp.size == 1) {
					y = -1 * (twoSize/2 - yAdd/2);
				} else if (temp.size == 2) {
					y = -1 * (twoSize/2 - oneSize/2);
				} else {
					y = 0;
				}
				col++;
				size = 0;
			} else if (size == temp.size) {
				if (temp.size == 1) {
					y = 1 * (twoSize/2 - yAdd/2);
				} else {
					y = 1 * (twoSize/2 - oneSize/2);
				}
			
			} else {
				y = 0;
			}
			
			cell.transform.localPosition = new Vector3(x, y, 0);
			
		}
		scrollView.ResetPosition();
	}
	
	/// <summary>
	/// Sorts nothing; it sets isOpen and isEnter on each template before the cards are built.
	/// </summary>
	private void dictSort() {
		foreach ( KeyValuePair<int, BaseTemplate> kvp in GameActivityTemplate.manager )
		{
			GameActivityTemplate temp = (GameActivityTemplate)kvp.Value;
			// 是否有开放条件
			if (temp.openFunSid != -1 && !BtnFunManager.getInstance().CheckBtnIsOpenBySid(temp.openFunSid, false)) {
				// isEnter is left as it was when the activity is locked.
				temp.isOpen = false;
			} else {
				temp.isOpen = true;
				temp.isEnter = true;
				if (temp.isOpen) {
					// 是否满足时间条件
					for (int i=0; i<temp.timeconditionsInt.Length; i++) {
						if (!SanguoPlayer.getConditionSidState(temp.timeconditionsInt[i], false)) {
							temp.isEnter = false;
							break;
						}
					}
				}
			}
			
		}
	}
	
	public void callGameActivity( GameActivityTemplate temp )
	{
		// Sids outside 10–17 do nothing.
		if (temp.sid == 10)
		{
			OnGoldClicked();
		}
		else if (temp.sid == 11)
		{
			OnBookClicked();
		}
		else if (temp.sid == 12)
		{
			OnLootClicked();
		}
		else if (temp.sid == 13)
		{
			OnExamClicked();
		}
		else if (temp.sid == 14)
		{
			OnMigongClicked();
		}
		else if (temp.sid == 15)
		{
			OnWorldBossClicked();
		}
		else if (temp.sid == 16)
		{
			OnLinkClicked();
		}
		else if (temp.sid == 17)
		{
			OnZhishiJSClicked();
		}
	}
	
	public void OnGoldClicked()
	{
		// The gold, book, loot and exam entries check their function sid first, with the second
		// argument true; the maze, link and ZhishiJS entries go straight in.
		if(BtnFunManager.getInstance().CheckBtnIsOpenBySid(10024, true))
		{
			Debug.Log("金币库");
			SanguoHome.instance.OnEnterGameActivityGoldEvtype();
		}
	}
	public void OnBookClicked()
	{
		if(BtnFunManager.getInstance().CheckBtnIsOpenBySid(10023, true))
		{
			Debug.Log("图书库");
			SanguoHome.instance.OnEnterGameActivityExpEvtype();
		}
	}
	public void OnLootClicked()
	{
		if(BtnFunManager.getInstance().CheckBtnIsOpenBySid(10026, true))
		{
			Debug.Log("抢夺战");
			SanguoHome.instance.onEnterGameActivityLoot();
		}
	}
	public void OnExamClicked()
	{
		if(BtnFunManager.getInstance().CheckBtnIsOpenBySid(10025, true))
		{
			Debug.Log("试练");
			SanguoHome.instance.OnEnterGameActivityDrillEvtype();
		}
	}
	public void OnMigongClicked()
	{
		SanguoHome.instance.OnEnterGameActivityMaze();
	}
	public void OnWorldBossClicked()
	{
		// 组织报文请求
		getBossBattleInfo();
	}
	public void OnLinkClicked()
	{
		SanguoHome.instance.OnEnterGameActivityLinkEvtype();
	}
	public void OnZhishiJSClicked()
	{
		SanguoHome.instance.OnEnterGameActivityZhishiJSEvtype();
	}

	public void getBossBattleInfo()
	{
		SanguoNetGameActivity net = new SanguoNetGameActivity();
		net.getBossBattleInfo(retunRequretGetBossBattleInfo);
	}
	public void retunRequretGetBossBattleInfo(NetMessageModel message)
	{
		Debug.Log("BOSS战信息返回");
		// Reads must follow the reply's field order exactly, or every later value is misread; this
		// first byte is read and discarded.
		message.ReadByte();
		UIBossBattlePanel.overTime = message.ReadInt();  ///< int：BOSS血量,或剩余时间
		UIBossBattlePanel.cdTime = message.ReadInt();  ///< int：冷却时间
		UIBossBattlePanel.bossSID = message.ReadInt(); ///< int：BOSSSID
		UIBossBattlePanel.bossLv = message.ReadInt();  ///< int：剩余时长,或该玩家等级
		UIBossBattlePanel.bossRestBlood = message.ReadInt(); ///< int：剩余血量
		UIBossBattlePanel.myRank = message.ReadInt();  ///< int：数自己排名
		UIBossBattlePanel.myHurt = message.ReadInt();  ///< int：数自己伤害
		// A single byte holds the count, so at most 255 special sids follow, each read as a short.
		byte num = message.ReadByte();   ///< byte：特色兵种数量
		// The list is cleared first, so only sids from this reply remain in m_specialHeroSid.
		UIBossBattlePanel.m_specialHeroSid.Clear();
		for (int i = 0; i < num; i++) {
			UIBossBattlePanel.m_specialHeroSid.Add( message.ReadShort());  ///< int：特色兵种
		}
		
		// The boss panel is opened only after all its static fields are filled.
		UIBossBattlePanel.instance.initWidget();
	}
	
	public void OnBackClicked()
	{
		// Resets the current screen id to 0, hides this panel and hands control back to
		// SanguoHome.
		GuideManage.getInstance.setCurrentScreneID(0);
		onExit( false );
		SanguoHome.instance.onExitGameActivity();
	}
}
