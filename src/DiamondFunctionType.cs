/// <summary>
/// Page of the gem screen: inlaying gems or compounding them.
/// </summary>
public enum DiamondFunctionType
{
	DFT_Inlay,
	DFT_Compound,
}
