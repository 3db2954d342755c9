/*
 * Shows the player's gem items (type 2) as a grid of pooled cells, lets the player select one, and
 * sends merge requests for 1 or 10 of it. Selecting a cell stores its id in m_gemId, refreshes the
 * left panel, and enables each merge button from the held count. A click checks gold, sets
 * CompLock and sends the request. The reply queues a message in SanguoHome.xialaList and plays an
 * effect, and endFx then rebuilds the grid and releases the lock. initWidget resets selection and
 * builds the grid, and OnBackClicked cancels pending tweens and hides the widget.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CompoundWidget : MonoBehaviour
{
	/// <summary>
	/// Points to the most recently awakened widget and is assigned in Awake.
	/// </summary>
	public static CompoundWidget instance;
	public GameObject fxNode;
	/// <summary>
	/// Id of the selected item, where -1 means none; clear resets it, and so do the button setters
	/// when the item no longer exists.
	/// </summary>
	public long m_gemId = -1;
	public UISprite comp1Button;
	public UISprite comp10Button;
	public UISprite comp1No;
	public UISprite comp10No;
	public GameObject cellObject;
	public GameObject rootNode;
	/// <summary>
	/// Rebuilt by sortGem; a cell's index is its position here and in cellArray, and
	/// callGemScrollView depends on that match.
	/// </summary>
	private List<KeyValuePair<long, SanguoItem>> m_listGem = new List<KeyValuePair<long, SanguoItem>>();
	private GameObject fxGame;
	private Vector2 cellSize = new Vector2(98f, 98f);
	/// <summary>
	/// Columns per row: list position n sits at column n % 5 and row n / 5, so n = 7 lands at (196,
	/// -98) with 98-unit cells.
	/// </summary>
	private int cellListX = 5;
	private int cellListY = 5;
	/// <summary>
	/// Holds the pooled CommonCacheData&lt;ItemBox&gt; entries in list order until clearScrollView
	/// returns them to the cache.
	/// </summary>
	private ArrayList cellArray = new ArrayList();
	public GameObject animObject;
	/// <summary>
	/// Set while a merge request or its effect is running; cleared in endFx, or in OnBackClicked
	/// when that cancels endFx, so a second click before then is ignored.
	/// </summary>
	private bool CompLock = false;
	/// <summary>
	/// Set on click and read by the reply and by showFx to choose the message count, effect prefab
	/// and animation.
	/// </summary>
	private bool isComp10 = false;
	/// <summary>
	/// nextSid of the selected gem's template, saved at click time so the reply can name the merged
	/// result.
	/// </summary>
	private int bufferSid = 0;
	/// <summary>
	/// Step counters for oneAnim and twoAnim; showFx resets them to 0 before each run.
	/// </summary>
	private int oneAnimCount = 0;
	private int twoAnimCount = 0;

	
	private static CallbackList<KeyValuePair<long, SanguoItem>, KeyValuePair<long, SanguoItem>> eg;
	
	public CompoundWidget ()
	{
	}

	void Awake ()
	{
		instance = this;
	}
	
	public void initWidget ()
	{
		gameObject.SetActive (true);
		gameObject.transform.localPosition = new Vector3 (0, 0, 0);
		
		// Drops the selection, destroys any leftover effect and recycles old cells before the grid
		// is rebuilt.
		clear ();
		fxNode.transform.localPosition = new Vector3 (27, -8.41f, 0);
		
		updateUI ();
		initScrollView ();
	}
	
	public void OnBackClicked ()
	{
		// Stops delayed calls on this object (endFx, allUpdate, the animation start) so none fire
		// after the widget is hidden.
		LeanTween.cancel (gameObject);
		if (animObject) {
			LeanTween.cancel (animObject);
		}
		// endFx will no longer run once cancelled, so the lock is released here when an effect
		// object exists.
		if (fxGame != null) {
			clearFx ();
			CompLock = false;
		}
		gameObject.transform.localPosition = new Vector3 (5000, 5000, 0);
		gameObject.SetActive (false);
	}
	
	public void updateUI ()
	{
		setComp1Button ();
		setComp10Button ();
		GemCompLeftWidget.instance.initWidget ();
		initScrollView ();
	}
	
	private void clear ()
	{
		m_gemId = -1;
		clearFx ();
		clearScrollView ();
	}
	
	public void clearScrollView ()
	{
		// Returns every cell to the cache before the list is cleared, so pooled boxes are reused
		// rather than lost.
		for (int i = 0; i < cellArray.Count; i++) {
			CommonCacheData<ItemBox> cacheData = (CommonCacheData<ItemBox>)cellArray [i];
			CacheManage.getInstance.cacheRecycleItembox (cacheData);
		}
		
		cellArray.Clear ();
	}
	
	private void initScrollView ()
	{
		clearScrollView ();
		
		int x = 0;
		int listIndex = 0;
		
		sortGem ();
		
		for (int j = 0; j < m_listGem.Count; j++) {
			SanguoItem value = m_listGem [j].Value;
			
			CommonCacheData<ItemBox> itemData = CacheManage.getInstance.getItembox ();
			
			itemData.gameObj.transform.parent = rootNode.transform;
			itemData.gameObj.transform.localScale = new Vector3 (0.75f, 0.75f, 1);
			// x stays 0, so each cell is placed by its list index alone on the 5-column grid.
			itemData.gameObj.transform.localPosition = new Vector3 ((listIndex + x) % cellListX * cellSize.x, -(listIndex + x) / cellListX * cellSize.y, 0);
			
			ItemBox itemBox = (ItemBox)itemData.component;
			// The index is passed back through callback2 so callGemScrollView can find this cell
			// in cellArray.
			itemBox.setItem (value, listIndex);
			itemBox.callback2 = callGemScrollView;
			
			cellArray.Add (itemData);
			
			listIndex++;
		}
		
		// allUpdate runs 0.01 s later and switches the widget off and on again after the new cells
		// are parented.
		LeanTween.delayedCall (gameObject, 0.01f, allUpdate);
	}
	
	private void allUpdate ()
	{
		gameObject.SetActive (false);
		gameObject.SetActive (true);
	}
	
	private void sortGem ()
	{
		m_listGem.Clear ();
		// Works on a copy so that removing non-gem entries leaves the player's own list untouched.
		List<KeyValuePair<long,SanguoItem>> tempItemList = new List<KeyValuePair<long, SanguoItem>> (SanguoPlayer.instance.itemList);
		
		int i = 0;
		while (i < tempItemList.Count) {
			if (tempItemList [i].Value.type != 2) {
				tempItemList.RemoveAt (i);
			} else {
				i++;
			}
		}
		
		// Sorts by sid ascending, then by num descending, and never returns 0: for two sid-5
		// stacks of 10 and 3, the 10 stack comes first.
		SanguoPlayer.mySortList (tempItemList, delegate(KeyValuePair<long, SanguoItem> s1, KeyValuePair<long, SanguoItem> s2) {
			if (s1.Value.sid > s2.Value.sid) {
				return 1;
			} else if (s1.Value.sid < s2.Value.sid) {
				return -1;
			} else if (s1.Value.num < s2.Value.num) {
				return 1;
			} else {
				return -1;
			}
			
		});
		
		m_listGem = tempItemList;
	}
	
	/// <summary>
	/// index must be a valid cellArray position. Clicking the already selected item does nothing;
	/// otherwise the old cell is unchecked by matching its object id, and the new cell is checked
	/// and refreshed.
	/// </summary>
	public void callGemScrollView (SanguoItem item, int index)
	{
		CommonCacheData<ItemBox> acd = (CommonCacheData<ItemBox>)cellArray [index];
		ItemBox itemBox = (ItemBox)acd.component;
		
		if (m_gemId != item.id) {
			if (m_gemId != -1) {
				for (int i = 0; i < cellArray.Count; i++) {
					CommonCacheData<ItemBox> cacheData = (CommonCacheData<ItemBox>)cellArray [i];
					ItemBox ibt = (ItemBox)cacheData.component;
					
					if (ibt.getObjectId () == m_gemId) {
						ibt.setCheck (false, null);
						break;
					}
				}
			}
			
			itemBox.setCheck (true, null);
			
			m_gemId = item.id;
			
			GemCompLeftWidget.instance.initWidget ();
			
			setComp1Button ();
			setComp10Button ();
			clearFx ();
		}
	}
	
	public void setComp1Button ()
	{
		bool isEnable = false;
		
		
		// One merge needs at least 3 of the selected gem; a missing item also clears the
		// selection.
		if (m_gemId == -1) {
			isEnable = false;
		} else {
			SanguoGem comp = (SanguoGem)SanguoPlayer.instance.getItem (m_gemId);
			if (comp != null && comp.num >= 3) {
				isEnable = true;
			}
			if (comp == null) {
				m_gemId = -1;
				
			}
		}
		
		UIButton btn = comp1Button.GetComponent<UIButton> ();
		btn.enabled = isEnable;
		
		comp1No.gameObject.SetActive (!isEnable);
	}
	
	public void setComp10Button ()
	{
		bool isEnable = false;
		if (m_gemId == -1) {
			isEnable = false;
		} else {
			SanguoGem comp = (SanguoGem)SanguoPlayer.instance.getItem (m_gemId);
			// The ten-merge needs at least 30, matching ten merges of 3 each.
			if (comp != null && comp.num >= 30) {
				isEnable = true;
			}
			if (comp == null) {
				m_gemId = -1;
			}
		}
		
		UIButton btn = comp10Button.GetComponent<UIButton> ();
		btn.enabled = isEnable;
		comp10No.gameObject.SetActive (!isEnable);
	}
	
	public void OnCompound1ButtonClicked ()
	{
		if (CompLock) {
			return;
		}
		
		Debug.Log ("合成");
		
		
		// Relies on the button being enabled only when m_gemId names an existing gem.
		SanguoGem gem = (SanguoGem)SanguoPlayer.instance.getItem (m_gemId);
		GemTemplate gt = GemTemplate.getTemplate (gem.sid);
		
		int takemoney = gt.fuseMoney;
		if (!SanguoPlayer.instance.IsGoldEnoughFor (takemoney)) {
			return;
		}
		
		bufferSid = gt.nextSid;
		
		isComp10 = false;
		// The lock is set before the request, so further clicks are ignored until endFx or
		// OnBackClicked clears it.
		CompLock = true;
		SanguoNetQianghua nq = new SanguoNetQianghua ();
		nq.getCompound (m_gemId, 1, returnGemCompound);
	}
	
	public void OnCompound10ButtonClicked ()
	{
		if (CompLock) {
			return;
		}
		
		SanguoGem gem = (SanguoGem)SanguoPlayer.instance.getItem (m_gemId);
		GemTemplate gt = GemTemplate.getTemplate (gem.sid);
		
		int takemoney = gt.fuseMoney;
		// Costs ten times fuseMoney: a fuseMoney of 200 needs 2000 gold.
		if (!SanguoPlayer.instance.IsGoldEnoughFor (takemoney * 10)) {
			return;
		}
		
		bufferSid = gt.nextSid;
		
		isComp10 = true;
		CompLock = true;
		SanguoNetQianghua nq = new SanguoNetQianghua ();
		nq.getCompound (m_gemId, 10, returnGemCompound);
		
	}
	
	public void returnGemCompound (NetMessageModel message)
	{
		// Reads the reply's leading byte, then builds the message from the stored isComp10 and
		// bufferSid.
		message.ReadByte ();
		string xiala = string.Empty;
		if (isComp10) {
			GemTemplate gt10 = GemTemplate.getTemplate (bufferSid);
			// Fills the localized format with the count and the result's localized name, each
			// wrapped in a color tag.
			xiala = string.Format (LocalizationLoader.getNS (40376), "[94E134]10[-]", "[94E134]" + LocalizationLoader.getNS (int.Parse (gt10.name)) + "[-]");
			
			// The event name ends with the last two digits of bufferSid, so sid 1203 gives "03".
			// The sid needs at least two digits.
			ReYun.Game_SetEvent ("合成" + bufferSid.ToString().Substring(bufferSid.ToString().Length - 2, 2), new Dictionary<string, string>());
			
		} else {
			GemTemplate gt = GemTemplate.getTemplate (bufferSid);
			xiala = string.Format (LocalizationLoader.getNS (40376), "[94E134]1[-]", "[94E134]" + LocalizationLoader.getNS (int.Parse (gt.name)) + "[-]");
			
			ReYun.Game_SetEvent ("合成" + bufferSid.ToString().Substring(bufferSid.ToString().Length - 2, 2), new Dictionary<string, string>());
		}
		
		SanguoHome.xialaList.Add (xiala);
		
		showFx ();
	}
	
	public void clearFx ()
	{
		if (fxGame != null) {
			UnityEngine.Object.Destroy (fxGame);
		}
		
		
	}
	
	public void showFx ()
	{
		// The left panel's item box is the target of the pulse animation.
		animObject = GemCompLeftWidget.instance.itemBoxNode2;
		
		if (isComp10) {
			fxGame = UnityEngine.Object.Instantiate (Resources.Load ("FX/UI_compound2")) as GameObject;
			twoAnimCount = 0;
			// The ten-merge pulse starts after 1.0 s and the single pulse after 0.8 s; both
			// effects end at 2.0 s through endFx.
			LeanTween.delayedCall (gameObject, 1.0f, twoAnim);
		} else {
			fxGame = UnityEngine.Object.Instantiate (Resources.Load ("FX/UI_compound1")) as GameObject;
			oneAnimCount = 0;
			LeanTween.delayedCall (gameObject, 0.8f, oneAnim);
			
		}
		
		fxGame.transform.parent = fxNode.transform;
		fxGame.transform.localScale = new Vector3 (1, 1, 1);
		fxGame.transform.localPosition = new Vector3 (0, 0, 0);
		
		if (isComp10) {
			LeanTween.delayedCall (gameObject, 2.0f, endFx);
		} else {
			LeanTween.delayedCall (gameObject, 2.0f, endFx);
		}
	}
	
	/// <summary>
	/// updateUI runs before the unlock so the buttons reflect the new counts first.
	/// </summary>
	private void endFx ()
	{
		clearFx ();
		updateUI ();
		CompLock = false;
	}
	
	/// <summary>
	/// Step 0 resets the scale and waits 0.1 s, step 1 grows to 1.4 over 0.2 s, and step 2 restores
	/// scale 1, which gives one pulse.
	/// </summary>
	private void oneAnim ()
	{
		if (oneAnimCount == 0) {
			animObject.transform.localScale = new Vector3 (1f, 1f, 1f);
			LeanTween.delayedCall (animObject, 0.1f, oneAnim);
		} else if (oneAnimCount == 1) {
			LeanTween.scale (animObject, new Vector3 (1.4f, 1.4f, 1.4f), 0.2f).setOnComplete (oneAnim);
		} else {
			animObject.transform.localScale = new Vector3 (1f, 1f, 1f);
		}
		
		oneAnimCount++;
	}
	
	/// <summary>
	/// Repeats the same reset, wait and grow pattern four times over steps 0 to 7, about 1.2 s from
	/// the 1.0 s start, and step 8 restores scale 1.
	/// </summary>
	private void twoAnim ()
	{
		if (twoAnimCount == 0) {
			animObject.transform.localScale = new Vector3 (1f, 1f, 1f);
			LeanTween.delayedCall (animObject, 0.1f, twoAnim);
		} else if (twoAnimCount == 1) {
			LeanTween.scale (animObject, new Vector3 (1.4f, 1.4f, 1.4f), 0.2f).setOnComplete (twoAnim);
		} else if (twoAnimCount == 2) {
			animObject.transform.localScale = new Vector3 (1f, 1f, 1f);
			LeanTween.delayedCall (animObject, 0.1f, twoAnim);
		} else if (twoAnimCount == 3) {
			LeanTween.scale (animObject, new Vector3 (1.4f, 1.4f, 1.4f), 0.2f).setOnComplete (twoAnim);
		} else if (twoAnimCount == 4) {
			animObject.transform.localScale = new Vector3 (1f, 1f, 1f);
			LeanTween.delayedCall (animObject, 0.1f, twoAnim);
		} else if (twoAnimCount == 5) {
			LeanTween.scale (animObject, new Vector3 (1.4f, 1.4f, 1.4f), 0.2f).setOnComplete (twoAnim);
		} else if (twoAnimCount == 6) {
			animObject.transform.localScale = new Vector3 (1f, 1f, 1f);
			LeanTween.delayedCall (animObject, 0.1f, twoAnim);
		} else if (twoAnimCount == 7) {
			LeanTween.scale (animObject, new Vector3 (1.4f, 1.4f, 1.4f), 0.2f).setOnComplete (twoAnim);
		} else {
			animObject.transform.localScale = new Vector3 (1f, 1f, 1f);
		}
		
		twoAnimCount++;
	}
	
}
