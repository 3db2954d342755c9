/*
 * Gem item with type code 2. Its stat bonus comes from the GemTemplate looked up by sid:
 * getProperty returns the template value when the requested property matches the gem's property
 * type, and 0 otherwise.
 */
using UnityEngine;

public class SanguoGem : SanguoItem
{
	public SanguoGem()
    {
        type = 2;
    }

    public virtual new string ToString()
	{
		string tmp = base.ToString();
		return tmp;
	}
	
	public override void cloneBy(SanguoItem e)
	{
		base.cloneBy(e);
	}
	/// <summary>
	/// 根据属性类型获得 宝石该属性的数值
	/// </summary>
	/// <returns>The property.</returns>
	/// <param name="pt">Property type.</param>
	public float getProperty(CharacterDataModel.PropertyType pt)
	{
		// The template is fetched by this gem's sid on every call and cast to GemTemplate.
		GemTemplate temp = (GemTemplate)GemTemplate.manager[sid];
		// An attack-factor gem applies its value to atk, matk and patk but returns 0 for
		// PT_attackFactor itself; for example, values 5 gives 5 for PT_patk and 0 for
		// PT_attackFactor.
		if (temp.types == (int)CharacterDataModel.PropertyType.PT_attackFactor)//如果属性类型是攻击力百分比
		{
			if (pt == CharacterDataModel.PropertyType.PT_atk || pt == CharacterDataModel.PropertyType.PT_matk || pt == CharacterDataModel.PropertyType.PT_patk)
			{
				return temp.values;
			}
			else
			{
				return 0;
			}
		}
		if ((CharacterDataModel.PropertyType)temp.types == pt)
		{
			return temp.values;
		}
		return 0;
	}
}
