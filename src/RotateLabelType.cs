/// <summary>
/// Rotation a ToolChangeLabelScript applies to its label.
/// </summary>
public enum RotateLabelType
{
	RLT_R90,
}
