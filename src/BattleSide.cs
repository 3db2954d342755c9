/// <summary>
/// Names for the sides of the field. The player's own side (猛男) is the left side: its heroes are
/// Field.mes and its enemies Field.enemies. The constant has type Character.Side so it compares
/// with Character.side.
/// </summary>
public static class BattleSide
{
	public const Character.Side SIDE_猛男 = Character.Side.SIDE_LEFT;
}
