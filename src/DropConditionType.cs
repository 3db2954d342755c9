/// <summary>
/// Source tabs of the item drop list. The values are the type codes of an item's dropCondition
/// ("type,value;..."): 1 is a stage, the others a function sid; the title strings 30066-30070 follow
/// the same order.
/// </summary>
public enum DropConditionType
{
	btn_guanka = 1,
	btn_shop = 2,
	btn_activity = 3,
	btn_pvp = 4,
	btn_other = 5,
}
