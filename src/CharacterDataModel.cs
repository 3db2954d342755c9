using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 【角色属性】 The properties of one fighter: a hero (its level, stars, awakening, equipment with
/// gems and enchantments, and the bonds its team completes) or a monster. A battle character
/// carries it as a component; panels make loose ones to show a hero's numbers and force. Rage
/// (nuqi) is kept per side, not per fighter.
/// Rates (crits, hit, dodge, penetration and ignore shares, coefficients, attack factor) are kept in
/// hundredths of a percent: 10000 is 100%.
/// </summary>
public class CharacterDataModel : MonoBehaviour
{
	/// <summary>
	/// The property ids the templates (equipment, gems, buffs, bonds, suits) use. Buff values of
	/// ids 6-10, 13-16, 21-25 and 28 up come in hundredths of a percent, 27 is the attack factor.
	/// ATK_PHYSICS... are the awakening panel's names of the same ids.
	/// </summary>
	public enum PropertyType
	{
		PT_force = 0,          //战斗力
		PT_hp = 1,             //生命
		PT_curhp = 2,          //当前生命
		PT_atk = 3,            //攻击 (both attacks)
		PT_patk = 4,           //物攻
		PT_matk = 5,           //法攻
		PT_critRatio = 6,      //暴击伤害
		PT_pcrit = 7,          //暴击
		PT_vcrit = 8,          //抗暴
		PT_phit = 9,           //命中
		PT_pdodge = 10,        //闪避
		PT_def = 11,           //防御 (both defences)
		PT_pdef = 12,          //物防
		PT_toughness = 13,     //减伤
		PT_ppenatk = 14,       //物穿 %
		PT_mpenatk = 15,       //法穿 %
		PT_pvignoper = 16,     //物无 %
		PT_mdef = 17,          //法防
		PT_ppenabsatk = 18,    //物穿
		PT_mpenabsatk = 19,    //法穿
		PT_pvigno = 20,        //物无
		PT_mvignoper = 21,     //法无 %
		PT_patkcoef = 22,      //物攻系数
		PT_matkcoef = 23,      //法攻系数
		PT_coldtimecoef = 24,  //冷却系数
		PT_curhppercent = 25,  //当前生命比
		PT_mvigno = 26,        //法无
		PT_attackFactor = 27,  //攻击力百分比
		PT_nearfirst = 28,     //优先近战
		PT_middlefirst = 29,   //优先中程
		PT_farfirst = 30,      //优先远程
		PT_nuqi = 31,          //怒气
		PT_attributeCleanUpCount = 32,

		ATK_PHYSICS = PT_patk,
		DEF_PHYSICS = PT_pdef,
		DEF_MAGIC = PT_mdef,
		HIT_RATE = PT_phit,
		DODGE_RATE = PT_pdodge,
	}

	/// <summary>
	/// True for the properties kept in hundredths of a percent (shown with a % sign).
	/// </summary>
	public static bool isRateProperty(PropertyType pt)
	{
		int i = (int)pt;
		return (i >= 6 && i <= 10) || (i >= 13 && i <= 16) || (i >= 21 && i <= 25) || i == 27;
	}

	#region 怒气
	/// <summary>
	/// Rage of the left (player) and right side; a big skill needs a full bar.
	/// </summary>
	public static float nuqiLeft = 0;
	public static float nuqiRight = 0;
	public static float maxNuqi = 150;

	/// <summary>
	/// Adds amount (negative to spend) to a side's rage, kept between 0 and maxNuqi.
	/// </summary>
	public static void increaseNuqi(int amount, bool left)
	{
		if (left)
		{
			nuqiLeft = Mathf.Clamp(nuqiLeft + amount, 0, maxNuqi);
		}
		else
		{
			nuqiRight = Mathf.Clamp(nuqiRight + amount, 0, maxNuqi);
		}
	}
	#endregion

	public Character character;

	float[] values = new float[(int)PropertyType.PT_attributeCleanUpCount + 1];
	SanguoHero m_hero;
	HeroTemplate m_heroTemp;
	MonsterTemplate m_monsterTemp;
	bool m_isHelper;
	List<Buff> buffs = new List<Buff>();

	#region 初始化
	/// <summary>
	/// A monster: its template's health and level; attack and defence grow with the level.
	/// </summary>
	public void init(Character c, MonsterTemplate mt)
	{
		character = c;
		m_monsterTemp = mt;
		m_hero = null;
		m_heroTemp = null;
		Array.Clear(values, 0, values.Length);
		float lvl = Mathf.Max(1, mt.level);
		values[(int)PropertyType.PT_hp] = mt.hp;
		values[(int)PropertyType.PT_patk] = 20 + 8 * lvl;
		values[(int)PropertyType.PT_matk] = 20 + 8 * lvl;
		values[(int)PropertyType.PT_pdef] = 10 + 4 * lvl;
		values[(int)PropertyType.PT_mdef] = 10 + 4 * lvl;
		setBaseRates();
		finish();
	}

	/// <summary>
	/// A hero. equipList holds the hero's equipment objects when they are not in the player's bag
	/// (another player's hero); null takes them from the bag by the ids the hero wears. The bonds
	/// count for the team of hero sids formationAndHelperSidList (the hero alone when null).
	/// </summary>
	public void init(Character c, SanguoHero hero, ArrayList equipList = null, bool isHelper = false, List<int> formationAndHelperSidList = null)
	{
		character = c;
		m_hero = hero;
		m_isHelper = isHelper;
		m_monsterTemp = null;
		m_heroTemp = HeroTemplate.getTemplate(hero.sid);
		Array.Clear(values, 0, values.Length);

		// Base: the template's ability grades, growing 10% a level and 10% a star.
		float grow = (1 + 0.1f * (Mathf.Max(1, hero.level) - 1)) * (1 + 0.1f * hero.star);
		float mainAtk = (30 + 6 * m_heroTemp.atkAbility) * grow;
		values[(int)PropertyType.PT_hp] = (300 + 60 * m_heroTemp.defAbility) * grow;
		if (m_heroTemp.profession == (int)Profession.MASTER)
		{
			values[(int)PropertyType.PT_matk] = mainAtk;
			values[(int)PropertyType.PT_patk] = mainAtk * 0.5f;
		}
		else
		{
			values[(int)PropertyType.PT_patk] = mainAtk;
			values[(int)PropertyType.PT_matk] = mainAtk * 0.5f;
		}
		values[(int)PropertyType.PT_pdef] = (15 + 3 * m_heroTemp.defAbility) * grow;
		values[(int)PropertyType.PT_mdef] = (15 + 3 * m_heroTemp.defAbility) * grow;
		setBaseRates();
		values[(int)PropertyType.PT_pcrit] += 100 * m_heroTemp.supAbility;

		// Awakening stages.
		for (int i = 0; i < hero.awakenCount; i++)
		{
			int type = -1;
			int factor = 0;
			SanguoPlayer.getOccInWakeAttr(m_heroTemp.profession, i, ref type, ref factor);
			if (type != -1)
			{
				addBonus((PropertyType)type, factor);
			}
		}

		// Equipment with its gems and random properties.
		List<SanguoEquip> equips = new List<SanguoEquip>();
		if (equipList != null)
		{
			for (int i = 0; i < equipList.Count; i++)
			{
				SanguoEquip e = equipList[i] as SanguoEquip;
				if (e != null)
				{
					equips.Add(e);
				}
			}
		}
		else if (SanguoPlayer.instance != null)
		{
			for (int i = 0; i < hero.equipList.Count; i++)
			{
				SanguoEquip e = SanguoPlayer.instance.getEquip((long)hero.equipList[i]);
				if (e != null)
				{
					equips.Add(e);
				}
			}
		}
		float attackFactor = 0;
		for (int i = 0; i < equips.Count; i++)
		{
			SanguoEquip e = equips[i];
			foreach (PropertyType pt in bonusTypes)
			{
				addBonus(pt, e.getProperty(pt));
			}
			for (int j = 0; j < e.drillGems.Count; j++)
			{
				SanguoGem gem = e.drillGems[j] as SanguoGem;
				if (gem == null)
				{
					continue;
				}
				GemTemplate gt = GemTemplate.getTemplate(gem.sid);
				if (gt.types == (int)PropertyType.PT_attackFactor)
				{
					attackFactor += gt.values;
				}
				else
				{
					addBonus((PropertyType)gt.types, gt.values);
				}
			}
		}

		// Bonds the team completes: this hero's share of each.
		List<int> team = formationAndHelperSidList;
		if (team == null)
		{
			team = new List<int>();
			team.Add(hero.sid);
		}
		foreach (KeyValuePair<int, JibanSatisfyResult> kv in JibanTemplate.getDictSatisfyForList(team))
		{
			if (kv.Value.type != JibanSatisfyType.JST_OK)
			{
				continue;
			}
			JibanTemplate jt = JibanTemplate.getTemplate(kv.Key);
			int index = jt.sidlist.IndexOf(hero.sid);
			if (index < 0 || index >= jt.jibanAttrsInts.Length)
			{
				continue;
			}
			int[] attrs = jt.jibanAttrsInts[index];
			for (int k = 0; k + 1 < attrs.Length; k += 2)
			{
				addBonus((PropertyType)attrs[k], attrs[k + 1]);
			}
		}

		attackFactor += values[(int)PropertyType.PT_attackFactor];
		values[(int)PropertyType.PT_patk] *= 1 + attackFactor / 10000f;
		values[(int)PropertyType.PT_matk] *= 1 + attackFactor / 10000f;
		finish();
	}

	/// <summary>
	/// Properties equipment can give, besides the attack factor.
	/// </summary>
	static readonly PropertyType[] bonusTypes = BuildBonusTypes();

	static PropertyType[] BuildBonusTypes()
	{
		List<PropertyType> list = new List<PropertyType>();
		for (int i = (int)PropertyType.PT_hp; i < (int)PropertyType.PT_nearfirst; i++)
		{
			if (i != (int)PropertyType.PT_curhp && i != (int)PropertyType.PT_curhppercent)
			{
				list.Add((PropertyType)i);
			}
		}
		return list.ToArray();
	}

	/// <summary>
	/// Every fighter starts with 150% crit damage, 5% crit and dodge, 90% hit.
	/// </summary>
	void setBaseRates()
	{
		values[(int)PropertyType.PT_critRatio] = 15000;
		values[(int)PropertyType.PT_pcrit] = 500;
		values[(int)PropertyType.PT_pdodge] = 500;
		values[(int)PropertyType.PT_phit] = 9000;
	}

	/// <summary>
	/// Adds a bonus: "attack" and "defence" go to both kinds.
	/// </summary>
	void addBonus(PropertyType pt, float v)
	{
		if (v == 0)
		{
			return;
		}
		if (pt == PropertyType.PT_atk)
		{
			values[(int)PropertyType.PT_patk] += v;
			values[(int)PropertyType.PT_matk] += v;
		}
		else if (pt == PropertyType.PT_def)
		{
			values[(int)PropertyType.PT_pdef] += v;
			values[(int)PropertyType.PT_mdef] += v;
		}
		else
		{
			values[(int)pt] += v;
		}
	}

	/// <summary>
	/// Totals after the bonuses: the combined attack and defence, full health.
	/// </summary>
	void finish()
	{
		values[(int)PropertyType.PT_atk] = Mathf.Max(values[(int)PropertyType.PT_patk], values[(int)PropertyType.PT_matk]);
		values[(int)PropertyType.PT_def] = (values[(int)PropertyType.PT_pdef] + values[(int)PropertyType.PT_mdef]) / 2;
		values[(int)PropertyType.PT_curhp] = values[(int)PropertyType.PT_hp];
		values[(int)PropertyType.PT_nuqi] = 0;
	}
	#endregion

	#region 属性
	public float getValue(PropertyType pt)
	{
		if (pt == PropertyType.PT_force)
		{
			return getForce();
		}
		if (pt == PropertyType.PT_curhppercent)
		{
			float hp = values[(int)PropertyType.PT_hp];
			return hp > 0 ? values[(int)PropertyType.PT_curhp] * 10000f / hp : 0;
		}
		return values[(int)pt];
	}

	public void setProperty(PropertyType pt, float v)
	{
		if (pt == PropertyType.PT_curhppercent)
		{
			values[(int)PropertyType.PT_curhp] = values[(int)PropertyType.PT_hp] * v / 10000f;
			return;
		}
		values[(int)pt] = v;
	}

	/// <summary>
	/// Force (战斗力): health counts a tenth, attacks fully, defences half, every 1% of the
	/// combat rates one point.
	/// </summary>
	public int getForce()
	{
		float f = values[(int)PropertyType.PT_hp] / 10f
			+ values[(int)PropertyType.PT_patk] + values[(int)PropertyType.PT_matk]
			+ (values[(int)PropertyType.PT_pdef] + values[(int)PropertyType.PT_mdef]) / 2f
			+ (values[(int)PropertyType.PT_pcrit] + values[(int)PropertyType.PT_vcrit]
				+ values[(int)PropertyType.PT_phit] + values[(int)PropertyType.PT_pdodge]
				+ values[(int)PropertyType.PT_toughness]) / 100f
			+ values[(int)PropertyType.PT_ppenabsatk] + values[(int)PropertyType.PT_mpenabsatk]
			+ values[(int)PropertyType.PT_pvigno] + values[(int)PropertyType.PT_mvigno];
		return (int)f;
	}

	public float getHPRatio()
	{
		float hp = values[(int)PropertyType.PT_hp];
		return hp > 0 ? values[(int)PropertyType.PT_curhp] / hp : 0;
	}

	/// <summary>
	/// Applies a health change (positive heals); true when the fighter falls to 0.
	/// </summary>
	public bool beattacked(int delta)
	{
		float hp = values[(int)PropertyType.PT_curhp] + delta;
		values[(int)PropertyType.PT_curhp] = Mathf.Clamp(hp, 0, values[(int)PropertyType.PT_hp]);
		return values[(int)PropertyType.PT_curhp] <= 0;
	}

	/// <summary>
	/// Attack of the hero's profession: magic for mages, physical for the rest.
	/// </summary>
	public int getShowOccAtk()
	{
		if (getProfession() == (int)Profession.MASTER)
		{
			return (int)values[(int)PropertyType.PT_matk];
		}
		return (int)values[(int)PropertyType.PT_patk];
	}
	#endregion

	#region 身份
	public SanguoHero getSanguoHero()
	{
		return m_hero;
	}

	public bool getIsMonster()
	{
		return m_monsterTemp != null;
	}

	public bool getIsHelper()
	{
		return m_isHelper;
	}

	public int getProfession()
	{
		return m_heroTemp != null ? m_heroTemp.profession : 0;
	}

	/// <summary>
	/// Element kind (1 wind ... 5 dark).
	/// </summary>
	public int getKind()
	{
		if (m_heroTemp != null)
		{
			return m_heroTemp.kindtype;
		}
		return m_monsterTemp != null ? m_monsterTemp.kindtype : 0;
	}

	/// <summary>
	/// Monster type (300 a boss); heroes 0.
	/// </summary>
	public int getMonsterPriority()
	{
		return m_monsterTemp != null ? m_monsterTemp.monstertype : 0;
	}
	#endregion

	#region 状态
	/// <summary>
	/// Share of knock-back and launch a fighter resists: bosses all of it.
	/// </summary>
	public float getFloatResist()
	{
		return getMonsterPriority() == 300 ? 1.0f : 0.0f;
	}

	public bool isFloatAnimResisted()
	{
		return getFloatResist() >= 1.0f;
	}

	public bool allowFloat()
	{
		return !isFloatAnimResisted();
	}

	/// <summary>
	/// The AI may act unless a stun (buff effect 100) holds the fighter.
	/// </summary>
	public bool allowWakeAI()
	{
		for (int i = 0; i < buffs.Count; i++)
		{
			if (buffs[i] != null && ((BuffTemplate)BuffTemplate.manager[buffs[i].sid]).effectType == 100)
			{
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// When this fighter's skill meets a target's skill of the same priority, the stronger one
	/// (by force; ties to the attacker) breaks the other.
	/// </summary>
	public bool breakWhenSkillPriorityIsEqual(Character target)
	{
		return getForce() >= target.getProperty(PropertyType.PT_force);
	}
	#endregion

	#region Buff
	/// <summary>
	/// Puts buff sid from caster on this fighter: a Buff object under its character, set up but
	/// not yet executed.
	/// </summary>
	public Buff addBuff(CharacterDataModel caster, int sid, int level, int factor)
	{
		GameObject go = new GameObject("buff_" + sid);
		if (character != null)
		{
			go.transform.parent = character.transform;
		}
		Buff buff = go.AddComponent<Buff>();
		buff.init(caster, this, sid, level, factor);
		buffs.Add(buff);
		return buff;
	}

	public void removeBuff(Buff buff)
	{
		buffs.Remove(buff);
	}

	/// <summary>
	/// Ends every buff (undoing its changes).
	/// </summary>
	public void removeAllBuffs()
	{
		Buff[] all = buffs.ToArray();
		buffs.Clear();
		for (int i = 0; i < all.Length; i++)
		{
			if (all[i] != null)
			{
				all[i].die();
			}
		}
	}
	#endregion
}
