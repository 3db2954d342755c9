/// <summary>
/// One entry of the break-down award list: the item sids it gives and its text.
/// </summary>
public class FenjieAwakeData
{
	public int[] sids;
	public string desc;
}
