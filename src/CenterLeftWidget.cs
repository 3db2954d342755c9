/*
 * Singleton panel that exits on Awake; initWidget enters it and toggles the object off then on,
 * re-running OnDisable and OnEnable.
 */
using UnityEngine;

public class CenterLeftWidget : SanguoPanel
{
	public static CenterLeftWidget instance;

	private void Awake()
	{
		setSanguoPanelInitData();
		instance = this;
		onExit(false);
	}

	public void initWidget()
	{
		onEnter(true, false);
		updateUI();
		base.gameObject.SetActive(false);
		base.gameObject.SetActive(true);
	}

	private void updateUI()
	{
	}
}
