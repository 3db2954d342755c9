/*
 * Gathers everything a battle needs before it starts into one BattleInfo object. Each static
 * create method makes a fresh instance, sets battleType to its own mode and fills only the fields
 * that mode uses. Every other field keeps its declared default, such as stageSID of -1,
 * mazeProviderID of 0, zero counts and null lists. Lists and arrays passed in are stored by
 * reference, not copied, so later changes by the caller show up in the instance.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

// 战斗前的信息准备,归总的一个文件
public class BattleInfo
{
	/// <summary>
	/// Members take the values 0 upward in this order, so a new instance reads BT_演示战斗 until a
	/// factory assigns battleType. Inserting or reordering members changes the number behind each
	/// later member.
	/// </summary>
	public enum BattleType // 所有的战斗类型
	{
		BT_演示战斗 ,
		BT_推图 ,
		BT_世界BOSS ,
		BT_英雄预览 ,
		BT_迷宫界面 ,
		BT_迷宫战斗 ,
		BT_DEBUG_副本测试 ,
		BT_DEBUG_英雄测试 ,
		BT_竞技场,
		BT_夺宝,
		BT_公会战,
		BT_大乱斗,
		BT_试炼,
		BT_神秘入侵,
		BT_战斗失败,
	}
	
	public BattleType battleType ;
	/// <summary>
	/// Stays -1 when no stage applies; createSHILIAN and createSHENMIRUQIN also set -1 explicitly.
	/// </summary>
	public int stageSID = -1 ;
	public int pveStageType;// 这个副本的难度类型 :0简单,1普通,2困难

	public SanguoHero helper ;
	public long helperPlayerID; //帮助者的ID
	public bool isPopHelper; //是否弹出帮助者
	public string helperPlayerName; //帮助者的名字
	public ArrayList helperEquipList;

	/// <summary>
	/// Holds the opposing units in PvP-style modes, or just the boss in world boss battles.
	/// </summary>
	public ArrayList rightList ;
	public ArrayList rightEquipListList;
	public List<SanguoHero> rightXiaohuobanList ;

	public ArrayList leftList ;
	public ArrayList leftEquipListList;
	/// <summary>
	/// Only createSHIJIEBOSS fills this; it is null in every other mode.
	/// </summary>
	public List<int> highDamageCardList;

	public int[] debugLeftSIDs ;
	public int activeFormationIndex ;
	public int bossHP ;

	public int bossAttack ; // 增加boss的攻击力

	//迷宫参数
	public long mazeProviderID=0 ;
	public int mazeDifficult ;
	public int mazeSID ;
	public int mazeBoxCount ;
	public int mazeMonsterCount ;
	public int mazeEventCount ;
	
	//活动副本信息
	public int activityStageIndex;

	//开宝箱数量
	public int chestCount;

	/// <summary>
	/// _chestCount is optional and falls back to 0. helperPlayerName and isPopHelper are not set
	/// here and keep their defaults.
	/// </summary>
	public static BattleInfo createTUITU(SanguoHero _helper, long _helperPlayerID, ArrayList _helperEquipList, int _stageSID, int _pveStageType, int _activityIndex, int _findex, int _chestCount = 0)
	{
		BattleInfo bi = new BattleInfo ();
		bi.battleType = BattleType.BT_推图;
		bi.helper = _helper;
		bi.helperPlayerID = _helperPlayerID;
		bi.helperEquipList = _helperEquipList;
		bi.stageSID = _stageSID;
		bi.pveStageType =_pveStageType;
		bi.activityStageIndex = _activityIndex;
		bi.activeFormationIndex = _findex;
		bi.chestCount = _chestCount;
		return bi;
	}
	
	
	public static BattleInfo createYANSHIZHANDOU()
	{
		BattleInfo bi = new BattleInfo ();
		bi.battleType = BattleType.BT_演示战斗;
		// The demo battle always uses stage 1, so callers pass nothing.
		bi.stageSID = 1;
		return bi;
	}

	/// <summary>
	/// Only the maze fields are set, so stageSID stays -1 and activeFormationIndex stays 0 for the
	/// maze screen.
	/// </summary>
	public static BattleInfo createMIGONGJiemian(long id ,int mazeDifficult ,int mazeSID , 
	                                             int mazeBoxCount , int mazeEventCount , int mazeMonsterCount)
	{
		BattleInfo bi = new BattleInfo ();
		bi.battleType = BattleType.BT_迷宫界面;
		bi.mazeProviderID = id;
		bi.mazeDifficult = mazeDifficult;
		bi.mazeSID = mazeSID;
		bi.mazeBoxCount = mazeBoxCount;
		bi.mazeEventCount = mazeEventCount;
		bi.mazeMonsterCount = mazeMonsterCount;
		
		return bi;
	}

	public static BattleInfo createMIGONGZhandou(int _findex , int _stageSID)
	{
		BattleInfo bi = new BattleInfo ();
		bi.battleType = BattleType.BT_迷宫战斗;
		bi.stageSID = _stageSID;
		bi.activeFormationIndex = _findex;
		return bi;
	}

	public static BattleInfo createSHILIAN(ArrayList _pvpEnemyList , int _findex)
	{
		BattleInfo bi = new BattleInfo ();
		bi.battleType = BattleType.BT_试炼;
		bi.pveStageType = 6;	//唯有是英雄试炼时pveStageType为6
		bi.rightList = _pvpEnemyList;
		bi.stageSID = -1;
		bi.activeFormationIndex = _findex;
		
		return bi;
	}
	
	public static BattleInfo createSHENMIRUQIN(ArrayList _rightList , int _findex)
	{
		BattleInfo bi = new BattleInfo ();
		bi.battleType = BattleType.BT_神秘入侵;
		bi.rightList = _rightList;
		bi.stageSID = -1;
		bi.activeFormationIndex = _findex;
		
		return bi;
	}

	public static BattleInfo createSHIJIEBOSS(SanguoHero boss , int _stageSID , int _findex , int bossTotalHP ,
	                                          int bossAttack , List<int> _highDamageCardList)
	{
		BattleInfo bi = new BattleInfo ();
		bi.battleType = BattleType.BT_世界BOSS;
		bi.stageSID = _stageSID;
		bi.activeFormationIndex = _findex;
		bi.highDamageCardList = _highDamageCardList;
		
		// A new instance starts with rightList null, so this builds a fresh list. After Clear and
		// Add it holds exactly the one boss.
		if (bi.rightList == null) {
						bi.rightList = new ArrayList ();
				}
		bi.rightList.Clear ();
		bi.rightList.Add (boss);
		// The boss's total HP and added attack travel separately from the boss hero object.
		bi.bossHP = bossTotalHP;
		bi.bossAttack = bossAttack;
		
		return bi;
	}

	public static BattleInfo createYINGXIONGYULAN()
	{
		BattleInfo bi = new BattleInfo ();
		bi.battleType = BattleType.BT_英雄预览;

		return bi;
	}
	
	/// <summary>
	/// No formation index is taken here, so activeFormationIndex stays 0, unlike createDUOBAO,
	/// which stores _findex.
	/// </summary>
	public static BattleInfo createJINGJICHANG(ArrayList _pvpEnemyList , ArrayList _pvpEnemyEquipListList, List<SanguoHero> _rightXiaohuobanList)
	{
		BattleInfo bi = new BattleInfo ();
		bi.battleType = BattleType.BT_竞技场;
		bi.rightList = _pvpEnemyList;
		bi.rightEquipListList = _pvpEnemyEquipListList;
		bi.rightXiaohuobanList = _rightXiaohuobanList;
		return bi;
	}
	
	public static BattleInfo createDUOBAO(ArrayList _pvpEnemyList , ArrayList _pvpEnemyEquipListList, int _findex, List<SanguoHero> _rightXiaohuobanList)
	{
		BattleInfo bi = new BattleInfo ();
		bi.battleType = BattleType.BT_夺宝;
		bi.rightList = _pvpEnemyList;
		bi.rightEquipListList = _pvpEnemyEquipListList;
		bi.rightXiaohuobanList = _rightXiaohuobanList;
		bi.activeFormationIndex = _findex;
		return bi;
	}

	/// <summary>
	/// The test side's SIDs go into debugLeftSIDs, while leftList stays null.
	/// </summary>
	public static BattleInfo createFUBENCESHI(int[] asids , int _stageSID)
	{
		BattleInfo bi = new BattleInfo ();
		bi.battleType = BattleType.BT_DEBUG_副本测试;
		bi.debugLeftSIDs = asids;
		bi.stageSID = _stageSID;
		
		return bi;
	}

	public static BattleInfo createYINGXIONGCESHI(int[] asids , int[] rsids)
	{
		BattleInfo bi = new BattleInfo ();
		
		return bi;
	}

}
