using System.Collections.Generic;
/// <summary>
/// 创建战斗阵容时需要穿的阵容信息 格式
/// </summary>
public class SanguoFormation
{
    /// <summary>
    /// Index of a formation in SanguoPlayer.formatioList: the arena team is the last one, 4.
    /// </summary>
    public enum FormationType
    {
        FT_竞技场 = 4,
    }

    /// <summary>
    /// Hero ids in team order; getForceForTeam skips ids of zero or below, so empty slots can hold
    /// 0.
    /// </summary>
    public List<long> memList = new List<long>();//阵容里英雄的id
    public List<long> hbList = new List<long>(); //阵容里宝物的id
	public string name;//阵型名字
	
	
	/// <summary>
	/// Lists only the hero ids; hbList and name are left out of the text.
	/// </summary>
	public virtual new string ToString()
	{
		string message = "~~~~~~~formation~~~~~~~~";
		
		for(int i =0;i<memList.Count;i++)
		{
			message += "member "+i+" : "+memList[i]+"\n";
		}
		
		return message;
	}
}
