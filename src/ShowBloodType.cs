/// <summary>
/// Kind of floating label shown over a character: heal, damage, their critical forms, poison,
/// break, ignored damage, ignored float, element advantage (克制) and dodge (闪避).
/// </summary>
public enum ShowBloodType
{
	SBT_Add,
	SBT_AddCrit,
	SBT_Sub,
	SBT_SubCrit,
	SBT_Poison,
	SBT_Break,
	SBT_Ignore_Damage,
	SBT_Ignore_Float,
	SBT_Kezhi,
	SBT_Shanbi,
}
