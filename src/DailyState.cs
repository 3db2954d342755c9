/// <summary>
/// Keys of the player's daily state values (SanguoPlayer.getStageDictValue): counters, totals and
/// cooldown end times in seconds that the server keeps per player and sends by key. They are
/// plain ints because they also go to the server as keys (setAcFacebookValue).
/// </summary>
public static class DailyState
{
	public const int CHARGE_COUNT = 1;
	public const int CUMULATIVE_CHARGE_VALUE = 2;
	public const int CUMULATIVE_CONSUMPTION_VALUE = 3;
	public const int DAILY_RECHARGE_VALUE = 4;
	public const int CUMULATIVE_DAILYSIGN_AWARD_VALUE = 5;
	public const int ONLINE_HOUR_FORCE = 6;
	public const int LIMIT_GIFT_VALUE = 7;
	public const int MONTH_LIMIT_GIFT_VALUE = 8;
	public const int MONTHCARD_BUYTIME = 9;
	public const int CARNIVAL_NOVICE_PACKS_CD = 10;
	public const int FACEBOOK_GZ = 11;
	public const int FACEBOOK_SHARE = 12;
	public const int FACEBOOK_SHARETODAY = 13;
	public const int LIANLIANKAN_COUNT = 14;
	public const int LIANLIANKAN_BUY_COUNT = 15;
	public const int QUIZ_COUNT = 16;
	public const int QUIZ_BUY_COUNT = 17;
	public const int QUIZ_TOTAL_CORRECT = 18;
	public const int SNATCH_MZP_CD = 19;
	public const int TECH_BUILD_PT_VALUE = 20;
	public const int TECH_BUILD_GJ_VALUE = 21;
	public const int GANG_CONTRIBUTE = 22;
	public const int MINE_CD = 23;
	public const int LAST_RE_SKILLEXP_TIME = 24;
	public const int SKILL_EXP_BUY_COUNT = 25;
	public const int REFRESHDISCOUNT_SHOP_GIFT_REFRESH_COUNT = 26;
	public const int REFRESHDISCOUNT_SHOP_PROP_REFRESH_COUNT = 27;
	public const int SHOP_FREE_MONEY_PET_CD = 28;
	public const int SHOP_FREE_GOLD_PET_CD = 29;
	public const int SHOP_FREE_SUPER_GOLD_PET_CD = 30;
	public const int SHOP_GOLD_PET_ONE_COUNT = 31;
	public const int SHOP_SUPER_GOLD_PET_ONE_COUNT = 32;
	public const int FRIST_BUY_GOLD_PET = 33;
}
