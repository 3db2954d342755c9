/*
 * Panel that trades diamonds for gold a limited number of times. Start binds the labels and both
 * buttons to FunBtnClick and draws the counts. A buy click checks the limit and the diamond
 * balance before sending the request. retunBuyGold reads the reply, shows the reward, advances the
 * static BuyCount and redraws.
 */
using UnityEngine;
using System.Collections;

public class UiGoldAdd : MonoBehaviour {
	private GameObject btnCloseUi;
	private GameObject btnZhaoCai;
	
	private UILabel labelDiamondCast;
	private UILabel labelCanGetToday;
	private UILabel labelGoldGet;
	private UILabel labelBtnZhaoCai;
	
	private static System.Collections.Generic.Dictionary<string, int> hq;
	
	/// <summary>
	/// Static, so the count survives closing and reopening the panel; RefreshShowInfo and the buy
	/// check compare it to TotalCount.
	/// </summary>
	public static int BuyCount = 0;
	
	/// <summary>
	/// Replaced by the VIP privilege value on every RefreshShowInfo call.
	/// </summary>
	public static int TotalCount = 999;
	
	// Use this for initialization
	void Start () {
		btnCloseUi = SanguoPlayer.getObjByName(this.gameObject, "btnCloseUi");
		
		labelBtnZhaoCai = SanguoPlayer.getObjByName(this.gameObject, "labelBtnZhaoCai").GetComponent<UILabel>();
		labelBtnZhaoCai.text = LocalizationLoader.manager[30005];
		
		labelDiamondCast = SanguoPlayer.getObjByName(this.gameObject, "labelDiamondCast").GetComponent<UILabel>();
		labelCanGetToday = SanguoPlayer.getObjByName(this.gameObject, "labelCanGetToday").GetComponent<UILabel>();
		labelGoldGet = SanguoPlayer.getObjByName(this.gameObject, "labelGoldGet").GetComponent<UILabel>();
        
		btnZhaoCai = SanguoPlayer.getObjByName(this.gameObject, "btnZhaoCai");
		SanguoPlayer.getObjByName(this.gameObject,"LabelTitle").GetComponent<UILabel>().text=LocalizationLoader.getNS(30005);
		UIEventListener.Get(btnCloseUi).onClick = FunBtnClick;
	    UIEventListener.Get(btnZhaoCai).onClick = FunBtnClick;
	    
	    RefreshShowInfo();
	    
	    WQPUIManage.Instance.PushUIID(WQPUIID.UIIDGoumaiJinbi);
	}
	
	public void RefreshShowInfo()
	{
		TotalCount = VipConfigTemplate.getPriviValueByType(VipPriviType.VPT_goldAdd);
		
		
		int RemainCount = TotalCount - BuyCount;
		
		// The price doubles every two purchases because of integer division: BuyCount 0 or 1 costs
		// 20, 2 or 3 costs 40, and 4 costs 80.
		int NeedDimond = (int)(20 * Mathf.Pow(2, BuyCount / 2));
		// Gold shown grows with player level: level 10 gives 10 × 312 + 31200 = 34320.
		int zcJinbi = SanguoPlayer.instance.level * 312 + 31200;
		
		labelCanGetToday.text = LocalizationLoader.manager[30006] + " ([-][00ff00]" + RemainCount + "[-]/" + TotalCount + ")";
		
		labelDiamondCast.text = NeedDimond.ToString();
		labelGoldGet.text = zcJinbi.ToString();
	}
	// Update is called once per frame
	void Update () {
		
	}
	
	public void FunBtnClick(GameObject obj)
	{
		switch (obj.name) {
		case "btnCloseUi":
			UIDialogManager.getInstance().CloseZhaoCaiUI ();
			break;
		case "btnZhaoCai":
			
			
			// Within the limit, a request is sent only when IsDiamonEnoughFor passes; at the
			// limit, a popup offers jumToCZ instead.
			if (BuyCount < TotalCount)
			{
				
				int NeedDimond = (int)(20 * Mathf.Pow(2, BuyCount / 2));
			
				if (SanguoPlayer.instance.IsDiamonEnoughFor(NeedDimond))
				{
					SanguoNetShop netShare = new SanguoNetShop();
					netShare.requestBuyGold(new Callback<NetMessageModel>(retunBuyGold));

				}
			}else{
				PopupLayer.instance.initWidget(LocalizationLoader.getNS(30307), jumToCZ, null);
				
			}
				
			
	
			break;
		}	
	}
	
	public void jumToCZ(){
		UIDialogManager.getInstance().CloseZhaoCaiUI ();
		UIDialogManager.getInstance().ShowChongZhiPanel(false, false);
		
	}
	
	public void retunBuyGold(NetMessageModel message)
	{
		Debug.Log("请求购买金币返回");
		message.ReadByte();
		
		// Computed before BuyCount is incremented, so it matches the price of the purchase just
		// completed.
		int NeedDimond = (int)(20 * Mathf.Pow(2, BuyCount / 2));
		
		int zcJinbi = SanguoPlayer.instance.level * 312 + 31200;
		
		ReYun.Game_SetEconomy("招财", 1, NeedDimond, SanguoPlayer.instance.level);

		// Reply fields are read in order: a skipped byte, the gold amount, then one more byte that
		// is read after the panel refresh.
		int gold = message.ReadInt();
		System.Collections.ArrayList awardArray = new System.Collections.ArrayList();
		SanguoReward rewardData = new SanguoReward();
		rewardData.gold = gold;
		awardArray.Add(rewardData);
		AwardPopupPanel.instance.initWidget(awardArray, null, AwardPopupPanel.AwakePopupType.APT_Node); //弹出文字界面显示得到的奖励
		
		BuyCount++;
		
		RefreshShowInfo();
		
		SanguoHome.instance.RefreshEconomicShow();
		
		byte seriesNum = message.ReadByte();
		// When that last byte is greater than 1, a single notification formatted with it is shown
		// through the drop-down UI.
		if(seriesNum > 1)
		{
			string[] list = new string[1];
			string temp = string.Format(LocalizationLoader.getNS(30249), (int)seriesNum);
			list[0] = temp;
			
			UIDialogManager.getInstance().ShowXialaUI(list, null);
		}
	}
}
