using UnityEngine;

/// <summary>
/// One skill row of the hero skill screen: icon, name, level and the gold for the next level. A
/// normal skill can be raised up to the hero's level with a skill point and that gold (port 2000,
/// sub-operation 13); wake skills are shown only.
/// </summary>
public class HeroSkillPrefab : MonoBehaviour
{
	public GameObject skillObject;
	public UILabel nameLabel;
	public UILabel levelLabel;
	public UILabel moneyLabel;
	public GameObject moneyNode;
	public GameObject upSkillButton;

	private ShowSkillData m_data;
	private SanguoHero m_hero;
	private Callback m_call;

	public void initWidget(ShowSkillData data, SanguoHero hero)
	{
		m_data = data;
		m_hero = hero;
		UIEventListener.Get(upSkillButton).onClick = OnUpSkillClicked;
		updateUI();
	}

	/// <summary>
	/// Called after a level-up so the panel can redraw its skill points.
	/// </summary>
	public void setCallBack(Callback call)
	{
		m_call = call;
	}

	/// <summary>
	/// Names the upgrade button so the guide can find it.
	/// </summary>
	public void setUpSkillButtonName(string name)
	{
		upSkillButton.name = name;
	}

	private int getLevel()
	{
		if (m_hero.skillLevels.ContainsKey(m_data.skillSid))
		{
			return m_hero.skillLevels[m_data.skillSid];
		}
		return 1;
	}

	/// <summary>
	/// Gold for the next level, from the skill's cost row indexed by the current level; -1 when
	/// the row has no further level.
	/// </summary>
	private int getUpMoney()
	{
		if (m_data.upMoneySid <= 0)
		{
			return -1;
		}
		PlayerTemplate pt = PlayerTemplate.getTemplate(m_data.upMoneySid);
		int level = getLevel();
		if (pt == null || level >= pt.levelUpExpsInts.Length)
		{
			return -1;
		}
		return pt.levelUpExpsInts[level];
	}

	public void updateUI()
	{
		int level = getLevel();
		SkillTemplate st = SkillTemplate.getTemplate(m_data.skillSid);
		nameLabel.text = LocalizationLoader.getNS(int.Parse(st.name));
		levelLabel.text = "Lv." + level;

		SanguoItem skillItem = new SanguoItem();
		skillItem.type = 32;
		skillItem.sid = m_data.skillSid;
		skillItem.level = level;
		skillObject.GetComponent<ItemBox>().setItem(skillItem);

		int money = getUpMoney();
		bool canUp = !m_data.isWakeSkill && money >= 0 && level < m_hero.level;
		moneyNode.SetActive(canUp);
		upSkillButton.SetActive(canUp);
		if (canUp)
		{
			moneyLabel.text = money.ToString();
		}
	}

	private void OnUpSkillClicked(GameObject obj)
	{
		// Without skill points the panel offers to buy more; the row does nothing.
		if (SanguoPlayer.instance.skillDot <= 0)
		{
			return;
		}
		int money = getUpMoney();
		if (money < 0 || !SanguoPlayer.instance.IsGoldEnoughFor(money))
		{
			return;
		}
		SanguoNetGetHeroBag net = new SanguoNetGetHeroBag();
		net.getUpSkillLevel(m_hero.id, m_data.wakeSkillIndex, returnUpSkill);
	}

	/// <summary>
	/// Reply: byte skill index, int new level. Gold and skill points come with the player's
	/// numbers push.
	/// </summary>
	private void returnUpSkill(NetMessageModel message)
	{
		message.ReadByte();
		int level = message.ReadInt();
		m_hero.skillLevels[m_data.skillSid] = level;
		updateUI();
		if (m_call != null)
		{
			m_call();
		}
	}
}
