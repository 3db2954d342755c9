using UnityEngine;

/// <summary>
/// Question box of the update scene. ResUpdateManager opens it when a new package must be
/// installed, when data files must be downloaded, or when the downloaded data failed its check;
/// the confirm button runs the given action and the cancel button leaves the game. The texts are
/// plain because the localization table is not loaded yet at this point.
/// </summary>
public class DataUpdateWidget : MonoBehaviour
{
	public enum DataUpdateType
	{
		DUT_ForceDownload,
		DUT_DataDownload,
		DUT_CRCError,
	}

	public UILabel contentLabel;
	public GameObject confirmButton;
	public GameObject cancelButton;

	private DataUpdateType m_type;
	private Callback m_confirm;

	void Awake()
	{
		UIEventListener.Get(confirmButton).onClick = OnConfirmClicked;
		UIEventListener.Get(cancelButton).onClick = OnCancelClicked;
	}

	public void initWidget(DataUpdateType type, Callback confirm)
	{
		m_type = type;
		m_confirm = confirm;
		if (type == DataUpdateType.DUT_ForceDownload)
		{
			contentLabel.text = "A new version is available. Please download and install it.";
		}
		else if (type == DataUpdateType.DUT_DataDownload)
		{
			contentLabel.text = "Game data needs to be downloaded. Download now?";
		}
		else
		{
			contentLabel.text = "The downloaded data is damaged. Download it again?";
		}
		gameObject.SetActive(true);
	}

	void OnConfirmClicked(GameObject obj)
	{
		// The force-download box stays up: the game cannot go on with the old package.
		if (m_type != DataUpdateType.DUT_ForceDownload)
		{
			gameObject.SetActive(false);
		}
		if (m_confirm != null)
		{
			m_confirm();
		}
	}

	void OnCancelClicked(GameObject obj)
	{
		ResUpdateManager.instance.cancelDownload();
	}
}
