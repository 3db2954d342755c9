/// <summary>
/// One compound recipe: num of material Sid_cl make one Sid_mb.
/// </summary>
public class HeChengInfo
{
	public int Sid_cl;  //材料
	public int Sid_mb;  //目标
	public int num;
}
