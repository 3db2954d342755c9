/*
 * Singleton panel that exits on Awake and is entered again by initWidget; its UI update does
 * nothing.
 */
using UnityEngine;

public class CenterRightWidget : SanguoPanel
{
	public static CenterRightWidget instance;

	private void Awake()
	{
		instance = this;
		onExit(false);
	}

	public void initWidget()
	{
		onEnter(false, false);
		updateUI();
	}

	private void updateUI()
	{
	}
}
