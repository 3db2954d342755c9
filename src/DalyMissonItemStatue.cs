/*
 * Fills one daily mission row from iteminfo. RefreshItemInfo finds each child widget by name and
 * wires the claim and go buttons to RenwuChengjiuPanel.instance. It then reads the DayTask for
 * iteminfo.sid to show the icon, title, active value and first prize item. Last, it uses
 * iteminfo.statue to pick which of the progress bar, go button, claim button and done sprite are
 * visible. The method can run again on the same row: the prize box is made once and kept in
 * itemBox, while the lookups and button handlers are simply redone.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// One daily mission row, twin of AchievementItemStatue: statue 0 running (progress bar and a go
/// button), 1 done and claimable, 2 claimed. Its claim and go buttons are children of this row, as
/// RenwuChengjiuPanel's handlers expect.
/// </summary>
public class DalyMissonItemStatue : MonoBehaviour
{
	/// <summary>
	/// Must be set before RefreshItemInfo. Its sid picks the DayTask, num is the progress count
	/// compared with the task's count, and statue picks the branch at the end.
	/// </summary>
	public DalyMissionInfo iteminfo;

	private GameObject btn_lingqu;
	private GameObject btn_qianwang;
	private GameObject sprite_wancheng;
	/// <summary>
	/// Resources path of the prize box prefab, loaded at most once per row.
	/// </summary>
	public string itemPath = "UI/prefab/itembox";
	private GameObject obj_jindu;
	private UISprite sprite_renwuIcon;
	private UISprite sprite_jindu;
	private UILabel label_rwTitle;
	private UILabel label_rwAward;
	private UILabel label_left;
	private UILabel label_right;
	private UILabel labelCjLq;
	private UILabel LabelPrizeNum;
	private UILabel LabelActiveValue;
	/// <summary>
	/// Prize box made on the first refresh and reused afterwards, so later refreshes never add a
	/// second box.
	/// </summary>
	private GameObject itemBox;

	public void RefreshItemInfo()
	{
		if (iteminfo == null)
		{
			Debug.LogError("每日任务ITEM数据为空");
			return;
		}
		// Children are looked up again on every call rather than kept between calls.
		LabelPrizeNum = SanguoPlayer.getObjByName(gameObject, "LabelPrizeNum").GetComponent<UILabel>();
		LabelActiveValue = SanguoPlayer.getObjByName(gameObject, "LabelActiveValue").GetComponent<UILabel>();
		labelCjLq = SanguoPlayer.getObjByName(gameObject, "labelCjLq").GetComponent<UILabel>();
		labelCjLq.text = LocalizationLoader.getNS(30032);

		btn_lingqu = SanguoPlayer.getObjByName(gameObject, "btn_lingqu");
		btn_qianwang = SanguoPlayer.getObjByName(gameObject, "btn_qianwang");
		sprite_wancheng = SanguoPlayer.getObjByName(gameObject, "sprite_wancheng");
		obj_jindu = SanguoPlayer.getObjByName(gameObject, "obj_jindu");
		sprite_renwuIcon = SanguoPlayer.getObjByName(gameObject, "sprite_renwuIcon").GetComponent<UISprite>();
		sprite_jindu = SanguoPlayer.getObjByName(gameObject, "sprite_jindu").GetComponent<UISprite>();
		label_rwTitle = SanguoPlayer.getObjByName(gameObject, "label_rwTitle").GetComponent<UILabel>();
		label_rwAward = SanguoPlayer.getObjByName(gameObject, "label_rwAward").GetComponent<UILabel>();
		label_left = SanguoPlayer.getObjByName(gameObject, "label_left").GetComponent<UILabel>();
		label_right = SanguoPlayer.getObjByName(gameObject, "label_right").GetComponent<UILabel>();

		// Assigning onClick replaces any earlier handler, so refreshing a row twice does not stack
		// clicks.
		UIEventListener.Get(btn_lingqu).onClick = RenwuChengjiuPanel.instance.FunItemOnClick;
		UIEventListener.Get(btn_qianwang).onClick = RenwuChengjiuPanel.instance.FunDailyMissionJump;

		DayTask task = DayTask.getDayTaskBySid(iteminfo.sid);
		sprite_renwuIcon.spriteName = task.sprite;
		label_rwTitle.text = LocalizationLoader.getNS(task.title);
		label_rwAward.text = LocalizationLoader.getNS(30031);
		LabelActiveValue.text = "+" + task.ActiveValue;

		List<SanguoItem> prizeItemList = SanguoPlayer.getSanguoItemsByPrizeSid(task.prizeSid);
		if (itemBox == null)
		{
			itemBox = Instantiate(Resources.Load(itemPath)) as GameObject;
			itemBox.transform.parent = gameObject.transform;
			itemBox.transform.localPosition = new Vector3(420f, 17f, 0f);
			itemBox.transform.localScale = new Vector3(0.5f, 0.5f, 1f);
		}
		// With no prize items, the box keeps whatever it showed last and LabelPrizeNum keeps its
		// old text.
		if (prizeItemList.Count > 0)
		{
			itemBox.GetComponent<ItemBox>().setItem(prizeItemList[0], -1);
			itemBox.GetComponent<ItemBox>().setNumberLabel(false);
			LabelPrizeNum.text = "X" + prizeItemList[0].num.ToString();
		}

		if (iteminfo.statue == 0) //进行中
		{
			sprite_wancheng.SetActive(false);
			btn_lingqu.SetActive(false);
			// The go button shows only for tasks whose jumpType is above zero.
			btn_qianwang.SetActive(task.jumpType > 0);
			// A count of zero or less leaves nothing to divide by, so the bar is hidden instead.
			if (task.count > 0)
			{
				obj_jindu.SetActive(true);
				// Progress over target, capped at 1 so an overshooting task shows a full bar. For
				// example, num 3 of count 5 gives 0.6, while num 7 of count 5 gives 1.4, drawn as
				// 1. The bar fills by scaling its x.
				float per = (float)iteminfo.num / (float)task.count;
				if (per > 1)
				{
					per = 1;
				}
				sprite_jindu.gameObject.transform.localScale = new Vector3(per, 1f, 1f);
				label_left.text = iteminfo.num.ToString();
				label_right.text = task.count.ToString();
			}
			else
			{
				obj_jindu.SetActive(false);
			}
		}
		else if (iteminfo.statue == 1) //已完成
		{
			obj_jindu.SetActive(false);
			sprite_wancheng.SetActive(false);
			btn_qianwang.SetActive(false);
			btn_lingqu.SetActive(true);
			btn_lingqu.GetComponent<UISprite>().spriteName = "anjian0110";
		}
		else //已领取
		{
			// Any statue other than 0 or 1 lands here, including values outside the three states.
			obj_jindu.SetActive(false);
			btn_qianwang.SetActive(false);
			btn_lingqu.SetActive(false);
			sprite_wancheng.SetActive(true);
		}
	}
}
