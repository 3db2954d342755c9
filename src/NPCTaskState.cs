/*
 * Shows this object over the first NPC, among ids 1 to 3, that an in-progress execute-type task
 * condition points at, or leaves it hidden if none does. Awake publishes the component through the
 * static instance. initWidget hides it, scans tasks in order and, on the first match, places it at
 * that NPC's fixed local position at scale 4 and returns.
 */
using UnityEngine;

public class NPCTaskState : MonoBehaviour
{
	public static NPCTaskState instance = null;
	
	void Awake()
	{
		instance = this;
	}
	
	public void initWidget()
	{
		gameObject.SetActive(false);
		for(int j = 0; j < SanguoPlayer.instance.taskingArray.Count; j++)
		{
			SanguoTask task = (SanguoTask)SanguoPlayer.instance.taskingArray[j];
			TaskTemplate st = TaskTemplate.getTaskTemplate(task.sid);
			for(int n = 0; n < st.conditionValueInts.Length; n++)
			{
				if(task.type == TaskEnumType.TET_Execute)
				{
					int npcSID = TaskConditionStatic.getTaskNpcSid(st.conditionValueInts[n]);
					if(npcSID == 1)
					{
						gameObject.SetActive(true);
						gameObject.transform.localPosition = new Vector3(4.9f, -8.56f, 11.62f);
						gameObject.transform.localScale = new Vector3(4, 4, 4);
						return;
					}
					else if(npcSID == 3)
					{
						gameObject.SetActive(true);
						gameObject.transform.localPosition = new Vector3(-1.1f, -7.54f, 25.04f);
						gameObject.transform.localScale = new Vector3(4, 4, 4);
						return;
					}
					else if(npcSID == 2)
					{
						gameObject.SetActive(true);
						gameObject.transform.localPosition = new Vector3(41.83f, 2.71f, 10.31f);
						gameObject.transform.localScale = new Vector3(4, 4, 4);
						return;
					}
				}
			}
		}
		
	}
}
