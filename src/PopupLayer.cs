using UnityEngine;

/// <summary>
/// The shared message box of a scene (home, login, battle). initWidget shows a text with a
/// confirm button (button 2) and a cancel button (button 1); each hides the box and then runs its
/// callback, so a callback may open the box again. setShow2Button(false) leaves the confirm
/// button alone in the middle. Each initWidget restores the default button texts, both buttons
/// and the left-aligned text as the box had them at start.
/// </summary>
public class PopupLayer : MonoBehaviour
{
	public static PopupLayer instance = null;

	public UILabel contentLabel;
	public GameObject button1;
	public GameObject button2;
	public UILabel but1Label;
	public UILabel but2Label;

	private Callback m_yesCall;
	private Callback m_noCall;
	private Vector3 but1Pos;
	private Vector3 but2Pos;
	private int defaultDepth;
	private string but1Text;
	private string but2Text;
	private bool isShowing;

	void Awake()
	{
		instance = this;
		but1Pos = button1.transform.localPosition;
		but2Pos = button2.transform.localPosition;
		but1Text = but1Label.text;
		but2Text = but2Label.text;
		UIPanel panel = GetComponent<UIPanel>();
		if (panel != null)
		{
			defaultDepth = panel.depth;
		}
		UIEventListener.Get(button1).onClick = OnBut1Clicked;
		UIEventListener.Get(button2).onClick = OnBut2Clicked;
		// A box first woken by its own initWidget stays up.
		if (!isShowing)
		{
			gameObject.SetActive(false);
		}
	}

	void OnDestroy()
	{
		if (instance == this)
		{
			instance = null;
		}
	}

	public void initWidget(string text, Callback yesCall = null, Callback noCall = null)
	{
		// The box of the scene that last showed a message answers PopupLayer.instance.
		instance = this;
		m_yesCall = yesCall;
		m_noCall = noCall;

		contentLabel.text = text;
		contentLabel.pivot = UIWidget.Pivot.Left;
		but1Label.text = but1Text;
		but2Label.text = but2Text;
		setShow2Button(true);
		setPanelDepth(defaultDepth);

		isShowing = true;
		gameObject.SetActive(true);
		gameObject.transform.localPosition = new Vector3(0, 0, 0);
	}

	public void setBut1Layer(string text)
	{
		but1Label.text = text;
	}

	public void setBut2Layer(string text)
	{
		but2Label.text = text;
	}

	public void setShow2Button(bool show)
	{
		button1.SetActive(show);
		if (show)
		{
			button2.transform.localPosition = but2Pos;
		}
		else
		{
			button2.transform.localPosition = new Vector3(0, but2Pos.y, but2Pos.z);
		}
	}

	public void setShowPivot(UIWidget.Pivot pivot)
	{
		contentLabel.pivot = pivot;
	}

	public void setPanelDepth(int depth)
	{
		UIPanel panel = GetComponent<UIPanel>();
		if (panel != null)
		{
			panel.depth = depth;
		}
	}

	private void hide()
	{
		isShowing = false;
		gameObject.SetActive(false);
	}

	void OnBut1Clicked(GameObject obj)
	{
		Callback call = m_noCall;
		hide();
		if (call != null)
		{
			call();
		}
	}

	void OnBut2Clicked(GameObject obj)
	{
		Callback call = m_yesCall;
		hide();
		if (call != null)
		{
			call();
		}
	}
}
