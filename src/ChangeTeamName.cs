using UnityEngine;

/// <summary>
/// Renames a team (port 2008, sub-operation 12): the name typed is sent and, once the server
/// accepts it, stored in the team and reported to the caller.
/// </summary>
public class ChangeTeamName : MonoBehaviour
{
	public static ChangeTeamName instance = null;

	public UIInput nameInput;
	public UILabel titleLabel;

	private int m_teamIndex;
	private Callback m_call;
	private string m_name;

	void Awake()
	{
		instance = this;
		gameObject.transform.localPosition = new Vector3(5000, 5000, 0);
	}

	public void initWidget(int teamIndex, Callback call)
	{
		m_teamIndex = teamIndex;
		m_call = call;
		gameObject.transform.localPosition = new Vector3(0, 0, -1000);
		titleLabel.text = SanguoPlayer.getFormationName(teamIndex);
		nameInput.value = SanguoPlayer.getFormationName(teamIndex);
	}

	public void OnSureClicked()
	{
		m_name = nameInput.value.Trim();
		if (m_name == string.Empty)
		{
			return;
		}
		SanguoNetFormations net = new SanguoNetFormations();
		net.getChangeName((byte)m_teamIndex, m_name, returnChangeName);
	}

	private void returnChangeName(NetMessageModel message)
	{
		SanguoFormation sf = (SanguoFormation)SanguoPlayer.instance.formatioList[m_teamIndex];
		sf.name = m_name;
		OnBackClicked();
		if (m_call != null)
		{
			m_call();
		}
	}

	public void OnBackClicked()
	{
		gameObject.transform.localPosition = new Vector3(5000, 5000, 0);
	}
}
