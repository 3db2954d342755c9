using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Gates the game's functions by their NewFunOpenTemplate sid. A function is open when every
/// function is open (guides switched off at login), when a finished guide has opened it (the
/// player's openFunctionSids), or when it has no template. A closed function can tell the player
/// why through the template's errorDes. RunFunBysid jumps to a function through the main city's
/// shortcut paths, and ReSortOpenBtn lays out the main city's function buttons.
/// </summary>
public class BtnFunManager
{
	private static BtnFunManager instance = null;

	/// <summary>
	/// Horizontal distance between two function buttons of the bottom rows.
	/// </summary>
	public static float btnSpace = 100f;

	public static BtnFunManager getInstance()
	{
		if (instance == null)
		{
			instance = new BtnFunManager();
		}
		return instance;
	}

	public bool CheckBtnIsOpenBySid(int sid, bool isShowTips = true)
	{
		if (SanguoPlayer.isAllFunOpen)
		{
			return true;
		}
		NewFunOpenTemplate template = NewFunOpenTemplate.getNewFunTemplateBySid(sid);
		if (template == null || SanguoPlayer.instance.openFunctionSids.Contains(sid))
		{
			return true;
		}
		if (isShowTips && template.errorDes != string.Empty)
		{
			SanguoHome.xialaList.Add(LocalizationLoader.getNS(int.Parse(template.errorDes)));
		}
		return false;
	}

	/// <summary>
	/// Returns 1 when the function a daily mission of this type jumps to is open, otherwise that
	/// function's sid. Missions jumping to a stage (jumpType 1) need no function.
	/// </summary>
	public int CheckIsFunOpenByMissionType(int type)
	{
		foreach (KeyValuePair<int, BaseTemplate> pair in DayTask.manager)
		{
			DayTask task = (DayTask)pair.Value;
			if (task.type == type && task.jumpType != 1 && task.jumpValue > 0)
			{
				if (CheckBtnIsOpenBySid(task.jumpValue, false))
				{
					return 1;
				}
				return task.jumpValue;
			}
		}
		return 1;
	}

	/// <summary>
	/// Achievements count the same events as the daily missions, so an achievement's event type is
	/// gated by the function its missions jump to.
	/// </summary>
	public int CheckIsFunOpenByAchievementType(int eventType)
	{
		return CheckIsFunOpenByMissionType(eventType);
	}

	/// <summary>
	/// Opens the function of this sid in the main city. Unknown sids do nothing.
	/// </summary>
	public void RunFunBysid(int sid)
	{
		if (!CheckBtnIsOpenBySid(sid, true))
		{
			return;
		}
		string url = getFunUrl(sid);
		if (url == null)
		{
			Debug.Log("RunFunBysid: no entry for " + sid);
			return;
		}
		SanguoHome.shortcut(SanguoHome.instance.gameObject, url);
	}

	private string getFunUrl(int sid)
	{
		switch (sid)
		{
		case 10009:
			return "shortcutSlideSmith/checkNPC_FumoButton";
		case 10017:
			return "shortcutSlideShop/ShopBut";
		case 10018:
			return "shortcutSlideShop/checkNPC_pub";
		case 10019:
		case 10020:
		case 10021:
		case 10033:
			return "main_HeroBag";
		case 10023:
			return "shortcutSlideCenter/gameActivity/GameActivityBookButton";
		case 10024:
			return "shortcutSlideCenter/gameActivity/GameActivityGoldButton";
		case 10025:
			return "shortcutSlideCenter/gameActivity/GameActivityExamButton";
		case 10026:
			return "shortcutSlideCenter/gameActivity/GameActivityLootButton";
		}
		return null;
	}

	/// <summary>
	/// Called when the function sid has just opened: the function buttons of the two bottom rows
	/// are shown or hidden by their gate and laid out again by weight.
	/// </summary>
	public void ReSortOpenBtn(int sid)
	{
		if (SanguoHome.instance == null)
		{
			return;
		}
		sortBtns(SanguoPlayer.getObjByName(SanguoHome.instance.gameObject, BtnParentStr.bottomLeft), 1);
		sortBtns(SanguoPlayer.getObjByName(SanguoHome.instance.gameObject, BtnParentStr.bottomRight), -1);
	}

	/// <summary>
	/// Open buttons are placed from the row's origin outward (dir 1 to the right, -1 to the left),
	/// the lowest weight first.
	/// </summary>
	private void sortBtns(GameObject parent, int dir)
	{
		if (parent == null)
		{
			return;
		}
		List<BtnWeightAndSid> btns = new List<BtnWeightAndSid>();
		foreach (Transform child in parent.transform)
		{
			BtnWeightAndSid btn = child.GetComponent<BtnWeightAndSid>();
			if (btn == null)
			{
				continue;
			}
			bool open = btn.sid == -1 || CheckBtnIsOpenBySid(btn.sid, false);
			btn.gameObject.SetActive(open);
			if (open)
			{
				btns.Add(btn);
			}
		}
		btns.Sort(delegate(BtnWeightAndSid a, BtnWeightAndSid b) { return a.weight.CompareTo(b.weight); });
		for (int i = 0; i < btns.Count; i++)
		{
			Vector3 pos = btns[i].transform.localPosition;
			btns[i].transform.localPosition = new Vector3(dir * i * btnSpace, pos.y, pos.z);
		}
	}
}
