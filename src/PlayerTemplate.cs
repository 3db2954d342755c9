using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 玩家配置模板 (ww.player.PlayerConfig). Each row is one setting list in levelUpExps; the static
/// sids below name the rows the code reads. levelUpExpsInts holds every ',' or ';' separated piece
/// of levelUpExps as an int, in order (a piece that is not an int, such as a "HH:mm" time, gives 0).
/// </summary>
[System.Serializable]
public class PlayerTemplate : BaseTemplate
{
	public static Dictionary<int, BaseTemplate> manager = new Dictionary<int, BaseTemplate>();

	/// <summary>
	/// 玩家每级升级经验
	/// </summary>
	public const int sanguoPlayerSid = 1;
	/// <summary>
	/// 武将每级升级经验
	/// </summary>
	public const int sanguoHeroSid = 2;
	/// <summary>
	/// 可选语言: 语言类型,名字id 成对
	/// </summary>
	public const int sanguoLanguageSid = 3001;
	/// <summary>
	/// 夺宝合成: 装备sid,碎片消耗 成对
	/// </summary>
	public const int sanguoFuseListSid = 3002;
	/// <summary>
	/// 累计签到奖励: 天数,奖励sid 成对
	/// </summary>
	public const int sanguoAllSigninSid = 3003;
	/// <summary>
	/// 领取体力时间条件: 开始时间,字段,等级;...
	/// </summary>
	public const int sanguoLQTiliCondSid = 3004;
	/// <summary>
	/// 英雄排行中补全的全部英雄sid
	/// </summary>
	public const int sanguoHeroRankSid = 3005;
	/// <summary>
	/// 个人排行点赞奖励, 按名次
	/// </summary>
	public const int sanguoGRdianzanSid = 3006;
	/// <summary>
	/// 公会排行点赞奖励, 按名次
	/// </summary>
	public const int sanguoGHdianzanSid = 3007;
	/// <summary>
	/// 连连看: 武将,帽子,属性;...
	/// </summary>
	public const int sanguoLinkSid = 3008;
	/// <summary>
	/// 武将图鉴中列出的全部武将sid
	/// </summary>
	public const int sanguoOpenHeroSid = 3010;
	/// <summary>
	/// 强化最多选择数量 (第一个值)
	/// </summary>
	public const int sanguoSelectMaxSid = 3011;
	/// <summary>
	/// 各队伍开放等级, 按队伍序号
	/// </summary>
	public const int sanguoTeamOpenLvlSid = 3012;
	/// <summary>
	/// 体力道具: 道具sid,体力 成对
	/// </summary>
	public const int sanguoTiliToolSid = 3013;

	public int key;

	public string levelUpExps;

	public int[] levelUpExpsInts;

	public override void postProcess()
	{
		if(string.IsNullOrEmpty(levelUpExps))
		{
			levelUpExpsInts = new int[0];
			return;
		}
		string[] strs = levelUpExps.Split(new char[]{',', ';'});
		levelUpExpsInts = new int[strs.Length];
		for(int i = 0; i < strs.Length; i++)
		{
			int value = 0;
			int.TryParse(strs[i], out value);
			levelUpExpsInts[i] = value;
		}
	}

	/// <summary>
	/// Logs and returns null on an unknown sid.
	/// </summary>
	public static PlayerTemplate getTemplate(int sid)
	{
		PlayerTemplate template = null;
		if(!manager.ContainsKey(sid))
		{
			Debug.Log("error PlayerTemplate sid = " + sid);
		}
		else
		{
			template = (PlayerTemplate)manager[sid];
		}
		return template;
	}
}
