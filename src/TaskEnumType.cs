/// <summary>
/// State of a story task: none, waiting to be taken, running, finished.
/// </summary>
public enum TaskEnumType
{
	TET_Node,
	TET_Wait,
	TET_Execute,
	TET_Finish,
}
