/*
 * Keeps the hero id passed to initWidget, and its back button asks SanguoHome to leave the hero
 * detail view.
 */
using UnityEngine;

public class HeroDetailWidget : SanguoPanel
{
	private long m_heroId;

	private void Start()
	{

	
	}

	public void initWidget(long heroId)
	{
        m_heroId = heroId;

		updateUI();
	}

    public void updateUI()
	{
	}

	public void OnBackButtonClicked()
	{
        SanguoHome.instance.onExitHeroDetail();
	}
}
