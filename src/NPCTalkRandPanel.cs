/*
 * Shows random speech bubbles over NPCs at random intervals. initWidget builds the candidate NPC
 * list for the scene and removes any NPC that an in-progress execute task points at. It then
 * starts a 2 second wait. Update counts that wait down and calls setTalkRand to pick an NPC and a
 * line. While a bubble is shown, Update keeps it pinned over that NPC's fixed world position.
 * showTalkRand pops the bubble in with LeanTween, hides it after 2 seconds and sets the next wait
 * to 6 to 10 seconds, so the cycle repeats until OnBackClicked.
 */
using UnityEngine;
using System.Collections;

public class NPCTalkRandPanel : MonoBehaviour
{
	private int showNPCSid;

	public GameObject talkObject;
	public UILabel descLabel;

	private bool isOpenTalkTand;
	private float waitTime;
	private float bufferTime;
	private bool isShowTalk;
	
	private int m_sceneSid;
	private ArrayList m_npcSid = new ArrayList();
	
	
	public static NPCTalkRandPanel instance = null;
	
	void Awake()
	{
		instance = this;
		isOpenTalkTand = false;
	}
	
	// Update is called once per frame
	void Update () {
		if(isOpenTalkTand)
		{
			bufferTime += Time.deltaTime;
			if(bufferTime >= waitTime)
			{
				isOpenTalkTand = false;
				bufferTime = 0;
				setTalkRand();
			}
		}
		
		if(isShowTalk)
		{
			Vector3 v3 = new Vector3(0, 0, 0);
			// NPC ids other than 1, 2 or 3 project the world origin instead.
			if(showNPCSid == 1)
				v3 = new Vector3(4.74f, -8.78f, 11.62f);
			else if(showNPCSid == 3)
				v3 = new Vector3(-1.5f, -7.54f, 25.04f);
			else if(showNPCSid == 2)
				v3 = new Vector3(41.83f, 2.35f, 10.31f);
			
			Vector3 v2 = SanguoHome.instance.thisCamera.WorldToScreenPoint(v3);
			// Maps the screen point into a 1280x720 UI space centred on zero; e.g. screen (960,
			// 540) on a 1920x1080 camera gives (0, 0).
			Vector3 v = new Vector3(v2.x / SanguoHome.instance.thisCamera.pixelWidth * 1280 - 640, v2.y / SanguoHome.instance.thisCamera.pixelHeight * 720 - 360, v2.z);
			talkObject.transform.localPosition = v;
		}
	}
	
	public void initWidget(int sceneSid)
	{
		Debug.Log("init widget");
		m_sceneSid = sceneSid;
		
		m_npcSid.Clear();
		if(m_sceneSid == 4)
		{
			m_npcSid.Add(2);
		}
		else if(m_sceneSid == 3)
		{
			m_npcSid.Add(1);
		}
		
		// i advances only when no task matched, because RemoveAt shifts the next NPC into index i.
		// A match breaks the condition loop, leaving n short of the length, which breaks the task
		// loop too.
		int i = 0;
		while(i < m_npcSid.Count)
		{
			int j = 0;
			for(; j < SanguoPlayer.instance.taskingArray.Count; j++)
			{
				SanguoTask task = (SanguoTask)SanguoPlayer.instance.taskingArray[j];
				TaskTemplate st = TaskTemplate.getTaskTemplate(task.sid);
				int n = 0;
				for(; n < st.conditionValueInts.Length; n++)
				{
					if(task.type == TaskEnumType.TET_Execute)
					{
						if(TaskConditionStatic.getTaskNpcSid(st.conditionValueInts[n]) == (int)m_npcSid[i])
						{
							m_npcSid.RemoveAt(i);
							break;
						}
					}
				}
				
				if(n < st.conditionValueInts.Length)
					break;
			}
			
			if(j >= SanguoPlayer.instance.taskingArray.Count)
				i++;
		}
		
		
		gameObject.transform.localPosition = new Vector3(0, 0, 0);
		
		gameObject.SetActive(true);
		isOpenTalkTand = true;
		isShowTalk = false;
		talkObject.SetActive(false);
		waitTime = 2f;
		bufferTime = 0;
	}
	
	public void OnBackClicked()
	{
		LeanTween.cancel(talkObject);
		gameObject.SetActive(false);
		isOpenTalkTand = false;
		isShowTalk = false;
	}
	
	void setTalkRand()
	{
		int sid = -1;
		// An empty list leaves sid at -1, so no bubble shows and the wait is not restarted, ending
		// the cycle.
		if(m_npcSid != null && m_npcSid.Count > 0)
			sid = (int)m_npcSid[Random.Range(0, m_npcSid.Count)];
		
		if(sid != -1)
		{
			showNPCSid = sid;
			// Fallback text when no template lists this NPC.
			string str = LocalizationLoader.getNS(40265);
			foreach(System.Collections.Generic.KeyValuePair<int, BaseTemplate> pair in NPCTalkRandTemplate.manager)
			{
				NPCTalkRandTemplate NTRS = (NPCTalkRandTemplate)pair.Value;
				if(sid == NTRS.npcsid)
				{
					// Unity's integer Random.Range excludes the upper bound, so every line index
					// is reachable.
					int i = Random.Range(0, NTRS.talksStrings.Length);
					str = LocalizationLoader.getNS(int.Parse(NTRS.talksStrings[i]));
					break;
				}
			}
			
			descLabel.text = str;
			
			showTalkRand();
		}
	}
	
	void showTalkRand()
	{
		isShowTalk = true;
		talkObject.SetActive(true);
		talkObject.transform.localScale = new Vector3(0, 0, 0);
		// Grows from 0 to 1.2 over 0.2 s, then talkAnim1 settles it to 1.0 over 0.1 s; the delayed
		// call hides it at 2 s.
		LeanTween.scale(talkObject, new Vector3(1.2f, 1.2f, 1.2f), 0.2f).setOnComplete(talkAnim1);
		LeanTween.delayedCall(talkObject, 2f, talkAnim2);
		
		waitTime = Random.Range(6f, 10f);
		isOpenTalkTand = true;
	}
	
	void talkAnim1()
	{
		LeanTween.scale(talkObject, new Vector3(1f, 1f, 1f), 0.1f);
	}
	
	void talkAnim2()
	{
		talkObject.SetActive(false);
		LeanTween.cancel(talkObject);
		isShowTalk = false;
	}

}
