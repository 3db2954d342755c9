/// <summary>
/// One goods entry of the honour, guild or activity shop (item type 9 in ItemBox).
/// </summary>
public class SanguoArenaShop : SanguoItem
{
	public int money;        //价格
	public int moneyType;    //货币类型 (getMoneyIcon)
	public int buyCount;     //已购买次数, above 0 shows as sold out
	public byte index;       //位置 in the shop reply, sent back when buying
	public float zhekou = 1; //折扣, 1 is full price

	public SanguoArenaShop()
	{
		type = 9;
		level = 0;
	}
}
