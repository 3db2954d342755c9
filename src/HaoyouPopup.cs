/*
 * Lists helper entries for a stage, then starts that stage's battle either with no helper or with
 * the selected helper's hero. initHaoyouPopup stores the stage sid, team index and helper list,
 * then updateUI rebuilds the scroll cells from that list. A refresh asks the server for a new
 * list, refills the same list, rebuilds the cells and starts a short countdown that Update ticks
 * down. Both battle paths end in returnZhuzhengHaoyou and readBattleMessage, which either shows
 * the stage failure or fills Field.battleInfo and loads the loading scene. selectedPlayerID and
 * helperName are public and are only reset here, not chosen.
 */
using System.Collections;
using UnityEngine;

public class HaoyouPopup : SanguoPanel
{	
	/// <summary>
	/// Holds the caller's own ArrayList, so helperreturn clearing and refilling it also changes the
	/// list the caller passed in.
	/// </summary>
	private System.Collections.ArrayList m_helperList;
	
	/// <summary>
	/// Cell objects made by updateUI, kept so the next rebuild can destroy them before making new
	/// ones.
	/// </summary>
	private ArrayList cellArray = new ArrayList();
	public UIScrollView scrollView;
	
	public GameObject friendCell;
	public GameObject rootNode;
	
	/// <summary>
	/// -1 means no helper; OnBattleClicked resets it and sends it as the helper id.
	/// </summary>
	public long selectedPlayerID = -1;
	
	private int m_guankaSid;
	
	private int m_duiwuIndex;
	public string helperName;
		
	public static HaoyouPopup instance;
	
	//update
	public GameObject updateNoSprite;
	public UILabel updateLabel;
	public UILabel updateTimeLabel;
	public UILabel tiliLabel;
	public UILabel yaoqinghaoyouLabel;
	public UILabel zhijiejinruLabel;
	
	private int showTime;	// 显示的时间
	private float bufferTime;	// 累计的时间
	private int bufferMaxTime = 3;	//倒数最大时间
	/// <summary>
	/// Gates the countdown in Update; only beginTime turns it on.
	/// </summary>
	private bool isShow = false;
	
	private SanguoHero helperHero;
	private System.Collections.ArrayList helperEquipList;
	
	void initLabel()
	{
		yaoqinghaoyouLabel.text = LocalizationLoader.getNS(40195);
		zhijiejinruLabel.text = LocalizationLoader.getNS(40196);
		updateLabel.text = LocalizationLoader.getNS(40709);
	}
	
	void Update()
	{
		if(isShow)
		{
			this.bufferTime += Time.deltaTime;
			// Subtracting 1 instead of zeroing keeps the leftover fraction, e.g. 1.02 becomes
			// 0.02. With bufferMaxTime 3, three ticks bring showTime to 0 and hide updateNoSprite.
			if (this.bufferTime >= 1)
			{
				//稍微有一些误差，可以进行细微的调整
				this.bufferTime -= 1;
				this.showTime--;
				if (this.showTime <= 0)
				{
					this.isShow = false;
					updateNoSprite.SetActive(false);
				}
				this.updateTime();
			}
		}
	}
	
	/*用于开始倒计时*/
	private void beginTime()
	{
		this.showTime = this.bufferMaxTime;
		this.bufferTime = 0;
		this.isShow = true;
		updateNoSprite.SetActive(true);
		this.updateTime();
	}
	/*用于更新时间的字符串*/
	private void updateTime()
	{
		// For example 3 seconds shows "00:03" and 125 shows "02:05".
		int showMinute = this.showTime / 60;
		int showSecond = this.showTime % 60;
		
		updateTimeLabel.text = showMinute.ToString("D2") + ":" + showSecond.ToString("D2");
	}
	
	void Start()
	{
		initLabel();
	}
	
	// Use this for initialization
	void Awake ()
	{
		instance = this;
		onExit(false);
	}
	
	//创建助战
	public void initHaoyouPopup(int guankaSid, int duiwuIndex, System.Collections.ArrayList helperList)
	{
		isShow = false;
		updateNoSprite.SetActive(false);
		
		this.onEnter(false, false);
		
		// OnBackClicked hides the popup by moving it to (5000, 5000, 0), not by deactivating it;
		// this line brings it back.
		this.gameObject.transform.localPosition = new Vector3(0, 0, -800);
		
		m_guankaSid = guankaSid;
		m_duiwuIndex = duiwuIndex;
		m_helperList = helperList;
		updateUI();
	}
	
	void updateUI()
	{
		StageTemplate sst = StageTemplate.getTemplate(m_guankaSid);
		this.tiliLabel.text = sst.decrForce.ToString();
		for(int i = 0; i < cellArray.Count; i++)
		{
			UnityEngine.GameObject.Destroy((GameObject)cellArray[i]);
		}
		cellArray.Clear();
		// Cells stack downward, each placed at minus the sum of earlier heights: heights 100 and
		// 120 put cells at y 0 and -100, and a third at -220.
		float cellTotalHeight = 0;
		for(int i = 0; i < this.m_helperList.Count; i++)
		{
			GameObject cell = GameObject.Instantiate(friendCell) as GameObject;
			cell.transform.parent = rootNode.transform;
			cell.transform.localScale = new Vector3(1,1,1);
			
			FriendCell tempFriend = cell.GetComponent<FriendCell>();
			tempFriend.initFriend((Helper)m_helperList[i], m_duiwuIndex);
			Vector2 size = tempFriend.getSize();
			cell.transform.localPosition = new Vector3(0, -1 * cellTotalHeight, 0);
			cellTotalHeight += size.y;
			
			cellArray.Add(cell);
		}
		
		scrollView.ResetPosition();
		
	}
	
	public void OnBackClicked()
	{
		this.gameObject.transform.localPosition = new Vector3(5000, 5000, 0);
	}
	
	public void OnBattleClicked()
	{
		// Clears any earlier helper so the battle info is built with no helper hero.
		helperHero = null;
		helperEquipList = null;
		selectedPlayerID = -1;
		SanguoNetStage netStage = new SanguoNetStage();
		netStage.getZhandou(false, m_guankaSid, -1, m_duiwuIndex, returnZhuzhengHaoyou);
	}
	
	//没有得到助战
	public void getHelperInfo()
	{
		SanguoNetStage netStage = new SanguoNetStage();
		netStage.getHelperInfo(selectedPlayerID, helperinfoReturn);
	}
	
	//得到助战后的回调
	public  void helperinfoReturn(NetMessageModel message)
	{
		Debug.Log("helperinfoReturn");
		
		// Skips a leading byte, then reads the hero and its equipment list through the out
		// parameter.
		message.ReadByte();
		helperHero = message.ReadHero(false, out helperEquipList);
		Debug.Log(helperHero.id + " "+helperHero.sid + " " + helperHero.awakenCount);
		SanguoNetStage netStage = new SanguoNetStage();
		netStage.getZhandou(false, m_guankaSid, selectedPlayerID, m_duiwuIndex, returnZhuzhengHaoyou);
	}
	
	//发完请求后，得到好友的数据
	public void returnZhuzhengHaoyou(NetMessageModel message)
	{
		//这个参数是没有用的。
		byte type = message.ReadByte();
		readBattleMessage(message);
	}
	
	//读好友信息
	public void readBattleMessage(NetMessageModel message)
	{
		// On failure StageDetail shows it and no scene is loaded.
		bool isStageFaliure = message.ReadBool();
		if(isStageFaliure)
		{
			StageDetail.instance.showDaozhe(message);
			return;
		}
		
		bool isShowReward = message.ReadBool();
		if (isShowReward)
		{
			SanguoReward reward = message.ReadReward();
			Field.reward = reward;//下一个场景的文件是StageReport，通过Field传送过去战斗结果奖励
		}
		//下面的操作是是否出现奖励品质的宝箱
		int chestId = 0;
		if (Field.reward != null)
		{
			chestId = Field.reward.getChestCount();
		}
		
		Field.battleInfo = BattleInfo.createTUITU(helperHero, selectedPlayerID, helperEquipList, m_guankaSid, 1, 0, m_duiwuIndex, chestId);
		
		bool isFriend = SanguoPlayer.instance.getPlayerIdInFriendList(selectedPlayerID);
		// The helper's name goes to battle info only when the helper is neither a robot nor a
		// friend.
		if (!SanguoPlayer.getHeroIsRobot(selectedPlayerID) && !isFriend)
		{
			Field.battleInfo.isPopHelper = true;
			Field.battleInfo.helperPlayerName = helperName;
		}
		else
		{
			Field.battleInfo.isPopHelper = false;
			Field.battleInfo.helperPlayerName = "";
		}	
		
		//清空关卡的临时缓存
		StageDetail.instance.setMorenDuiwu();
		
		LoadSceneData.loadSceneName = "sanguofx";
		LoadScene.setNoteTypeAndStageID(NoteType.Type_stage, m_guankaSid);
		Application.LoadLevel("LoadScene");
		
		//REYUN
		StageTemplate sst = StageTemplate.getTemplate(m_guankaSid);
		ReYun.Game_Quest(sst.nameInMap, QuestStatus.reyun_start, "关卡推图");
		
		SanguoPlayer.instance.setMaxStageSid();
	}
	
	//刷新助战列表
	public void OnUpdateClicked()
	{
		SanguoNetStage netStage = new SanguoNetStage();
		netStage.getHelperList(helperreturn);
	}
	
	//刷新助战列表后的回调
	public void helperreturn(NetMessageModel message)
	{
		// Layout is one skipped byte, a count byte (0 to 255), then that many helpers.
		message.ReadByte();
		int count = message.ReadByte();
		m_helperList.Clear();
		for(int i = 0; i < count; i++)
		{
			Helper tempHelper = message.ReadHelper();
			m_helperList.Add(tempHelper);
		}
		updateUI();
		
		// The countdown starts only after a refresh reply has been read.
		beginTime();
	}
}
