/*
 * Shows the player's equipment as a pooled grid, lets the user pick one item, and sends single or
 * automatic upgrade requests for it. sortEquip filters the list by
 * QianghuaWidget.instance.funcState and orders it, then initScrollView lays out one cached ItemBox
 * per entry and checks the one whose id equals goalId. A click changes goalId and rebuilds the
 * grid. The request methods store isAutoQH, yingxiongId and zhandouli, and returnQianghua reads
 * them back when the reply arrives. The reply updates player data, plays the effect, shows
 * per-property changes and, for automatic runs, queues messages on SanguoHome.xialaList.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class EquipUpgradeWidget : MonoBehaviour
{
	/// <summary>
	/// Assigned in Awake, so it refers to the most recently awakened instance.
	/// </summary>
	public static EquipUpgradeWidget instance;
	/// <summary>
	/// Id of the selected equipment, or -1 for none. It is compared with each equip.id to check a
	/// grid cell, and it is sent as the target of both upgrade requests.
	/// </summary>
	public long goalId = -1;
	private List<KeyValuePair<long, SanguoEquip>> m_listEquip = new List<KeyValuePair<long, SanguoEquip>>();

	public GameObject fxNode;
	/// <summary>
	/// Effect instance created by showFx. clearFx destroys it, and the next showFx replaces it.
	/// </summary>
	GameObject fxGame;
	public UIScrollView m_scrollView;
	public GameObject cellObject;
	public GameObject rootNode;
	public GameObject animObject;
	public EquipDetailWidget equipDetail;
	/// <summary>
	/// Set true by initWidget and cleared at the end of updateUI, so it is true only during the
	/// first refresh after initWidget.
	/// </summary>
	private bool isRunEnter;

	public GameObject rightGameUI;
	/// <summary>
	/// Chooses which effect and animation showFx plays, and whether returnQianghua queues follow-up
	/// messages.
	/// </summary>
	private bool isAutoQH;
	private long yingxiongId;
	/// <summary>
	/// Holds the getForceForHeroByID result taken before a request. returnQianghua overwrites it
	/// with the difference after the reply.
	/// </summary>
	private int zhandouli;
	/// <summary>
	/// Grid spacing in local units. Cells are placed cellListX per row, so index 7 gives column 7 %
	/// 5 = 2 and row 7 / 5 = 1, at position (196, -98).
	/// </summary>
	Vector2 cellSize = new Vector2(98, 98);
	int cellListX = 5;
	int cellListY = 5;
	/// <summary>
	/// Holds CommonCacheData&lt;ItemBox&gt; entries in display order. The position of each entry
	/// equals the index given to ItemBox.setItem, and OnCheckClicked relies on this.
	/// </summary>
	ArrayList cellArray = new ArrayList();

	public GameObject animIconNode;
	/// <summary>
	/// Step counters for the oneAnim and twoAnim tween chains. showFx resets them to 0.
	/// </summary>
	private int oneAnimCount;
	private int twoAnimCount;

	void initLabel()
	{
	}

	// Use this for initialization
	void Start()
	{
		initLabel();
	}

	void Awake()
	{
		instance = this;
	}

	/// <summary>
	/// One-shot hand-off of a preselected equipment id. A value above 0 becomes goalId on the next
	/// initWidget and is then reset to -1, so it is used only once.
	/// </summary>
	public static long IntensifyObjId = -1;

	/// <summary>
	/// clear() sets goalId to -1 before the hand-off is read, so the previous selection is dropped
	/// unless IntensifyObjId is set.
	/// </summary>
	public void initWidget()
	{
		isRunEnter = true;
		clear();
		if(EquipUpgradeWidget.IntensifyObjId > 0)
		{
			goalId = EquipUpgradeWidget.IntensifyObjId;
			EquipUpgradeWidget.IntensifyObjId = -1;
		}		
		updateUI();
	}

	/// <summary>
	/// Rebuilds the grid before refreshing equipDetail. showFx also schedules this method 0.4 s
	/// after each upgrade reply.
	/// </summary>
	public void updateUI()
	{
		initScrollView();
		equipDetail.initWidget();

		if(isRunEnter)
		{
			isRunEnter = false;
		}
	}

	void clear()
	{
		goalId = -1;
		clearFx();
	}

	/// <summary>
	/// Returns every cell to CacheManage and then empties cellArray. Cached entries must not be
	/// touched after this call.
	/// </summary>
	public void clearScrollView()
	{
		for(int i = 0; i < cellArray.Count; i++)
		{
			CommonCacheData<ItemBox> ics = (CommonCacheData<ItemBox> )cellArray[i];
			CacheManage.getInstance.cacheRecycleItembox(ics);
		}
		cellArray.Clear();
	}

	public void setResetPosition()
	{
		m_scrollView.ResetPosition();
	}

	/// <summary>
	/// Runs in this order: recycle the old cells, rebuild m_listEquip, then place a fresh cell for
	/// each entry.
	/// </summary>
	public void initScrollView()
	{
		clearScrollView();
		
		CallbackB<long> callback = setShowSelectCall;

		sortEquip();

		int index = 0;
		for(int i = 0; i < m_listEquip.Count; i++)
		{
			SanguoEquip equip = m_listEquip[i].Value;
			Callback<SanguoItem, int> callback2 = OnCheckClicked;
							
			CommonCacheData<ItemBox> ics = CacheManage.getInstance.getItembox();
			ics.gameObj.transform.parent = rootNode.transform;
			ics.gameObj.transform.localScale = new Vector3(0.75f, 0.75f, 1f);

			// Switching off and on runs the reused object's OnDisable and OnEnable again, even
			// when it was already active.
			ics.gameObj.SetActive(false);
			ics.gameObj.SetActive(true);
			ics.gameObj.transform.localPosition = new Vector3((index % cellListX) * cellSize.x, -(index / cellListX) * cellSize.y, 0);

			ItemBox ib = ics.component;
			ib.setItem(equip, index);
			ib.callback2 = callback2;

			ib.setBagStage();
			cellArray.Add(ics);
			// With goalId at -1, no cell is checked.
			if (equip.id == goalId)
			{
				ib.setCheck(true, null);
			}
			else
			{
				ib.setCheck(false, null);
			}
			index++;
		}
		// After 0.01 s, allUpdate switches rightGameUI off and on again.
		LeanTween.delayedCall(rightGameUI, 0.01f, allUpdate);
	}

	void allUpdate()
	{
		rightGameUI.SetActive(false);
		rightGameUI.SetActive(true);
	}

	/// <summary>
	/// Decides whether an equipment id is listed for the current funcState. FS_Equip lists every
	/// template position except 4, 5 and 6. Fs_Fumo and Fs_Xilian need extranum above 0. Any other
	/// state lists only positions 5 and 6.
	/// </summary>
	public bool setShowSelectCall(long id)
	{
		if(QianghuaWidget.instance.funcState == FunctionState.FS_Equip)
		{
			SanguoEquip tempEquip = SanguoPlayer.instance.getEquip(id);
			EquipTemplate equipTemp = EquipTemplate.getTemplate(tempEquip.sid);
			if(equipTemp.position == 4 || equipTemp.position == 5 || equipTemp.position == 6)
			{
				return false;
			}
			return true;
		}
		else if(QianghuaWidget.instance.funcState == FunctionState.Fs_Fumo || QianghuaWidget.instance.funcState == FunctionState.Fs_Xilian)
		{
			SanguoEquip tempEquip = SanguoPlayer.instance.getEquip(id);
			EquipTemplate equipTemp = EquipTemplate.getTemplate(tempEquip.sid);
			if(equipTemp.extranum <= 0)
			{
				return false;
			}
			return true;
		}
		else
		{
			SanguoEquip tempEquip = SanguoPlayer.instance.getEquip(id);
			EquipTemplate equipTemp = EquipTemplate.getTemplate(tempEquip.sid);
			if(equipTemp.position == 5 || equipTemp.position == 6)
			{
				return true;
			}
			return false;
		}
	}

	/// <summary>
	/// index is the cell index passed to setItem, so it selects the matching cellArray entry.
	/// Clicking the item that is already selected does nothing. Otherwise the grid and the detail
	/// widget are rebuilt around the new goalId.
	/// </summary>
	public void OnCheckClicked(SanguoItem data, int index)
	{
		CommonCacheData<ItemBox> ics = (CommonCacheData<ItemBox> )cellArray[index];
		ItemBox itemBox = ics.component;

		if (itemBox.getObjectId() != goalId)
		{
			goalId = itemBox.getObjectId();
			initScrollView();
			equipDetail.initWidget();
			clearFx();
		}
	}

	/// <summary>
	/// The hero's force is stored only when the item is equipped (getEquipOnHero above 0), so
	/// returnQianghua can compute the change. The request is sent even when no hero is found.
	/// </summary>
	public void OnAutoQianghuaClicked()
	{
		clearFx();
		isAutoQH = true;
		yingxiongId = SanguoPlayer.instance.getEquipOnHero(goalId);
		if(yingxiongId > 0)
		{
			QianghuaWidget.instance.setRefreshPowerID(yingxiongId);
			zhandouli = ForceRegister.getForceForHeroByID(yingxiongId,true);
		}

		SanguoNetQianghua netqianghua = new SanguoNetQianghua();
		netqianghua.getAutoQianghua(yingxiongId,goalId, returnQianghua);
	}

	/// <summary>
	/// The isCanQianghua check happens only here. OnSendQianghuaMessage itself sends without
	/// checking.
	/// </summary>
	public void OnQianghuaClicked()
	{
		//check
		if (equipDetail.isCanQianghua())
		{
			clearFx();
			OnSendQianghuaMessage();
		}
	}

	public void OnSendQianghuaMessage()
	{
		isAutoQH = false;
		yingxiongId = SanguoPlayer.instance.getEquipOnHero(goalId);
		if(yingxiongId > 0)
		{
			QianghuaWidget.instance.setRefreshPowerID(yingxiongId);
			zhandouli = ForceRegister.getForceForHeroByID(yingxiongId,true);
		}
			
		SanguoNetQianghua netqianghua = new SanguoNetQianghua();
		netqianghua.getQianghua(yingxiongId,goalId, returnQianghua);
	}
	
	/// <summary>
	/// The message is read as one byte and then one item. addlevel is read from equipList before
	/// addItem stores resultItem, so it holds the old level and level holds the new one. For
	/// example, with old level 3, new level 5 and stepsInts[j] values of 100 at index 3 and 140 at
	/// index 5, the property change is 40.
	/// </summary>
	public void returnQianghua(NetMessageModel message)
	{
		Debug.Log("强化 网络返回");
		byte resultType = message.ReadByte();
		SanguoItem resultItem = message.ReadItem();
		int addlevel = SanguoPlayer.instance.equipList[resultItem.id].level;
		int level = resultItem.level;
		EquipTemplate equipTemplate = EquipTemplate.getTemplate(resultItem.sid);

		//add
		SanguoPlayer.instance.addItem(resultItem, false);
		showFx();

		Dictionary<CharacterDataModel.PropertyType, int> propertyDic = new Dictionary<CharacterDataModel.PropertyType, int>();
		for(int j = 0; j < equipTemplate.typesInts.Length; j++)
		{
			int heroProperty = equipTemplate.typesInts[j];
			int preptv = equipTemplate.stepsInts[j][addlevel];
			int nextptv = equipTemplate.stepsInts[j][level];
			propertyDic.Add((CharacterDataModel.PropertyType)heroProperty, (nextptv-preptv));
		}
		// After the reply, zhandouli becomes the new force minus the value stored before the
		// request, and it is added as PT_force.
		if(yingxiongId > 0)
		{
			zhandouli = ForceRegister.getForceForHeroByID(yingxiongId,true) - zhandouli;
			propertyDic.Add(CharacterDataModel.PropertyType.PT_force, zhandouli);
			SanguoHome.instance.forceRefreshAllPowerLalbes();							
		}
		List<KeyValuePair<CharacterDataModel.PropertyType, int>> finalList = new List<KeyValuePair<CharacterDataModel.PropertyType, int>>(propertyDic);
		UIDialogManager.getInstance().showEffectOfPowerChange(finalList);

		// When awardShowFinishBool is true, the effect is removed and no follow-up message is
		// queued.
		if(TaskWidget.instance.awardShowFinishBool())
		{
			clearFx();
			return;
		}
		// Automatic runs queue one message. The first applies when the item's level has reached
		// the player's level. The second applies otherwise in FS_Equip. The third, which names
		// material template 110, applies in all remaining states.
		if(isAutoQH)
		{
			SanguoEquip ne = SanguoPlayer.instance.getEquip(goalId);

			if(ne.level >= SanguoPlayer.instance.level)
			{
				EquipTemplate etemp = EquipTemplate.getTemplate(ne.sid);
				string str = string.Format(LocalizationLoader.getNS(40375), "[94E134]"+LocalizationLoader.getNS(int.Parse(etemp.name))+"[-]");
				SanguoHome.xialaList.Add(str);
			}
			else if(QianghuaWidget.instance.funcState == FunctionState.FS_Equip)
			{
				string str = LocalizationLoader.getNS(40337);
				SanguoHome.xialaList.Add(str);
			}
			else
			{
				MaterialTemplate mt = MaterialTemplate.getTemplate(110);
				string str = string.Format(LocalizationLoader.getNS(40374), "[94E134]"+LocalizationLoader.getNS(int.Parse(mt.name))+"[-]");
				SanguoHome.xialaList.Add(str);
			}
		}
	}

	public void clearFx()
	{
		if(fxGame != null)
			Destroy(fxGame);
	}

	/// <summary>
	/// Picks the effect prefab and scale animation from isAutoQH, attaches the effect under fxNode
	/// at unit scale, and schedules updateUI after 0.4 s.
	/// </summary>
	public void showFx()
	{
		Debug.Log("~~~~~~~~");
		animObject = animIconNode;

		if(isAutoQH)
		{
			fxGame = Instantiate(Resources.Load("FX/UI_intensify2")) as GameObject;
			twoAnimCount = 0;
			twoAnim();
		}
		else
		{
			fxGame = Instantiate(Resources.Load("FX/UI_intensify1")) as GameObject;
			oneAnimCount = 0;
			oneAnim();
		}
		
		fxGame.transform.parent = fxNode.transform;
		fxGame.transform.localScale = new Vector3(1,1,1);
		fxGame.transform.localPosition = new Vector3(0,0,0);
		LeanTween.delayedCall(gameObject, 0.4f, updateUI);
	}

	/// <summary>
	/// Each tween calls this method again on completion, and the counter selects the next step:
	/// 1.4, then 0.6, then 1.2, then a final step to 1 with no further callback.
	/// </summary>
	void oneAnim()
	{
		if(oneAnimCount==0)
		{
			LeanTween.scale(animObject, new Vector3(1.4f,1.4f,1.4f), 0.08f).setOnComplete(oneAnim);
		}
		else if(oneAnimCount==1)
		{
			LeanTween.scale(animObject, new Vector3(0.6f,0.6f,0.6f), 0.1f).setOnComplete(oneAnim);
		}
		else if(oneAnimCount==2)
		{
			LeanTween.scale(animObject, new Vector3(1.2f,1.2f,1.2f), 0.12f).setOnComplete(oneAnim);
		}
		else
		{
			LeanTween.scale(animObject, new Vector3(1f,1f,1f), 0.15f);
		}
		oneAnimCount++;
	}
	
	/// <summary>
	/// Pulses four times between 1.4 and 1, pausing 0.1 s before each return to 1. It ends at scale
	/// 1 on step 7.
	/// </summary>
	void twoAnim()
	{
		if(twoAnimCount==0)
		{
			LeanTween.scale(animObject, new Vector3(1.4f,1.4f,1.4f), 0.08f).setOnComplete(twoAnim);
		}
		else if(twoAnimCount==1)
		{
			LeanTween.scale(animObject, new Vector3(1f,1f,1f), 0.1f).setDelay(0.1f).setOnComplete(twoAnim);
		}
		else if(twoAnimCount==2)
		{
			LeanTween.scale(animObject, new Vector3(1.4f,1.4f,1.4f), 0.08f).setOnComplete(twoAnim);
		}
		else if(twoAnimCount==3)
		{
			LeanTween.scale(animObject, new Vector3(1f,1f,1f), 0.1f).setDelay(0.1f).setOnComplete(twoAnim);
		}
		else if(twoAnimCount==4)
		{
			LeanTween.scale(animObject, new Vector3(1.4f,1.4f,1.4f), 0.08f).setOnComplete(twoAnim);
		}
		else if(twoAnimCount==5)
		{
			LeanTween.scale(animObject, new Vector3(1f,1f,1f), 0.1f).setDelay(0.1f).setOnComplete(twoAnim);
		}
		else if(twoAnimCount==6)
		{
			LeanTween.scale(animObject, new Vector3(1.4f,1.4f,1.4f), 0.08f).setOnComplete(twoAnim);
		}
		else
		{
			LeanTween.scale(animObject, new Vector3(1f,1f,1f), 0.1f);
		}
		twoAnimCount++;
	}

	static CallbackList<KeyValuePair<long, SanguoEquip>, KeyValuePair<long, SanguoEquip>> ei;

	/// <summary>
	/// Rebuilds m_listEquip from a copy of SanguoPlayer.instance.equipList. In Fs_Fumo and
	/// Fs_Xilian it first removes quality 1 and quality 2 items, and then applies setShowSelectCall
	/// to every remaining item.
	/// </summary>
	void sortEquip()
	{
		m_listEquip.Clear();
		List<KeyValuePair<long, SanguoEquip>> listEquip = new List<KeyValuePair<long, SanguoEquip>>(SanguoPlayer.instance.equipList);
		if(QianghuaWidget.instance.funcState == FunctionState.Fs_Fumo || QianghuaWidget.instance.funcState == FunctionState.Fs_Xilian)
		{
			// The index advances only when nothing is removed, so the item that shifts into slot i
			// is also checked.
			for(int i = 0; i < listEquip.Count; )
			{
				EquipTemplate equipTemp = EquipTemplate.getTemplate(listEquip[i].Value.sid);
				if(equipTemp.quality == 1 || equipTemp.quality == 2)
				{
					listEquip.RemoveAt(i);
				}
				else
				{
					i++;
				}
			}
		}

		for(int i = 0; i < listEquip.Count;)
		{
			EquipTemplate equipTemp = EquipTemplate.getTemplate(listEquip[i].Value.sid);
			if(!setShowSelectCall(listEquip[i].Value.id))
			{
				listEquip.RemoveAt(i);
			}
			else
			{
				i++;
			}
		}



		// During a guide in FS_Equip, the first item whose sid matches the guide's sid is swapped
		// to index 0, and the method returns without sorting the rest.
		bool bl = GuideManage.getInstance.hasGuide();
		if(bl && QianghuaWidget.instance.funcState == FunctionState.FS_Equip)
		{
			int sid = GuideManage.getInstance.getGuideOperObjSid();
			if(sid > 0)
			{
				for(int i = 0; i < listEquip.Count; i++)
				{
					if(listEquip[i].Value.sid == sid)
					{
						KeyValuePair<long, SanguoEquip> kvp = listEquip[i];
						listEquip[i] = listEquip[0];
						listEquip[0] = kvp;
						m_listEquip = listEquip;
						return;
					}
				}
			}
		}

		// Equipped items come first, then lower position, higher quality, higher level and more
		// gems. Ties are broken by sid, and the comparer returns -1 when none of the earlier tests
		// decide.
		SanguoPlayer.mySortList<KeyValuePair<long, SanguoEquip>>(listEquip, delegate(KeyValuePair<long, SanguoEquip> s1, KeyValuePair<long, SanguoEquip> s2) {
			EquipTemplate t1 = EquipTemplate.getTemplate(s1.Value.sid);
			EquipTemplate t2 = EquipTemplate.getTemplate(s2.Value.sid);

			long heroId1 = SanguoPlayer.instance.getEquipOnHero(s1.Value.id);
			long heroId2 = SanguoPlayer.instance.getEquipOnHero(s2.Value.id);

			if(heroId1 <= 0 && heroId2 > 0)
				return 1;
			if(heroId1 > 0 && heroId2 <= 0)
				return -1;

			if (t1.position > t2.position) {
				return 1;
			} 
			if(t1.position < t2.position) {
				return -1;
			}
			if (t1.quality < t2.quality) {
				return 1;
			}
			if(t1.quality > t2.quality) {
				return -1;
			}
			if (s1.Value.level < s2.Value.level) {
				return 1;
			}
			if (s1.Value.level > s2.Value.level) {
				return -1;
			}
			int gemcount1 = SanguoPlayer.instance.getEquipOnGemCount(s1.Value);
			int gemcount2 = SanguoPlayer.instance.getEquipOnGemCount(s2.Value);
			if (gemcount1 < gemcount2) {
				return 1;
			}
			if (gemcount1 > gemcount2) {
				return -1;
			}
			if (s1.Value.sid > s2.Value.sid) {
				return 1;
			}	
			return -1;
		});

		m_listEquip = listEquip;
	}
}
