/// <summary>
/// Moments of a battle at which BattleTutorial.checkAndExecuteTutorial may run a guide step.
/// </summary>
public enum BattleTutorialCheckPoint
{
	BTCP_BATTLE_START,
	// The battle starts for the guide once the first cards have entered (Field's call); BattleTutorial
	// waits for it under the first name.
	BTCP_INITIAL_CARD_ENTERED = BTCP_BATTLE_START,
	BTCP_SCREEN_OPEN_2,
	BTCP_SMALL_SKILL_MOVE_BACK,
	BTCP_BIG_SKILL_CARD_ARRIVED,
	BTCP_ROUND_1_FINISHED,
	BTCP_MONSTER_BIG_SKILL_PREPARE_HALF,
	BTCP_MONSTER_BIG_SKILL_FINISHED,
}
