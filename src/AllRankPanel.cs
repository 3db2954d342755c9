/*
 * Shows a two-level leaderboard. initData builds a fixed tree of six categories, each holding two
 * or three boards, and showPage1Index and showPage2Index select one board in it. initWidget pushes
 * the panel's UI id, selects the requested board, moves the panel into view and fills a pool of 50
 * row objects once. It then calls updateUI, which redraws the menu, sets the title and asks the
 * server for that board. The reply fills allRankSatge, and updateScrollViewRank lays rows out from
 * the pool. A like on a row goes through callRankPrefab and returnRankPrefab.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// One leaderboard row, read from a rank reply or appended as padding by sortRank.
/// </summary>
public class AllRankBase 
{
	public AllRankPanel.AllRankType type;
	public int rank; 
	public string name;
	public int iconSid;
	public int value;
	public int zanValue;
}

public class AllRankPanel : MonoBehaviour 
{
	public static AllRankPanel instance; 
	
	public GameObject CacheRankNode;

	/// <summary>
	/// Index of the open category in allRankList; showPage2Index is the board within its
	/// childDatas. Every lookup of the current board uses both, so they must stay in range of the
	/// tree built by initData.
	/// </summary>
	private int showPage1Index;
	private int showPage2Index;

	public GameObject scrollViewPage;
	public GameObject cellObjPage;
	public GameObject rootNodePage;
	/// <summary>
	/// Submenu buttons reused for whichever category is open. It needs at least three entries, the
	/// most boards any category holds.
	/// </summary>
	public GameObject[] rankPage;

	public GameObject scrollViewRank;
	public GameObject cellObjRank;
	public GameObject rootNodeRank;

	public UILabel rankNameLabel;
	public UILabel rankTishiLabel;

	private List<RankNodeData> allRankList = new List<RankNodeData>();
	private List<AllRankBase> allRankSatge = new List<AllRankBase>();
	
	/// <summary>
	/// Pool entry; isCan is set true when the row is released and false while it is shown.
	/// </summary>
	private class CacheRankData
	{
		public GameObject prefab;
		public bool isCan;
		
	}

	/// <summary>
	/// ART_Page1Min and ART_Page1Max bracket the category values, and ART_Page2Min and ART_Page2Max
	/// bracket the board values. callRankPage uses the first pair to tell a category click from a
	/// board click. ART_Node, the default, selects the first board.
	/// </summary>
	public enum AllRankType
	{
		ART_Node = 0,
		ART_Page1Min,
		ART_Stage,
		ART_Player,
		ART_Activity,
		ART_Guild,
		ART_Arena,
		ART_Praise,
		ART_Page1Max,
		ART_Page2Min,
		ART_StageXJ,
		ART_StageJD,
		ART_StageDZJS,
		ART_PlayerDJ,
		ART_PlayerPVEZDL,
		ART_ActivityZSJS,
		ART_ActivityBOSS,
		ART_ActivityYXTJ,
		ART_GuildDJ,
		ART_GuildJRGX,
		ART_ArenaPM,
		ART_ArenaZDL,
		ART_PraiseGR,
		ART_PraiseGH,
		ART_Page2Max,
	}

	public class RankNodeData
	{
		public string name;
		public AllRankType type;
		public string iconName = string.Empty;
		public List<RankNodeData> childDatas = new List<RankNodeData>();
	}

	/// <summary>
	/// Server board ids, one bit each; getServerRankType maps the open board to one of these.
	/// </summary>
	public static int RANK_ROLE_LV = 1;
	public static int RANK_ROLE_ATT = 2;
	public static int RANK_ARENA_SORT = 4;
	public static int RANK_ARENA_ATT = 8;
	public static int RANK_FB_STAR = 16;
	public static int RANK_FB_JD = 32;
	public static int RANK_FB_THIEF =64;
	public static int RANK_ACTIVITY_BOSS = 128;
	public static int RANK_GANG_LV = 256;
	public static int RANK_GANG_DAILYCONTRIBUTES=512;
	public static int RANK_PRAISE_ROLE = 1024;
	public static int RANK_PRAISE_GANG = 2048;
	public static int RANK_PRAISE_HERO = 4096;
	public static int RANK_ACTIVITY_QUIZ = 8192;
	
	private bool Praise = false;
	public bool IsPraise
	{
		get{return Praise;}
		set{Praise = value;}
	}

	void Awake()
	{
		instance = this; 
		this.gameObject.transform.localPosition = new Vector3(5000, 5000, 0);
	}
	

	// Use this for initialization
	public void initWidget (AllRankType type = AllRankType.ART_Node) 
	{
		// Paired with PopUIID in OnBackClicked.
		WQPUIManage.Instance.PushUIID (WQPUIID.UIIDPaihangbang);

		// initData must run before SetShowPageIndex, which searches the tree. initUI must fill the
		// pool before any reply reaches updateScrollViewRank.
		initData ();

		SetShowPageIndex(type);

		this.gameObject.transform.localPosition = new Vector3(0, 0, 0);

		SanguoPlayer.getObjByName(this.gameObject, "TopComPrefab").GetComponent<TopComPrefab> ().initWidget (TopComType.TCT_AllRank, OnBackClicked, LocalizationLoader.getNS(30024));	

		initUI ();

		updateUI ();

		scrollViewPage.GetComponent<UIScrollView>().ResetPosition();
		scrollViewRank.GetComponent<UIScrollView>().ResetPosition();
	}
	

	
	/// <summary>
	/// Rebuilt on every open. The order of the Add calls fixes the menu order and the meaning of
	/// showPage1Index: player 0, praise 1, arena 2, stage 3, activity 4, guild 5.
	/// </summary>
	private void initData()
	{
		allRankList.Clear();
		
		// RANK_PLAYER
		RankNodeData rankNodeDataPlayer = new RankNodeData();
		rankNodeDataPlayer.name = LocalizationLoader.getNS(40483);
		rankNodeDataPlayer.iconName = "0yingxiongbeibao2";
		rankNodeDataPlayer.type = AllRankType.ART_Player;

		RankNodeData rankNodeRoleDJ = new RankNodeData();
		rankNodeRoleDJ.name = LocalizationLoader.getNS(40484);
		rankNodeRoleDJ.type = AllRankType.ART_PlayerDJ;

		RankNodeData rankNodePVEZDL = new RankNodeData();
		rankNodePVEZDL.name = LocalizationLoader.getNS(40485);
		rankNodePVEZDL.type = AllRankType.ART_PlayerPVEZDL;

		rankNodeDataPlayer.childDatas.Add(rankNodeRoleDJ);
		rankNodeDataPlayer.childDatas.Add(rankNodePVEZDL);
		allRankList.Add(rankNodeDataPlayer);



		RankNodeData rankNodeDataPraise = new RankNodeData();
		rankNodeDataPraise.name = LocalizationLoader.getNS(40480);
		rankNodeDataPraise.iconName = "0juexing";
		rankNodeDataPraise.type = AllRankType.ART_Praise;
		

		RankNodeData rankNodeRolePraise = new RankNodeData();
		rankNodeRolePraise.name = LocalizationLoader.getNS(40481);
		rankNodeRolePraise.type = AllRankType.ART_PraiseGR;
		
		RankNodeData rankNodeGuildPraise = new RankNodeData();
		rankNodeGuildPraise.name = LocalizationLoader.getNS(40482);
		rankNodeGuildPraise.type = AllRankType.ART_PraiseGH;
		
		rankNodeDataPraise.childDatas.Add(rankNodeRolePraise);
		rankNodeDataPraise.childDatas.Add(rankNodeGuildPraise);
		allRankList.Add(rankNodeDataPraise);
		
		// RANK_ARENA
		RankNodeData rankNodeDataArena = new RankNodeData();
		rankNodeDataArena.name = LocalizationLoader.getNS(40486);
		rankNodeDataArena.iconName = "0jinji";
		rankNodeDataArena.type = AllRankType.ART_Arena;
		
		RankNodeData rankNodeArenaPM = new RankNodeData();
		rankNodeArenaPM.name = LocalizationLoader.getNS(40486);
		rankNodeArenaPM.type = AllRankType.ART_ArenaPM;
		
		RankNodeData rankNodeArenaZDL = new RankNodeData();
		rankNodeArenaZDL.name = LocalizationLoader.getNS(40487);
		rankNodeArenaZDL.type = AllRankType.ART_ArenaZDL;
		
		rankNodeDataArena.childDatas.Add(rankNodeArenaPM);
		rankNodeDataArena.childDatas.Add(rankNodeArenaZDL);
		allRankList.Add(rankNodeDataArena);
		
		// RANK_STAGE
		RankNodeData rankNodeDataStage = new RankNodeData();
		rankNodeDataStage.name = LocalizationLoader.getNS(40488);
		rankNodeDataStage.iconName = "0guanka";
		rankNodeDataStage.type = AllRankType.ART_Stage;
		
		RankNodeData rankNodeStageXJ = new RankNodeData();
		rankNodeStageXJ.name = LocalizationLoader.getNS(40489);
		rankNodeStageXJ.type = AllRankType.ART_StageXJ;
		
		RankNodeData rankNodeStageJD = new RankNodeData();
		rankNodeStageJD.name = LocalizationLoader.getNS(40490);
		rankNodeStageJD.type = AllRankType.ART_StageJD;
		
		RankNodeData rankNodeStageDZJS = new RankNodeData();
		rankNodeStageDZJS.name = LocalizationLoader.getNS(40491);
		rankNodeStageDZJS.type = AllRankType.ART_StageDZJS;
		
		rankNodeDataStage.childDatas.Add(rankNodeStageXJ);
		rankNodeDataStage.childDatas.Add(rankNodeStageJD);
		rankNodeDataStage.childDatas.Add(rankNodeStageDZJS);
		allRankList.Add(rankNodeDataStage);

        // RANK_ACTIVITY
        RankNodeData rankNodeDataActivity = new RankNodeData();
        rankNodeDataActivity.name = LocalizationLoader.getNS(40492);
        rankNodeDataActivity.iconName = "0shilian";
        rankNodeDataActivity.type = AllRankType.ART_Activity;

        RankNodeData rankNodeActivityZSJS = new RankNodeData();
        rankNodeActivityZSJS.name = LocalizationLoader.getNS(40727);
        rankNodeActivityZSJS.type = AllRankType.ART_ActivityZSJS;

		RankNodeData rankNodeActivityBOSS = new RankNodeData();
		rankNodeActivityBOSS.name = LocalizationLoader.getNS(40493);
		rankNodeActivityBOSS.type = AllRankType.ART_ActivityBOSS;

		RankNodeData rankNodeActivityYXTJ = new RankNodeData();
		rankNodeActivityYXTJ.name = LocalizationLoader.getNS(40728);
		rankNodeActivityYXTJ.type = AllRankType.ART_ActivityYXTJ;
		
		rankNodeDataActivity.childDatas.Add(rankNodeActivityZSJS);
		rankNodeDataActivity.childDatas.Add(rankNodeActivityBOSS);
		rankNodeDataActivity.childDatas.Add(rankNodeActivityYXTJ);
		allRankList.Add(rankNodeDataActivity);
		
		// RANK_GUILD
		RankNodeData rankNodeDataGuild = new RankNodeData();
		rankNodeDataGuild.name = LocalizationLoader.getNS(40494);
		rankNodeDataGuild.iconName = "0gonghui";
		rankNodeDataGuild.type = AllRankType.ART_Guild;
		
		RankNodeData rankNodeGuildDJ = new RankNodeData();
		rankNodeGuildDJ.name = LocalizationLoader.getNS(40495);
		rankNodeGuildDJ.type = AllRankType.ART_GuildDJ;
		
		RankNodeData rankNodeGuildYCZS= new RankNodeData();
		rankNodeGuildYCZS.name = LocalizationLoader.getNS(40496);
		rankNodeGuildYCZS.type = AllRankType.ART_GuildJRGX;
		
		rankNodeDataGuild.childDatas.Add(rankNodeGuildDJ);
		rankNodeDataGuild.childDatas.Add(rankNodeGuildYCZS);
		allRankList.Add(rankNodeDataGuild);
	}
	

	
	private void SetShowPageIndex(AllRankType type)
	{
		// Finds the category and board holding the requested board type; ART_StageJD, for example,
		// gives 3 and 1. A type found in no category, such as a category value, leaves both
		// indices as they were after the last open.
		if(type == AllRankType.ART_Node)
		{
			showPage1Index = 0;
			showPage2Index = 0;
			return;
		}
		
		for(int ii = 0; ii < allRankList.Count; ii++)
		{
			RankNodeData rankNodeData = allRankList[ii];
			
			int jj = 0;
			for(; jj < rankNodeData.childDatas.Count; jj++)
			{
				if(rankNodeData.childDatas[jj].type == type)
				{
					showPage1Index = ii;
					showPage2Index = jj;
					
					break;
				}
			}
			
			// The inner break only leaves the inner loop; jj still below the count tells the outer
			// loop that a match was found.
			if(jj < rankNodeData.childDatas.Count)
			{
				break;
			}
		}
	}

	private void initUI()
	{
		// Filled once and kept across openings. Rows are taken from the pool by index, so a board
		// can show at most 50 rows.
		if(CacheRankPrefab.Count <= 0)
		{
			for(int ii = 0; ii < 50; ii++)
			{
				GameObject prefabTemp = Instantiate(cellObjRank) as GameObject;
				prefabTemp.transform.parent = CacheRankNode.transform;
				prefabTemp.SetActive(false);
				
				
				CacheRankData tempData = new CacheRankData();
				tempData.prefab = prefabTemp;
				tempData.isCan = true;
				
				CacheRankPrefab.Add(tempData);
			}
		}
		
		
	}







	/// <summary>
	/// 更新页面
	/// </summary>
	private void updateUI()
	{

		// Redraws the menu, sets the title from the open board's name and requests that board's
		// data. The hint text depends on whether the open category is the praise one.
		updateScrollViewPage();

		rankNameLabel.text = allRankList[showPage1Index].childDatas[showPage2Index].name + LocalizationLoader.getNS(40497);

		callRankData();
		if(allRankList[showPage1Index].type == AllRankType.ART_Praise)
		{
			rankTishiLabel.text = LocalizationLoader.getNS(40650);	
		}
		else
		{
			rankTishiLabel.text = "[C69E6B]" + LocalizationLoader.getNS(40659) +"[-]";
		}


	}
	
	private int getServerRankType()
	{
		// Every board built by initData has a mapping, so -1 comes only from a board outside that
		// tree. The hero board ART_ActivityYXTJ maps to RANK_PRAISE_HERO.
		AllRankType rankType = allRankList[showPage1Index].childDatas[showPage2Index].type;
		
		if(rankType == AllRankType.ART_PlayerDJ)return RANK_ROLE_LV;
		if(rankType == AllRankType.ART_PlayerPVEZDL)return RANK_ROLE_ATT;
		if(rankType == AllRankType.ART_ArenaPM)return RANK_ARENA_SORT;
		if(rankType == AllRankType.ART_ArenaZDL)return RANK_ARENA_ATT;
		if(rankType == AllRankType.ART_StageXJ)return RANK_FB_STAR;
		if(rankType == AllRankType.ART_StageJD)return RANK_FB_JD;
		if(rankType == AllRankType.ART_StageDZJS)return RANK_FB_THIEF;
		if(rankType == AllRankType.ART_ActivityBOSS)return RANK_ACTIVITY_BOSS;
		if(rankType == AllRankType.ART_GuildDJ)return RANK_GANG_LV;
		if(rankType == AllRankType.ART_GuildJRGX)return RANK_GANG_DAILYCONTRIBUTES;
		if(rankType == AllRankType.ART_PraiseGR)return RANK_PRAISE_ROLE;
		if(rankType == AllRankType.ART_PraiseGH)return RANK_PRAISE_GANG;
		if(rankType == AllRankType.ART_ActivityZSJS)return RANK_ACTIVITY_QUIZ;
		if(rankType == AllRankType.ART_ActivityYXTJ)return RANK_PRAISE_HERO;
		return -1;
	}

	// 排序
	private void sortRank()
	{
		// Sorts nothing and changes only the hero board. Each hero sid in the template's
		// levelUpExpsInts that is absent from the reply is appended with value 0, zero likes and
		// the next rank. With five listed heroes and three in the reply, the other two become
		// ranks 4 and 5 in template order. Hero names are parsed from the template as localization
		// keys.
		AllRankType rankType = allRankList[showPage1Index].childDatas[showPage2Index].type;
		if(rankType == AllRankType.ART_ActivityYXTJ)
		{
			//请求的数据进行数据组装
			PlayerTemplate playerTemple = PlayerTemplate.getTemplate(PlayerTemplate.sanguoHeroRankSid);
			int heroNumber = allRankSatge.Count;//获取当前英雄
			if(heroNumber == playerTemple.levelUpExpsInts.Length)//如果当前英雄数量与配置数量相等则不需要补充所有英雄数据
				return;
			for(int ii=0;ii<playerTemple.levelUpExpsInts.Length;ii++)
			{
				int jj = 0;
				for(;jj< heroNumber;jj++)
				{
					if(allRankSatge[jj].iconSid == playerTemple.levelUpExpsInts[ii])
					{
						break;
					}
				}
				if(jj >= heroNumber)
				{
					HeroTemplate heroTemplate = HeroTemplate.getTemplate(playerTemple.levelUpExpsInts[ii]);
					AllRankBase allRankBase = new AllRankBase();
					allRankBase.name = LocalizationLoader.getNS(System.Int32.Parse(heroTemplate.name));
					allRankBase.rank = allRankSatge.Count + 1;
					allRankBase.iconSid = heroTemplate.sid;
					allRankBase.value =0;
					allRankBase.type = allRankList[showPage1Index].childDatas[showPage2Index].type;
					allRankBase.zanValue = 0;
					
					allRankSatge.Add(allRankBase);
				}
			}
		}
	}
	
	/// <summary>
	/// Pool entries used by the last layout; the next layout hands them back first.
	/// </summary>
	private int CacheCount = 0;
	
	private List<CacheRankData> CacheRankPrefab = new List<CacheRankData>();
	
	private void updateScrollViewRank()
	{
		// Frees the previous rows back under CacheRankNode before padding and laying out the new
		// list, one pool entry per row in order.
		for(int ii = 0; ii < CacheCount; ii++)
		{
			CacheRankPrefab[ii].isCan = true;
			CacheRankPrefab[ii].prefab.transform.parent = CacheRankNode.transform;
			CacheRankPrefab[ii].prefab.SetActive(false);
		}
		
		sortRank();

		CacheCount = 0;
		
		int spaceHeight = 0;
		
		int everyHeight = 92;
		
		for(int ii = 0; ii < allRankSatge.Count; ii++)
		{
			GameObject prefab = CacheRankPrefab[ii].prefab;
			CacheRankPrefab[ii].isCan = false;
			
			prefab.SetActive(true);
			prefab.transform.parent = rootNodeRank.transform;
			prefab.transform.localScale = new Vector3(1, 1, 1);
			// Rows are 92 units apart, centred half a row down: row 0 sits at y = -46 and row 2 at
			// y = -230.
			prefab.transform.localPosition = new Vector3(0, -1 * (spaceHeight + everyHeight / 2), 0);
			
			AllRankPrefab rankPrefab = prefab.GetComponent<AllRankPrefab>();
			
			rankPrefab.initWidget(allRankSatge[ii], callRankPrefab);
			
			spaceHeight += everyHeight;
			
			CacheCount++;
		}
		// Turning the root off and on makes Unity run OnDisable and OnEnable on the new rows
		// before the scroll view is reset.
		rootNodeRank.SetActive(false);
		rootNodeRank.SetActive(true);
		scrollViewRank.GetComponent<UIScrollView>().ResetPosition();
	}

	/// <summary>
	/// Category buttons made by the last menu rebuild; they are destroyed at the start of the next
	/// one.
	/// </summary>
	private ArrayList listPage = new ArrayList();


	private void updateScrollViewPage()
	{
		// Category buttons are 65 units tall. Right after the open category, its boards are placed
		// from rankPage at 52 units each, which pushes later categories down. With category 0 open
		// and two boards, category 0 sits at y = -32, its boards at -91 and -143, and category 1
		// at -201.
		for(int ii = 0; ii < listPage.Count; ii++)
		{
			Destroy((GameObject)listPage[ii]);
		}
		
		listPage.Clear();

		int spaceHeight = 0;

		int everyHeightPage = 65;
		int everyHeightRank = 52;

		for(int ii = 0; ii < allRankList.Count; ii++)
		{
			GameObject prefab = Instantiate(cellObjPage) as GameObject;
			
			prefab.transform.parent = rootNodePage.transform;
			prefab.transform.localScale = new Vector3(1, 1, 1);
			prefab.transform.localPosition = new Vector3(0, -1 * (spaceHeight + everyHeightPage / 2), 0);
			
			AllRankPagePrefab rankPrefab = prefab.GetComponent<AllRankPagePrefab>();
			
			rankPrefab.initWidget(callRankPage, allRankList[ii]);

			spaceHeight += everyHeightPage;
			
			listPage.Add(prefab);

			if(showPage1Index == ii)
			{
				rankPrefab.setHi(true);

				for(int jj = 0; jj < rankPage.Length; jj++)
				{

					// Hides every submenu button first, so those past this category's board count
					// stay hidden.
					rankPage[jj].SetActive (false);
					rankPage[jj].transform.localPosition = new Vector3(0, 0, 0);
				}
		
				for(int jj = 0; jj < allRankList[ii].childDatas.Count; jj++)
				{
					rankPage[jj].SetActive (true);

					AllRankPagePrefab rankPagePrefab = rankPage[jj].GetComponent<AllRankPagePrefab>();
					
					rankPagePrefab.initWidget(callRankPage, allRankList[ii].childDatas[jj]);

					rankPage[jj].transform.localPosition = new Vector3(-6, -1 * (spaceHeight + everyHeightRank /2), 0);
					spaceHeight += everyHeightRank;

					if(showPage2Index == jj)
					{
						rankPagePrefab.setHi(true);
					}
				}
			}
		}


	}
	
	private void callRankPage(AllRankType type)
	{
		// A category click switches only if it differs from the open one, then resets to that
		// category's first board. A board click searches only the open category. Clicking the
		// current selection does nothing; any other change redraws the whole UI and requests data
		// again.
		if(type > AllRankType.ART_Page1Min && type < AllRankType.ART_Page1Max)
		{
			if(allRankList[showPage1Index].type != type)
			{
				for(int ii = 0; ii < allRankList.Count; ii++)
				{
					if(allRankList[ii].type == type)
					{
						showPage1Index = ii;
						break;
					}
				}
				
				showPage2Index = 0;
				updateUI();
			}
			
		}
		else
		{
			if(allRankList[showPage1Index].childDatas[showPage2Index].type != type)
			{
				for(int ii = 0; ii < allRankList[showPage1Index].childDatas.Count; ii++)
				{
					if(allRankList[showPage1Index].childDatas[ii].type == type)
					{
						showPage2Index = ii;
						break;
					}
				}
				
				updateUI();
			}
		}
	}
	
	private void callRankData()
	{
		SanguoNetAllRank netAll = new SanguoNetAllRank();
		// A reply is read with its board's layout, so one that comes after its board was left is dropped.
		int type = getServerRankType();
		netAll.getAllRank(type, m => { if (type == getServerRankType()) returnRankData(m); });
	}
	
	private void returnRankData(NetMessageModel message)
	{
		// Reads in wire order: a result byte and the praise flag, then one extra long for the
		// praise boards, one extra long for the hero board and one long for every board. A byte
		// count of rows follows, each row a name, icon sid, value and like count. Ranks are
		// 1-based in received order, and praise boards force IsPraise to true.
		allRankSatge.Clear();
		
		byte result = message.ReadByte();
		IsPraise = message.ReadBool();
		
		
		AllRankType RankType = allRankList[showPage1Index].childDatas[showPage2Index].type;
		if(RankType == AllRankType.ART_PraiseGR || RankType == AllRankType.ART_PraiseGH){
			IsPraise = true;
			message.ReadLong();
		}
		if (RankType == AllRankType.ART_ActivityYXTJ) {
			message.ReadLong();
		}
		message.ReadLong();
		
		int num = message.ReadByte();
		for(int ii = 0; ii < num; ii++)
		{
			AllRankBase rankBase = new AllRankBase();
			
			rankBase.name = message.ReadString ();
			rankBase.rank = ii + 1;
			rankBase.iconSid = message.ReadInt ();
			rankBase.value = message.ReadInt ();
			rankBase.type = allRankList[showPage1Index].childDatas[showPage2Index].type;
			rankBase.zanValue = message.ReadInt ();
			
			allRankSatge.Add(rankBase);			
		}
		
		updateScrollViewRank();
	}
	
	/// <summary>
	/// Row whose like request is in flight; the reply adds one to its like count.
	/// </summary>
	private AllRankBase bufData;
	
	private void callRankPrefab(AllRankBase data)
	{
		bufData = data;
		
		SanguoNetAllRank netAll = new SanguoNetAllRank();
		
		// callRankPrefab is handed to each row by updateScrollViewRank. It sends the open board's
		// id with the row's name and icon sid.
		netAll.getDianzan(getServerRankType(), data.name, data.iconSid, returnRankPrefab);
	}
	
	
	private void returnRankPrefab(NetMessageModel message)
	{

		// If the award flag is set, one reward is read and shown in a popup. The hero board is
		// then fetched again from the server. Other boards add one like to bufData and lay the
		// rows out again without a request.
		byte result = message.ReadByte();
		bool isAward = message.ReadBool();
		if(isAward)
		{
			ArrayList rewards = new ArrayList ();
			rewards.Add (message.ReadReward ());
			AwardPopupPanel.instance.initWidget (rewards, null, AwardPopupPanel.AwakePopupType.APT_Node);
		}

		AllRankType RankType = allRankList[showPage1Index].childDatas[showPage2Index].type;
		if (RankType == AllRankType.ART_ActivityYXTJ) {
			callRankData();			
		}
		else 
		{
			bufData.zanValue++;
		

			IsPraise = true;
			updateScrollViewRank();
		}
	}

	// Close this widget
	public void OnBackClicked()
	{
		// Pops the UI id pushed in initWidget, then parks the panel offscreen as Awake does.
		WQPUIManage.Instance.PopUIID ();
		this.gameObject.transform.localPosition = new Vector3(5000, 5000, 0);
	}
}
