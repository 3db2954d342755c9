using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Team picker of the battle preparation screens: one tab per normal team (locked ones greyed),
/// starting on the player's default team. Picking a team reports the change to the owner.
/// </summary>
public class FormationPrefab : MonoBehaviour
{
	public GameObject teamButtonObject;
	public GameObject rootNode;

	private List<TeamButtonPrefab> buttonList = new List<TeamButtonPrefab>();
	private int m_index = -1;
	private Callback m_call;
	private Vector2 cellSize = new Vector2(130, 60);

	public void initWidget(Callback call = null)
	{
		m_call = call;
		if (m_index < 0 || m_index >= SanguoPlayer.instance.formCount)
		{
			m_index = SanguoPlayer.instance.morenIndex;
		}
		if (m_index >= SanguoPlayer.instance.formCount)
		{
			m_index = 0;
		}

		if (buttonList.Count == 0)
		{
			for (int i = 0; i < SanguoPlayer.instance.formMaxCount; i++)
			{
				GameObject obj = Object.Instantiate(teamButtonObject) as GameObject;
				obj.transform.parent = rootNode.transform;
				obj.transform.localScale = new Vector3(1, 1, 1);
				obj.SetActive(true);
				buttonList.Add(obj.GetComponent<TeamButtonPrefab>());
			}
			teamButtonObject.SetActive(false);
			updatePosition();
		}
		for (int i = 0; i < buttonList.Count; i++)
		{
			buttonList[i].initWidget(i, OnTeamClicked);
		}
		updateUI();
		if (m_call != null)
		{
			m_call();
		}
	}

	public int getFormationIndex()
	{
		return m_index;
	}

	/// <summary>
	/// Lays the tabs out in one row centred on the widget.
	/// </summary>
	public void updatePosition()
	{
		float startX = -cellSize.x * (buttonList.Count - 1) / 2f;
		for (int i = 0; i < buttonList.Count; i++)
		{
			buttonList[i].transform.localPosition = new Vector3(startX + cellSize.x * i, 0, 0);
		}
	}

	private void updateUI()
	{
		int formCount = SanguoPlayer.instance.formCount;
		for (int i = 0; i < buttonList.Count; i++)
		{
			if (i >= formCount)
			{
				buttonList[i].setTeamButton(2);
			}
			else if (i == m_index)
			{
				buttonList[i].setTeamButton(0);
			}
			else
			{
				buttonList[i].setTeamButton(1);
			}
		}
	}

	private void OnTeamClicked(int index)
	{
		if (index == m_index || index >= SanguoPlayer.instance.formCount)
		{
			return;
		}
		m_index = index;
		updateUI();
		if (m_call != null)
		{
			m_call();
		}
	}
}
