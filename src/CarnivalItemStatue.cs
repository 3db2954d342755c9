/*
 * Fills one achievement row from m_info and handles claiming its reward. RefreshItemInfo looks up
 * the template, sets the labels and picks which status objects show from m_info.statue. It then
 * wires the claim button and rebuilds the prize grid. A click sends a reward request for
 * m_info.sid. HandleRewardMsg shows the returned reward, marks the entry as statue 2 both here and
 * in ActivityCarnival's shown list, refreshes the activity indicators and rebuilds the selected
 * day's grid. tem and gridRoot are only set in RefreshItemInfo, which also wires the click, so the
 * other methods rely on it having run first.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CarnivalItemStatue : MonoBehaviour
{
	public AchieveMentInfo m_info;

	public GameObject gridRoot;

	public string m_itemPath = "UI/Prefab/itembox";

	private byte currentIndex;

	private AchievementTemplate tem;

	private void Start()
	{
	}

	private void Update()
	{
	}

	public void RefreshItemInfo()
	{
		// With no info nothing is touched, so the labels and grid keep whatever they showed
		// before.
		if (m_info == null)
		{
			return;
		}
		tem = AchievementTemplate.getAchievementTemplate(m_info.sid);
		UILabel component = SanguoPlayer.getObjByName(base.gameObject, "label_rwTitle").GetComponent<UILabel>();
		UILabel component2 = SanguoPlayer.getObjByName(base.gameObject, "label_rwAward").GetComponent<UILabel>();
		UILabel component3 = SanguoPlayer.getObjByName(base.gameObject, "LabelBtnLq").GetComponent<UILabel>();
		component3.text = LocalizationLoader.getNS(30032);
		component2.text = LocalizationLoader.getNS(30031) + ":";
		GameObject objByName = SanguoPlayer.getObjByName(base.gameObject, "obj_jindu");
		GameObject gameObject = SanguoPlayer.getObjByName(base.gameObject, "btn_lingqu");
		GameObject gameObject2 = SanguoPlayer.getObjByName(base.gameObject, "objGeted");
		gridRoot = SanguoPlayer.getObjByName(base.gameObject, "gridRoot");
		// tem.desc holds a localization id as text; int.Parse throws if it is not a number.
		component.text = LocalizationLoader.getNS(int.Parse(tem.desc));
		PrizeTemplate prizeTemplate = PrizeTemplate.getPrizeTemplate(tem.prizeSid);
		// Statue 0 hides all three objects, 1 shows only the claim button, and 2 shows only the
		// claimed marker; any other value leaves their active state as it was.
		switch (m_info.statue)
		{
		case 0:
			gameObject.SetActive(false);
			gameObject2.SetActive(false);
			objByName.SetActive(false);
			break;
		case 1:
			gameObject.SetActive(true);
			gameObject2.SetActive(false);
			objByName.SetActive(false);
			break;
		case 2:
			gameObject.SetActive(false);
			gameObject2.SetActive(true);
			objByName.SetActive(false);
			SanguoPlayer.getObjByName(base.gameObject, "label_left").GetComponent<UILabel>();
			SanguoPlayer.getObjByName(base.gameObject, "label_right").GetComponent<UILabel>();
			SanguoPlayer.getObjByName(base.gameObject, "sprite_jindu").GetComponent<UISprite>();
			break;
		}
		// onClick is assigned, not added to, so refreshing the row again does not stack click
		// handlers.
		UIEventListener.Get(gameObject).onClick = new UIEventListener.VoidDelegate(FunBtnClick);
		InitChargeAwardGrid(tem.prizeSid);
	}

	public void FunBtnClick(GameObject obj)
	{
		SanguoNetGameActivity sanguoNetGameActivity = new SanguoNetGameActivity();
		sanguoNetGameActivity.getCarnivalReward(m_info.sid, HandleRewardMsg);
	}

	public void HandleRewardMsg(NetMessageModel message)
	{
		Debug.Log("嘉年华奖励返回");
		byte result = message.ReadByte();
		SanguoReward sanguoReward = message.ReadReward();
		ArrayList arrayList = new ArrayList();
		arrayList.Add(sanguoReward);
		AwardPopupPanel.instance.initWidget(arrayList, null, AwardPopupPanel.AwakePopupType.APT_Node);
		// Marks the local copy claimed, then the first entry with the same sid in the list keyed
		// by tem.carnival; if that key is absent, only the local copy changes.
		m_info.statue = 2;
		if (ActivityCarnival.instance.m_CurShowList.ContainsKey(tem.carnival))
		{
			for (int i = 0; i < ActivityCarnival.instance.m_CurShowList[tem.carnival].Count; i++)
			{
				if (ActivityCarnival.instance.m_CurShowList[tem.carnival][i].sid == m_info.sid)
				{
					ActivityCarnival.instance.m_CurShowList[tem.carnival][i].statue = 2;
					break;
				}
			}
		}
		RunActivityPanel.isCarnivalShow = ActivityCarnival.instance.FiltDia();
		RunActivityPanel.instance.RefreshActivityDia();
		// The indicator stays lit only if some entry of the selected day has this entry's
		// eventType and is still at statue 1, the claimable state.
		bool active = false;
		List<AchieveMentInfo> list = ActivityCarnival.instance.m_CurShowList[ActivityCarnival.instance.yetSelectDay];
		for (int j = 0; j < list.Count; j++)
		{
			AchievementTemplate achievementTemplate = AchievementTemplate.getAchievementTemplate(list[j].sid);
			if (achievementTemplate.eventType == tem.eventType && list[j].statue == 1)
			{
				active = true;
				break;
			}
		}
		ActivityCarnival.instance.m_curDia.SetActive(active);
		// The coroutine is started on ActivityCarnival.instance, so it belongs to that object and
		// does not stop if this row is disabled or destroyed.
		ActivityCarnival.instance.StartCoroutine(ActivityCarnival.instance.initGrid(ActivityCarnival.instance.yetSelectDay, ActivityCarnival.instance.yetSelectFun, true));
	}

	public void InitChargeAwardGrid(int _prizesid)
	{
		// Nothing is cleared or rebuilt when the prefab at m_itemPath cannot be loaded.
		GameObject gameObject = Resources.Load(m_itemPath) as GameObject;
		if (gameObject == null)
		{
			return;
		}
		ItemBox[] componentsInChildren = gridRoot.GetComponentsInChildren<ItemBox>();
		for (int i = 0; i < componentsInChildren.Length; i++)
		{
			// DestroyImmediate removes the old boxes at once, so they are gone before the new
			// prizes are added and the grid repositions.
			UnityEngine.Object.DestroyImmediate(componentsInChildren[i].gameObject);
		}
		SanguoPlayer.instance.InitGridByPrizeSID(_prizesid, gridRoot);
		UIGrid component = gridRoot.GetComponent<UIGrid>();
		// repositionNow asks UIGrid to lay out its children again on its next update.
		component.repositionNow = true;
	}

	/// <summary>
	/// Clones moban under gridRoot, scales it to 0.75 in x and y, places it at the grid origin for
	/// UIGrid to arrange, fills its ItemBox with _info and activates it.
	/// </summary>
	public void addItem(SanguoItem _info, GameObject moban, string _name = "")
	{
		GameObject gameObject = UnityEngine.Object.Instantiate(moban) as GameObject;
		gameObject.transform.parent = gridRoot.transform;
		gameObject.transform.localScale = new Vector3(0.75f, 0.75f, 1f);
		gameObject.transform.localPosition = Vector3.zero;
		gameObject.GetComponent<ItemBox>().setItem(_info, -1);
		gameObject.SetActive(true);
	}
}
