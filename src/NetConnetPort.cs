/// <summary>
/// Holds the numeric port ids that the request classes put into NetMessageModel.portId; every value
/// here is distinct. Several operations share one id and are told apart by the first NetByte each
/// request adds, as in SanguoNetArmyGroup on ARMYGROUP. SanguoNetAllRank sends on EVERAY_DAY_SIGN
/// and SanguoNetCourse on FORMATION_ARRAY, so changing a value here also changes what those classes
/// send.
/// </summary>
public class NetConnetPort
{
   
    public const int PINTAI_XIUGAIMIMA = 3101;
    public const int PINTAI_DENGLUZHUANGTAI = 3102;
    public const int PINTAI_ZHAOHUIMIMA = 3103;
    public const int PINTAI_DENGLU = 3104;
    public const int PINTAI_ZHUCE = 3105;


    public const int USER_YanZheng = 1996;
    public const int USER_ReConnect = 214;
    public const int USER_LOGIN = 1997;
    public const int CREATE_HERO = 1998;
    public const int LOADING_HERO = 2000;
    public const int TEST_TEST = 5124;
    public const int HEAD_TEST = 1;
    public const int HEAD_CALL = 212;
    public const int ENTER_MAIN_CITY = 8000;
    public const int QUITE_GAME = 213;
    public const int PACK_INFO = 2001;
    public const int SEND_MESSAGE = 2017;
    public const int INTENSIFY = 2002;//强化
    public const int MAIL_MESSAGE = 2003;
    public const int SHOPING = 2004;
    public const int LEVEL_INFO = 2005;
    public const int RECEIVE_ONLINE_AWARD = 2006;
    public const int EVERAY_DAY_SIGN = 2007;
    public const int FORMATION_ARRAY = 2008;
    public const int TASK = 2009;
    public const int ARENA = 2010;
    public const int GAME_SUCCESS = 2011;
    public const int GAME_CHARGE = 2013;
    public const int GAME_INVASION = 2014;
    public const int ACHIEVEMENT = 2018;
    public const int PROTECT_TEMPLE = 2019;
    public const int ARMYGROUP = 2020;
    public const int ARMYGROUPACTIVITY = 2022;
    public const int GAME_ACTIVITY = 2021;

    public const int MAZE = 2015;

    public const int GAME_NOTICE = 2012;
    public const int RADIO_PORT = 4444;
}
