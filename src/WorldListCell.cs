/*
 * One row in a world list. initWidget stores the world template and the click callback, then fills
 * a localized title and name whose template fields hold numeric keys. An effect is lit when
 * WorldPanel's mapGiftData has a type-1 entry for this sid, and the same test is handed to the
 * online button through setCall. setHiSprite highlights only the row whose sid matches.
 */
using UnityEngine;

public class WorldListCell : MonoBehaviour {
	
	//物体变量
	public UISprite hiSprite;
	public UILabel titleLabel;
	public UILabel nameLabel;
	public GameObject butObj;
	public GameObject fxObj;
	public OnLineButtonPrefab onlinePre;
	//回调
	private Callback<WorldsTemplate> m_call;
	//数据变量
	private WorldsTemplate m_data;
	
	void Update () {
	
	}
	
	public void initWidget(WorldsTemplate dd, Callback<WorldsTemplate> ca){
		m_data = dd;
		m_call = ca;
		
		updateUI ();
	}
	
	public void updateUI(){
		// int.Parse throws FormatException if chapterName or name is not numeric.
		titleLabel.text = LocalizationLoader.getNS (int.Parse (m_data.chapterName));
		nameLabel.text = LocalizationLoader.getNS (int.Parse (m_data.name));
		// The button is renamed per world; sid 3 gives "guide_map_3".
		butObj.name = "guide_map_" + m_data.sid;

		onlinePre.setCall ( isShow );
		// This repeats isShow's test directly so the effect's state is set right away.
		if (WorldPanel.instance.mapGiftData.ContainsKey (m_data.sid)) {
			if (WorldPanel.instance.mapGiftData[m_data.sid].type == 1) {
				fxObj.SetActive(true);
			} else {
				fxObj.SetActive(false);
			}
		} else {
			fxObj.SetActive(false);
		}
	}

	private bool isShow (){

		if (WorldPanel.instance.mapGiftData.ContainsKey (m_data.sid)) {
			if (WorldPanel.instance.mapGiftData[m_data.sid].type == 1) {
				return true;
			} else {
				return false;
			}
		} else {
			return false;
		}
	}

	public void setHiSprite(int sid){
		// The matching row gets orange text and the highlight; the others get brown text and no
		// highlight.
		if (sid == m_data.sid) {
			hiSprite.gameObject.SetActive (true);
			float aa = 255.0f;
			Color color = new Color (247.0f / aa, 146.0f / aa, 41.0f / aa, 255.0f / aa);
			titleLabel.color = color;
			nameLabel.color = color;
		} else {
			hiSprite.gameObject.SetActive (false);
			float aa = 255.0f;
			Color color = new Color (109.0f / aa, 78.0f / aa, 35.0f / aa, 255.0f / aa);
			titleLabel.color = color;
			nameLabel.color = color;
		}
	}
	
	
	public void OnButtonClicked(){
		if (m_call != null) {
			m_call (m_data);
		} else {
			Debug.Log("世界列表点击");
		}
	}
	
}
