/*
 * Shows the wake skill for a hero's latest big awakening. initWidget stores the hero, activates
 * and centers the object, and then fills the item box and the localized texts; the button passes
 * control back to UpWakePanel.
 */
using UnityEngine;

public class HeroBigWakeUIRoot : MonoBehaviour 
{

	public ItemBox itembox;
	public UILabel nameLabel;
	public UILabel descLabel;
	private SanguoHero m_hero;
	public UILabel juexinLabel;
	void Start () 
	{
		juexinLabel.text = LocalizationLoader.getNS(40606);
	}

	public void initWidget(SanguoHero hero)
	{
		m_hero = hero;

		gameObject.SetActive(true);
		
		gameObject.transform.localPosition = new Vector3(0,0,0);
		
		updateUI();
	}
	private void updateUI()
	{
		HeroTemplate tpl = HeroTemplate.getTemplate(m_hero.sid);
		// The index is the big wake count minus one; for example, a count of 2 picks
		// wakeSkillsInts[1].
		int skillSid = tpl.wakeSkillsInts[(SanguoPlayer.getHeroBigWakeCount(m_hero.awakenCount) - 1)];
		SkillTemplate skillTemp = SkillTemplate.getTemplate(skillSid);

		SanguoItem si = new SanguoItem();
		si.sid = skillSid; si.type = 32;
		itembox.setItem(si,-1);
		itembox.setNumberLabel(false);
		itembox.setLvlLabel(false);

		// The template holds the name and description as numeric strings, which are parsed into
		// localization ids.
		nameLabel.text = LocalizationLoader.getNS(int.Parse(skillTemp.name));
		descLabel.text = LocalizationLoader.getNS(int.Parse(skillTemp.desc));
	}

	public void OnButClicked()
	{
		UpWakePanel.instance.OnBigEndAnimClicked();
	}
}
