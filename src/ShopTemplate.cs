/// <summary>
/// Shop entry built on SanguoItem with display ids, prices, discount, time window and purchase
/// limits.
/// </summary>
public class ShopTemplate : SanguoItem{
    public long dataTime;//刷新时间 

    public int iconType;//图标类型
	public int name;
	public int desc;
	public int ttype;
	public string str = "";//道具
	public int index;
	public int moneyType;
	public int money1;
	public int money2;	//打折后的价格
	public int disc;	// 折扣
	/// <summary>
	/// pingzi, timeBeg and timeEnd start at -1 rather than 0.
	/// </summary>
	public int pingzi=-1;
	public int timeBeg=-1;
	public int timeEnd=-1;

	public int historyMaxCount;
	public int historyBuy;

	public int todayMaxCount;
	public int todayBuy;

	public bool isBuy;
	
	public ShopTemplate()
	{
        // The constructor fixes type to 8 and id to -1 for every shop entry.
        type = 8;
		id = -1;
	}	
	
    public virtual string ToString()
    {
        // Starts from the base item's text and adds one "name : value" line per shop field;
        // dataTime, iconType, ttype, disc and isBuy are left out.
        string result = base.ToString();
        result += "name : " + name + "\n";
        result += "desc : " + desc + "\n";
        result += "str : " + str + "\n";
        result += "index : " + index + "\n";
        result += "moneyType : " + moneyType + "\n";
        result += "money1 : " + money1 + "\n";
        result += "money2 : " + money2 + "\n";
        result += "historyMaxCount : " + historyMaxCount + "\n";
        result += "historyBuy : " + historyBuy + "\n";
        result += "todayMaxCount : " + todayMaxCount + "\n";
        result += "todayBuy : " + todayBuy + "\n";
        result += "pingzi : " + pingzi + "\n";
        result += "timeBeg : " + timeBeg + "\n";
        result += "timeEnd : " + timeEnd + "\n";


        return result;
    }
}
