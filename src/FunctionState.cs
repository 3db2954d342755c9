/// <summary>
/// Page of the blacksmith: upgrade, description, enchant, reforge.
/// </summary>
public enum FunctionState
{
	FS_Equip,
	FS_Desc,
	Fs_Fumo,
	Fs_Xilian,
}
