/*
 * Builds one row of a ranking list. The owner sets prizeSid, Rank and possibly m_info, then calls
 * RefreshItemInfo. RefreshItemInfo finds the row's child widgets and writes the title from Rank
 * and the stage name of ActivityRacingWight.instance.racingSid. It then shows the player or
 * placeholder text, picks a medal sprite or a number, and fills the reward grid.
 * InitChargeAwardGrid turns a prize template into item boxes, with one addItem call per reward.
 */
using UnityEngine;

public class ActivityRacingItem : MonoBehaviour
{

	public GameObject gridRoot;
	public string m_itemPath = "UI/Prefab/itembox";
	/// <summary>
	/// Null when no player holds this rank; RefreshItemInfo then hides the level label and shows
	/// placeholder text.
	/// </summary>
	public RacingInfo m_info;
	/// <summary>
	/// Prize template ID for this rank; a value of -1 skips the reward grid.
	/// </summary>
	public short prizeSid;
	public int Rank;
	private UILabel label_rwTitle;
	private UILabel label_rwAward;
	private UILabel label_racingPlayer;
	private UILabel LabelHuiZhang;
	private UISprite SpriteHuiZhang;

	// Use this for initialization
	void Start ()
	{
	}
	
	// Update is called once per frame
	void Update ()
	{
	}

	public void RefreshItemInfo ()
	{
		SpriteHuiZhang = SanguoPlayer.getObjByName (gameObject, "SpriteHuiZhang").GetComponent<UISprite> ();
		LabelHuiZhang = SanguoPlayer.getObjByName (gameObject, "LabelHuiZhang").GetComponent<UILabel> ();
		gridRoot = SanguoPlayer.getObjByName (gameObject, "gridRoot");
		label_rwTitle = SanguoPlayer.getObjByName (gameObject, "label_rwTitle").GetComponent<UILabel> ();
		label_rwAward = SanguoPlayer.getObjByName (gameObject, "label_rwAward").GetComponent<UILabel> ();
		// Needs ActivityRacingWight.instance to be set already, because the stage name comes from
		// its racingSid.
		StageTemplate st = StageTemplate.getTemplate (ActivityRacingWight.instance.racingSid);
		PrizeTemplate pt = PrizeTemplate.getPrizeTemplate (prizeSid);
		// The localized pattern takes the rank as {0} and the stage name as {1}, wrapped in an
		// NGUI colour tag.
		label_rwTitle.text = string.Format ("[BFA089]" + LocalizationLoader.getNS (30225) + "[-]", Rank, st.nameInMap);
		label_rwAward.text = LocalizationLoader.getNS (30031);
		UILabel label_rankPlayerLV = SanguoPlayer.getObjByName (gameObject, "label_rankPlayerLV").GetComponent<UILabel> ();
		UILabel label_rankPlayerName = SanguoPlayer.getObjByName (gameObject, "label_rankPlayerName").GetComponent<UILabel> ();
		label_rankPlayerLV.gameObject.SetActive (true);
		label_rankPlayerName.gameObject.SetActive (true);
		if (m_info != null) {
			label_rankPlayerLV.text = "Lv." + m_info.level;
			label_rankPlayerName.text = m_info.name.ToString ();
		} else {
			label_rankPlayerLV.gameObject.SetActive (false);			
			label_rankPlayerName.text = LocalizationLoader.manager [30224];
		}
		// With prizeSid -1 the grid keeps whatever boxes it already had.
		if (prizeSid != -1) {
			InitChargeAwardGrid (prizeSid);
		}
		// Ranks 1 to 3 use a sprite named with the rank appended, so rank 2 gives
		// jingjichangpaihang2. Rank 4 and above show the number as text.
		if (Rank < 4) {
			SpriteHuiZhang.gameObject.SetActive (true);
			LabelHuiZhang.gameObject.SetActive (false);
			SpriteHuiZhang.spriteName = "jingjichangpaihang" + Rank;
		} else {
			SpriteHuiZhang.gameObject.SetActive (false);
			LabelHuiZhang.gameObject.SetActive (true);
			LabelHuiZhang.text = Rank.ToString ();
		}
	}

	public void InitChargeAwardGrid(int _prizesid)
	{
		// If the item-box prefab cannot be loaded, nothing changes, not even the old boxes.
		GameObject moban = Resources.Load (m_itemPath) as GameObject;
		if (moban == null) {
			return;
		}
		// Existing boxes are destroyed immediately, so a repeated call does not double the
		// rewards.
		ItemBox[] boxScript = gridRoot.GetComponentsInChildren<ItemBox> ();
		for (int i =0; i<boxScript.Length;i++) {
			
			DestroyImmediate (boxScript[i].gameObject);
		}
		PrizeTemplate pt = PrizeTemplate.getPrizeTemplate (_prizesid);
		// An unknown prize ID leaves the grid empty, because the old boxes are already gone.
		if (pt == null) {
			Debug.Log ("配置表中未找到ID为" + _prizesid + "的成长计划所发奖励");
			return;
		}
		// Each hero ID that resolves to a template becomes one box with count 1. Its name field is
		// parsed as an integer localization key, so a non-numeric name throws.
		if (pt.m_petSids.Count > 0) {
			for (int i =0; i < pt.m_petSids.Count; i++) {
				HeroTemplate ht = HeroTemplate.getTemplate (pt.m_petSids [i]);
				if (ht != null) {
					SanguoItem sg = SanguoPlayer.getFlaseSanguoItem (99, ht.sid, 1);
					addItem (sg, moban, LocalizationLoader.manager [int.Parse (ht.name)]);
				}
			}
		}
		if (pt.m_propSidList.Count > 0) {
			for (int i =0; i < pt.m_propSidList.Count; i++) {
				// Each prop entry pairs an item ID (Key) with a count (Value), and the count
				// overwrites the item's num.
				BaseEquipTemplate et = SanguoPlayer.getSidOnBaseEquipTemplate (pt.m_propSidList [i].Key);
				if (et != null) {
					SanguoItem sg = SanguoPlayer.getSidOnSanguoItem (et.sid);
					sg.num = pt.m_propSidList [i].Value;
					addItem (sg, moban, LocalizationLoader.manager [int.Parse (et.name)]);
				}
			}
		}
		// Each positive amount field below becomes a pseudo-item from getFlaseSanguoItem, with 1
		// and a distinct second argument per field. Zero or negative amounts add nothing.
		if (pt.exp > 0) {
			SanguoItem sg = SanguoPlayer.getFlaseSanguoItem (1, 2, pt.exp);
			addItem (sg, moban, LocalizationLoader.manager [30055]);
		} //等级经验
		if (pt.money > 0) {
			SanguoItem sg = SanguoPlayer.getFlaseSanguoItem (1, 1, pt.money);
			addItem (sg, moban, LocalizationLoader.manager [2800]);
		} //铜钱
		if (pt.gold > 0) {
			SanguoItem sg = SanguoPlayer.getFlaseSanguoItem (1, 3, pt.gold);
			addItem (sg, moban, LocalizationLoader.manager [2802]);
		} //元宝
		if (pt.force > 0) {
			SanguoItem sg = SanguoPlayer.getFlaseSanguoItem (1, 4, pt.force);
			addItem (sg, moban, LocalizationLoader.manager [2803]);
		} //体力
		if (pt.honor > 0) {
			SanguoItem sg = SanguoPlayer.getFlaseSanguoItem (1, 5, pt.honor);
			addItem (sg, moban, LocalizationLoader.manager [2804]);
		} //声望
		if (pt.jewelryPieces > 0) {
			SanguoItem sg = SanguoPlayer.getFlaseSanguoItem (1, 6, pt.jewelryPieces);
			addItem (sg, moban, LocalizationLoader.manager [30283]);
		}
		if (pt.friendPoints > 0) {
			SanguoItem sg = SanguoPlayer.getFlaseSanguoItem (1, 7, pt.friendPoints);
			addItem (sg, moban, LocalizationLoader.manager [30292]);
		} //友情分
		if (pt.contribute > 0) {
			SanguoItem sg = SanguoPlayer.getFlaseSanguoItem (1, 8, pt.contribute);
			addItem (sg, moban, LocalizationLoader.manager [30293]);
		}
		if (pt.vipExp > 0) {
			SanguoItem sg = SanguoPlayer.getFlaseSanguoItem (1, 9, pt.vipExp);
			addItem (sg, moban, LocalizationLoader.manager [2808]);
		} //vip经验
		
		// Repositions once, after all boxes have been added.
		gridRoot.GetComponent<UIGrid> ().repositionNow = true;
	}
	
	public void addItem (SanguoItem _info, GameObject moban, string _name = "")
	{
		GameObject obj = Instantiate (moban)as GameObject;
		obj.transform.parent = gridRoot.transform;
		// Boxes are scaled to 0.75 in x and y, with z left at 1.
		obj.transform.localScale = new Vector3 (0.75f, 0.75f, 1f);
		obj.transform.localPosition = Vector3.zero;
		obj.GetComponent<ItemBox> ().setItem (_info, -1);
		obj.SetActive (true);
	}
}
