/// <summary>
/// 【玩家物品】
/// </summary>
public class SanguoItem
{
    public long id = 0;  //玩家拥有物品ID
    public int sid = 0;   //物品模版ID

    /// <summary>
    /// Subclasses set this in their constructors: 1 material, 2 gem, 4 gift, 5 both fragment kinds,
    /// 6 equipment fragment, 7 experience material, 99 hero, 199 monster.
    /// </summary>
    public int type = 0;  //物品类型
    public int num = 0;   //数量

    /// <summary>
    /// Level and exp default to -1; SanguoHero resets them to 1 and 0.
    /// </summary>
    public int level = -1; //物品等级
    public int exp = -1;   //物品经验值

    public SanguoItem()
    {

    }

    /// <summary>
    /// Prints id, sid, level and exp; type and num are not included.
    /// </summary>
    public virtual new string ToString()
    {
        string tmp = string.Empty;
        tmp += "=========================\n";
        tmp += "\titem id : " + id + "\n";
        tmp += "\titem sid : " + sid + "\n";
        tmp += "\titem level : " + level + "\n";
        tmp += "\titem exp : " + exp + "\n";
        return tmp;
    }

    /// <summary>
    /// Copies all six fields, including type, so subclasses call this first and then copy their own
    /// fields.
    /// </summary>
    public virtual void cloneBy(SanguoItem e)
    {
        this.id = e.id;
        this.sid = e.sid;
        this.level = e.level;
        this.exp = e.exp;
        this.type = e.type;
        this.num = e.num;
    }
}

/// <summary>
/// Mail record with sender, recipient, time, text and an attached SanguoReward.
/// </summary>
public class SanguoMail
{
    public long id;
    public int type;                        //邮件类型    待议
    public int read;                        //是否读过
    public string addresserName;                         //发送者
    public string recipientsName;                        //接受者
    public int mailTime;                    //邮件时间
    public string title;
    public string content;       //邮件内容
    public SanguoReward reward;
}
