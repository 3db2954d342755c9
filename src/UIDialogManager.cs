using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Opens and closes the game's dialog prefabs. Each Show* copies the dialog's prefab from
/// UI/Prefab/<dialog class> under the given parent (by default the UI camera of the main city, or
/// of the battle when there is no main city), starts it, and keeps it until the matching Close*
/// destroys it. It also points the power labels of a panel at a team or hero and plays their
/// change after an upgrade.
/// </summary>
public class UIDialogManager
{
	private static UIDialogManager instance = null;

	public static UIDialogManager getInstance()
	{
		if (instance == null)
		{
			instance = new UIDialogManager();
		}
		return instance;
	}

	private GameObject xialaObj;
	private GameObject marqueeObj;
	private GameObject getNewHeroObj;
	private Callback getNewHeroCall;
	private GameObject chongZhiObj;
	private GameObject zhaoCaiObj;
	private GameObject tiliAddObj;
	private GameObject teamPowerObj;
	private GameObject newFunOpenObj;
	private GameObject invasionObj;
	private GameObject yueKaObj;

	private List<RefreshPower> refreshPowers = new List<RefreshPower>();

	private static Transform defaultParent()
	{
		if (SanguoHome.instance != null)
		{
			return SanguoHome.instance.UI_camera.transform;
		}
		if (Field.instance != null)
		{
			return Field.instance.camera2D.transform;
		}
		return null;
	}

	private static GameObject createDialog(string prefabName, Transform parent)
	{
		GameObject obj = Object.Instantiate(SanguoPlayer.getPrefabGameObject("UI/Prefab/" + prefabName)) as GameObject;
		if (parent == null)
		{
			parent = defaultParent();
		}
		obj.transform.parent = parent;
		obj.transform.localScale = new Vector3(1, 1, 1);
		obj.transform.localPosition = new Vector3(0, 0, 0);
		obj.SetActive(true);
		return obj;
	}

	private static void destroyDialog(ref GameObject obj)
	{
		// The field is cleared before Destroy, so a dialog that closes itself again from its
		// OnDestroy finds nothing left to close.
		GameObject o = obj;
		obj = null;
		if (o != null)
		{
			Object.Destroy(o);
		}
	}

	#region 下拉提示
	public void ShowXialaUI(string[] list, Transform parent)
	{
		// A drop-down notice already running takes the new texts instead of opening a second one.
		if (xialaObj == null)
		{
			xialaObj = createDialog("UIxiala", parent);
		}
		xialaObj.GetComponent<UIxiala>().ShowXialaUI(list);
	}

	public void CloseXialaUI()
	{
		destroyDialog(ref xialaObj);
	}
	#endregion

	#region 跑马灯
	/// <summary>
	/// Scrolls the texts once; the marquee closes itself after the last one.
	/// </summary>
	public void ShowMarqueeUI(string[] list, Transform parent)
	{
		if (marqueeObj == null)
		{
			marqueeObj = createDialog("UImarquee", parent);
		}
		marqueeObj.GetComponent<UImarquee>().showMarquee(list);
	}

	public void CloseMarqueeUI()
	{
		destroyDialog(ref marqueeObj);
	}
	#endregion

	#region 获得新英雄
	public void ShowGetNewHeroUI(GameObject parent, int sid, Callback call, bool isRepeat = false)
	{
		destroyDialog(ref getNewHeroObj);
		getNewHeroObj = createDialog("UIGetNewHero", parent == null ? null : parent.transform);
		getNewHeroCall = call;
		getNewHeroObj.GetComponent<UIGetNewHero>().InitAndShowHeroInfo(sid, isRepeat);
	}

	public void CloseGetNewHeroUI()
	{
		destroyDialog(ref getNewHeroObj);
		Callback call = getNewHeroCall;
		getNewHeroCall = null;
		if (call != null)
		{
			call();
		}
	}
	#endregion

	#region 充值
	public void ShowChongZhiPanel(bool isVipPage, bool isFromActivity)
	{
		destroyDialog(ref chongZhiObj);
		chongZhiObj = createDialog("ChongZhiPanel", null);
		chongZhiObj.GetComponent<ChongZhiPanel>().initWidget(isVipPage, isFromActivity);
	}

	/// <summary>
	/// The plain recharge page, in the Callback shape that message boxes take.
	/// </summary>
	public void ShowChongZhiPanelRENRELIO()
	{
		ShowChongZhiPanel(false, false);
	}
	#endregion

	#region 招财 / 体力
	public void ShowZhaoCaiUI()
	{
		destroyDialog(ref zhaoCaiObj);
		zhaoCaiObj = createDialog("UiGoldAdd", null);
		zhaoCaiObj.GetComponent<UiGoldAdd>();
	}

	public void CloseZhaoCaiUI()
	{
		WQPUIManage.Instance.PopUIID();
		destroyDialog(ref zhaoCaiObj);
	}

	public void ShowTiliAddUI(GameObject parent)
	{
		destroyDialog(ref tiliAddObj);
		tiliAddObj = createDialog("UiTiliAdd", parent == null ? null : parent.transform);
		tiliAddObj.GetComponent<UiTiliAdd>();
	}

	public void CloseTiliAddUI()
	{
		WQPUIManage.Instance.PopUIID();
		destroyDialog(ref tiliAddObj);
	}
	#endregion

	#region 队伍战力
	public void ShowTemaPowerInfoUI()
	{
		destroyDialog(ref teamPowerObj);
		teamPowerObj = createDialog("UITeamPowerDesc", null);
		teamPowerObj.GetComponent<UITeamPowerDesc>().InitAndShowTeamInfo();
	}

	public void CloseTemaPowerInfoUI()
	{
		destroyDialog(ref teamPowerObj);
	}
	#endregion

	#region 新功能开启
	public void ShowNewFunOpenUI(int sid)
	{
		destroyDialog(ref newFunOpenObj);
		newFunOpenObj = createDialog("UiNewFunOpen", null);
		UiNewFunOpen script = newFunOpenObj.GetComponent<UiNewFunOpen>();
		script.StartCoroutine(script.InitAndShowFunInfo(sid));
	}

	public void CloseNewFunOpenUI()
	{
		destroyDialog(ref newFunOpenObj);
	}
	#endregion

	#region 入侵战
	/// <summary>
	/// type 1 is the normal invasion list, 2 the level-2 invasion.
	/// </summary>
	public void ShowInvasionUI(int type)
	{
		UiInvasion.showType = type;
		destroyDialog(ref invasionObj);
		invasionObj = createDialog("UiInvasion", null);
	}

	public void CloseInvasionUI()
	{
		destroyDialog(ref invasionObj);
	}
	#endregion

	#region 月卡
	public void ShowYueKaUI()
	{
		destroyDialog(ref yueKaObj);
		yueKaObj = createDialog("UiYueKa", null);
		yueKaObj.GetComponent<UiYueKa>();
	}

	public void CloseYueKaUI()
	{
		destroyDialog(ref yueKaObj);
	}
	#endregion

	/// <summary>
	/// Shows the success picture spriteName over parent for a moment.
	/// </summary>
	public void ShowSuccessEffect(GameObject parent, string spriteName)
	{
		GameObject obj = createDialog("SuccessEffect", parent.transform);
		SanguoPlayer.getObjByName(obj, "Sprite").GetComponent<UISprite>().spriteName = spriteName;
		Object.Destroy(obj, 1.5f);
	}

	#region 战斗力
	/// <summary>
	/// Points every power label of the panel at a team index or a hero id (-1 for none) and
	/// redraws it; these labels play the next showEffectOfPowerChange.
	/// </summary>
	public void setRefreshPowerID(GameObject panel, long id)
	{
		refreshPowers.Clear();
		RefreshPower[] powers = panel.GetComponentsInChildren<RefreshPower>();
		for (int i = 0; i < powers.Length; i++)
		{
			powers[i].m_id = id;
			powers[i].updatePower();
			refreshPowers.Add(powers[i]);
		}
	}

	/// <summary>
	/// The power entry is played by the power labels counting up to the new value; every other
	/// changed attribute is shown as a drop-down line "name +value".
	/// </summary>
	public void showEffectOfPowerChange(List<KeyValuePair<CharacterDataModel.PropertyType, int>> changes)
	{
		for (int i = 0; i < refreshPowers.Count; i++)
		{
			RefreshPower power = refreshPowers[i];
			if (power != null && power.gameObject.activeInHierarchy)
			{
				power.StartCoroutine(power.PowerNumUp());
			}
		}

		for (int i = 0; i < changes.Count; i++)
		{
			KeyValuePair<CharacterDataModel.PropertyType, int> change = changes[i];
			if (change.Key == CharacterDataModel.PropertyType.PT_force || change.Value == 0)
			{
				continue;
			}
			string attrName;
			if (!SanguoPlayer.instance.attrList.TryGetValue((int)change.Key, out attrName))
			{
				attrName = string.Empty;
			}
			string sign = change.Value > 0 ? "+" : string.Empty;
			SanguoHome.xialaList.Add(attrName + " " + sign + SanguoPlayer.getAttrValueToString(change.Key, change.Value, 2));
		}
	}
	#endregion
}
