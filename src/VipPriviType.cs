/// <summary>
/// VIP privilege ids: the keys of VipConfigTemplate.m_privilegeList ("id,value;..." in the VIP
/// table). A value converts to its id wherever an int is wanted.
/// </summary>
public struct VipPriviType
{
	/// <summary>
	/// Each id is a fixed instance. The constructor is private, so no other ids can be made outside
	/// this type, except default(VipPriviType), whose id is 0.
	/// </summary>
	public static readonly VipPriviType VPT_tiliAdd = new VipPriviType(1);
	public static readonly VipPriviType VPT_goldAdd = new VipPriviType(2);
	public static readonly VipPriviType VPT_smShop = new VipPriviType(3);
	public static readonly VipPriviType VPT_jjCount = new VipPriviType(4);
	public static readonly VipPriviType VPT_jjcd = new VipPriviType(5);
	public static readonly VipPriviType VPT_jyStageCount = new VipPriviType(6);
	public static readonly VipPriviType VPT_gksdCount = new VipPriviType(7);
	public static readonly VipPriviType VPT_skillCount = new VipPriviType(8);
	public static readonly VipPriviType VPT_mgCount = new VipPriviType(9);
	public static readonly VipPriviType VPT_qdCount = new VipPriviType(10);
	public static readonly VipPriviType VPT_llkCount = new VipPriviType(11);
	public static readonly VipPriviType VPT_dtCount = new VipPriviType(12);
	public static readonly VipPriviType VPT_xlzCount = new VipPriviType(13);
	public static readonly VipPriviType VPT_superZM = new VipPriviType(14);
	public static readonly VipPriviType VPT_qmzj = new VipPriviType(15);
	public static readonly VipPriviType VPT_ghSuperBuildCount = new VipPriviType(16);

	/// <summary>
	/// The only state. Because of the int conversion, a == b between two values compares their ids.
	/// </summary>
	private int id;

	private VipPriviType(int id)
	{
		this.id = id;
	}

	/// <summary>
	/// Lets a value stand wherever an int is expected, such as a dictionary key; VPT_jjCount
	/// becomes 4.
	/// </summary>
	public static implicit operator int(VipPriviType type)
	{
		return type.id;
	}
}
