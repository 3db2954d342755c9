/*
 * Drives one category tab on the ranking page. initWidget stores the callback and the node data,
 * fills both name labels with the same name and clears the highlight. A click passes the stored
 * category type back through the callback.
 */
using UnityEngine;

public class AllRankPagePrefab : MonoBehaviour
{
	public UILabel nameNoLabel;
	public UILabel nameHiLabel;
	public GameObject hiSprite;

	private AllRankPanel.RankNodeData m_data = null;
	private Callback<AllRankPanel.AllRankType> m_call = null;

	public void initWidget(Callback<AllRankPanel.AllRankType> call, AllRankPanel.RankNodeData data)
	{
		m_call = call;
		m_data = data;

		updateUI ();
	}

	private void updateUI()
	{
		nameNoLabel.text = m_data.name;
		nameHiLabel.text = m_data.name;
		setHi (false);
	}

	public void setHi(bool b)
	{
		if (b) {
						hiSprite.SetActive (true);
				} else {
						hiSprite.SetActive (false);
				}
	}

	public void OnClicked()
	{
		if (m_call != null) {
						m_call (m_data.type);
				}
	}
}
