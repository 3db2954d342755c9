/**
 * 成就任务，日常任务，活动任务
 */
public class SanguoTask
{
    // 任务类型
    public TaskEnumType type;

    // 任务所属的ID
    public int sid;

    // 任务需要完成次数
    public int num;

    // 完成任务的进度，比如当前击杀怪物的数量
    public int[] value;

    /// <summary>
    /// A new task starts as TET_Node.
    /// </summary>
    public SanguoTask()
    {
        type = TaskEnumType.TET_Node;
    }

    /// <summary>
    /// type is set back to TET_Node rather than copied. value is rebuilt with exactly num entries,
    /// so r.value needs at least num elements.
    /// </summary>
    public void cloneBy(SanguoTask r){
		this.type = TaskEnumType.TET_Node;
		this.sid = r.sid;
		this.num = r.num;

		this.value = new int[this.num];
		for(int i=0;i<this.num;++i){
			this.value[i] = r.value[i];
		}
	}
}
