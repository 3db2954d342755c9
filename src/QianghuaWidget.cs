using UnityEngine;

/// <summary>
/// The blacksmith screen with four pages (FunctionState): upgrade, advance, enchant and reroll.
/// Upgrade, enchant and reroll share EquipUpgradeWidget's list with EquipDetailWidget showing the
/// page's part; advance is NewIntensifyPanel. TiejiangType picks the page of the next opening.
/// </summary>
public class QianghuaWidget : SanguoPanel
{
	public static QianghuaWidget instance = null;

	/// <summary>
	/// Page for the next initWidget; reset to upgrade once read.
	/// </summary>
	public static FunctionState TiejiangType = FunctionState.FS_Equip;

	public FunctionState funcState = FunctionState.FS_Equip;

	public UIWidget backWidget;
	public UISprite[] pageHiSprites;

	void Awake()
	{
		setSanguoPanelInitData();
		instance = this;
		onExit(false);
	}

	public void initWidget()
	{
		WQPUIManage.Instance.PushUIID(WQPUIID.UIIDTiejiangpu);
		onEnter(false);
		QianghuaAndFumoPanel.instance.gameObject.transform.localPosition = new Vector3(5000, 5000, 0);
		SanguoPlayer.getObjByName(gameObject, "TopComPrefab").GetComponent<TopComPrefab>().initWidget(TopComType.TCT_Intensify, OnBackClicked, null);
		FunctionState state = TiejiangType;
		TiejiangType = FunctionState.FS_Equip;
		setFuncState(state);
	}

	private void setFuncState(FunctionState state)
	{
		funcState = state;
		for (int i = 0; i < pageHiSprites.Length; i++)
		{
			pageHiSprites[i].gameObject.SetActive(i == (int)state);
		}
		if (state == FunctionState.FS_Desc)
		{
			NewIntensifyPanel.instance.initWidget();
		}
		else
		{
			NewIntensifyPanel.instance.CallBackClicked();
			EquipUpgradeWidget.instance.initWidget();
			EquipUpgradeWidget.instance.setResetPosition();
		}
	}

	public void OnEquipClicked()
	{
		if (funcState != FunctionState.FS_Equip)
		{
			setFuncState(FunctionState.FS_Equip);
		}
	}

	public void OnDescClicked()
	{
		if (funcState != FunctionState.FS_Desc)
		{
			setFuncState(FunctionState.FS_Desc);
		}
	}

	public void OnFumoClicked()
	{
		if (funcState != FunctionState.Fs_Fumo)
		{
			setFuncState(FunctionState.Fs_Fumo);
		}
	}

	public void OnXilianClicked()
	{
		if (funcState != FunctionState.Fs_Xilian)
		{
			setFuncState(FunctionState.Fs_Xilian);
		}
	}

	/// <summary>
	/// Power labels follow the hero wearing the equipment worked on; unworn equipment (id 0 or
	/// less) leaves them as they are.
	/// </summary>
	public void setRefreshPowerID(long id)
	{
		if (id > 0)
		{
			UIDialogManager.getInstance().setRefreshPowerID(gameObject, id);
		}
	}

	public void OnBackClicked()
	{
		ShortcutBackClicked(true);
	}

	/// <summary>
	/// Closes the screen. With backToRoom the camera returns and the blacksmith entrance shows
	/// again; without it the caller moves on elsewhere with a shortcut.
	/// </summary>
	public void ShortcutBackClicked(bool backToRoom)
	{
		WQPUIManage.Instance.PopUIID();
		EquipUpgradeWidget.instance.clearScrollView();
		EquipUpgradeWidget.instance.clearFx();
		NewIntensifyPanel.instance.CallBackClicked();
		onExit(false);
		SanguoHome.instance.setEnterNPCSceneStage(false);
		backWidget.transform.localPosition = new Vector3(0, 0, 0);
		QianghuaAndFumoPanel.instance.gameObject.transform.localPosition = new Vector3(0, 0, 0);
		if (backToRoom)
		{
			SanguoHome.instance.currentTarget.moveCameraBackFromPivot(true);
			SanguoHome.instance.touchPanel.onEnter(false);
			NPCTalkRandPanel.instance.initWidget(4);
		}
	}
}
