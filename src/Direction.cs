/// <summary>
/// Facing names used by the battle state machine. A running fighter that faces back moves toward
/// -x, which is Character.Direction.D_LEFT; the constant has that type so it compares with
/// Character.direction.
/// </summary>
public static class Direction
{
	public const Character.Direction DIRECTION_BACK = Character.Direction.D_LEFT;
}
