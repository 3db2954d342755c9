using System.Collections;

/// <summary>
/// 【装备】 An equipment item (raw type 3): its level, exp, gem sockets and random attributes, as
/// NetMessageModel.ReadItem reads them.
/// </summary>
public class SanguoEquip : SanguoItem
{
	public int drillCount = 0;                //已开孔数
	public ArrayList drillGems = new ArrayList(); //孔里的宝石 (SanguoGem, null for an empty socket)
	public int[][] randomAttr = new int[0][]; //随机属性 {属性类型, 数值}

	public SanguoEquip()
	{
		type = 3;
		num = 1;
		level = 0;
		exp = 0;
	}

	public override void cloneBy(SanguoItem e1)
	{
		base.cloneBy(e1);
		SanguoEquip e = (SanguoEquip)e1;
		this.drillCount = e.drillCount;
		drillGems.Clear();
		for (int i = 0; i < e.drillGems.Count; i++)
		{
			drillGems.Add(e.drillGems[i]);
		}
		this.randomAttr = new int[e.randomAttr.Length][];
		for (int i = 0; i < e.randomAttr.Length; i++)
		{
			this.randomAttr[i] = (int[])e.randomAttr[i].Clone();
		}
	}

	/// <summary>
	/// True when any socket holds a gem.
	/// </summary>
	public bool IsOnGem()
	{
		for (int i = 0; i < drillGems.Count; i++)
		{
			if (drillGems[i] != null)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Sale price of an exp-levelled equipment (positions 5 and 6): its sell price plus the gold
	/// spent on its levels, which is the exp poured in (every level's threshold below the current
	/// one, plus the exp held now).
	/// </summary>
	public int getEquipQianghuaMoney()
	{
		EquipTemplate et = EquipTemplate.getTemplate(sid);
		int money = et.sellPrice;
		for (int i = 0; i < level && i < et.intensifyPropsNumInts.Length; i++)
		{
			money += et.intensifyPropsNumInts[i];
		}
		money += exp;
		return money;
	}

	/// <summary>
	/// Value of property pt that equipment sid gives at level: for each attribute of that type,
	/// base value plus stepsInts[i][level] (the total bonus at that level, the last step past the
	/// table's end).
	/// </summary>
	public static float getProperty(CharacterDataModel.PropertyType pt, int level, int sid)
	{
		EquipTemplate et = EquipTemplate.getTemplate(sid);
		float value = 0;
		for (int i = 0; i < et.typesInts.Length; i++)
		{
			if ((CharacterDataModel.PropertyType)et.typesInts[i] != pt)
			{
				continue;
			}
			value += et.valuesInts[i];
			int[] steps = i < et.stepsInts.Length ? et.stepsInts[i] : null;
			if (steps != null && steps.Length > 0 && level >= 0)
			{
				value += steps[level < steps.Length ? level : steps.Length - 1];
			}
		}
		return value;
	}

	/// <summary>
	/// Property pt of this equipment: the template value at its level plus its random attributes of
	/// that type.
	/// </summary>
	public float getProperty(CharacterDataModel.PropertyType pt)
	{
		float value = getProperty(pt, level, sid);
		for (int i = 0; i < randomAttr.Length; i++)
		{
			if ((CharacterDataModel.PropertyType)randomAttr[i][0] == pt)
			{
				value += randomAttr[i][1];
			}
		}
		return value;
	}

	/// <summary>
	/// True when this equipment ranks above other: higher quality first, then more stars, then a
	/// higher level.
	/// </summary>
	public bool isThisEquipBetter(SanguoEquip other)
	{
		EquipTemplate a = EquipTemplate.getTemplate(sid);
		EquipTemplate b = EquipTemplate.getTemplate(other.sid);
		if (a.quality != b.quality)
		{
			return a.quality > b.quality;
		}
		if (a.star != b.star)
		{
			return a.star > b.star;
		}
		return level > other.level;
	}
}
