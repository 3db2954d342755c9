/*
 * Renders one row of a ranking list from an AllRankBase entry. initWidget stores the entry and
 * callback, and updateUI sets the rank badge, avatar, name, praise counter and a "prefix:value"
 * line chosen by the entry's type. A click hands the entry to the callback. Holding the row for
 * longPressDuration seconds, timed in Update, opens an item tip next to the gift sprite.
 */
using UnityEngine;

public class AllRankPrefab : MonoBehaviour
{
	public UILabel nameLabel;
	public UILabel rankLabel;
	public UISprite rankSprite;
	public GameObject iconNode;
	public UILabel valueLabel;
	public GameObject zanBut;
	public GameObject zanNoSprite;
	public GameObject zanSprite;
	public GameObject zanLanel;

	public GameObject giftSprite;

	/// <summary>
	/// Avatar item box, created on the first updateUI that has an icon and reused by later calls.
	/// </summary>
	private GameObject HeroObj=null;
	private AllRankBase m_data=null;
	private Callback<AllRankBase> m_call = null;
	/// <summary>
	/// Seconds accumulated since the press began; Update compares it against longPressDuration each
	/// frame.
	/// </summary>
	private float longPressAcc;
	private bool isLongPressing;
	private float longPressDuration = 0.2f;

	public void initWidget(AllRankBase da,Callback<AllRankBase> call)
	{
		m_data = da;
		m_call = call;
		updateUI ();
	}

	private void updateUI()
	{

		// Ranks 1 to 3 get their own badge sprite; every other rank, including 0 or negatives,
		// shows as plain text in rankLabel.
		rankLabel.gameObject.SetActive (false);
		rankSprite.gameObject.SetActive (false);
		if (m_data.rank == 1) {
			rankSprite.gameObject.SetActive (true);
			rankSprite.spriteName = "jingjichangpaihang1";
				} else if (m_data.rank == 2) {
			rankSprite.gameObject.SetActive (true);
						rankSprite.spriteName = "jingjichangpaihang2";
				} else if (m_data.rank == 3) {
			rankSprite.gameObject.SetActive (true);
						rankSprite.spriteName = "jingjichangpaihang3";
				} else {
						rankLabel.gameObject.SetActive (true);
						rankLabel.text = m_data.rank.ToString ();
				}

		// An iconSid of 0 or less leaves the avatar untouched, so an item box built earlier keeps
		// its old picture.
		if (m_data.iconSid > 0)
						{
				if(HeroObj == null)
										{
						HeroObj = Object.Instantiate(Resources.Load("UI/Prefab/itembox")) as GameObject;
						HeroObj.transform.parent = iconNode.transform;
						HeroObj.transform.localScale = new Vector3(0.6f,0.6f,1);
						HeroObj.transform.localPosition = new Vector3(0,0,0);
										}

				// A throwaway hero carrying only the sid lets ItemBox draw the portrait; the level
				// and count labels are then hidden.
				SanguoHero bufferHero = new SanguoHero();
				bufferHero.sid = m_data.iconSid;
				ItemBox itembox = HeroObj.GetComponent<ItemBox>();
				itembox.setItem(bufferHero,-1);
				itembox.setLvlLabel(false);
				itembox.setNumberLabel(false);
						}
		nameLabel.text = m_data.name;
		// The ART_ActivityYXTJ type shows its ranking value on the praise counter; every other
		// type shows zanValue.
		if(m_data.type == AllRankPanel.AllRankType.ART_ActivityYXTJ)
		{
			zanLanel.gameObject.GetComponent<UILabel>().text = m_data.value.ToString();
		}
		else
		{
			zanLanel.gameObject.GetComponent<UILabel>().text = m_data.zanValue.ToString();
		}

	

			// While the panel's IsPraise is set, every row greys its praise sprite and label to
			// 111/255 and disables the button; otherwise they are full white and enabled.
			if (AllRankPanel.instance.IsPraise) {
				Color textureColor = new Color(111f/255f,111f/255f,111f/255f,1f);
					zanNoSprite.SetActive (true);
					zanSprite.GetComponent<UISprite>().color = textureColor;
					zanLanel.GetComponent<UILabel>().color = textureColor;
				zanBut.GetComponent<UIButton>().enabled = false;
				} else {
			Color textureColor = new Color(1f,1f,1f,1f);
						zanNoSprite.SetActive (false);
						zanSprite.GetComponent<UISprite>().color = textureColor;
						zanLanel.GetComponent<UILabel>().color = textureColor;
						zanBut.GetComponent<UIButton>().enabled = true;
				}

		// The two praise ranking types hide the praise button; they are also the only types that
		// turn the gift sprite on below.
		if (m_data.type == AllRankPanel.AllRankType.ART_PraiseGR || m_data.type == AllRankPanel.AllRankType.ART_PraiseGH) {
						zanBut.SetActive (false);
				} else {
						zanBut.SetActive (true);
				}

		// Independent if checks pick the prefix by type; a type matching none keeps an empty
		// prefix, giving ":value".
		giftSprite.SetActive(false);
		string typeName = string.Empty;

		if(m_data.type==AllRankPanel.AllRankType.ART_StageXJ)
		{
			typeName = LocalizationLoader.getNS(40489);
		}
		if(m_data.type==AllRankPanel.AllRankType.ART_StageJD)
		{
			typeName = LocalizationLoader.getNS(40594);
		}
		if(m_data.type==AllRankPanel.AllRankType.ART_StageDZJS)
		{
			typeName = LocalizationLoader.getNS(40595);
		}
		if(m_data.type==AllRankPanel.AllRankType.ART_PlayerDJ)
		{
			typeName = LocalizationLoader.getNS(40038);
		}
		if(m_data.type==AllRankPanel.AllRankType.ART_PlayerPVEZDL)
		{
			typeName = LocalizationLoader.getNS(40596);
		}
		if(m_data.type==AllRankPanel.AllRankType.ART_ActivityBOSS)
		{
			typeName = LocalizationLoader.getNS(40597);
		}
		if(m_data.type==AllRankPanel.AllRankType.ART_GuildDJ)
		{
			typeName = LocalizationLoader.getNS(40495);
		}
		if(m_data.type==AllRankPanel.AllRankType.ART_GuildJRGX)
		{
			typeName = LocalizationLoader.getNS(30134);
		}
		if(m_data.type==AllRankPanel.AllRankType.ART_ArenaPM)
		{
			typeName = string.Empty;
		}
		if(m_data.type==AllRankPanel.AllRankType.ART_ArenaZDL)
		{
			typeName = LocalizationLoader.getNS(40596);
		}
		if(m_data.type==AllRankPanel.AllRankType.ART_PraiseGR)
		{
			giftSprite.SetActive(true);
			typeName = LocalizationLoader.getNS(40598);
		}
		if(m_data.type==AllRankPanel.AllRankType.ART_PraiseGH)
		{
			giftSprite.SetActive(true);
			typeName = LocalizationLoader.getNS(40598);
		}
		if(m_data.type==AllRankPanel.AllRankType.ART_ActivityYXTJ)
		{
			typeName = LocalizationLoader.getNS(40733);
		}
		if(m_data.type==AllRankPanel.AllRankType.ART_ActivityZSJS)
		{
			typeName = LocalizationLoader.getNS(40732);
		}

		valueLabel.text = string.Empty;
		// Arena ranking rows leave the value line blank; every other type prints prefix, colon and
		// value, e.g. prefix "X" and value 35 give "X:35".
		if(m_data.type!=AllRankPanel.AllRankType.ART_ArenaPM)
		{
			valueLabel.text = typeName+":"+m_data.value.ToString ();
		}

	}

	public void OnClicked()
	{
		if (m_call != null) {
						m_call (m_data);
				}
	}

	/// <summary>
	/// Starts the long-press timer; Update fires longPress once the timer reaches
	/// longPressDuration.
	/// </summary>
	public void onPress()
	{
		isLongPressing = true;
		longPressAcc = 0.0f;
	}

	/// <summary>
	/// Hides any open tip and cancels a pending long press, but only while SanguoHome.instance
	/// exists.
	/// </summary>
	public void onRelease()
	{
		if (SanguoHome.instance != null) {
						SanguoHome.instance.hideTips ();
						longPressAcc = 0.0f;
						isLongPressing = false;
				}

	}


	/// <summary>
	/// Adds each frame's delta time while pressed; at 0.2 s (about 12 frames at 60 fps) it clears
	/// the timer and flag before calling longPress, so one hold triggers it once.
	/// </summary>
	void Update()
	{
		if (isLongPressing) {
						longPressAcc += Time.deltaTime;
						if (longPressAcc >= longPressDuration) {
								longPressAcc = 0.0f;
										isLongPressing = false;
										longPress ();

								}
				}
	}

	/// <summary>
	/// For the two praise types the tip item gets type -299 or -300 and a sid read from the
	/// matching template's levelUpExpsInts at index rank-1, e.g. rank 1 reads element 0, so rank
	/// must be at least 1 and within the array. Other types show the tip with an unset item.
	/// </summary>
	private void longPress()
	{
		if (SanguoHome.instance != null) {			
						SanguoItem tempItem = new SanguoItem ();
			if(m_data.type==AllRankPanel.AllRankType.ART_PraiseGR)
			{
				tempItem.type = -299;
			PlayerTemplate temp = PlayerTemplate.getTemplate(PlayerTemplate.sanguoGRdianzanSid);
			tempItem.sid = temp.levelUpExpsInts[m_data.rank-1];
					}
			if(m_data.type==AllRankPanel.AllRankType.ART_PraiseGH)
			{
				tempItem.type = -300;
			PlayerTemplate temp = PlayerTemplate.getTemplate(PlayerTemplate.sanguoGHdianzanSid);
			tempItem.sid = temp.levelUpExpsInts[m_data.rank-1];
					}
						
						Vector3 temp1 = SanguoHome.instance.transform.InverseTransformPoint(giftSprite.gameObject.transform.position);
						SanguoHome.instance.showTipsForItem (tempItem, temp1);
				}
	}
}
