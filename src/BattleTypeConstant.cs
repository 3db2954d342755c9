/// <summary>
/// Battle types named by their role. BATTLE_TYPE_PVE is the scripted story battle of a new
/// player, the demo battle: skipping its cut scene goes straight to naming the player. The
/// constant has type BattleInfo.BattleType so it compares with BattleInfo.battleType.
/// </summary>
public static class BattleTypeConstant
{
	public const BattleInfo.BattleType BATTLE_TYPE_PVE = BattleInfo.BattleType.BT_演示战斗;
}
