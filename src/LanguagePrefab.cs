using UnityEngine;

/// <summary>
/// One choice of the language list: shows the language name, marks the language in use, and hands
/// its data to the panel when tapped.
/// </summary>
public class LanguagePrefab : MonoBehaviour
{
	UILabel LanguageNameLabel;
	GameObject SelectSprite;

	LanguageData m_data;
	Callback<LanguageData> m_call;

	public void initWidget(LanguageData data, Callback<LanguageData> call)
	{
		m_data = data;
		m_call = call;
		LanguageNameLabel = SanguoPlayer.getObjByName(gameObject, "LanguageNameLabel").GetComponent<UILabel>();
		SelectSprite = SanguoPlayer.getObjByName(gameObject, "SelectSprite");
		LanguageNameLabel.text = data.LanguageName;
		SelectSprite.SetActive(data.LanguageType == SanguoPlayer.getPlayerLanguageType);
		UIEventListener.Get(gameObject).onClick = ButClicked;
	}

	void ButClicked(GameObject obj)
	{
		if (m_call != null)
		{
			m_call(m_data);
		}
	}
}
