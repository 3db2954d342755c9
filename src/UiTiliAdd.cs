/*
 * Runs the buy-stamina dialog. RefreshShowInfo reads today's limit from the VIP privilege and
 * prices the next purchase from the static BuyCount. FunBtnClick checks stamina, remaining count
 * and diamonds before requesting a purchase. retunBuyTili shows the 50-stamina reward, counts the
 * purchase and refreshes the labels.
 */
using UnityEngine;
using System.Collections;

public class UiTiliAdd : MonoBehaviour {
	
	/// <summary>
	/// Replaced by the VIP limit on every RefreshShowInfo call, which Start makes before any click.
	/// </summary>
	public static int TotalCount = 999;
	/// <summary>
	/// Static, so purchases counted here persist when the dialog is closed and reopened.
	/// </summary>
	public static int BuyCount=0;
	
	
	//元素
	private GameObject btnCloseUi;
	private GameObject btnBuyTili;
	
	private UILabel labelDiamondCast;
	private UILabel labelCanGetToday;
	private UILabel labelTiliGet;
	
	private UILabel labelBtnBuyTili;

	// Use this for initialization
	void Start () {
		btnCloseUi = SanguoPlayer.getObjByName(this.gameObject,"btnCloseUi");
		labelDiamondCast = SanguoPlayer.getObjByName(this.gameObject,"labelDiamondCast").GetComponent<UILabel>();
		labelCanGetToday = SanguoPlayer.getObjByName(this.gameObject,"labelCanGetToday").GetComponent<UILabel>();
		labelBtnBuyTili= SanguoPlayer.getObjByName(this.gameObject,"labelBtnBuyTili").GetComponent<UILabel>();
		labelBtnBuyTili.text = LocalizationLoader.manager[30000];
		
		labelTiliGet = SanguoPlayer.getObjByName(this.gameObject,"labelTiliGet").GetComponent<UILabel>();
		
		btnBuyTili = SanguoPlayer.getObjByName(this.gameObject,"btnBuyTili");
		
		UIEventListener.Get(btnCloseUi).onClick = this.FunBtnClick;
		UIEventListener.Get(btnBuyTili).onClick = this.FunBtnClick;
		
		SanguoPlayer.getObjByName(this.gameObject,"LabelTitle").GetComponent<UILabel>().text = LocalizationLoader.getNS(30000);
		RefreshShowInfo();
		
		//界面
		WQPUIManage.Instance.PushUIID(WQPUIID.UIIDGoumaiTili);
		
	}

	public void RefreshShowInfo(){
		TotalCount = VipConfigTemplate.getPriviValueByType(VipPriviType.VPT_tiliAdd);
		int canAdd = TotalCount - BuyCount;
		// The price doubles every two purchases through integer division: BuyCount 5 gives 5/2 =
		// 2, so 50 × 4 = 200.
		int CastDiamond = (int)(50 * Mathf.Pow(2,BuyCount/2));
		int GetTili = 50;
		
		// Example: a limit of 10 with 3 bought shows 7 of 10 left.
		labelCanGetToday.text = LocalizationLoader.manager[30001]+ " ([-][00ff00]"+canAdd+"[-]/"+TotalCount+")";
		labelDiamondCast.text = CastDiamond.ToString();
		labelTiliGet.text = GetTili.ToString();
	}
	
	public void FunBtnClick(GameObject obj){
		switch(obj.name){
		case "btnCloseUi":
			UIDialogManager.getInstance().CloseTiliAddUI();
			break;
		case "btnBuyTili":
			// Purchases are refused at 200 stamina or more; once the limit is reached, a recharge
			// prompt is offered instead.
			if(SanguoPlayer.instance.stamina < 200){
				if(BuyCount < TotalCount ){
					//购买体力  cost 50, 50, 100, 100, 200, 200...
					int CastDiamond = (int)(50 * Mathf.Pow(2,BuyCount/2));
					if(SanguoPlayer.instance.IsDiamonEnoughFor(CastDiamond)){
						SanguoNetShop ss = new SanguoNetShop();
						ss.requestBuyTili(retunBuyTili);
					}
				}
				else{
					//弹出充值对话框
					PopupLayer.instance.initWidget(LocalizationLoader.getNS(30307),jumToCZ,null);
				}
			}
			else{
				PopupLayer.instance.initWidget(LocalizationLoader.manager[30004],null,null);
				PopupLayer.instance.setShow2Button(false);
			}
			break;
		}
	}
	
	public void jumToCZ(){
		UIDialogManager.getInstance().CloseTiliAddUI();
		UIDialogManager.getInstance().ShowChongZhiPanel(false, false);
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	//返回
	public void retunBuyTili(NetMessageModel message){
		Debug.Log("请求购买体力返回");
		message.ReadByte();
		// Priced before BuyCount is incremented, so it matches the cost checked at click time.
		int CastDiamond = (int)(50 * Mathf.Pow(2,BuyCount/2));
		ReYun.Game_SetEconomy("体力",50,CastDiamond,SanguoPlayer.instance.level);
		ArrayList awards=new ArrayList();
		SanguoReward re = new SanguoReward();
		re.stamina= 50;
		awards.Add(re);
		AwardPopupPanel.instance.initWidget(awards, null,AwardPopupPanel.AwakePopupType.APT_Node);
		BuyCount++;
		RefreshShowInfo();
		
	}
}
