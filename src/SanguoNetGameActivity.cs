/*
 * Builds activity and event requests on port 2021 and hands each successful reply to the callback
 * of the latest request. Every request method stores its callback in _function, creates a message
 * whose first value is a byte code, appends zero to three arguments, and calls access with false.
 * read takes the status int off the reply and calls _function only when that status is zero;
 * otherwise it passes the status to handleErrorCode. Many requests come in pairs: a no-argument
 * fetch followed by a call that adds an index byte, both sharing the one callback field.
 */
using UnityEngine;

public class SanguoNetGameActivity: BaseFPort {

	/// <summary>
	/// Single handler shared by every request in this class; a new request replaces it, and a reply
	/// does not clear it.
	/// </summary>
	private Callback<NetMessageModel> _function;

	public void getAcitvityHideTime(Callback<NetMessageModel> callback){
		_function = callback;

		NetMessageModel mm = new NetMessageModel ();
		mm.portId = 2021;
		// Each method uses a distinct code from 0 to 60; only 55 and 56 are not used here.
		mm.AddValue<NetByte> (new NetByte ((byte)0));
		access (mm, false);
	}

	public void getLootInit(Callback<NetMessageModel> callback) {
		_function = callback;

		NetMessageModel mm = new NetMessageModel ();
		mm.portId = 2021;
		mm.AddValue<NetByte> (new NetByte ((byte)3));
		// Code 3 carries no argument; getLootBat and getLoot10Bat below use codes 4 and 31.
		access (mm, false);
	}

	public void getLootBat(long id, int formIndex, Callback<NetMessageModel> callback) {
		_function = callback;

		NetMessageModel mm = new NetMessageModel ();
		mm.portId = 2021;
		mm.AddValue<NetByte> (new NetByte ((byte)4));
		// Layout: code 4, the target id as a long, then formIndex narrowed to a byte (a formIndex
		// of 256 would arrive as 0).
		mm.AddValue<NetLong> (new NetLong (id));
		mm.AddValue<NetByte> (new NetByte ((byte)formIndex));
		access (mm, false);
	}

	public void getLoot10Bat(long id, int lootNum, Callback<NetMessageModel> callback) {
		_function = callback;

		NetMessageModel mm = new NetMessageModel ();
		mm.portId = 2021;
		// Same layout as getLootBat under code 31, with lootNum in place of formIndex and cast to
		// byte the same way.
		mm.AddValue<NetByte> (new NetByte ((byte)31));
		mm.AddValue<NetLong> (new NetLong (id));
		mm.AddValue<NetByte> (new NetByte ((byte)lootNum));
		access (mm, false);
	}

	public void getLootBuy(Callback<NetMessageModel> callback) {
		_function = callback;

		NetMessageModel mm = new NetMessageModel ();
		mm.portId = 2021;
		// Code 5 carries no argument; the callback parses the whole reply body.
		mm.AddValue<NetByte> (new NetByte ((byte)5));
		access (mm, false);
	}

	public void getFuse(int sid, int count, Callback<NetMessageModel> callback) {
		_function = callback;

		NetMessageModel mm = new NetMessageModel ();
		mm.portId = 2021;
		mm.AddValue<NetByte> (new NetByte ((byte)6));
		// sid is narrowed to a short (40000 would wrap to -25536), while count keeps its full int
		// range.
		mm.AddValue<NetShort>(new NetShort((short)sid));
		mm.AddValue<NetInt32>(new NetInt32(count));
		access (mm, false);
	}

	public void getGoldInit(Callback<NetMessageModel> callback) {
		_function = callback;

		NetMessageModel mm = new NetMessageModel ();
		mm.portId = 2021;
		// getGoldInit, getExpInit and getDrillInit each send only their code: 1, 10 and 7.
		mm.AddValue<NetByte> (new NetByte ((byte)1));
		access (mm, false);
	}

	public void getGoldBat(int type, int formIndex, Callback<NetMessageModel> callback) {
		_function = callback;

		NetMessageModel mm = new NetMessageModel ();
		mm.portId = 2021;
		mm.AddValue<NetByte> (new NetByte ((byte)2));
		// type and formIndex are both cast to byte; getExpBat below sends the identical layout
		// under code 11.
		mm.AddValue<NetByte> (new NetByte ((byte)type));
		mm.AddValue<NetByte> (new NetByte ((byte)formIndex));
		access (mm, false);
	}

	public void getExpInit(Callback<NetMessageModel> callback) {
		_function = callback;

		NetMessageModel mm = new NetMessageModel ();
		mm.portId = 2021;
		mm.AddValue<NetByte> (new NetByte ((byte)10));
		access (mm, false);
	}

	public void getExpBat(int type, int formIndex, Callback<NetMessageModel> callback) {
		_function = callback;

		NetMessageModel mm = new NetMessageModel ();
		mm.portId = 2021;
		mm.AddValue<NetByte> (new NetByte ((byte)11));
		// Matches getGoldBat byte for byte except for the leading code.
		mm.AddValue<NetByte> (new NetByte ((byte)type));
		mm.AddValue<NetByte> (new NetByte ((byte)formIndex));
		access (mm, false);
	}

	public void getDrillInit(Callback<NetMessageModel> callback) {
		_function = callback;

		NetMessageModel mm = new NetMessageModel ();
		mm.portId = 2021;
		mm.AddValue<NetByte> (new NetByte ((byte)7));
		access (mm, false);
	}

	public void getDrillBuy(Callback<NetMessageModel> callback) {
		_function = callback;

		NetMessageModel mm = new NetMessageModel ();
		mm.portId = 2021;
		mm.AddValue<NetByte> (new NetByte ((byte)8));
		// Code 8 sits between getDrillInit's 7 and getDrillBat's 9 and sends no argument.
		access (mm, false);
	}

	public void getDrillBat(int formIndex, Callback<NetMessageModel> callback) {
		_function = callback;

		NetMessageModel mm = new NetMessageModel ();
		mm.portId = 2021;
		mm.AddValue<NetByte> (new NetByte ((byte)9));
		// Only the formation index follows code 9; unlike getGoldBat, no type byte is sent.
		mm.AddValue<NetByte> (new NetByte ((byte)formIndex));
		access (mm, false);
	}

	public void getFCaward(Callback<NetMessageModel> callback) {
		_function = callback;

		NetMessageModel mm = new NetMessageModel ();
		mm.portId = 2021;
		mm.AddValue<NetByte> (new NetByte ((byte)12));
		access (mm, false);
	}


    public void getBossBattleInfo(Callback<NetMessageModel> callback)
    {
        _function = callback;
        NetMessageModel mm = new NetMessageModel();
        mm.portId = 2021;
        // The boss-battle codes are not in declaration order: 13 for getBossBattleInfo, 14 for
        // getIntoBossBattle, 15 for requestClearCDTime, 16 for the ranking request.
        mm.AddValue<NetByte>(new NetByte((byte)13));
        access(mm, false); 
    }

    public void getBossBattleRankingInfo(Callback<NetMessageModel> callback)
    {
        _function = callback;
        NetMessageModel mm = new NetMessageModel();
        mm.portId = 2021;
        mm.AddValue<NetByte>(new NetByte((byte)16));
        access(mm, false);
    }

    public void requestClearCDTime(Callback<NetMessageModel> callback)
    {
        _function = callback;
        NetMessageModel mm = new NetMessageModel();
        mm.portId = 2021;
        mm.AddValue<NetByte>(new NetByte((byte)15));
        access(mm, false);
    }

    public void getIntoBossBattle(byte formationSid, Callback<NetMessageModel> callback)
    {
        _function = callback;
        NetMessageModel mm = new NetMessageModel();
        mm.portId = 2021;
        mm.AddValue<NetByte>(new NetByte((byte)14));
        // formationSid is already a byte, so it is sent without narrowing.
        mm.AddValue<NetByte>(new NetByte(formationSid));
        access(mm, false);
    }

	public void getGrowthPlanInfo(Callback<NetMessageModel> callback)
	{
		_function = callback;
		NetMessageModel mm = new NetMessageModel();
		mm.portId = 2021;
		mm.AddValue<NetByte>(new NetByte((byte)17));
		access(mm, false);
	}

	public void buyGrowthPlan(Callback<NetMessageModel> callback)
	{
		_function = callback;
		NetMessageModel mm = new NetMessageModel();
		mm.portId = 2021;
		// The buy request carries no argument, while getGrowthPlanReward below adds the index
		// byte.
		mm.AddValue<NetByte>(new NetByte((byte)18));
		access(mm, false);
	}

	public void getGrowthPlanReward(byte index, Callback<NetMessageModel> callback)
	{
		_function = callback;
		NetMessageModel mm = new NetMessageModel();
		mm.portId = 2021;
		mm.AddValue<NetByte>(new NetByte((byte)19));
		// index already arrives as a byte, so nothing wraps here; the same holds for
		// getContinueLoginReward and requestGetSevenDayAward.
		mm.AddValue<NetByte>(new NetByte(index));
		access(mm, false);
	}

	public void getContinueLoginList(Callback<NetMessageModel> callback)
	{
		_function = callback;
		NetMessageModel mm = new NetMessageModel();
		mm.portId = 2021;
		mm.AddValue<NetByte>(new NetByte((byte)20));
		access(mm, false);
	}

	public void getContinueLoginReward(byte index, Callback<NetMessageModel> callback)
	{
		_function = callback;
		NetMessageModel mm = new NetMessageModel();
		mm.portId = 2021;
		mm.AddValue<NetByte>(new NetByte((byte)21));
		mm.AddValue<NetByte>(new NetByte(index));
		access(mm, false);
	}

	public void getMianzhanpai(Callback<NetMessageModel> callback)
	{
		_function = callback;
		NetMessageModel mm = new NetMessageModel();
		mm.portId = 2021;
		mm.AddValue<NetByte>(new NetByte((byte)22));
		access(mm, false);
	}

	public void getZhongZhiList(Callback<NetMessageModel> callback)
	{
		_function = callback;
		NetMessageModel mm =new NetMessageModel();
		mm.portId = 2021;
		// getZhongZhiList sends code 23 alone, and getZhongZhiAward sends code 24 plus a short
		// sid.
		mm.AddValue<NetByte>(new NetByte((byte)23));
		access(mm, false);
	}

	public void getZhongZhiAward(short sid, Callback<NetMessageModel> callback)
	{
		_function = callback;
		NetMessageModel mm = new NetMessageModel();
		mm.portId = 2021;
		mm.AddValue<NetByte>(new NetByte((byte)24));
		// sid is passed as a short directly, unlike getFuse, which narrows an int.
		mm.AddValue<NetShort>(new NetShort(sid));
		access(mm, false);
	}

	public void getRankingAwardList(Callback<NetMessageModel> callback)
	{
		_function = callback;
		NetMessageModel mm =new NetMessageModel();
		mm.portId = 2021;
		mm.AddValue<NetByte>(new NetByte((byte)25));
		access(mm, false);
	}

	public void getRacingList(Callback<NetMessageModel> callback)
	{
		_function = callback;
		NetMessageModel mm = new NetMessageModel();
		mm.portId = 2021;
		mm.AddValue<NetByte>(new NetByte((byte)26));
		access(mm, false);
	}

	public void getLink(byte num, Callback<NetMessageModel> callback)
	{
		_function = callback;

		NetMessageModel mm =new NetMessageModel();
		mm.portId = 2021;
		mm.AddValue<NetByte>(new NetByte((byte)27));
		// getLink and getZhishiJS send the same code-plus-byte layout under codes 27 and 28.
		mm.AddValue<NetByte>(new NetByte(num));
		access(mm, false);
	}

	public void getZhishiJS(byte num, Callback<NetMessageModel> callback)
	{
		_function = callback;

		NetMessageModel mm =new NetMessageModel();
		mm.portId = 2021;	
		mm.AddValue<NetByte>(new NetByte((byte)28));
		mm.AddValue<NetByte>(new NetByte(num));
		access(mm, false);
	}

	public void requestGetSevenDayList(Callback<NetMessageModel> callback)
	{
		_function = callback;

		NetMessageModel mm = new NetMessageModel ();
		mm.portId = 2021;
		// Of codes 29 and 30, the first sends no argument and the second adds dayIndex.
		mm.AddValue<NetByte> (new NetByte ((byte)29));
		access (mm, false);
	}

	public void requestGetSevenDayAward(byte dayIndex, Callback<NetMessageModel> callback)
	{
		_function = callback;

		NetMessageModel mm = new NetMessageModel ();
		mm.portId = 2021;
		mm.AddValue<NetByte> (new NetByte ((byte)30));
		mm.AddValue<NetByte>(new NetByte(dayIndex));
		access (mm, false);
	}

	public void requestResetMonster(Callback<NetMessageModel > callback)
	{
		_function = callback;
		NetMessageModel mm = new NetMessageModel();
		mm.portId = 2021;
		// Codes 32 through 38 take no arguments, so only the code byte distinguishes these
		// requests.
		mm.AddValue<NetByte> (new NetByte((byte)32));
		access(mm, false);
	}

	public void requestGetZCJBInfo(Callback<NetMessageModel > callback)
	{
		_function = callback;
		NetMessageModel mm = new NetMessageModel();
		mm.portId = 2021;
		mm.AddValue<NetByte> (new NetByte((byte)33));
		access(mm, false);
	}

	public void requestDoZcJb(Callback<NetMessageModel > callback)
	{
		_function = callback;
		NetMessageModel mm = new NetMessageModel();
		mm.portId = 2021;
		mm.AddValue<NetByte> (new NetByte((byte)34));
		access(mm, false);
	}

	public void getLLK(Callback<NetMessageModel  > callback)
	{
		_function = callback;
		NetMessageModel mm = new NetMessageModel();
		mm.portId = 2021;
		// getLLK and getZSJS send codes 35 and 36, separate from getLink's 27 and getZhishiJS's
		// 28.
		mm.AddValue<NetByte>(new NetByte((byte)35));
		access(mm, false);
	}

	public void getZSJS(Callback<NetMessageModel > callback)
	{
		_function = callback;
		NetMessageModel mm = new NetMessageModel();
		mm.portId = 2021;
		mm.AddValue<NetByte>(new NetByte((byte)36));
		access(mm, false);
	}

	public void getUpdateHero(Callback<NetMessageModel > callback)
	{
		_function = callback;
		NetMessageModel mm = new NetMessageModel();
		mm.portId = 2021;
		mm.AddValue<NetByte>(new NetByte((byte)37));
		access(mm, false);
	}

	public void getZXList(Callback<NetMessageModel > callback)
	{
		_function = callback;
		NetMessageModel mm = new NetMessageModel();
		mm.portId = 2021;
		mm.AddValue<NetByte>(new NetByte((byte)38));
		access(mm, false);
	}

	public void getZXGift(int index, Callback<NetMessageModel > callback)
	{
		_function = callback;
		NetMessageModel mm = new NetMessageModel();
		mm.portId = 2021;
		mm.AddValue<NetByte>(new NetByte((byte)39));
		// index is an int here and is cast to byte, so 300 would arrive as 44. getCGGift,
		// getTodayCZGift, getAllCZGift, getAllXFGift and getXGBuyA cast the same way.
		mm.AddValue<NetByte>(new NetByte((byte)index));
		access(mm, false);
	}

	public void getCGList(Callback<NetMessageModel > callback)
	{
		_function = callback;
		NetMessageModel mm = new NetMessageModel();
		mm.portId = 2021;
		// Codes 40 and 41 repeat the pattern of 38 and 39: a bare request, then one with an index
		// byte.
		mm.AddValue<NetByte>(new NetByte((byte)40));
		access(mm, false);
	}

	public void getCGGift(int index, Callback<NetMessageModel > callback)
	{
		_function = callback;
		NetMessageModel mm = new NetMessageModel();
		mm.portId = 2021;
		mm.AddValue<NetByte>(new NetByte((byte)41));
		mm.AddValue<NetByte>(new NetByte((byte)index));
		access(mm, false);
	}
	//疯狂活动
	public void getPartActivityList(Callback<NetMessageModel > callback)
	{
		_function = callback;
		NetMessageModel mm = new NetMessageModel();
		mm.portId = 2021;
		mm.AddValue<NetByte>(new NetByte((byte)42));
		access(mm, false);
	}
	//得到facebook关注奖励
	public void getFacebookGzAwardSID(Callback<NetMessageModel > callback)
	{
		_function = callback;
		NetMessageModel mm = new NetMessageModel();
		mm.portId = 2021;
		// Codes 43 and 44 carry no arguments and share the one _function slot, so a reply arriving
		// after the next request goes to the newer handler.
		mm.AddValue<NetByte>(new NetByte((byte)43));
		access(mm, false);
	}

	public void getFacebookGzAward(Callback<NetMessageModel > callback)
	{
		_function = callback;
		NetMessageModel mm = new NetMessageModel();
		mm.portId = 2021;
		mm.AddValue<NetByte>(new NetByte((byte)44));
		access(mm, false);
	}

	public void getFacebookShareList(Callback<NetMessageModel > callback)
	{
		_function = callback;
		NetMessageModel mm = new NetMessageModel();
		mm.portId = 2021;
		mm.AddValue<NetByte>(new NetByte((byte)45));
		access(mm, false);
	}
	public void getFacebookShareAward(byte index, Callback<NetMessageModel > callback)
	{
		_function = callback;
		NetMessageModel mm = new NetMessageModel();
		mm.portId = 2021;
		// Code 46 adds the byte index directly, as getGrowthPlanReward does.
		mm.AddValue<NetByte>(new NetByte((byte)46));
		mm.AddValue<NetByte>(new NetByte(index));
		access(mm, false);
	}


	public void getTodayCZ(Callback<NetMessageModel > callback)
	{
		_function = callback;
		NetMessageModel mm = new NetMessageModel();
		mm.portId = 2021;
		// Codes 47 to 52 alternate: odd codes send no argument, and even codes add an index byte.
		mm.AddValue<NetByte>(new NetByte((byte)47));
		access(mm, false);
	}
	
	public void getTodayCZGift(int index, Callback<NetMessageModel > callback)
	{
		_function = callback;
		NetMessageModel mm = new NetMessageModel();
		mm.portId = 2021;
		mm.AddValue<NetByte>(new NetByte((byte)48));
		mm.AddValue<NetByte>(new NetByte((byte)index));
		access(mm, false);
	}

	public void getAllCZ(Callback<NetMessageModel > callback)
	{
		_function = callback;
		NetMessageModel mm = new NetMessageModel();
		mm.portId = 2021;
		mm.AddValue<NetByte>(new NetByte((byte)49));
		access(mm, false);
	}
	public void getAllCZGift(int index, Callback<NetMessageModel > callback)
	{
		_function = callback;
		NetMessageModel mm = new NetMessageModel();
		mm.portId = 2021;
		mm.AddValue<NetByte>(new NetByte((byte)50));
		mm.AddValue<NetByte>(new NetByte((byte)index));
		access(mm, false);
	}

	public void getAllXF(Callback<NetMessageModel > callback)
	{
		_function = callback;
		NetMessageModel mm = new NetMessageModel();
		mm.portId = 2021;
		mm.AddValue<NetByte>(new NetByte((byte)51));
		access(mm, false);
	}
	public void getAllXFGift(int index, Callback<NetMessageModel > callback)
	{
		_function = callback;
		NetMessageModel mm = new NetMessageModel();
		mm.portId = 2021;
		mm.AddValue<NetByte>(new NetByte((byte)52));
		mm.AddValue<NetByte>(new NetByte((byte)index));
		access(mm, false);
	}

	public void getCarnivalInfoList(Callback<NetMessageModel > callback)
	{
		_function = callback;
		NetMessageModel mm = new NetMessageModel();
		mm.portId = 2021;
		mm.AddValue<NetByte>(new NetByte((byte)53));
		access(mm, false);
	}
	
	public void getLuckCard(Callback<NetMessageModel > callback)
	{
		_function = callback;
		NetMessageModel mm = new NetMessageModel();
		mm.portId = 2021;
		mm.AddValue<NetByte>(new NetByte((byte)54));
		access(mm, false);
	}

	public void getXSBuyA(Callback<NetMessageModel> callback)
	{
		_function = callback;
		NetMessageModel mm = new NetMessageModel();
		mm.portId = 2021;
		// getXSBuyA sends code 58 and getXGBuyA just below sends 57, so the codes do not follow
		// declaration order.
		mm.AddValue<NetByte>(new NetByte((byte)58));
		access(mm, false);
	}
	public void getXGBuyA(int index, Callback<NetMessageModel> callback)
	{
		_function = callback;
		NetMessageModel mm = new NetMessageModel();
		mm.portId = 2021;
		mm.AddValue<NetByte> (new NetByte((byte)57));
		mm.AddValue<NetByte> (new NetByte((byte)index));
		access(mm, false);
	}

	public void getCarnivalReward(short _acSid, Callback<NetMessageModel> callback)
	{
		_function = callback;
		NetMessageModel mm = new NetMessageModel();
		mm.portId = 2021;
		mm.AddValue<NetByte>(new NetByte((byte)59));
		// _acSid goes out as a short with no narrowing, like getZhongZhiAward.
		mm.AddValue<NetShort>(new NetShort(_acSid));
		access(mm, false);
	}
	public void BuyCarnivalNew(Callback<NetMessageModel> callback)
	{
		_function = callback;
		NetMessageModel mm = new NetMessageModel();
		mm.portId = 2021;
		// Code 60 is the highest code in this class and carries no argument.
		mm.AddValue<NetByte>(new NetByte((byte)60));
		access(mm, false);
	}
	

	public override void read(NetMessageModel message) {
		// The status int is read here before the callback sees the message, so callbacks parse
		// only what follows it.
		int errorCode = message.ReadInt();
		if (errorCode == 0) {
			// A null _function is skipped, so a request made with a null callback still reaches
			// the server and its reply goes no further than the status check.
			if(_function!=null){
				_function(message);
			}
		} else {
			// On failure _function is not called, so its caller receives nothing from this class;
			// the status goes only to the inherited handler.
			handleErrorCode(errorCode);
		}
	}
}
