/// <summary>
/// Guide step kind: a swipe in one of four directions, or a plain click.
/// </summary>
public enum SlideDirectionType
{
	SDT_Up,
	SDT_Down,
	SDT_Left,
	SDT_Right,
	SDT_Click,
}
