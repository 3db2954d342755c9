/// <summary>
/// Data for one friend entry; the constructor only zeroes friendAddTime, and the other fields keep
/// their defaults.
/// </summary>
public class SanguoFriend
{
    public long id;
    public string name;
    public int lvl;
    public int sid;
    public int rank;
    public long teamId;
    public string teamName;
    public int time;
    public bool isOnline;

    public long friendAddTime;//添加好友时间

    public SanguoFriend()
    {
        friendAddTime = 0;
    }
}
