using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Consecutive-login rewards of the activity panel, twin of ActivityGrowupWidget: one row per
/// reward in m_continueList, unclaimed first. A reward is claimable once the player's consecutive
/// login days reach it and claimed once its day count is in m_getedList. The lists are filled by
/// RunActivityPanel (port 2021, sub-operation 20). Hidden by moving it off screen.
/// </summary>
public class ContinuousLoginWidget : MonoBehaviour
{
	public static ContinuousLoginWidget instance = null;

	public static List<ContinueLoginReward> m_continueList = new List<ContinueLoginReward>();
	public static List<int> m_getedList = new List<int>();

	private GameObject ContinueScrollRoot;
	private GameObject ContinueItem;
	private bool isRead = false;

	void Awake()
	{
		instance = this;
		gameObject.transform.localPosition = new Vector3(5000, 5000, 0);
	}

	public void initWidget()
	{
		gameObject.transform.localPosition = new Vector3(-110, 0, 0);
		if (!isRead)
		{
			ContinueScrollRoot = SanguoPlayer.getObjByName(gameObject, "ContinueScrollRoot");
			ContinueItem = SanguoPlayer.getObjByName(gameObject, "ContinueItem");
			isRead = true;
		}
		StartCoroutine(initContinueGrid());
	}

	/// <summary>
	/// State of each reward: 1 claimed, 0 claimable, 2 not reached yet.
	/// </summary>
	public static void refreshStatue()
	{
		for (int i = 0; i < m_continueList.Count; i++)
		{
			ContinueLoginReward reward = m_continueList[i];
			if (m_getedList.Contains(reward.days))
			{
				reward.statue = 1;
			}
			else if (SanguoPlayer.instance.ContinueLoginDays >= reward.days)
			{
				reward.statue = 0;
			}
			else
			{
				reward.statue = 2;
			}
		}
	}

	/// <summary>
	/// Rebuilds the rows a moment later, so rows destroyed in the same frame are gone first.
	/// </summary>
	public IEnumerator initContinueGrid()
	{
		yield return new WaitForSeconds(0.01f);
		refreshStatue();
		ContinueItemStatue[] statues = ContinueScrollRoot.GetComponentsInChildren<ContinueItemStatue>(true);
		for (int i = 0; i < statues.Length; i++)
		{
			DestroyImmediate(statues[i].gameObject);
		}
		List<ContinueLoginReward> list = new List<ContinueLoginReward>();
		for (int i = 0; i < m_continueList.Count; i++)
		{
			if (m_continueList[i].statue != 1)
			{
				list.Add(m_continueList[i]);
			}
		}
		for (int i = 0; i < m_continueList.Count; i++)
		{
			if (m_continueList[i].statue == 1)
			{
				list.Add(m_continueList[i]);
			}
		}
		for (int i = 0; i < list.Count; i++)
		{
			GameObject obj = Instantiate(ContinueItem) as GameObject;
			obj.transform.parent = ContinueScrollRoot.transform;
			obj.transform.localPosition = Vector3.zero;
			obj.transform.localScale = Vector3.one;
			ContinueItemStatue statue = obj.AddComponent<ContinueItemStatue>();
			statue.m_info = list[i];
			obj.SetActive(true);
			statue.RefreshItemInfo();
		}
		ContinueScrollRoot.GetComponent<UIGrid>().repositionNow = true;
	}

	public void OnBackClicked()
	{
		gameObject.transform.localPosition = new Vector3(5000, 5000, 0);
	}
}
