/*
 * Displays a daily sign-in reward grid and a cumulative sign-in gift, and lets the player claim
 * that gift. initWidget brings the widget on screen, caches its child objects once through initUI,
 * then initData either asks the server to open sign-in and refreshes on the reply, or refreshes
 * straight away. updateUI rebuilds the daily grid through scrollViewUI, then the gift column, and
 * sets whether the claim button responds. State is shared with SanguoPlayer.instance (signinCount,
 * todaySigninCount, isOpenActivityFirstTime) and with RunActivityPanel's entry flags, which
 * checkAnimCall updates once per entry.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ActivitySigninWidget :MonoBehaviour
{
	public static ActivitySigninWidget instance = null;

	void Awake()
	{
		instance = this; 
		// The widget is hidden by parking it far off screen rather than deactivating it;
		// initWidget moves it back and OnBackClicked parks it again.
		this.gameObject.transform.localPosition = new Vector3(5000f,5000f,0);
	}

	private ArrayList cellList = new ArrayList();
	private List<GameObject> giftCellList = new List<GameObject>();

	private GameObject itemBox;
	private GameObject rootNode;
	private GameObject GiftNode;
	private GameObject GetGiftButton;
	private GameObject GetGiftNoSprite;

	private UILabel LabelWTitle;
	private UILabel AllSigninLabel1;
	private UILabel AllSigninLabel2;
	private UILabel AllSigninNumberLabel;
	private UILabel GiftButtonLabel;
	private UILabel GiftButtonNoLabel;

	private bool isRead = false;

	private int[] directionData = new int[]{ 2, 2, 4, 1, 4, 1, 4, 2, 2, 2, 4, 1, 1, 1, 4, 2, 2, 4, 1 };


	Vector2 frameSize = new Vector2(120f, 120f);
	/// <summary>
	/// Grid spacing for scrollViewUI, with five cells per row: cell 7 goes to column 7%5=2 and row
	/// 7/5=1, so its position is (256, -120).
	/// </summary>
	int ww = 128;
	int hh = 120;

	private void initUI()
	{
		// Guard so object lookups, label texts and the click binding happen only on the first
		// initWidget call.
		if(isRead) {
			return;
		}

		this.rootNode = SanguoPlayer.getObjByName(this.gameObject, "rootNode");
		this.GiftNode = SanguoPlayer.getObjByName(this.gameObject, "GiftNode");
		this.GetGiftButton = SanguoPlayer.getObjByName(this.gameObject, "GetGiftButton");
		this.GetGiftNoSprite = SanguoPlayer.getObjByName(this.gameObject, "GetGiftNoSprite");

		this.LabelWTitle = SanguoPlayer.getObjByName(this.gameObject, "LabelWTitle").GetComponent<UILabel>();
		this.AllSigninLabel1 = SanguoPlayer.getObjByName(this.gameObject, "AllSigninLabel1").GetComponent<UILabel>();
		this.AllSigninLabel2 = SanguoPlayer.getObjByName(this.gameObject, "AllSigninLabel2").GetComponent<UILabel>();
		this.AllSigninNumberLabel = SanguoPlayer.getObjByName(this.gameObject, "AllSigninNumberLabel").GetComponent<UILabel>();
		this.GiftButtonLabel = SanguoPlayer.getObjByName(this.gameObject, "GiftButtonLabel").GetComponent<UILabel>();
		this.GiftButtonNoLabel = SanguoPlayer.getObjByName(this.gameObject, "GiftButtonNoLabel").GetComponent<UILabel>();
		
		this.LabelWTitle.text = LocalizationLoader.getNS(21302);
		this.AllSigninLabel1.text = LocalizationLoader.getNS(40817);
		this.AllSigninLabel2.text = LocalizationLoader.getNS(40776);
		this.GiftButtonLabel.text = LocalizationLoader.getNS(30032);
		this.GiftButtonNoLabel.text = LocalizationLoader.getNS(30032);

		this.itemBox = SanguoPlayer.getPrefabGameObject("UI/Prefab/itembox");
		UIEventListener.Get(this.GetGiftButton).onClick = ButClicked;;

		isRead = true;
	}

	public void initWidget()
	{
		this.gameObject.transform.localPosition = new Vector3(-110f, 0, 0);

		initUI();
		initData();
	}


	private void initData()
	{
		// The server request is sent only when the activity panel has not yet been entered and
		// this is the first opening; otherwise the current player data is shown directly.
		if(!RunActivityPanel.instance.isRunActivityPanelEnter)
		{
			if(SanguoPlayer.instance.isOpenActivityFirstTime)
			{
				SanguoNetFormations sanguoNetFormations = new SanguoNetFormations();
				sanguoNetFormations.setOpenSignIN(HandMegAfterOpenActivity);
			}
			else
			{
				this.updateUI();
			}
		}
		else
		{
			this.updateUI();
		}
	}

	/// <summary>
	/// Reply to the open-sign-in request. Setting todaySigninCount makes scrollViewUI play the
	/// stamp effect on the newest cell. Clearing isOpenActivityFirstTime sends later openings
	/// straight to updateUI.
	/// </summary>
	public void HandMegAfterOpenActivity(NetMessageModel message)
	{
		Debug.Log("请求开启签到返回处理");
		message.ReadByte();
		SanguoPlayer.instance.signinCount += 1;
		SanguoPlayer.instance.todaySigninCount = true;
		SanguoPlayer.instance.isOpenActivityFirstTime = false;
		
		updateUI();
	}
 
	public void updateUI()
	{
     

		scrollViewUI();

		// Old gift boxes are destroyed first so that repeated refreshes do not stack boxes.
		for(int i =0 ; i < giftCellList.Count; i++)
		{
			UnityEngine.Object.Destroy(giftCellList[i]);
		}
		giftCellList.Clear();

		// levelUpExpsInts is read as (sign-in threshold, prize sid) pairs, and needSignIn is
		// matched against the thresholds. Example: with [5,100,10,200,20,300] and needSignIn 5,
		// i=0 gives giftIdx 1 and prizeIdx 3 (prize 200), and the label reads count/10. With
		// needSignIn 0 the defaults pick the first pair.
		PlayerTemplate pt = PlayerTemplate.getTemplate(PlayerTemplate.sanguoAllSigninSid);

		int needSignIn = SanguoPlayer.instance.getStageDictValue(DailyState.CUMULATIVE_DAILYSIGN_AWARD_VALUE);
		int giftIdx = 0;
		int prizeIdx = 1;
		if(needSignIn > 0)
		{
			int i = 0;
			for(i = 0 ; i < pt.levelUpExpsInts.Length ; i+=2)
			{
				if(needSignIn == pt.levelUpExpsInts[i])
				{
					giftIdx = i / 2 + 1;
					prizeIdx = i + 3;
					break;
				}
			}
			// No threshold matched, so giftIdx goes past the last pair and the final branch below
			// is used.
			if(i >= pt.levelUpExpsInts.Length)
			{
				giftIdx = pt.levelUpExpsInts.Length / 2+1;
				prizeIdx = pt.levelUpExpsInts.Length - 1;
			}
		}
		// Clamp for a match on the last pair: needSignIn 20 in the example gives prizeIdx 7, which
		// becomes 5.
		if(prizeIdx >= pt.levelUpExpsInts.Length)
		{
			prizeIdx = pt.levelUpExpsInts.Length -1;
		}
		List<SanguoItem> listSanguoRewards = SanguoPlayer.getSanguoItemsByPrizeSid(pt.levelUpExpsInts[prizeIdx]);
		// At most three reward boxes are shown, stacked downward 110 units apart.
		for(int j =0 ; j < listSanguoRewards.Count && j < 3; j++)
		{
			GameObject box = GameObject.Instantiate(this.itemBox) as GameObject;
			box.transform.parent = this.GiftNode.transform;
			box.transform.localScale = new Vector3(0.8f,0.8f,1);
			box.transform.localPosition = new Vector3(0,-1*j*110);

			ItemBox ib = box.GetComponent<ItemBox>();
			ib.setItem(listSanguoRewards[j], -1);
			giftCellList.Add(box);
		}

		// giftIdx indexes the next unclaimed pair. Once it reaches the pair count, every tier is
		// used up and the button stays disabled.
		if(giftIdx < pt.levelUpExpsInts.Length/2)
		{
			//大于累计签到次数奖励设置
			this.AllSigninNumberLabel.text = SanguoPlayer.instance.signinCount + "/" + pt.levelUpExpsInts[giftIdx*2];
			if(SanguoPlayer.instance.signinCount >= pt.levelUpExpsInts[giftIdx*2])
			{
				this.GetGiftNoSprite.SetActive(false);
				// Turning the BoxCollider on or off is what makes the button clickable or not;
				// GetGiftNoSprite is shown whenever it is not clickable.
				this.GetGiftButton.GetComponent<BoxCollider>().enabled = true;
			}
			else
			{
				this.GetGiftNoSprite.SetActive(true);
				this.GetGiftButton.GetComponent<BoxCollider>().enabled = false;
			}
		}
		else{
			//最后设置
			this.AllSigninNumberLabel.text = SanguoPlayer.instance.signinCount + "/" + pt.levelUpExpsInts[pt.levelUpExpsInts.Length - 2];
			this.GetGiftNoSprite.SetActive(true);
			this.GetGiftButton.GetComponent<BoxCollider>().enabled = false;
		}
	}

	//如果是从签到进来的则开始动画
	private void checkAnimCall()
	{
		// Runs either as the stamp-effect callback or directly from scrollViewUI. Setting
		// isRunActivityPanelEnter to true makes any later call do nothing until the panel resets
		// that flag.
		if(!RunActivityPanel.instance.isRunActivityPanelEnter)
		{
			//检查是否在动画开始之前已经运行签到处理
			if(RunActivityPanel.instance.isRunOnEnter) {
				RunActivityPanel.instance.manuellyFinishBeginAnim();
			} else { //释放该锁
				RunActivityPanel.instance.isRunOnEnter = false;
			}
			//阻止出发两次的
			RunActivityPanel.instance.isRunActivityPanelEnter = true;
		}
	}

	private void scrollViewUI()
	{
		//设置
		for(int i = 0;i < cellList.Count; i++)
		{
			UnityEngine.Object.Destroy(cellList[i] as GameObject);
		}
		cellList.Clear();

		bool isNeedDefAnim = false;

		SigninTemplate nowTemp = SigninTemplate.getNowTemplate();
		// With no current template, no cells are built and checkAnimCall is not reached.
		if (nowTemp != null){
			for(int i = 0;i < nowTemp.awardsInts.Length; i++)
			{
				GameObject box = GameObject.Instantiate(this.itemBox) as GameObject;
				box.transform.parent = this.rootNode.transform;
				box.transform.localScale = new Vector3(0.8f,0.8f,1);
				box.transform.localPosition = new Vector3(ww*(i%5),-1 * hh *(i/5));

				ItemBox ib = box.GetComponent<ItemBox>();
				SanguoItem sanguoItem = SanguoPlayer.getFlaseSanguoItem(nowTemp.awardsInts[i][0],nowTemp.awardsInts[i][1],nowTemp.awardsInts[i][2]);
				ib.setItem(sanguoItem, -1);
				ib.setHeroKuang(true);
				
				//如果有vip要求则显示VIP等级
				if(nowTemp.awardsInts[i][3] > 0)
				{
					ib.VIPSprite.SetActive(true);
					ib.VIPLabel.text = string.Format(LocalizationLoader.getNS(40714),nowTemp.awardsInts[i][3]);
				}

				cellList.Add(box);
				// Cells below signinCount are marked as signed. With signinCount 3, cells 0 to 2
				// are marked. Cell 2 plays the effect only while todaySigninCount is set, and the
				// flag is cleared here so later refreshes do not replay it.
				if(i < SanguoPlayer.instance.signinCount)
				{
					//如果是今天签到显示特效
					if( i == SanguoPlayer.instance.signinCount - 1 && SanguoPlayer.instance.todaySigninCount)
					{
						SanguoPlayer.instance.todaySigninCount = false;
						ib.setQiandaoSprite(true,checkAnimCall);
						isNeedDefAnim = true;
					}else{
						ib.setQiandaoSprite(true,null);
					}

					ib.setNoSprite(true);
				}
			}
			//原来已经执行则启动第二阶段动画
			if(!isNeedDefAnim) {
				checkAnimCall();
			}
		}
	}
	
		
	public void OnBackClicked()
	{
		this.gameObject.transform.localPosition = new Vector3(5000f,5000f,0);
	}

	private void ButClicked(GameObject obj)
	{
		// Dispatches by the clicked object's name.
		switch(obj.name)
		{
		case "GetGiftButton":
			OnGetGiftClicked();
			break;
		}
	}

	private void OnGetGiftClicked()
	{
		SanguoNetFormations sanguoNetFormations = new SanguoNetFormations();
		sanguoNetFormations.getGiftSignin(CallGetGift);
	}

	private void CallGetGift(NetMessageModel message)
	{
		// The reply is a leading byte followed by the reward. The popup receives a one-element
		// list, and updateUI then re-reads the claimed threshold.
		message.ReadByte();
		SanguoReward reward = message.ReadReward();
		
		ArrayList rewardArray = new ArrayList();
		rewardArray.Add(reward);
		
		AwardPopupPanel.instance.initWidget(rewardArray,null,AwardPopupPanel.AwakePopupType.APT_Node);
		this.updateUI();
	}

}
