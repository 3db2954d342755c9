using UnityEngine;

/// <summary>
/// Popup with the rules text of a screen (hero or equipment break-down); closing it runs the
/// caller's callback, which puts back the effects hidden while it was open.
/// </summary>
public class ExplainPopupPanel : SanguoPanel
{
	public static ExplainPopupPanel instance = null;

	public enum ExplainPopupType
	{
		EPT_FenjieYingxiong,
		EPT_FenjieZhuangBei,
	}

	public UILabel titleLabel;
	public UILabel descLabel;
	public UIScrollView scrollView;

	private Callback m_backCall;

	void Awake()
	{
		setSanguoPanelInitData();
		onExit(false);
		instance = this;
	}

	public void initWidget(ExplainPopupType type, Callback backCall)
	{
		m_backCall = backCall;
		onEnter(false, false);
		gameObject.transform.localPosition = new Vector3(0, 0, -1000);
		if (type == ExplainPopupType.EPT_FenjieYingxiong)
		{
			titleLabel.text = LocalizationLoader.getNS(40140);
			descLabel.text = LocalizationLoader.getNS(40128) + "\n" + LocalizationLoader.getNS(40129) + "\n" + LocalizationLoader.getNS(40130);
		}
		else
		{
			titleLabel.text = LocalizationLoader.getNS(40141);
			descLabel.text = LocalizationLoader.getNS(40131) + "\n" + LocalizationLoader.getNS(40132);
		}
		scrollView.ResetPosition();
	}

	public void OnBackClicked()
	{
		onExit(false);
		if (m_backCall != null)
		{
			Callback call = m_backCall;
			m_backCall = null;
			call();
		}
	}
}
