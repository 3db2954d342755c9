/*
 * Runs the gem panel, switching between an inlay view (InlayWidget) and a compound view
 * (CompoundWidget) and recording the active view in functionType. Whenever
 * InlayWidget.getEquipState() is true, leaving the inlay view, going back or opening the shop
 * first shows a PopupLayer prompt. One choice runs InlayWidget.sendNetEnterMessage and the other
 * continues the action. initWidget pushes a UI id and moves QianghuaAndFumoPanel off-screen.
 * backFunction restores that panel, hides this one and returns the scene camera.
 */
using UnityEngine;
public class FumoWidget : SanguoPanel
{
	public static FumoWidget instance;

	void initLabel()
	{
		baoshixqLabel.text = LocalizationLoader.getNS(40332);
		baoshihcLabel.text = LocalizationLoader.getNS(40333);
		baoshixqHiLabel.text = LocalizationLoader.getNS(40332);
		baoshihcHiLabel.text = LocalizationLoader.getNS(40333);
		baoshigmLabel.text = LocalizationLoader.getNS(40334);
		
	}

	// Use this for initialization
	void Start()
	{
		initLabel();
	}

	void Awake()
	{
		setSanguoPanelInitData();
		instance = this;
		// Initialises the panel data before hiding it, so the panel starts closed until initWidget
		// runs.
		onExit(false);
	}

	public UIWidget backWidget;
	public UISprite inlayHiSprite;
	public UISprite compoundHiSprite;
	/// <summary>
	/// Records which sub-view is active. Each switch method sets it before starting its widget.
	/// </summary>
	private DiamondFunctionType functionType;
	GameObject TopComObj;

	public UILabel baoshixqLabel;
	public UILabel baoshihcLabel;
	public UILabel baoshixqHiLabel;
	public UILabel baoshihcHiLabel;
	public UILabel baoshigmLabel;

	/// <summary>
	/// Always opens on the inlay view. Moving QianghuaAndFumoPanel to (5000, 5000) takes it
	/// off-screen, and backFunction moves it back to the origin.
	/// </summary>
	public void initWidget()
	{
		WQPUIManage.Instance.PushUIID(WQPUIID.UIIDDuanzhao);
		this.onEnter(false);
		QianghuaAndFumoPanel.instance.gameObject.transform.localPosition = new UnityEngine.Vector3(5000,5000,0);
		this.functionType = DiamondFunctionType.DFT_Inlay;
		SanguoPlayer.getObjByName(gameObject, "TopComPrefab").GetComponent<TopComPrefab>().initWidget(TopComType.TCT_GemInlay, this.OnBackClicked, LocalizationLoader.getNS(40123));
		this.updateUI();
	}
	
	public void updateUI()
	{
		if(this.functionType == DiamondFunctionType.DFT_Inlay)
		{
			this.functionInlayButton();
		}
		else
		{
			this.functionCompoundButton();
		}
	}
	
	/// <summary>
	/// The UI id is popped right away, even when the popup is still waiting for the user's choice.
	/// </summary>
	public void OnBackClicked()
	{
		if(this.functionType == DiamondFunctionType.DFT_Inlay && InlayWidget.instance.getEquipState()) 
		{
			PopupLayer.instance.initWidget(LocalizationLoader.getNS(40276), InlayWidget.instance.sendNetEnterMessage, this.backFunction);
		}
		else
		{
			this.backFunction();
		}
		WQPUIManage.Instance.PopUIID();
	}

	/// <summary>
	/// Clears the cells and effects of both sub-widgets, then parks this panel at x = -1300 and
	/// puts QianghuaAndFumoPanel back at the origin.
	/// </summary>
	private void backFunction()
	{
		InlayWidget.instance.clearScrollView();
		CompoundWidget.instance.clearScrollView();
		InlayWidget.instance.clearFx();
		CompoundWidget.instance.clearFx();
		this.onExit(false);
		SanguoHome.instance.setEnterNPCSceneStage(false);
		SanguoHome.instance.currentTarget.moveCameraBackFromPivot(true);
		SanguoHome.instance.touchPanel.onEnter(false);
		this.gameObject.transform.localPosition = new UnityEngine.Vector3(-1300,0,0);
		this.backWidget.transform.localPosition = new UnityEngine.Vector3(0,0,0);
		NPCTalkRandPanel.instance.initWidget(4);
		QianghuaAndFumoPanel.instance.gameObject.transform.localPosition = new UnityEngine.Vector3(0,0,0);
	}
	
	public void OnInlayButtonClicked()
	{
		if(this.functionType == DiamondFunctionType.DFT_Inlay)
		{
			return;
		}
		this.functionInlayButton();
	}

	/// <summary>
	/// CompoundWidget is closed before InlayWidget is initialised, so only one sub-view is active
	/// at a time.
	/// </summary>
	private void functionInlayButton()
	{
		this.inlayHiSprite.gameObject.SetActive(true);
		this.compoundHiSprite.gameObject.SetActive(false);
		this.functionType = DiamondFunctionType.DFT_Inlay;
		CompoundWidget.instance.OnBackClicked();
		InlayWidget.instance.initWidget();
	}
	
	/// <summary>
	/// Switching is ignored when the compound view is already active, so no prompt is shown twice.
	/// </summary>
	public void OnCompoundButtonClicked()
	{
		if(this.functionType == DiamondFunctionType.DFT_Compound)
		{
			return;
		}
		
		if(InlayWidget.instance.getEquipState())
		{
			PopupLayer.instance.initWidget(LocalizationLoader.getNS(40276), InlayWidget.instance.sendNetEnterMessage, this.functionCompoundButton);
		}
		else
		{
			this.functionCompoundButton();
		}
	}

	private void functionCompoundButton()
	{
		this.inlayHiSprite.gameObject.SetActive(false);
		this.compoundHiSprite.gameObject.SetActive(true);
		this.functionType = DiamondFunctionType.DFT_Compound;
		InlayWidget.instance.OnBackClicked();
		CompoundWidget.instance.initWidget();
	}

	public void OnBuyGemClicked()
	{
		if(InlayWidget.instance.getEquipState())
		{
			PopupLayer.instance.initWidget(LocalizationLoader.getNS(40276), InlayWidget.instance.sendNetEnterMessage, this.GotoBuyGem);
		}
		else
		{
			this.GotoBuyGem();
		}
	}

	/// <summary>
	/// backFunction runs before the shortcut. ShopLayerPageIndex and gotoTagValue are both set to
	/// choose what the shop shows.
	/// </summary>
	private void GotoBuyGem()
	{
		this.backFunction();
		ShopLayer.ShopLayerPageIndex = 1;
		SanguoHome.shortcut(SanguoHome.instance.gameObject, "shortcutSlideShop/ShopBut");
		SanguoHome.gotoTagValue = 1000;
	}

	/// <summary>
	/// Ids of 0 or below are ignored.
	/// </summary>
	public void setRefreshPowerID(long id)
	{
		if(id > 0)
		{
			UIDialogManager.getInstance().setRefreshPowerID(gameObject, id);
		}
	}
}
