using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// One card slot of the battle UI. A fixed slot belongs to one controllable hero and his small
/// skill (set by BattleCardManager.init) and stacks that skill's cards; a free slot takes one
/// big-skill or helper card and is bound to that card's hero while it holds it. Cards are
/// children of the slot. A slot holding more than one card is super: using any of them spends
/// the whole stack in one cast whose factor is the stack size. A locked slot lets no card be
/// dragged; the manager locks and unlocks it (cut scenes, tutorial, the hero's own state).
/// </summary>
public class BattleCardSlot : MonoBehaviour
{
	//所属英雄与技能
	public Character c;
	public Skill s;

	//是否为英雄固定的卡槽
	public bool isFixSlot;

	//卡槽中叠放的卡牌
	public List<BattleCard> cardList = new List<BattleCard>();

	/// <summary>
	/// Set when a card joins and the stack has two or more cards. Leaving cards do not clear it,
	/// so a card used from a super stack still reads it after the stack has gone; the next card
	/// that joins sets it anew.
	/// </summary>
	public bool isSuper;

	//叠放数量
	public UILabel countLabel;

	//技能CD遮罩 由Field交给技能显示冷却
	public UISprite coverCD;

	private bool isLocked;

	public void setData(Character _c, Skill _s, bool isFix)
	{
		c = _c;
		s = _s;
		isFixSlot = isFix;
	}

	public bool isFor(Character _c, Skill _s)
	{
		return c == _c && s == _s;
	}

	public int getCardCount()
	{
		return cardList.Count;
	}

	/// <summary>
	/// When the stack reaches two, every card in it is made super with the new count.
	/// </summary>
	public void addCard(BattleCard card)
	{
		cardList.Add(card);
		isSuper = cardList.Count > 1;
		if (isSuper)
		{
			for (int i = 0; i < cardList.Count; i++)
			{
				cardList[i].makeSuper(cardList.Count);
			}
		}
	}

	public void removeCard(BattleCard card)
	{
		cardList.Remove(card);
	}

	/// <summary>
	/// Takes every card still in the slot out of play through the card manager, which also drops
	/// it from its zone lists and destroys it.
	/// </summary>
	public void removeAndDestroyAllCards()
	{
		List<BattleCard> cards = new List<BattleCard>(cardList);
		for (int i = 0; i < cards.Count; i++)
		{
			LeanTween.cancel(cards[i].gameObject);
			BattleCardManager.instance.removeCard(cards[i], true);
		}
		cardList.Clear();
		updateCountLabel();
	}

	/// <summary>
	/// The count shows only for a stack, as "*n".
	/// </summary>
	public void updateCountLabel()
	{
		if (cardList.Count > 1)
		{
			countLabel.gameObject.SetActive(true);
			countLabel.text = "*" + cardList.Count;
		}
		else
		{
			countLabel.gameObject.SetActive(false);
		}
	}

	public void lockSlot(bool b)
	{
		isLocked = b;
	}

	public bool isSlotLocked()
	{
		return isLocked;
	}

	/// <summary>
	/// Forgets the cards (the manager destroys them) and the super state; the slot keeps its hero
	/// and lock.
	/// </summary>
	public void clear()
	{
		cardList.Clear();
		isSuper = false;
		updateCountLabel();
	}
}
