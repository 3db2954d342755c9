/// <summary>
/// Kind of a battle card. A small-skill card is the normal card: it goes to the fixed slot of its
/// hero, and the card manager tests for it as BCT_NORMAL; queued cards made by createCacheCard
/// leave the type unset, which is this value. Big-skill and helper cards take the free slots.
/// </summary>
public enum BattleCardType
{
	BCT_NORMAL,
	BCT_SmallSkill = BCT_NORMAL,
	BCT_BigSkill,
	BCT_Helper,
}
