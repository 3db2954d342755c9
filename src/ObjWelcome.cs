/*
 * Shows a one-time notice panel by moving it to the origin and hides it again by moving it to
 * (5000,5000,0). Either initWidget overload sets the notice text and returns early when that text
 * is "-1" or a notice was already shown. Otherwise it binds the widgets once and fills them.
 */
using UnityEngine;
using System;

public class ObjWelcome : MonoBehaviour
{
	public static ObjWelcome instance;
	
	GameObject BackButton;
	
	
	UILabel TitleLabel;
	UILabel LabelWIner;
	
	private bool isRead;

	/// <summary>
	/// Static, so after the first display no instance shows the notice again while the process
	/// runs.
	/// </summary>
	private static bool isShow = false;
	private string noticeText = string.Empty;

	void Awake()
	{
		instance = this;
		this.gameObject.transform.localPosition = new Vector3 (5000,5000,0);
	}
	
	public void initWidget()
	{
		noticeText = LocalizationLoader.getNS(40753);
		if (noticeText == "-1" || isShow)
		{
			return;
		}
		
		this.gameObject.transform.localPosition = new Vector3 (0,0,0);

		initUI();
		updateUI();

		isShow = true;
	}

	public void initWidget(string s)
	{
		noticeText = s;
		if (noticeText == "-1" || isShow)
		{
			return;
		}
		
		this.gameObject.transform.localPosition = new Vector3(0,0,0);

		initUI();
		updateUI();

		isShow = true;
	}
	
	private void initUI()
	{
		if (isRead == false)
		{
			BackButton	 		= SanguoPlayer.getObjByName(gameObject,"BackButton");
		
			TitleLabel		= SanguoPlayer.getObjByName(gameObject,"TitleLabel").GetComponent<UILabel>();
			LabelWIner		= SanguoPlayer.getObjByName(gameObject,"LabelWIner").GetComponent<UILabel>();

			UIEventListener.Get(BackButton).onClick = ButClicked;

			isRead = true;
		}
	}
	
	private void updateUI()
	{
		//标题
		TitleLabel.text				=  LocalizationLoader.getNS(40752);

		string str = GuideManage.getLanguage(noticeText);
		
		// Each '#' in the looked-up text becomes a line break.
		str = str.Replace('#', '\n');
		
		LabelWIner.text = str;
	}

	private void ButClicked(GameObject obj)
	{
		switch(obj.name) 
		{
		case "BackButton":
			OnBackClicked();
			break;
		
		}
		
	}

	private void OnBackClicked()
	{
		this.gameObject.transform.localPosition = new Vector3 (5000,5000,0);
	}
}
