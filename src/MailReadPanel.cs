/*
 * A popup that shows one mail's title and content. Awake runs the base panel setup, sets the
 * static instance and hides the popup. initWidget opens it and copies the mail's text into the
 * labels, so updateUI depends on initWidget having stored a mail first.
 */
using UnityEngine;

public class MailReadPanel : SanguoPanel
{
	public UILabel titleLabel;

	public UILabel contentLabel;

	public UILabel youjianLabel;

	private SanguoMail m_mail;

	public static MailReadPanel instance = null;

	private void initLabel()
	{
		this.youjianLabel.text = LocalizationLoader.getNS(40210);
	}

	private void Start()
	{
		this.initLabel();
	}

	private void Awake()
	{
		base.setSanguoPanelInitData();
		MailReadPanel.instance = this;
		this.onExit(false);
	}

	public void initWidget(SanguoMail mail)
	{
		this.onEnter(false, false);
		this.m_mail = mail;
		this.updateUI();
	}

	public void updateUI()
	{
		this.titleLabel.text = this.m_mail.title;
		this.contentLabel.text = this.m_mail.content;
	}

	public void OnBackClicked()
	{
		this.onExit(false);
	}
}
