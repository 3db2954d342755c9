/// <summary>
/// Hero profession values as HeroTemplate.profession holds them (1 warrior, 2 mage).
/// </summary>
public enum Profession
{
	WARRIOR = 1,
	MASTER = 2,
}
