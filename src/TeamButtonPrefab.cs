/*
 * A formation tab button. initWidget stores the team index and click callback and fills the
 * labels. setTeamButton switches between highlighted, normal and locked looks. A click reports the
 * stored index through the callback, so initWidget must run before any click reaches
 * OnButtonClick.
 */
using UnityEngine;

public class TeamButtonPrefab : MonoBehaviour {

	//物体变量
	public UIButton boxColloder;
	public UISprite noSprite;
	public UISprite hiSprite;
	public UISprite lockSprite;
	public UILabel lockLabel;
	public UILabel nameLabel;
	public UILabel nameHiLabel;

	//数据变量
	private int m_teamIndex;

	//回调
	private Callback<int> m_call;

	public void initWidget(int teamIndex,Callback<int> call){
		m_call = call;
		m_teamIndex = teamIndex;
		updateUI ();
	}

	public void updateUI(){
		nameLabel.text = SanguoPlayer.getFormationName (m_teamIndex);
		nameHiLabel.text = SanguoPlayer.getFormationName (m_teamIndex);
		PlayerTemplate t = PlayerTemplate.getTemplate(PlayerTemplate.sanguoTeamOpenLvlSid);
		// The lock text fills a localized format with the unlock value at this team's index in
		// levelUpExpsInts; for example, team 2 reads element [2], so the index must be inside that
		// array.
		lockLabel.text = string.Format(LocalizationLoader.getNS(40228),t.levelUpExpsInts[m_teamIndex]);

	}

	///type : 0,hi, 1, no ,2 , lock
	public void setTeamButton(int type){
		if (type == 0) {
			boxColloder.enabled = true;
			lockSprite.gameObject.SetActive(false);
			noSprite.gameObject.SetActive(false);
			hiSprite.gameObject.SetActive(true);
			nameLabel.gameObject.SetActive(true);
			lockLabel.gameObject.SetActive(false);

			float aa= 255.0f;
			// Dark brown text for the highlighted state; each 0–255 channel is divided by 255 into
			// Color's 0–1 range.
			nameLabel.color = new Color(37.0f/aa, 14.0f/aa, 5.0f/aa, 255.0f/aa);
		}else if(type == 1){
			boxColloder.enabled = true;
			lockSprite.gameObject.SetActive(false);
			noSprite.gameObject.SetActive(true);
			hiSprite.gameObject.SetActive(false);
			nameLabel.gameObject.SetActive(true);
			lockLabel.gameObject.SetActive(false);

			float aa= 255.0f;
			nameLabel.color = new Color(191.0f/aa, 160.0f/aa, 137.0f/aa, 255.0f/aa);
		}else{
			// Any type other than 0 or 1 is treated as locked: the UIButton component is disabled,
			// the name label is hidden and the lock label shown.
			boxColloder.enabled = false;
			lockSprite.gameObject.SetActive(true);
			noSprite.gameObject.SetActive(false);
			hiSprite.gameObject.SetActive(false);
			nameLabel.gameObject.SetActive(false);
			lockLabel.gameObject.SetActive(true);
		}
	}

	//点击回调
	public void OnButtonClick(){
		m_call(m_teamIndex);
	}
}
