/// <summary>
/// Screen ids kept on the WQPUIManage history stack. The main city is 0, which is also what an
/// empty stack reports.
/// </summary>
public enum WQPUIID
{
	UIIDZhucheng = 0,
	UIIDZhenrong,
	UIIDJiuguan,
	UIIDTiejiangpu,
	UIIDShangdian,
	UIIDShangzheng,
	UIIDDuanzhao,
	UIIDYingxiongBeibao,
	UIIDPutongBeibao,
	UIIDZhaomu,
	UIIDJingjichang,
	UIIDPaihangbang,
	UIIDHaoyou,
	UIIDYouxiang,
	UIIDMeiriRenwu,
	UIIDShezhi,
	UIIDWanjiaXinxi,
	UIIDDuiwuZhandouli,
	UIIDGoumaiJinbi,
	UIIDGoumaiTili,
	UIIDShilian,
	UIIDDaozei,
	UIIDShijieBOSS,
}
