/// <summary>
/// Screen the home scene opens after a lost battle, picked by a button on the lose panel. It is
/// read together with battleType BT_战斗失败, which the same buttons set.
/// </summary>
public enum BattleLoseReturnType
{
	BLRT_英雄招募,
	BLRT_英雄强化,
	BLRT_英雄升星,
	BLRT_英雄觉醒,
	BLRT_精英关卡,
	BLRT_英雄技能,
}
