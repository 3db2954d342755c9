using System.Collections.Generic;

/// <summary>
/// How far a team meets one jiban (bond): the bond's heroes it holds and whether that is all of
/// them.
/// </summary>
public class JibanSatisfyResult
{
	public JibanSatisfyType type;
	public List<int> okList = new List<int>();
}
