/*
 * Fills one row of a ranking reward list with a rank title and badge, the ranked player's level
 * and name, and a grid of reward boxes built from a prize template. RankingRewardWidget sets
 * index, prizeSid and info, then calls RefreshInfo. RefreshInfo finds the child widgets, rebuilds
 * the prize grid when prizeSid is not -1 and calls RefreshPlayerInfo. RefreshPlayerInfo can also
 * be called alone to update only the player part. InitChargeAwardGrid clears old boxes, adds one
 * box per reward entry through addItem and then asks the UIGrid to reposition.
 */
using UnityEngine;

public class RankingRewardItem : MonoBehaviour 
{

	public rankingRewardInfo info;

	/// <summary>
	/// A value of -1 means no prize, and RefreshInfo then leaves the grid untouched.
	/// </summary>
	public short prizeSid = -1;

	public string m_itemPath = "UI/Prefab/itembox";

	/// <summary>
	/// One-based rank from RankingRewardWidget; it feeds the title text and chooses between the
	/// badge sprite and the number label.
	/// </summary>
	public int index;

	public GameObject gridRoot;

	private UISprite SpriteHuiZhang;
	private UILabel LabelHuiZhang;

	// Use this for initialization
	void Start () 
	{
	    
	}
	
	// Update is called once per frame
	void Update () 
	{
	
	}

	public void RefreshInfo()
	{

		SpriteHuiZhang = SanguoPlayer.getObjByName (gameObject, "SpriteHuiZhang").GetComponent<UISprite> ();
		LabelHuiZhang = SanguoPlayer.getObjByName (gameObject, "LabelHuiZhang").GetComponent<UILabel> ();
		UILabel labelWT = SanguoPlayer.getObjByName (gameObject, "label_rwTitle").GetComponent<UILabel> ();
		UILabel labelRw = SanguoPlayer.getObjByName (gameObject, "label_rwAward").GetComponent<UILabel> ();

		labelRw.text = LocalizationLoader.manager [30031] + ":";
		// The rank number is substituted into the localized title format.
		labelWT.text = string.Format (LocalizationLoader.manager [30097], index);

		// gridRoot must be set before InitChargeAwardGrid or addItem runs; RefreshInfo assigns it
		// from the child named gridRoot.
		gridRoot = SanguoPlayer.getObjByName (gameObject, "gridRoot");

		if (prizeSid != -1) 
		{
			InitChargeAwardGrid (prizeSid);
		}

		RefreshPlayerInfo ();

		// Ranks below 4 use a sprite named by appending the rank, so rank 2 gives
		// jingjichangpaihang2; higher ranks hide the sprite and show the number as text.
		if (index < 4) 
		{
			SpriteHuiZhang.gameObject.SetActive (true);
			LabelHuiZhang.gameObject.SetActive (false);

			SpriteHuiZhang.spriteName = "jingjichangpaihang" + index;
		} 
		else 
		{
			SpriteHuiZhang.gameObject.SetActive (false);
			LabelHuiZhang.gameObject.SetActive (true);

			LabelHuiZhang.text = index.ToString ();

		}
	}

	public void RefreshPlayerInfo()
	{
		UILabel playerLV = SanguoPlayer.getObjByName (gameObject, "label_rankPlayerLV").GetComponent<UILabel> ();
		UILabel playerName = SanguoPlayer.getObjByName (gameObject, "label_rankPlayerName").GetComponent<UILabel> ();

		// Both labels are re-enabled first, so a row that was hidden for a missing player shows
		// again once info is set.
		playerLV.gameObject.SetActive (true);
		playerName.gameObject.SetActive (true);

		if (info != null) 
		{
			playerLV.text = "Lv." + info.leval;

			playerName.text = info.name.ToString ();

		} 
		else 
		{
			// With no ranked player only the name label remains, showing a localized placeholder.
			playerLV.gameObject.SetActive (false);

			playerName.text = LocalizationLoader.manager[30084];
		}
	}

	public void InitChargeAwardGrid(int _prizesid)
	{
		// Without the item box prefab the method returns before clearing, leaving any earlier
		// boxes in place.
		GameObject moban = Resources.Load (m_itemPath) as GameObject;

		if (moban == null) 
		{
			return ;
		}

		ItemBox[] oldItemList = gridRoot.GetComponentsInChildren<ItemBox> ();

		// Destroy would defer removal to the end of the frame, so DestroyImmediate is used to
		// remove the old boxes before new ones are added and repositioned.
		for (var i=0;i<oldItemList.Length;i++) 
		{
			Object.DestroyImmediate(oldItemList[i].gameObject);
		}

		PrizeTemplate pt = PrizeTemplate.getPrizeTemplate(_prizesid);

		// An unknown prize id leaves the grid empty after the clearing above.
		if (pt == null) 
		{
			//表里没有该表示为不需要发放
			Debug.Log ("配置表中未找到ID为" + _prizesid + "的成长计划所发奖励");
			return;			
		}

		if (pt.m_petSids.Count > 0) 
		{
			for (int i = 0; i < pt.m_petSids.Count; i++) 
			{
				// Hero entries without a HeroTemplate are skipped. Each hero that is found becomes
				// a single item built with first argument 99, and its name field must hold a
				// numeric localization key or int.Parse throws.
				if (HeroTemplate.getTemplate (pt.m_petSids [i]) != null) 
				{

					SanguoItem _itempet = SanguoPlayer.getFlaseSanguoItem(99,HeroTemplate.getTemplate (pt.m_petSids [i]).sid, 1);
					addItem (_itempet, moban, LocalizationLoader.manager[int.Parse(HeroTemplate.getTemplate (pt.m_petSids [i]).name)]);
				}
			}	
		}
		if (pt.m_propSidList.Count > 0) 
		{
			for (int i = 0; i < pt.m_propSidList.Count; i++) 
			{
				// Prop entries are key and value pairs of equip sid and amount; the amount
				// overwrites num on the item returned for that sid.
				if (SanguoPlayer.getSidOnBaseEquipTemplate (pt.m_propSidList [i].Key) != null) 
				{
					SanguoItem item = SanguoPlayer.getSidOnSanguoItem (SanguoPlayer.getSidOnBaseEquipTemplate (pt.m_propSidList [i].Key).sid);
					item.num = pt.m_propSidList [i].Value;
					addItem (item, moban, LocalizationLoader.manager[int.Parse(SanguoPlayer.getSidOnBaseEquipTemplate (pt.m_propSidList [i].Key).name)]);
				}
			}
		}

		// Each positive resource amount adds one box built by getFlaseSanguoItem, with first
		// argument 1 and a second argument distinct per resource; zero amounts add nothing.
		if (pt.exp > 0) 
		{
			SanguoItem item = SanguoPlayer.getFlaseSanguoItem (1, 2, pt.exp);
			addItem (item, moban, LocalizationLoader.manager [30055]);
		}

		if (pt.money > 0) 
		{
			SanguoItem item = SanguoPlayer.getFlaseSanguoItem (1, 1, pt.money);
			addItem (item, moban, LocalizationLoader.manager [2800]);
		}

		if (pt.gold > 0) 
		{
			SanguoItem item = SanguoPlayer.getFlaseSanguoItem (1, 3, pt.gold);
			addItem (item, moban, LocalizationLoader.manager [2802]);
		}

		if (pt.force > 0) 
		{
			SanguoItem item = SanguoPlayer.getFlaseSanguoItem (1, 4, pt.force);
			addItem (item, moban, LocalizationLoader.manager [2803]);
		}

		if (pt.honor > 0) 
		{
			SanguoItem item = SanguoPlayer.getFlaseSanguoItem (1, 5, pt.honor);
			addItem (item, moban, LocalizationLoader.manager [2804]);
		}

		if (pt.jewelryPieces > 0) 
		{
			SanguoItem item = SanguoPlayer.getFlaseSanguoItem (1, 6, pt.jewelryPieces);
			addItem (item, moban, LocalizationLoader.manager [30283]);
		}

		if (pt.friendPoints > 0) 
		{
			SanguoItem item = SanguoPlayer.getFlaseSanguoItem(1,7, pt.friendPoints);
			addItem (item, moban, LocalizationLoader.manager[30292]);
		}

		if (pt.contribute > 0) 
		{
			SanguoItem item = SanguoPlayer.getFlaseSanguoItem(1,8, pt.contribute);

			addItem (item, moban, LocalizationLoader.manager[30293]);
		}

		if (pt.vipExp > 0) 
		{
			SanguoItem item = SanguoPlayer.getFlaseSanguoItem(1,9, pt.vipExp);

			addItem (item, moban, LocalizationLoader.manager[2808]);
		}
			
		// Asks the UIGrid to lay out the new children on its next update.
		gridRoot.GetComponent<UIGrid>().repositionNow = true;
	}


	public void addItem(SanguoItem _info,GameObject moban,string _name = "")
	{
		// Each box is parented to gridRoot at 0.75 scale at the local origin, and the grid
		// reposition then sets its final place.
		GameObject box = Instantiate (moban) as GameObject;	
		box.transform.parent = gridRoot.transform;
		box.transform.localScale = new Vector3 (0.75f, 0.75f, 1f);
		box.transform.localPosition = Vector3.zero;
		
		ItemBox tmpItemBox = box.GetComponent<ItemBox> ();
		tmpItemBox.setItem (_info, -1);
		
		box.SetActive (true);
	}
}
