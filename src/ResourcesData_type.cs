/// <summary>
/// Where a ResourcesDataModel entry comes from; normalRes is loaded through Resources.
/// </summary>
public enum ResourcesData_type
{
	normalRes,
}
