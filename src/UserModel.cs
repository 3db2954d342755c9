/// <summary>
/// Plain player account record extending GameBaseModel, with public fields and no logic. Among its
/// own strings, only session starts empty; userId and userName start null.
/// </summary>
public class UserModel : GameBaseModel
{
	public string userId;
	public string userName;
	public int money;
	public int coin;
	public int force;
	public int honor;
	public int addforceNum;
	public int guildId;
	public int maxFriendNum;
	public int nowLevel;
	public int roleId;
	public int avatar;
	public int createTime;
	public int lastLoginTime;
	public int lastOutTime;
	public int costGold;
	public int vipLv;
	public int vipExp;
	public int upVipExp;
	public bool isSign;
	public long armyGroupId;
	public string session = string.Empty;
	
	public UserModel()
	{
		
	}	
}
