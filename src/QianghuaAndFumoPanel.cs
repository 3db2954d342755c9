using UnityEngine;

/// <summary>
/// Entrance of the blacksmith room, twin of TavrenAndShopLayer: the blacksmith NPC opens the
/// equipment screens (QianghuaWidget), the enchanter opens the gem screens (FumoWidget). While
/// either is open this panel is moved off screen; closing them puts it back.
/// </summary>
public class QianghuaAndFumoPanel : SanguoPanel
{
	public static QianghuaAndFumoPanel instance = null;

	public GameObject cameraPivot;

	GameObject checkNPC_blacksmith;
	GameObject checkNPC_FumoButton;

	void Awake()
	{
		setSanguoPanelInitData();
		instance = this;
	}

	void Start()
	{
		bindButtons();
	}

	/// <summary>
	/// The NPC buttons are bound at start and again on each enter.
	/// </summary>
	public override void onEnter(bool animated, bool m = false)
	{
		base.onEnter(animated);
		NPCTalkRandPanel.instance.initWidget(4);
		bindButtons();
	}

	private void bindButtons()
	{
		checkNPC_blacksmith = SanguoPlayer.getObjByName(gameObject, "checkNPC_blacksmith");
		UIEventListener.Get(checkNPC_blacksmith).onPress = onPress;
		UIEventListener.Get(checkNPC_blacksmith).onClick = OnBlacksmithClicked;

		checkNPC_FumoButton = SanguoPlayer.getObjByName(gameObject, "checkNPC_FumoButton");
		UIEventListener.Get(checkNPC_FumoButton).onPress = onPress;
		UIEventListener.Get(checkNPC_FumoButton).onClick = OnFumoClicked;
	}

	public override void onExit(bool animated)
	{
		base.onExit(animated);
		if (NPCTalkRandPanel.instance != null)
		{
			NPCTalkRandPanel.instance.OnBackClicked();
		}
	}

	void onPress(GameObject obj, bool b)
	{
		if (b)
		{
			SanguoHome.instance.onPress();
		}
		else
		{
			SanguoHome.instance.onRelease();
		}
	}

	/// <summary>
	/// The blacksmith (NPC 2) first plays a task talk if a running task names him.
	/// </summary>
	void OnBlacksmithClicked(GameObject obj)
	{
		bool bo = TaskWidget.instance.showNpcTalk(2, callBlacksmith);
		if (!bo)
		{
			TaskWidget.instance.finideCallBack = null;
			NPCTalkRandPanel.instance.OnBackClicked();
			callBlacksmith();
		}
	}

	void callBlacksmith()
	{
		enterNpcScene();
		QianghuaWidget.instance.initWidget();
	}

	void OnFumoClicked(GameObject obj)
	{
		if (!BtnFunManager.getInstance().CheckBtnIsOpenBySid(10009))
		{
			return;
		}
		NPCTalkRandPanel.instance.OnBackClicked();
		enterNpcScene();
		FumoWidget.instance.initWidget();
	}

	private void enterNpcScene()
	{
		SanguoHome.instance.setEnterNPCSceneStage(true);
		SanguoHome.instance.currentTarget.moveCameraToPivot(cameraPivot);
		SanguoHome.instance.touchPanel.onExit(false);
	}
}
