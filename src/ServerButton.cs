using UnityEngine;

/// <summary>
/// One entry of the server list: shows the region number and the server name, and hands its server
/// to the list's callback when tapped.
/// </summary>
public class ServerButton : MonoBehaviour
{
	public UILabel quLabel;
	public UILabel nameLabel;

	private SanguoServerTemplate m_server;
	private int m_index;
	private Callback<SanguoServerTemplate> m_callback;

	public void create(SanguoServerTemplate da, int index)
	{
		m_server = da;
		m_index = index;
		quLabel.text = "S" + da.regionIndex;
		nameLabel.text = da.serverName;
		UIEventListener.Get(gameObject).onClick = OnServerClicked;
	}

	public void setCallback(Callback<SanguoServerTemplate> call)
	{
		m_callback = call;
	}

	void OnServerClicked(GameObject obj)
	{
		if (m_callback != null)
		{
			m_callback(m_server);
		}
	}
}
